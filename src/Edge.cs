/*
 * Holds a horizontal segment on the XZ plane at one height, with its midpoint computed once in the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class Edge
{
	[SerializeField]
	private Vector3	_start;
	[SerializeField]
	private Vector3 _end;
	[SerializeField]
	private Vector3 _center;

	/// <summary>
	/// Arguments are X/Z pairs; y is shared by both ends.
	/// </summary>
	public Edge(float x1, float z1, float x2, float z2, float y)
	{
		_start = new Vector3(x1, y, z1);
		_end = new Vector3(x2, y, z2);
		_center = _start + (_end - _start) * 0.5f;
	}

	public Vector3 Start
	{
		get		{	return _start; }
	}

	public Vector3 End
	{
		get		{	return _end;	}
	}

	public Vector3 Center
	{
		get { return _center; }
	}

	[SerializeField]
	public float NeighbourDistance; 
}
