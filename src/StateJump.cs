/*
 * Player jump state that moves the player along a spline built from the jump settings' markers.
 * OnEnter starts a tween from 0 to 1 over JumpSpeedSecs and sets the animator speed. Each Update
 * samples the spline at the tween value and moves the player there, unless a raycast along that
 * step hits the jump mask. Control returns to free control when the tween finishes or passes
 * ReturnPlayerControl. OnExit then deals slam damage within 2.5 units, restores animator speed and
 * shakes the camera for the landing.
 */
using System;
using UnityEngine;

public class StateJump : IState
{
	public const string Id = "jump";

	private StateMachine _sm;

	private Controller _controller;
	private CameraControlScript _cameraControlScript;
	
	private	PlayerScript _playerScript;
	private	JumpSettings _settings;
	private	Tween _tween;
	private	Spline _spline;
	
	public StateJump(StateMachine playerActions, Controller controller, CameraControlScript cameraControlScript)
	{
		_sm = playerActions;
		_controller = controller;
		_cameraControlScript = cameraControlScript;
		
		_playerScript = MainScript.Main.PlayerScript;
		_settings = _playerScript.JumpSettings;
	}

	public string IdForCompare
	{
		get
		{
			return Id;
		}
	}

	public void Update()
	{
		_cameraControlScript.UpdateCameraControls();

		_tween.Update(Time.deltaTime);

		Vector3 initPos = _playerScript.gameObject.transform.position;
		Vector3 pos = _spline.GetPositionOnLine(_tween.Value);

		Vector3 dir = pos - initPos;
		float dist = dir.magnitude;
		dir.Normalize();

		RaycastHit hit;
		// When the step would cross something on the jump mask, the player stays put but the tween
		// still advances, so the next frame aims at a later point. The dist check avoids a
		// zero-length ray.
		if (dist > 0f && Physics.Raycast(initPos, dir, out hit, dist, MainScript.Main.JumpHitMask.value))
		{
		
		}
		else
		{
			_playerScript.gameObject.transform.position = pos;
		}

		// For example, a ReturnPlayerControl of 0.9 ends the jump at 90% of the tween rather than
		// at its end.
		if (_tween.IsFinished() || _tween.Value > _settings.ReturnPlayerControl)
		{
			SoundEffectManager.Instance.OnPlayerLand(_playerScript.Stats.Gender);
			_sm.Change(StateFreeControl.Id);
		}
	}

	public void OnEnter(object data = null)
	{
		_playerScript.Animator.CrossFade(AnimatorStateIds.Jump[(int) _playerScript.EquipState][0], 0.1f);
		_tween = new Tween(0, 1, _settings.JumpSpeedSecs);

		_playerScript.Animator.speed = _settings.JumpAnimationSpeed;
		_spline = new Spline(_settings.MarkersAsList());

        SoundEffectManager.Instance.OnPlayerJump(_playerScript.Stats.Gender);
	}

    public void OnExit()
    {
		DoJumpSlamDamage();
		_playerScript.Animator.speed = 1;
		MainScript.Main.PlayerJumpLandShake();
    }

	public void DoJumpSlamDamage()
	{
		Collider[] hitColliders = Physics.OverlapSphere(
			_playerScript.transform.position,
			2.5f,
			MainScript.Main.PlayerSlamMask.value);
		for (int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders[i].gameObject == null)
			{
				continue;
			}
						
			GameObject obj = hitColliders[i].gameObject;

			// Only objects on the container layer react to the slam, through DashExplode.
			if (obj.layer == Layer.Container)
			{
				Debug.Log("Hit crate");

				ContainerScript container = obj.GetComponent<ContainerScript>();
				container.DashExplode();
			}
		}
	}

	public void OnTop()
	{
	}

	public void DebugDrawGizmos()
	{
		Vector3 lastPos;

		lastPos = new Vector3();

		// Draws 99 segments between 100 samples at 0, 0.01, … 0.99; the last stretch up to 1 is
		// not drawn.
		for (int i = 0; i < 100; i++)
		{
			float x = (float) i/(float) 100;
			Vector3 pos = _spline.GetPositionOnLine(x);
			if (i > 0)
			{
				Debug.DrawLine(lastPos, pos, Color.red);
			}

			lastPos = pos;
		}
	}

	public string DebugInfo { get { return Id; } }
}
