using UnityEngine;
using Xunit;

[Collection("Engine")]
public class Job24CameraTests
{
	/// <summary>How far the point lies from the camera's line of sight.</summary>
	static float OffSight(Transform cam, Vector3 point)
	{
		Vector3 toPoint = point - cam.position;
		return Vector3.Cross(cam.forward, toPoint).magnitude;
	}

	[Fact]
	public void InPlayTheCameraFollowsTheHeroFromItsIsometricAngleAndShakes()
	{
		using (var run = new GameRun(eStartUp.SkipToFirstIsland))
		{
			Assert.True(run.RunUntil(() => run.Top == StatePlay.Id, 2000));
			run.Frames(30);
			IsoCamera iso = run.Main.CameraController.IsoCamera;
			Transform cam = run.Main.CameraController.Camera.transform;
			Transform hero = run.Main.PlayerObject.transform;
			Vector3 camStart = cam.position;
			Vector3 heroStart = hero.position;

			Input.SetKey(KeyCode.W, true);
			run.Frames(60);
			Input.SetKey(KeyCode.W, false);
			run.Frames(30);
			Vector3 focus = iso.FocusV;
			run.Frames(1);

			// The hero walked; the camera went with it and sits Distance back from the point it
			// follows, looking straight at it, down at the iso camera's elevation.
			Vector3 heroMoved = hero.position - heroStart;
			Vector3 camMoved = cam.position - camStart;
			Assert.True(new Vector2(heroMoved.x, heroMoved.z).magnitude > 1f);
			Assert.True(Vector3.Distance(heroMoved, camMoved) < 0.5f);
			Assert.Equal(iso.Distance, Vector3.Distance(cam.position, focus), 2);
			Assert.True(OffSight(cam, focus) < 0.01f);
			Vector3 flat = new Vector3(cam.forward.x, 0, cam.forward.z);
			Assert.Equal(iso.Elevation, Vector3.Angle(cam.forward, flat), 1);

			// A shake knocks the camera off that line until it has run out.
			run.Main.ContainerDestroyShake();
			float most = 0f;
			for (int i = 0; i < 10; i++)
			{
				focus = iso.FocusV;
				run.Frames(1);
				most = Mathf.Max(most, OffSight(cam, focus));
			}
			Assert.True(most > 0.01f);
			run.Frames(120);
			focus = iso.FocusV;
			run.Frames(1);
			Assert.True(OffSight(cam, focus) < 0.01f);
		}
	}
}
