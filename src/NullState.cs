/*
 * Does nothing on each state callback, so it serves as a harmless placeholder current state.
 */
using UnityEngine;

public class NullState : IState
{
    public string IdForCompare { get { return "null"; } }

    public void Update()
    {
    }
    public void OnEnter(object data = null)
    {
    }
    public void OnExit()
    {
    }

    public void OnTop()
    {
    }

    public string DebugInfo { get { return "Null"; } }
}
