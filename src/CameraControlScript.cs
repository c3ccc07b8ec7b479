/*
 * Moves the player character and drives an isometric camera once per frame. PushData holds at most
 * one pending push (sphere, vector or none), and UpdateCameraControls reads it to replace the
 * frame's movement until its duration runs out. UpdateCameraControls is the per-frame entry point
 * and runs these steps in order: dust, controller polling, camera reset blending or manual
 * rotation, zoom, input into Velocity, facing, speed clamp, push, gravity, the CharacterController
 * move and finally the camera update. Awake must run first, because it caches the controller,
 * animator and Main and creates the helper objects that ResetRotation and
 * TransformForPlayerControl use.
 */
using System;
using UnityEngine;


/// <summary>
/// Each setter overwrites whatever push was active, and State changes only through SpherePush,
/// VectorPush and SetToEmpty.
/// </summary>
public class PushData {
	public enum ePushType {
		SpherePush,
		VectorPush,
		EmptyPush
	}

	/// <summary>
	/// Starting empty means a fresh PushData pushes nothing until a setter is called.
	/// </summary>
	private ePushType _state = ePushType.EmptyPush;

	public Vector3 SphereOrigin;
	public Vector3 Dir { get; set; }
	public float DirForce { get; set; }

	/// <summary>
	/// Radius around SphereOrigin in which a push acts; both push kinds shorten each frame's step
	/// so the player is not carried past it.
	/// </summary>
	public float Distance;
		
	public float PushDuration { get; set; }
	
	public ePushType State {
		get { return _state; }
	}

	public PushData() {
		SetToEmpty();
	}
	
	/// <summary>
	/// Only state and duration are reset; origin, direction, force and distance keep stale values
	/// that are ignored while State is EmptyPush.
	/// </summary>
	public void SetToEmpty() {
		_state = ePushType.EmptyPush;
		PushDuration = 0f;
	}
	
	/// <summary>
	/// Dir and DirForce are left as they were, because the sphere push in UpdateCameraControls gets
	/// its direction from U.CirclePointCheckXZ.
	/// </summary>
	public void SpherePush(Vector3 origin, float safeDistance, float duration) {
		_state = ePushType.SpherePush;	
		SphereOrigin = origin;
		Distance = safeDistance;
		PushDuration = duration;
	}

	/// <summary>
	/// origin and safeDistance bound the area where the push applies; dir is scaled by force and
	/// frame time each frame.
	/// </summary>
	public void VectorPush( Vector3 origin, Vector3 dir, float force, float safeDistance, float duration ) {
		_state = ePushType.VectorPush;
		SphereOrigin = origin;
		Dir = dir;
		DirForce = force;
		Distance = safeDistance;
		PushDuration = duration;	
	}
}


public class CameraControlScript : MonoBehaviour {
    public Camera Camera;
    public PlayerScript Player;

    [Range(0, 1)]
    public float DustInTrigger = 0.75f;
    /// <summary>
    /// Tracks whether TriggerDust currently treats dust as switched on.
    /// </summary>
    private bool _passedInTrigger = true;

    public float ZoomSpeed = 10f;

    public float RotationSpeed = 250f;
    [ShowFor("USER-PROGRAMMER")] public float RotateSmoothing = 3f;

    public IsoCamera IsoCamera { get; set; }

    public PushData PushData {
        get { return _pushdata; }
    }

    private float _rotLerp;
    public Vector3 PlayerForward;
    public Vector3 PlayerSide;
    public Vector3 DebugMoveDir;
    public float DebugX;
    public float DebugY;

    public bool DebugWalkLock = true;
    public Vector3 MoveForce;
    public Vector3 Velocity;

    public Controller Controller { get; set; }

    private float _currentSpeed;
    private float _targetSpeed;
    private PushData _pushdata = new PushData();
    private float _dustTicker;
    private CharacterController _characterController;
    private Animator _characterAnimator;
    private MainScript _main;

    /// <summary>
    /// Blends the camera from CameraOriginalRot to CameraResetRot; its Value runs from 0 to 1
    /// during a reset.
    /// </summary>
    private Tween _resetTween = new Tween(0, 0, 0);
    private bool _cameraResetting;

