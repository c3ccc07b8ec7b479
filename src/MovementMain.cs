using UnityEngine;

public class MovementMain : MonoBehaviour {

	public CameraControlScript CameraControls;
	public PlayerScript Player;

	public CharacterController CharacterController;

	// Use this for initialization
	void Start () {
		// Player must be assigned before Start, or this throws.
		CharacterController = Player.Controller;
	}
	
	// Update is called once per frame
	void Update () {
		CameraControls.UpdateCameraControls (true, true, true);
	}

	public void OnGUI()
	{
		GUI.Label (new Rect (0, 32, 500, 32), string.Format ("Force: {0}", CameraControls.MoveForce.magnitude));
		GUI.Label (new Rect (0, 128, 500, 32), string.Format ("Current Velocity {0}", CameraControls.Velocity.magnitude));
	}

	/// <summary>
	/// Used for drawing stuff
	/// </summary>
	public void OnDrawGizmos()
	{
		// Arrows start 2.5 units above the controller and are scaled by 10 so small vectors stay
		// visible.
		Vector3 tan = CharacterController.gameObject.transform.position;
		tan += new Vector3 (0, 2.5f, 0);

		//Draw the force before changing the velocity
		if(CameraControls.DebugMoveDir.magnitude > 0.0001f)
			DrawArrow.ForGizmo (tan, CameraControls.DebugMoveDir * 10, 0.25f, 20);

		//Draw forward
		Gizmos.color = Color.red;
		DrawArrow.ForGizmo (tan, CameraControls.PlayerForward * 10, 0.25f, 20);

		//Draw side
		Gizmos.color = Color.blue;
		DrawArrow.ForGizmo (tan, CameraControls.PlayerSide * 10, 0.25f, 20);

		Gizmos.color = Color.white;

		//Draw the velocity last
		Gizmos.color = Color.green;
		DrawArrow.ForGizmo (tan, CameraControls.Velocity * 10, 0.25f, 20);
	}


}
