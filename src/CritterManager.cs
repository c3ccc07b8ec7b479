/// <summary>
/// The manager a critter brain belongs to; Brain exposes it but nothing assigns one yet.
/// </summary>
public class CritterManager
{
}
