/// <summary>
/// Told when a door or lock inside it is opened.
/// </summary>
public interface IDoorListener
{
	void OnOpened();
}