    /// <summary>
    /// Used only while ClampSpeed is set, as the per-second cap on the length of the movement step.
    /// </summary>
    public float ClampSpeedValue { get; set; }
    public bool ClampSpeed;

    public GameObject CameraOriginalRot;
    public GameObject CameraResetRot;

    public GameObject CameraForPlayer;

    void Awake() {
        IsoCamera = Camera.GetComponent<IsoCamera>();
        // Clears every culled layer from eventMask, so the camera sends mouse events only for
        // layers it does not render.
        Camera.eventMask &= ~Camera.cullingMask;
        _characterController = Player.Controller;
        _characterAnimator = Player.Animator;
        PlayerForward = new Vector3();
        PlayerSide = new Vector3();
        Controller = MainScript.Main.Controller;
        _main = MainScript.Main;

        // The three helper objects are parented beside this object and act only as stored
        // transforms.
        CameraResetRot = new GameObject();
        CameraResetRot.transform.parent = gameObject.transform.parent;

        CameraOriginalRot = new GameObject();
        CameraOriginalRot.transform.parent = gameObject.transform.parent;

        CameraForPlayer = new GameObject();
        CameraForPlayer.transform.parent = gameObject.transform.parent;
    }

    public void ResetRotation() {
        // Ignored while IsoCamera is overridden or a reset is already running, so a second call
        // cannot restart the blend midway.
        if (IsoCamera.Override || _cameraResetting) return;
        _cameraResetting = true;

        U.CopyTransform(IsoCamera.Camera.transform,CameraResetRot.transform);
        U.CopyTransform(IsoCamera.Camera.transform, CameraOriginalRot.transform);

        // The reset target is the current camera rotated back by AccumulatedRotation around the
        // focus point, which undoes the player's manual rotation.
        CameraResetRot.transform.RotateAround(IsoCamera.FocusV, IsoCamera.UpVector, -IsoCamera.AccumulatedRotation);
        float angle = U.LerpF(Quaternion.Angle(CameraResetRot.transform.rotation, IsoCamera.Camera.transform.rotation), 0, 360, 0, 1);
        // Duration is a quarter second plus up to another quarter, scaled by the angle between the
        // current and target rotations after it passes through U.LerpF.
        _resetTween.Construct(0, 1, .25f + .25f * angle, Tween.EaseInSine);
    }

    /// <summary>
    /// Stops the blend where it is, so the camera keeps its partly blended rotation and
    /// AccumulatedRotation is not cleared.
    /// </summary>
    public void CancelReset() {
        _cameraResetting = false;
    }

