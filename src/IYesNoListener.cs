/// <summary>
/// Told which way a yes/no box was answered once the box has gone.
/// </summary>
public interface IYesNoListener
{
	void OnYes();
	void OnNo();
}
