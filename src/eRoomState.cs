public enum eRoomState
{
	Unknown,
	Clear,
	TreasureLocked,
	TreasureOpened,
	TrapAmbushedSet,
	TrapAmbushTrigggered,
}
