/// <summary>
/// What NavManager draws as gizmos.
/// </summary>
public enum NavManagerDebug
{
	None,
	Placement,
	GeneratedGraph,
}
