using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job25DebugComponentsTests
{
	static GameObject Holder(string name)
	{
		return new GameObject(name);
	}

	static T Private<T>(object owner, string field)
	{
		return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	[Fact]
	public void EachDebugComponentRunsOnTheIslandAndDoesItsWork()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			Transform hero = run.Main.PlayerObject.transform;

			// CombineChildrenU5 merges the meshes under it that share a material into one child.
			GameObject combined = Holder("Combine");
			Material stone = new Material { name = "stone" };
			for (int i = 0; i < 2; i++)
			{
				GameObject part = new GameObject("Part" + i);
				part.transform.SetParent(combined.transform, false);
				part.transform.localPosition = new Vector3(i * 2, 0, 0);
				part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
				part.AddComponent<MeshRenderer>().sharedMaterial = stone;
			}
			combined.AddComponent<CombineChildrenU5>();

			// JoystickTester shows the pads, axes and buttons it reads.
			GameObject pads = Holder("Joysticks");
			JoystickTester joystick = pads.AddComponent<JoystickTester>();
			joystick.joysticks = pads.AddComponent<TextMesh>();
			joystick.buttonText = new[] { Holder("Axes").AddComponent<TextMesh>() };
			joystick.inputText = new[] { Holder("Buttons").AddComponent<TextMesh>() };

			AnimTesterScript animTester = Holder("AnimTester").AddComponent<AnimTesterScript>();
			Holder("Test").AddComponent<testScript>();
			RumbleTest rumble = Holder("Rumble").AddComponent<RumbleTest>();
			PS4Debug ps4 = Holder("PS4Debug").AddComponent<PS4Debug>();
			TestLinePoint linePoint = Holder("LinePoint").AddComponent<TestLinePoint>();
			linePoint.Line = Holder("Line");
			linePoint.Point = Holder("Point");
			DebugPanel panel = Holder("DebugPanel").AddComponent<DebugPanel>();
			panel.Player = run.Main.PlayerScript;

			Input.SetAxis("LeftStickX", 0.5f);
			Input.SetButton("Circle", true);
			run.Frames(2);
			Input.SetAxis("LeftStickX", 0f);
			Input.SetButton("Circle", false);

			// The combined mesh holds both triangles; the parts no longer render on their own.
			MeshFilter merged = combined.transform.Find("Combined mesh").GetComponent<MeshFilter>();
			Assert.Equal(6, merged.sharedMesh.vertices.Length);
			Assert.Equal(stone, merged.GetComponent<MeshRenderer>().sharedMaterial);
			Assert.Null(combined.transform.Find("Part0").GetComponent<MeshRenderer>());

			Assert.StartsWith("Joysticks\n", joystick.joysticks.text);
			Assert.Contains("Axis LeftStickX:0.50", joystick.buttonText[0].text);
			Assert.Contains("Btn Circle:True", joystick.inputText[0].text);

			// On the rumble screen right raises the chosen row, the duration first.
			float duration = Private<float>(rumble, "_duration");
			run.Press(KeyCode.RightArrow, 1);
			Assert.Equal(duration + 0.05f, Private<float>(rumble, "_duration"), 4);

			Assert.NotNull(Private<Animator>(animTester, "_animator"));

			// Triangle opens the list of the objects near the hero; decline closes it.
			run.Press(KeyCode.Q, 1);
			Assert.Equal("List", Private<object>(ps4, "_state").ToString());
			run.Press(KeyCode.Space, 1);
			Assert.Equal("Inactive", Private<object>(ps4, "_state").ToString());

			// The gizmo drawing runs in the editor only; called here it must not fault.
			linePoint.OnDrawGizmos();

			// The debug panel puts a caveman six units in front of the hero.
			GameObject caveman = panel.SpawnCaveman();
			Assert.NotNull(caveman.GetComponent<Brain>());
			Vector3 ahead = caveman.transform.position - hero.position;
			Assert.Equal(6f, new Vector2(ahead.x, ahead.z).magnitude, 1);
		}
	}
}