    public void UpdateCameraControls(bool processInput = true, bool processRotation = true, bool applyMove = true) {
		if (MainScript.Main.PlayerScript.IsPauseForEndOfGame()) {
			return;
		}

        // Dust runs before the Paused check below, so it keeps updating while paused; without
        // input it is forced off.
        if (processInput) {
            TriggerDust(_currentSpeed);
        }
        else {
			TriggerDust(0);
			Player.TurnOffDust();
        }

        if (MainScript.Main.PlayerScript.Paused) return;
        float dt = Time.deltaTime;

        // Only the local dt is capped: a 50 ms frame moves and turns the player as if it were 16
        // ms. The reset tween, rotation and pushes below read Time.deltaTime directly.
        if (MainScript.Main.VSyncSmoothPlayerMovement) {
            Time.maximumDeltaTime = 0.016f;
            if (dt > 0.016) dt = 0.016f;
        }

        // While the top state is StatePlayerTakeDamage the controller is not polled, so its values
        // from the last poll are reused.
        if (!(MainScript.Main.States.Top is StatePlayerTakeDamage)) {
			Controller.Update();
		}

        // During a reset the slerp overwrites the camera rotation every frame and manual rotation
        // is skipped; when the tween finishes, the rotation is snapped and AccumulatedRotation
        // zeroed.
        if (_cameraResetting) {
            _resetTween.Update(Time.deltaTime);
          
            IsoCamera.Camera.transform.rotation = Quaternion.Slerp(CameraOriginalRot.transform.rotation, CameraResetRot.transform.rotation, _resetTween.Value);
            if (_resetTween.IsFinished()) {
                IsoCamera.AccumulatedRotation = 0;
                IsoCamera.ResetRotation();
                IsoCamera.Camera.transform.rotation = CameraResetRot.transform.rotation;

                _cameraResetting = false;
            }
        }
        else {
            if (MainScript.Main.PlayerCanRotateCamera && !IsoCamera.Override) {
                // The rotation amount applies to this frame only, for example a stick value of 0.5
                // at 60 fps gives 0.5*250/60, about 2.08.
                _rotLerp = Controller.Rotation*RotationSpeed*Time.deltaTime;
                IsoCamera.Rotation = _rotLerp;
            }
        }

        UpdateZoomSnap(processInput);

        Vector3 moveDirection;
        // When input is not processed, Velocity keeps its last value, so the player keeps moving
        // as in the previous frame.
        if (processInput) {
            ProcessPlayerInput(out moveDirection);
        }

        if (processRotation && Velocity != Vector3.zero) {
            Vector3 targetDir = Velocity;
            targetDir.Normalize();
            _characterController.gameObject.transform.rotation = Quaternion.Slerp(_characterController.gameObject.transform.rotation,
                Quaternion.LookRotation(targetDir), Player.Stats.RotationSpeed*dt);
        }

        Vector3 moveVel = Velocity*dt;

        // Shortens the step but never lengthens it: with ClampSpeedValue 3 and dt 0.016 the step
        // is at most 0.048.
        if (ClampSpeed) {
            float s = Mathf.Min((ClampSpeedValue*dt), moveVel.magnitude);
            moveVel.Normalize();
            moveVel = moveVel*s;
        }

        // When pushed, the sphere push replaces the frame's movement, and the step is cut to the
        // remaining distance so it stops at the radius. The duration counts down whether or not a
        // push happened.
        if (_pushdata.State == PushData.ePushType.SpherePush) {
            Vector3 safePoint;
            float safePointDistance;
            bool pushed = U.CirclePointCheckXZ(_characterController.gameObject.transform.position,
                _pushdata.SphereOrigin, _pushdata.Distance, out safePointDistance, out safePoint);
            if (pushed) {
                Vector3 pushTarget = safePoint*Player.Movement.SprintSpeed*Time.deltaTime;
                float magnitude = pushTarget.magnitude;
                float safeDistanceRemainder = _pushdata.Distance - safePointDistance;
                if (magnitude > safeDistanceRemainder) {
                    pushTarget.Normalize();
                    pushTarget = pushTarget*safeDistanceRemainder;
                }

                moveVel = pushTarget;
            }

            _pushdata.PushDuration -= Time.deltaTime;
            if (_pushdata.PushDuration <= 0) {
                _pushdata.SetToEmpty();
            }
        }
        else if (_pushdata.State == PushData.ePushType.VectorPush) {
            Vector3 baseVector = _pushdata.Dir;
            // Inside Distance, movement becomes Dir*DirForce*deltaTime clipped to the remaining
            // distance: with Distance 5, the player at 4.9 and a step of 0.3, the step shrinks to
            // 0.1. Outside it, the duration is zeroed so the push ends this frame.
            float sq = Vector3.Distance(MainScript.Main.PlayerObject.transform.position, _pushdata.SphereOrigin);
            if (sq < _pushdata.Distance) {
                Vector3 newDir = baseVector*_pushdata.DirForce*Time.deltaTime;
                float magnitude = newDir.magnitude;
                float safeDistanceRemainder = _pushdata.Distance - sq;

                if (magnitude > safeDistanceRemainder) {
                    newDir.Normalize();
                    newDir = newDir*safeDistanceRemainder;
                }

                moveVel = newDir;
            }
            else {
                _pushdata.PushDuration = 0;
            }

            _pushdata.PushDuration -= Time.deltaTime;
            if (_pushdata.PushDuration <= 0) {
                _pushdata.SetToEmpty();
            }
        }

        // Gravity is a fixed downward step each frame, not an accumulating fall speed; it is added
        // after the pushes so they cannot cancel it.
        moveVel.y -= (_main.ActorGravity)*dt;

        // With applyMove false, everything is computed but nothing moves, and GrassBender is
        // notified only after a real move.
        if (applyMove) {
            _characterController.Move(moveVel);
            Player.GrassBender.CallAfterMoved();
        }

        // The camera updates last so that it follows the position after this frame's move.
        IsoCamera.UpdateCamera();
    }

