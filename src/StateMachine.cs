/*
 * Holds named states in a dictionary and forwards Update to whichever one is current. Changing
 * state calls OnExit on the old state and OnEnter on the new one. Every machine starts on a shared
 * NullState, so Update or Change before any real state is set runs only no-op callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
    Dictionary<string, IState> _states = new Dictionary<string, IState>();
    IState _current = EmptyState;
    /// <summary>
    /// Static fields are initialised before instance fields, so _current above already sees this
    /// shared instance.
    /// </summary>
    private static NullState EmptyState = new NullState();

    public StateMachine()
    {

    }

    public void Update()
    {
        _current.Update();
    }

    /// <summary>
    /// Returns the new current state
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public IState Change(string id, object data = null)
    {
        // Throws KeyNotFoundException for an id never passed to Add.
        _current.OnExit();
        _current = _states[id];
        _current.OnEnter(data);
        return _current;
    }

    /// <summary>
    /// Switches without calling OnEnter, so the new state's entry setup and data hand-off are
    /// skipped.
    /// </summary>
    public void ChangeSkipEnter(string id)
    {
        _current.OnExit();
        _current = _states[id];
    }

    public IState Current { get { return _current; } }

    public bool IsCurrent(string id)
    {
        // find state requested
        IState tmp;
        // An unknown id leaves tmp null instead of throwing, unlike IsRunning.
        _states.TryGetValue(id, out tmp);

        // compare the references
        return _current == tmp;
    }

    public void Add(string id, IState state)
    {
        // Dictionary.Add throws on a duplicate id.
        _states.Add(id, state);
    }

    #region IStateMachineUtils

    internal bool HasState(string name)
    {
        return _states.ContainsKey(name);
    }

    internal bool IsRunning(string name)
    {
        IState otherState = _states[name];
        return otherState == this.Current;
    }
    #endregion
}
