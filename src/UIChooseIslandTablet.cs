/*
 * Shifts the tablet number label by MainScript.Main.HackTabletNumber the first time the component
 * is enabled. The original Y is read once and the flag then stops later enables from adding the
 * offset again.
 */
using UnityEngine;

public class UIChooseIslandTablet : MonoBehaviour
{
	public dfLabel TabletNumber;
	float _posY;

	Vector3 _originalPos;

	bool FirstTime = true;
	public void OnEnable()
	{
		InitPos();
	}

	internal void InitPos()
	{
		if (FirstTime)
		{
			Debug.Log("FIRST TIME GETTIGN CALLED");
			FirstTime = false;
			_posY = TabletNumber.Position.y;

		}
		else
		{
			return;
		}

		Vector3 pos = TabletNumber.Position;
		pos.y = _posY + MainScript.Main.HackTabletNumber();
		TabletNumber.Position = pos;

		_originalPos = gameObject.transform.position;

	}
}
