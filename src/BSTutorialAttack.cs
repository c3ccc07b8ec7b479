/// <summary>
/// Implements IState under the identifier "tut_attack" with every callback empty, so this state
/// never changes the actor.
/// </summary>
public class BSTutorialAttack : IState
{
	public BSTutorialAttack()
	{
	}
	
    #region IState implementation
	public string IdForCompare { get { return "tut_attack"; } } 
	public void Update ()
	{	
	}
	
	public void OnEnter (object data = null)
	{
	}
	
	public void OnExit ()
	{	
	}
	
	public void OnTop ()
	{
	}
	
    public string DebugInfo 
    {
        get { return string.Empty; }
    }
    #endregion
}
