/// <summary>
/// Two room activities; Normal is zero and so the default.
/// </summary>
public enum eRoomActivity
{
	Normal,
	FightingBoss,
}
