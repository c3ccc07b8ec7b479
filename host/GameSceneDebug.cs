using UnityEngine;

/// <summary>
/// The CombatTest start's part of the scene: a "Debug" object holding the game's debug and test
/// components (nothing in the game creates them), their references set as a scene would before
/// they wake. Blank placeholders only.
/// </summary>
public static partial class GameScene
{
	static void BuildDebugObject(GameObject root, PlayerScript player)
	{
		GameObject debug = Child(root, "Debug");

		// The spawner places critters in front of the hero; its mini-boss is the pool's mini.
		DebugPanel panel = debug.AddComponent<DebugPanel>();
		panel.Player = player;
		panel.Pool = root.transform.Find("Pool").GetComponent<PoolScript>();
		panel.MiniBossPrefab = root.transform.Find("CritterPool").GetComponent<CritterPoolScript>().PrefabMini;

		// The pad tester writes the pads, then the axes and the buttons it reads, on 3D texts.
		JoystickTester joystick = debug.AddComponent<JoystickTester>();
		joystick.joysticks = Child(debug, "JoysticksText").AddComponent<TextMesh>();
		joystick.buttonText = new[] { Child(debug, "AxesText").AddComponent<TextMesh>() };
		joystick.inputText = new[] { Child(debug, "ButtonsText").AddComponent<TextMesh>() };

		debug.AddComponent<RumbleTest>();
		debug.AddComponent<PS4Debug>();
		debug.AddComponent<testScript>();

		TestLinePoint linePoint = debug.AddComponent<TestLinePoint>();
		linePoint.Line = Child(debug, "Line");
		linePoint.Point = Child(debug, "Point");

		// The scroller moves the camera on its own object.
		GameObject scroll = Child(debug, "ScrollCamera");
		scroll.AddComponent<Camera>();
		scroll.AddComponent<CameraPlaneScroller>();

		GameObject anim = Child(debug, "AnimTester");
		anim.AddComponent<Animator>();
		anim.AddComponent<AnimTesterScript>();

		// Two blank one-triangle meshes of one material, for the combiner to merge.
		GameObject combine = Child(debug, "Combine");
		Material material = new Material { name = "Placeholder" };
		for (int i = 0; i < 2; i++)
		{
			GameObject part = Child(combine, "Part" + i);
			part.transform.localPosition = new Vector3(i, 0f, 0f);
			part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
			part.AddComponent<MeshRenderer>().sharedMaterial = material;
		}
		combine.AddComponent<CombineChildrenU5>();
	}
}
