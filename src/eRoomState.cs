public enum eRoomState
{
	// Rooms start Clear: Island.GetRoomsToPutItemsIn places tablets, keys and treasure only in Clear
	// (or trap) rooms, and nothing else sets a room Clear.
	Clear,
	Unknown,
	TreasureLocked,
	TreasureOpened,
	TrapAmbushedSet,
	TrapAmbushTrigggered,
}
