/*
 * Checks StateStack's call order using a Recorder state that logs each call and which state is Top
 * during OnEnter. Push returns the state and makes it Top before entering it. Pop calls OnExit and
 * then OnTop on the state beneath, and Update reaches only the top state. With nothing pushed, Top
 * and Pop give a placeholder whose IdForCompare is "null".
 */
using System.Collections.Generic;
using Xunit;

public class StateStackTests
{
	class Recorder : IState
	{
		readonly string _id;
		readonly List<string> _log;
		readonly StateStack _stack;
		public Recorder(string id, List<string> log, StateStack stack) { _id = id; _log = log; _stack = stack; }
		public string IdForCompare { get { return _id; } }
		public string DebugInfo { get { return _id; } }
		public void Update() { _log.Add(_id + ".Update"); }
		/// <summary>
		/// Logging Top here shows that the pushed state is already on top when OnEnter runs.
		/// </summary>
		public void OnEnter(object data = null) { _log.Add(_id + ".OnEnter top=" + _stack.Top.IdForCompare); }
		public void OnExit() { _log.Add(_id + ".OnExit"); }
		public void OnTop() { _log.Add(_id + ".OnTop"); }
	}

	[Fact]
	public void PushEntersOnTopAndPopExitsThenTellsTheStateBeneath()
	{
		var log = new List<string>();
		var stack = new StateStack();
		var a = new Recorder("a", log, stack);
		var b = new Recorder("b", log, stack);

		Assert.Same(a, stack.Push(a));
		stack.Push(b);
		stack.Update();
		Assert.Same(b, stack.Pop());
		stack.Update();

		Assert.Equal(new[] { "a.OnEnter top=a", "b.OnEnter top=b", "b.Update", "b.OnExit", "a.OnTop", "a.Update" }, log);
		Assert.Same(a, stack.Top);
	}

	[Fact]
	public void EmptyStackAnswersWithTheDoNothingState()
	{
		var log = new List<string>();
		var stack = new StateStack();
		Assert.Equal("null", stack.Top.IdForCompare);
		Assert.Equal("null", stack.Pop().IdForCompare);

		var a = new Recorder("a", log, stack);
		stack.Push(a);
		Assert.Same(a, stack.Pop());
		stack.Update();

		Assert.Equal("null", stack.Top.IdForCompare);
		// There is no OnTop entry, because popping the last state leaves nothing beneath it to
		// notify, and Update on an empty stack logs nothing.
		Assert.Equal(new[] { "a.OnEnter top=a", "a.OnExit" }, log);
	}
}
