/*
 * Runs a stack of IState objects where only the top state gets Update calls. States are entered
 * when pushed and exited when popped, and a pop tells the newly uncovered state it is on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateStack
{
    private Stack<IState> _stack = new Stack<IState>();
    public StateStack()
    {
    }

    /// <summary>
    /// Shared by every StateStack and returned instead of throwing when the stack is empty.
    /// </summary>
    static private IState NullState = new NullState();
    public Stack<IState> Stack
    {
        get { return _stack; }
        set { _stack = value; }
    }
    public IState Push(IState state)
    {
        _stack.Push(state);
        state.OnEnter(null);
        return state;
    }
    public IState Pop()
    {
        if (_stack.Count == 0) return NullState;
        IState state = _stack.Pop();
        state.OnExit();
        // If the pop emptied the stack, this calls OnTop on NullState.
        Top.OnTop();
        return state;
    }
    /// <summary>
    /// Returns the top state in the stack -- without popping it.
    /// </summary>
    public IState Top
    {
        get
        {
            if (_stack.Count == 0) return NullState;
            return _stack.Peek();
        }
    }

    public void Update()
    {
        Top.Update();
    }

    internal IState PushSkipEnter(IState state)
    {
        Debug.Log("State added to stack, " + state.IdForCompare);
        // Logged before the push, so the listing leaves out the new state.
        Debug.Log(this.ToString());
        _stack.Push(state);
        return state;
    }

    public override string ToString()
    {
        string response = string.Empty;
        int x = 0;
        foreach (IState state in _stack)
        {
            // Stack enumeration runs from top to bottom, so index 0 is the top state.
            response += string.Empty + x + " " + state.IdForCompare + Environment.NewLine;
            x++;
        }
        return response;
    }
}
