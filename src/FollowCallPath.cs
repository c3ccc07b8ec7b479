using UnityEngine;

/// <summary>
/// Flies a called bird from its place on the call ring down to the landing circle around the
/// caller, along BirdCallSettings.CalcIncomingVector, then lands it angry at the player.
/// </summary>
public class FollowCallPath : MonoBehaviour
{
	private Vector3 _start;
	private Vector3 _landing;
	private Vector3 _right;
	private float _radius;
	private Tween _descend;

	/// <summary>
	/// Starts the descent from startPos towards caller, stopping landingCircle short of it, over
	/// timeToDescend seconds.
	/// </summary>
	public void Trigger(Vector3 startPos, GameObject caller, float radius, float landingCircle, float timeToDescend)
	{
		_start = startPos;
		_landing = BirdCallSettings.GetLandingPosition(startPos, caller.transform.position, landingCircle);
		_right = caller.transform.right;
		_radius = radius;
		_descend = new Tween(0.0f, 1.0f, timeToDescend);
		transform.position = startPos;
		GetComponent<Brain>().Animator.Play(AnimatorCritterStateIds.FlyId);
	}

	void Update()
	{
		if (_descend == null)
		{
			return;
		}

		_descend.Update(Time.deltaTime);
		Vector3 pos = BirdCallSettings.CalcIncomingVector(_descend.Value, _start, _landing, _right, _radius);
		Vector3 dir = pos - transform.position;
		dir.y = 0.0f;
		if (dir.magnitude > 0.001f)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
		transform.position = pos;

		if (_descend.IsFinished())
		{
			_descend = null;
			transform.position = _landing;
			Brain brain = GetComponent<Brain>();
			brain.Animator.Play(AnimatorCritterStateIds.LandId);
			brain.OnLand(null);
		}
	}
}
