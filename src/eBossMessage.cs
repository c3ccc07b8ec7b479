/// <summary>
/// Thirteen boss messages; ClearBullets is zero and so the default value.
/// </summary>
public enum eBossMessage
{
	ClearBullets,
	PauseCritters,
	UnpauseCritters,
	DropXP,
	KillCritters,
	SpawnCritters,
	BossHasDoneAttackDrop,
	CanonExplodes,
	VunerableOn,
	VunerableOff,
	MovePlayerWithJoint,
	DoSecondPartOfBossDeath,
	FinishCameraToCanonForBombCyc,
}
