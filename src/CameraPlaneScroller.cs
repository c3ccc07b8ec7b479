/*
 * Pans the camera with middle-mouse flicks and zooms with the scroll wheel. Releasing the button
 * adds the drag, scaled by ScrollSpeed, to a velocity. That velocity moves the camera within the
 * chosen plane, decays through friction, and snaps to zero below a magnitude of 1.
 */
using UnityEngine;

public enum ScrollPlane
{
	XY,
	ZX
}

public class CameraPlaneScroller : MonoBehaviour
{
	public ScrollPlane ScrollPlane;

	private Camera Camera;

	public float ScrollSpeed = 0.3f;
	public float ScrollFriction = 12f;

	public float ZoomSpeed = 2f;
	internal float Zoom = 10f;
	public float MaxZoom = 40f;

	private Vector2 _screenVelocity = new Vector2();
	private Vector2 _mouseDownPos = new Vector2();
	private Vector2 _mouseUpPos = new Vector2();

	void Start()
	{
		Camera = gameObject.GetComponent<Camera>();
	}

	void Update()
	{
		// Find amount we need to move
		if (Input.GetMouseButtonDown(2))
		{
			_mouseDownPos = Input.mousePosition;
		}
		else if (Input.GetMouseButtonUp(2))
		{
			_mouseUpPos = Input.mousePosition;
			// The vector is down minus up, so the camera moves opposite to the drag.
			Vector2 delta = (_mouseDownPos - _mouseUpPos) * ScrollSpeed;
			_screenVelocity += delta;
		}

		// Adjust position based on screen velocity
		Vector2 adjustPos = new Vector2(Camera.transform.position.x, Camera.transform.position.z);

		if(ScrollPlane == ScrollPlane.XY)
		{
			adjustPos = new Vector2(Camera.transform.position.x, Camera.transform.position.y);
		}
		else if(ScrollPlane == ScrollPlane.ZX)
		{
			// For ZX, z is packed into x and x into y, and they are unpacked the same way below.
			adjustPos = new Vector2(Camera.transform.position.z, Camera.transform.position.x);
		}

		adjustPos += _screenVelocity * Time.deltaTime;
		
		if(ScrollPlane == ScrollPlane.XY)
		{
			Camera.transform.position = new Vector3(adjustPos.x, adjustPos.y, Camera.transform.position.z);
		}
		else if(ScrollPlane == ScrollPlane.ZX)
		{
			Camera.transform.position = new Vector3(adjustPos.y, Camera.transform.position.y, adjustPos.x);
		}
		else
		{
			Camera.transform.position = new Vector3(adjustPos.x, Camera.transform.position.y, adjustPos.y);
		}

		// Alter screen velocity
		_screenVelocity += _screenVelocity * -1f * ScrollFriction * Time.deltaTime;
		if (_screenVelocity.magnitude < 1f)
		{
			_screenVelocity = new Vector2();
		}

		// Adjust zoom
		Zoom = Mathf.Clamp(Zoom + Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed, 1f, MaxZoom);
		Camera.main.orthographicSize = Zoom;
	}
}
