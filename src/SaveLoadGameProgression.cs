/// <summary>
/// Journey progression slot of SaveData; SaveLoad writes it as it is (MainScript.Save no longer
/// fills it).
/// </summary>
[System.Serializable]
public class SaveLoadGameProgression
{
}
