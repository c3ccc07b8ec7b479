/*
 * Inspector-tuned jump parameters and a set of marker objects. MarkersAsList copies each marker's
 * current world position into a new list, in array order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class JumpSettings
{
	public GameObject[] JumpMarkers;
	[Range(0, 1)]
	public float JumpSpeedSecs = 0.8f;
	[Range(1, 4)]
	public float JumpAnimationSpeed = 1.0f;
	[Range(0, 1)]
	public float ReturnPlayerControl = 0.8f;

	public List<Vector3> MarkersAsList()
	{
		var markers = new List<Vector3>(JumpMarkers.Length);

		for(int i = 0; i < JumpMarkers.Length; ++i)
		{
			// Positions are sampled when this is called, so later moves of a marker are not
			// reflected in a list built earlier.
			markers.Add(JumpMarkers[i].transform.position);
		}

		return markers;
	}
}
