/// <summary>
/// A single track type, FacePlayer, which is zero and the default.
/// </summary>
public enum eTrackType
{
	FacePlayer,
}
