/*
 * Yaw-only billboarding: each method turns an object to face a horizontal direction, then spins it
 * by an angle offset about its up axis. DoOrientation takes that direction from the caller. Do
 * derives it from the main camera's forward, flattened onto XZ and reversed, so the object faces
 * back toward the camera.
 */
using UnityEngine;

public class OrientateToCamera : MonoBehaviour
{
	[Range(-180, 180)]
	public float AngleOffset;

	public void DoOrientation(Vector3 toCamXZ)
	{
        gameObject.transform.LookAt(gameObject.transform.position + toCamXZ);
		gameObject.transform.Rotate(Vector3.up, AngleOffset);
	}

    public static void Do(GameObject go, float angleOffset)
    {
        Camera cam = MainScript.Main.CameraController.Camera;
        Vector3 toCamXZ = cam.transform.forward;
        // Dropping y before normalising keeps the rotation horizontal, even when the camera is
        // pitched.
        toCamXZ.y = 0;
        toCamXZ.Normalize();
        toCamXZ *= -1;
        go.transform.LookAt(go.transform.position + toCamXZ);
        go.transform.Rotate(Vector3.up, angleOffset);
    }
}
