// Stand-in for DFGUI's dfFollowObject (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>Each frame centres the control on this object on where the attached object appears through the camera.</summary>
public class dfFollowObject : MonoBehaviour
{
	public GameObject attach;
	public Camera mainCamera;

	void Update()
	{
		ManualUpdate();
	}

	public void ManualUpdate()
	{
		if (attach == null || mainCamera == null)
			return;

		dfControl control = GetComponent<dfControl>();
		Vector2 gui = control.GetManager().ScreenToGui(mainCamera.WorldToScreenPoint(attach.transform.position));
		control.RelativePosition = new Vector3(gui.x - control.Width / 2f, gui.y - control.Height / 2f, 0f);
	}
}
