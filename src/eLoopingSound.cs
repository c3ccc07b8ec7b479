/// <summary>
/// Looping sounds; the value indexes SoundEffectManager's looping sound array, which is Count long.
/// </summary>
public enum eLoopingSound
{
	PlayerBalance,
	ChargeUp,
	WoundedPant,
	BridgeOpen,
	Graveyard,
	Lava,
	Waterfall,
	BossDaze,
	BossSpin,
	Rain,
	Count,
}
