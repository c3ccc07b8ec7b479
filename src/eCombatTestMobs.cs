/// <summary>
/// Seven combat test entries; Caveman is zero and so the default.
/// </summary>
public enum eCombatTestMobs
{
	Caveman,
	Mini,
	Frog,
	Pigman,
	Dodo,
	GroupA,
	GroupB,
}
