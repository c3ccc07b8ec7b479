/// <summary>
/// Serializable save record that adds a crew member's portrait name, traits and archetype to the
/// shared stats record.
/// </summary>
[System.Serializable]
public class SaveDataCrew : SaveDataStatsParent
{
    public string CrewPotraitName;
    public eCrewTrait[] Traits;
    public eCrewType Archetype;

	//--------------------------------------------------------------------------
	public SaveDataCrew()
    {
    }
}
