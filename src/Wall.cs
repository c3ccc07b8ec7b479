/// <summary>
/// Six-bit mask of the hex sides that carry a wall; bit i is side i, in NeighourOffsets order.
/// </summary>
[System.Flags]
public enum Wall : byte
{
	None = 0,
	Side0 = 1 << 0,
	Side1 = 1 << 1,
	Side2 = 1 << 2,
	Side3 = 1 << 3,
	Side4 = 1 << 4,
	Side5 = 1 << 5,
}
