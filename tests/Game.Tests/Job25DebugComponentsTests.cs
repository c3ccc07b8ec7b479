using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job25DebugComponentsTests
{
	/// <summary>The GUI text shown after the given one in the last frame's OnGUI pass, and its colour.</summary>
	static string ShownAfter(string text)
	{
		int i = GUI.Shown.FindIndex(s => s.Text == text);
		Assert.True(i >= 0, text + " is not shown");
		return GUI.Shown[i + 1].Text + " " + GUI.Shown[i + 1].Style.normal.textColor;
	}

	static bool Shown(string pattern)
	{
		return GUI.Shown.Exists(s => s.Text != null && Regex.IsMatch(s.Text, "^" + pattern + "$"));
	}

	[Fact]
	public void TheCombatTestsDebugObjectRunsItsComponentsOnTheKeysTheyRead()
	{
		using (var run = new GameRun(eStartUp.CombatTest))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Transform debug = GameObject.Find("Debug").transform;

			// CombineChildrenU5 merged its two parts of one material into one mesh; the parts no longer render.
			Transform combine = debug.Find("Combine");
			MeshFilter merged = combine.Find("Combined mesh").GetComponent<MeshFilter>();
			Assert.Equal(6, merged.sharedMesh.vertices.Length);
			Assert.Null(combine.Find("Part0").GetComponent<MeshRenderer>());
			Assert.Null(combine.Find("Part1").GetComponent<MeshRenderer>());

			// JoystickTester shows the buttons it reads and logs the triggers (dash and sprint on the keyboard).
			Assert.StartsWith("Buttons\nBtn Square:False", debug.Find("ButtonsText").GetComponent<TextMesh>().text);
			string log = GameRun.Output(() =>
			{
				run.Press(KeyCode.RightShift, 1);
				run.Press(KeyCode.LeftShift, 1);
			});
			Assert.Contains("L2 PRESSED", log);
			Assert.Contains("R2 PRESSED", log);

			// RumbleTest: down chooses the falloff row (shown yellow), right raises it by 0.05.
			string falloff = ShownAfter("Falloff");
			run.Press(KeyCode.DownArrow, 1);
			run.Press(KeyCode.RightArrow, 1);
			Assert.Equal("00.29 " + Color.yellow, ShownAfter("Falloff"));
			Assert.Equal("00.24 " + Color.white, falloff);

			// PS4Debug: Triangle (order crew) opens its list, whose footer counts the rows; decline closes it.
			Assert.True(Shown("PS4 DEBUG"));
			Assert.False(Shown(@"\d+/\d+"));
			run.Press(KeyCode.Q, 1);
			Assert.True(Shown(@"\d+/\d+"));
			run.Press(KeyCode.Space, 1);
			Assert.False(Shown(@"\d+/\d+"));
		}
	}
}
