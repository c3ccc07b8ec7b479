/*
 * Drives an ActorController along a path from NavManager. FindPathTo fills a new point list and
 * sends the controller to its first point; each Update, once the controller's destination is back
 * at ResetPosition, the next point becomes the destination until the last one is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pather
{
	ActorController _controller;
	NavManager _navManager;

	List<Vector3> _path;	 //Gizmos
	int _pathIndex;

	public Pather(NavManager navManager, ActorController controller)
	{
		_navManager = navManager;
		_controller = controller;
	}

	public bool FollowingPathTo(Vector3 pos, float error)
	{
		if (_path == null || _path.Count == 0)
			return false;

		// Only the final point is compared with pos, so a path ending within error of pos counts
		// as followed.
		var lastNode = _path[_path.Count - 1] - pos;
		if (lastNode.magnitude > error)
		{
			UnityEngine.Debug.Log("Not following path because it doesn't go to the desired destination");
			return false;
		}
		return true;
	}

	public void Update()
	{
		// The index moves on only while the controller has no destination set, one point per
		// Update.
		if(_controller.Destination == ActorController.ResetPosition && _pathIndex < _path.Count - 1)
		{
			_pathIndex++;
			_controller.Destination = _path[_pathIndex];
		}
	}

	internal bool FindPathTo(Vector3 fromPos, Vector3 toPos, eActorFlag flag)
	{
		_path = new List<Vector3>();
		_pathIndex = 0;
		var run = _navManager.FindPath(fromPos, toPos, _path, flag);
		if(!run)
		{
			UnityEngine.Debug.Log("Failed to create a path, should do something other than keep trying to make a path!");
		}
		else
		{
			// path[0] is fromPos itself, as FindPath puts the start first.
			_controller.Destination = _path[_pathIndex];
		}
		return run;
	}

	internal void Clear()
	{
		_path = null;
		_pathIndex = 0;
	}

	internal void DrawDebug()
	{
		Vector3 position = _controller.gameObject.transform.position + new Vector3(0, 2.5f, 0);
		if (_controller.Destination == ActorController.ResetPosition)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(position, 0.2f);
			// Draw why we've stopped.
			switch (_controller.StopReason)
			{
				case ActorController.Reason.Avoidance:
					break;
				case ActorController.Reason.TargetReached:
					// No need to draw anything
					break;
			}

		}
		else
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(position, 0.2f);
		}

		if (_path != null && _path.Count > 0)
		{
			Vector3 drawn = new Vector3(0.1f, 0.1f, 0);
			Gizmos.color = Color.green;
			var previous = _path[0];
			for (int i = 1; i < _path.Count; i++)
			{
				var next = _path[i];
				DrawArrow.ForGizmo(previous + drawn, next - previous + drawn);
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireCube(next, new Vector3(0.1f, 1.5f, 0.1f));
				Gizmos.color = Color.green;
				previous = next;
			}
			Gizmos.color = Color.green;
		}

	}

	/// <summary>
	/// The last point is moved onto mineApproach's perimeter as seen from the point before it, or
	/// from currentPos when the path has one point; an empty path is left alone.
	/// </summary>
	internal void AdjustPathForApproach(ApproachRadius mineApproach, Vector3 currentPos)
	{
		// Edit end path
		if (_path.Count >= 2)
			_path[_path.Count-1] = mineApproach.GetPerimPosition(_path[_path.Count-2]);
		else if (_path.Count == 1)
			_path[_path.Count-1] = mineApproach.GetPerimPosition(currentPos);
	}
}
