/*
 * Marks the tracker Wait on entry and counts WaitTime down each frame. Once WaitTime is zero or
 * below, it sets Cooloff every frame. A WaitTime left at zero, as after any exit, ends the wait on
 * the first Update.
 */
using UnityEngine;

public class BSWait : IState
{
	public const string Id = "wait";
	
	public float WaitTime { get; set; }
	
	Brain _brain;
	public BSWait(Brain brain)
	{
		_brain = brain;
	}

	public string IdForCompare { get { return BSWait.Id; } }	
	public void Update ()
	{
		WaitTime = WaitTime - Time.deltaTime;
		if (WaitTime <= 0)
		{
			_brain.Tracker.Status = eActorStatus.Cooloff;
		}		
	}
	
	public void OnEnter (object data = null)
	{
        _brain.Tracker.Status = eActorStatus.Wait;
	}
	
	public void OnExit ()
	{
		WaitTime = 0f;
	}
	
	public void OnTop ()
	{
	}
	
	public string DebugInfo 
    {
        get { return BSWait.Id; }
    }
}
