// Stand-in for DFGUI's dfControl (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>
/// The base of every user-interface control. The transform sits on the control's pivot point;
/// Position is the top-left corner relative to the top-left corner of the parent control, in GUI
/// units with y pointing up (RelativePosition is the same with y pointing down). Children are the
/// dfControls on the child transforms.
/// </summary>
public class dfControl : MonoBehaviour
{
	public int zindex;

	float _opacity = 1f;
	dfPivotPoint _pivot = dfPivotPoint.TopLeft;
	dfGUIManager _manager;

	public Color32 Color { get; set; } = new Color32(255, 255, 255, 255);
	public bool IsVisible { get; set; } = true;
	public dfAnchorStyle Anchor { get; set; } = dfAnchorStyle.Top | dfAnchorStyle.Left;
	public Vector2 Size { get; set; }

	/// <summary>Kept between 0 and 1.</summary>
	public float Opacity
	{
		get { return _opacity; }
		set { _opacity = Mathf.Clamp01(value); }
	}

	public int ZOrder
	{
		get { return zindex; }
		set { zindex = value; }
	}

	public float Width
	{
		get { return Size.x; }
		set { Size = new Vector2(value, Size.y); }
	}

	public float Height
	{
		get { return Size.y; }
		set { Size = new Vector2(Size.x, value); }
	}

	/// <summary>Changing the pivot keeps the control where it is.</summary>
	public dfPivotPoint Pivot
	{
		get { return _pivot; }
		set
		{
			Vector3 position = Position;
			_pivot = value;
			Position = position;
		}
	}

	public Vector3 Position
	{
		get { return transform.localPosition / PixelsToUnits() + TopLeftFromPivot() - ParentTopLeftFromPivot(); }
		set { transform.localPosition = (value - TopLeftFromPivot() + ParentTopLeftFromPivot()) * PixelsToUnits(); }
	}

	public Vector3 RelativePosition
	{
		get
		{
			Vector3 position = Position;
			return new Vector3(position.x, -position.y, position.z);
		}
		set { Position = new Vector3(value.x, -value.y, value.z); }
	}

	/// <summary>The manager above this control, else the one in the scene, else a new one.</summary>
	public dfGUIManager GetManager()
	{
		if (_manager != null)
			return _manager;
		_manager = GetComponentInParent<dfGUIManager>();
		if (_manager == null)
			_manager = Object.FindObjectOfType<dfGUIManager>();
		if (_manager == null)
			_manager = new GameObject("dfGUIManager").AddComponent<dfGUIManager>();
		return _manager;
	}

	public dfGUIManager GUIManager
	{
		get { return GetManager(); }
	}

	/// <summary>The centre of the control in world space.</summary>
	public Vector3 GetCenter()
	{
		Vector3 center = TopLeftFromPivot() + new Vector3(Width / 2f, -Height / 2f, 0f);
		return transform.position + center * PixelsToUnits();
	}

	/// <summary>Adds a new child control of type T on a new GameObject.</summary>
	public T AddControl<T>() where T : dfControl
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.SetParent(transform, false);
		go.layer = gameObject.layer;
		T child = go.AddComponent<T>();
		child.zindex = transform.childCount - 1;
		return child;
	}

	/// <summary>Makes a copy of the prefab and adds its control as a child.</summary>
	public dfControl AddPrefab(GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.SetParent(transform, false);
		go.layer = gameObject.layer;
		dfControl child = go.GetComponent<dfControl>();
		child.zindex = transform.childCount - 1;
		return child;
	}

	/// <summary>Detaches a child control from this one.</summary>
	public void RemoveControl(dfControl child)
	{
		if (child.transform.parent == transform)
			child.transform.parent = null;
	}

	/// <summary>Nothing is drawn, so there is nothing to redraw.</summary>
	public void Invalidate()
	{
	}

	/// <summary>Anchors are not applied, so there is nothing to lay out.</summary>
	public void PerformLayout()
	{
	}

	internal float PixelsToUnits()
	{
		return GetManager().PixelsToUnits();
	}

	/// <summary>From the pivot to the top-left corner, y up.</summary>
	Vector3 TopLeftFromPivot()
	{
		float x = 0f, y = 0f;
		switch (_pivot)
		{
			case dfPivotPoint.TopCenter: case dfPivotPoint.MiddleCenter: case dfPivotPoint.BottomCenter:
				x = -Width / 2f; break;
			case dfPivotPoint.TopRight: case dfPivotPoint.MiddleRight: case dfPivotPoint.BottomRight:
				x = -Width; break;
		}
		switch (_pivot)
		{
			case dfPivotPoint.MiddleLeft: case dfPivotPoint.MiddleCenter: case dfPivotPoint.MiddleRight:
				y = Height / 2f; break;
			case dfPivotPoint.BottomLeft: case dfPivotPoint.BottomCenter: case dfPivotPoint.BottomRight:
				y = Height; break;
		}
		return new Vector3(x, y, 0f);
	}

	Vector3 ParentTopLeftFromPivot()
	{
		dfControl parent = transform.parent != null ? transform.parent.GetComponent<dfControl>() : null;
		return parent != null ? parent.TopLeftFromPivot() : Vector3.zero;
	}
}
