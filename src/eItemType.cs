/// <summary>
/// Items. The value indexes the rows of ItemSettings._itemDefinitions (row 0 is None), so the
/// order follows that table.
/// </summary>
public enum eItemType
{
	None,
	HealPlayer,
	Teleporter,
	Unlock,
	XPMultiplier,
	Bomb,
	Bullet,
	ForceDay,
	Armor,
	HealParty,
	SpeedUp,
	Bezerk,
}
