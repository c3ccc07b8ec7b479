/// <summary>
/// Indexes UIHardnessPanel.Icons and LocalisationKey, and BoardSquareData casts 0..2 to it.
/// </summary>
public enum eIslandHardness
{
	Easy,
	Medium,
	Hard,
}
