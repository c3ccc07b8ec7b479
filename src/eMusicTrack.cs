/// <summary>
/// Eleven music tracks; FrontEnd is zero and so the default.
/// </summary>
public enum eMusicTrack
{
	FrontEnd,
	Tutorial,
	Jungle,
	Desert,
	Swamp,
	Snow,
	Atlantis,
	ChooseIsland,
	Boss,
	Victory,
	Credits,
}