    /// <summary>
    /// The camera's forward is flattened onto the XZ plane; Cross(forward, up) points to the
    /// camera's left, hence the -1 so positive x moves right. A camera looking straight down gives
    /// zero for both vectors.
    /// </summary>
    public Vector3 AxisToWorldDir(float x, float y) {
        PlayerForward = Camera.transform.forward;
        PlayerSide = Vector3.Cross(PlayerForward, Vector3.up);

        PlayerSide.y = 0;
        PlayerForward.y = 0;

        PlayerForward.Normalize();
        PlayerSide.Normalize();

        return x*PlayerSide*-1 + y*PlayerForward;
    }

    /// <summary>
    /// Direction comes from the shaped axes, while the speed tier uses the raw stick magnitude.
    /// Direction is normalized, so speed depends only on the tier: stand, walk, run or sprint.
    /// </summary>
    void ProcessPlayerInput(out Vector3 moveDirection) {
        float targetSpeed = 0f;

        float hAxis = Controller.SuperPower(Controller.Left.X, 2f);
        float vAxis = Controller.SuperPower(Controller.Left.Y, 2f);

        moveDirection = AxisToWorldDir(hAxis, vAxis);
        moveDirection.Normalize();

        Vector2 mag = new Vector2(Controller.Left.X, Controller.Left.Y);

        Velocity = moveDirection*1.0f;

        _characterAnimator.speed = 1;

        if (mag.magnitude < Player.Movement.WalkThreshold) {
            Player.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Stand;

            Velocity = Vector3.zero;
            moveDirection = Vector3.zero;

            // Standing drops the animator speed to zero at once and returns before the smoothing
            // at the end.
            _currentSpeed = 0;
            _targetSpeed = 0;
            _characterAnimator.SetFloat(AnimatorParamIds.SpeedId, _currentSpeed);
            return;
        }
        else if (mag.magnitude >= Player.Movement.WalkThreshold) {
            float speedMultiplier = 1;

            
            // SpeedUp and Bezerk use the same multiplier; the upgrade applies only if neither item
            // is active, and the multipliers never stack.
            if (Player.IsItemInEffect( eItemType.SpeedUp )) {
                speedMultiplier = _main.ItemSettings.SpeedUpMultiplier;
            }
            else if( Player.IsItemInEffect( eItemType.Bezerk ) ) {
                speedMultiplier = _main.ItemSettings.SpeedUpMultiplier;
            }
            else if (Player.HasUpgrade(eUpgrade.Player_Speed_Up)) {
                speedMultiplier = Player.UpgradeData.SpeedUpMutlipler;
            }

            if (Player.Movement.CanRun == false || mag.magnitude < Player.Movement.RunThreshold) {
                targetSpeed = Player.Movement.WalkAnimationSpeed;

                Velocity = moveDirection*Player.Movement.WalkSpeed*speedMultiplier;
				Player.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Walk;
                _targetSpeed = targetSpeed;
            }
            else if (Player.Movement.Sprinting == false) {
                _characterAnimator.speed = Player.Movement.RunAnimationSpeed;
                targetSpeed = 1f;
                Velocity = moveDirection*Player.Movement.RunSpeed*speedMultiplier;
                _targetSpeed = targetSpeed;
				Player.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Run;
            }
            else {
                targetSpeed = 1f;

                _characterAnimator.speed = Player.Movement.SprintAnimatorSpeed;
                Velocity = moveDirection*Player.Movement.SprintSpeed*speedMultiplier;
                _targetSpeed = targetSpeed;

				Player.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Sprint;

            }


        }

        // Each frame closes 5*deltaTime of the gap, about 8% at 60 fps.
        _currentSpeed = Mathf.Lerp(_currentSpeed, _targetSpeed, Time.deltaTime*5);
        _characterAnimator.SetFloat(AnimatorParamIds.SpeedId, _currentSpeed);
    }


