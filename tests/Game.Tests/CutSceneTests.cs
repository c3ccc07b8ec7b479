/*
 * Tests that CutScene holds later ops behind a blocking op. Step logs its name on every Update and
 * counts as finished after its given number of them.
 */
using System.Collections.Generic;
using CutSceneOps;
using Xunit;

public class CutSceneTests
{
	class Step : ICutSceneOp
	{
		readonly string _name;
		readonly int _frames;
		readonly List<string> _log;
		int _done;
		public Step(string name, int frames, bool blocking, List<string> log) { _name = name; _frames = frames; IsBlocking = blocking; _log = log; }
		public void Update() { _done++; _log.Add(_name); }
		public bool IsFinished { get { return _done >= _frames; } }
		public bool IsBlocking { get; }
	}

	[Fact]
	public void BlockingStepHoldsBackLaterStepsUntilItIsFinished()
	{
		var log = new List<string>();
		var scene = new CutScene(new ICutSceneOp[]
		{
			new Step("a", 3, false, log),
			new Step("b", 2, true, log),
			new Step("c", 1, false, log),
		});

		scene.Update();
		scene.Update();
		Assert.False(scene.IsFinished);
		scene.Update();
		Assert.True(scene.IsFinished);

		// First Update runs a and b. The second runs a and b, which finishes b, yet c still waits.
		// The third runs a and c, with b, already finished, no longer run.
		Assert.Equal(new[] { "a", "b", "a", "b", "a", "c" }, log);
	}
}