    private void TriggerDust(float animSpeedValue) {
        // Dust depends on the controller's actual velocity, not on stick input, so pushes and
        // gravity can also count as movement.
        bool trigger = Player.Controller.velocity.magnitude > 0.1f;
        float dustFrequency = Player.DustStats.DustFrequency;
        float dustChance = Player.DustStats.DustEmitChance;

        // Sprinting makes the ticker wait five times longer between emission rolls and multiplies
        // the chance by five.
        if (Player.Movement.Sprinting) {
            dustFrequency *= 5;
            dustChance *= 5;
        }

        // Dust switches on at DustInTrigger and off below it; while dust is off the ticker is
        // reset, so random emissions happen only while it is on.
        if (_passedInTrigger && trigger) {
            _dustTicker += Time.deltaTime;

            if (animSpeedValue < DustInTrigger) {
                Player.TurnOffDust();
                _passedInTrigger = false;
            }
        }
        else {
            if (animSpeedValue >= DustInTrigger && trigger) {
                _passedInTrigger = true;
                Player.DustStats.TurnOnDust();
            }
            else {
                _dustTicker = 0;
            }
        }


        if (_dustTicker > dustFrequency && trigger) {
            if (UnityEngine.Random.value < dustChance) {
                Player.DustStats.TurnOnDust();
            }
            _dustTicker = 0;
        }

        // Stopping clears the ticker and the dust state no matter what the branches above did.
        if (!trigger) {
            _dustTicker = 0;
            Player.TurnOffDust();
            _passedInTrigger = false;
        }
    }

    void UpdateZoomSnap(bool processInput) {
        // Zoom input and right-stick X are combined by magnitude, so zoom -0.6 with X 0.8 gives
        // -1, the full end of the range.
        float zoom = Mathf.Clamp(Controller.Zoom, -1f, 0f);

        float zoomX = 0;
        if (processInput) zoomX = Controller.RightAxisX;

        Vector2 zoomInput = new Vector2(zoomX, zoom);

        zoom = Mathf.Clamp(zoomInput.magnitude*-1f, -1f, 0f);

        float targetDistance = U.LerpF(zoom, 0f, -1f, IsoCamera.DistanceMin, IsoCamera.DistanceMax);
        float targetElevation = U.LerpF(zoom, 0f, -1f, IsoCamera.ElevationMin, IsoCamera.ElevationMax);

        // Mathf.SmoothStep clamps its third argument to 0..1, so if ZoomSpeed*deltaTime exceeds 1
        // the camera snaps to the target.
        IsoCamera.Distance = Mathf.SmoothStep(IsoCamera.Distance, targetDistance, ZoomSpeed*Time.deltaTime);
        IsoCamera.Elevation = Mathf.SmoothStep(IsoCamera.Elevation, targetElevation, ZoomSpeed*Time.deltaTime);
    }

    /// <summary>
    /// Applies only the gravity step, without input, the dt cap, pushes or a GrassBender call.
    /// </summary>
    internal void GravityOnlyUpdate() {
        var moveVel = new Vector3();
        moveVel.y -= (_main.ActorGravity)*Time.deltaTime;
        _characterController.Move(moveVel);

    }

    internal void SetupEnvironmentEffects() {
        // All effects are disabled first so a previous zone's effects do not remain; zones not
        // listed end up with none.
        IsoCamera.DisableAllEnvEffects();

        switch (_main.JourneyData.Zone) {
            case eZone.Snow:
                IsoCamera.EnableSnowEffects();
                break;

            case eZone.Jungle:
                IsoCamera.EnableJungleEffects();
                break;

            case eZone.Atlantis:
                IsoCamera.EnableAtlantisEffects();
                break;

            case eZone.Swamp:
                IsoCamera.EnableSwampEffects();
                break;

            case eZone.Desert:
                IsoCamera.EnableDesertEffects();
                break;

            case eZone.Tutorial:
                IsoCamera.EnableJungleEffects();
                break;
        }
    }

    /// <summary>
    /// Returns the same helper transform on every call, so all callers share it.
    /// </summary>
    public Transform TransformForPlayerControl() {
        IsoCamera.SetTransformForPlayerControl(CameraForPlayer.transform);
        return CameraForPlayer.transform;
    }
}
