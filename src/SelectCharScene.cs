/*
 * Runs a character-select stage with two instances of one prefab: one walks in to CenterPos and
 * turns to the camera, and the other walks off to a point DistanceToOffScreen away along the
 * camera's right axis. Replace swaps which instance plays each role, starts both walks in the same
 * screen direction and dresses the newcomer. Update then drives each instance with its own state
 * enum, tween and footstep copy. Update does nothing while either instance is inactive, so
 * ShowAvatars must be called before any motion, and OnEnter snaps everything back to a standing
 * start.
 */
using UnityEngine;

public class SelectCharScene : MonoBehaviour {

    #region Public Serialized Variables

    public Camera Camera;
    /// <summary>
    /// Distance from CenterPos to each offscreen point, measured in world units along the camera's
    /// right vector.
    /// </summary>
    public float DistanceToOffScreen = 10.0f;
    /// <summary>
    /// Length of both the enter and exit tweens; it also scales the turn rate while walking, so 2 s
    /// gives a slerp factor of 4 per second.
    /// </summary>
    public float MoveTimeInSeconds = 2.0f;

    public float ZoomSpeed = 1.25f;

    public GameObject PrefabSelectorCharacter;
    public GameObject CenterPos;

    public Vector3 CameraEulerRotation = new Vector3(23.7f, 31.5f, 0.0f);

    #endregion

    #region Private Variables

    /// <summary>
    /// Zero-length placeholders until OnStartEntering and OnStartExiting build the real 0-to-1
    /// tweens.
    /// </summary>
    private Tween _enterTween = new Tween(0.0f, 0.0f, 0.0f);
    private Tween _exitTween = new Tween(0.0f, 0.0f, 0.0f);
    private Vector3 _exitTarget;
    private Vector3 _enterOrigin;

    private FootstepSettings _footstepSettingsEnter;
    private FootstepSettings _footstepSettingsExit;

    #endregion

    /// <summary>
    /// Seconds of standing before a bored idle plays; after each one it is rerolled between 4 and
    /// 12.
    /// </summary>
    private float IdleTimer = 4.0f;
    private float _idleTime = 0.0f;

    public enum eEnterState
    {
        Standing,
        Entering,
        Offscreen,
    }
    /// <summary>
    /// Not initialised here, so it starts at Standing, the enum's first value.
    /// </summary>
    public eEnterState EnterState;

    public enum eExitState
    {
        Exiting,
        Offscreen,
    }
    public eExitState ExitState = eExitState.Offscreen;

    public eAvatar EnteringAvatar = eAvatar.Castaway;
    /// <summary>
    /// Replace swaps these two references, so each field names a role rather than a fixed instance.
    /// </summary>
    public ClothesChanger EnteringPCGameObject;
    public ClothesChanger ExitingPCGameObject;

    public float SecsToWaitAfterAirPunchAnim = 1.25f;

    
    private Vector3 EnterTarget
    {
        get
        {
            return CenterPos.transform.position;
        }
    }

    public bool CanIdle {get;set;}

    public Vector3 StageRight
    {
        get
        {
            // With DistanceToOffScreen 10, CenterPos at the origin and a camera right axis of
            // (1,0,0), this gives (10,0,0); StageLeft below gives (-10,0,0).
            return CenterPos.transform.position + DistanceToOffScreen * Camera.gameObject.transform.right;
        }
    }
    public Vector3 StageLeft
    {
        get
        {
            return CenterPos.transform.position + DistanceToOffScreen * Camera.gameObject.transform.right * -1.0f;
        }
    }
    public void Awake()
    {
        // Both characters come from the same prefab; only the entering one is given EnteringAvatar
        // here, and OnEnter dresses both.
        GameObject playerObject = GameObject.Instantiate(PrefabSelectorCharacter) as GameObject;
        GameObject playerObject1 = GameObject.Instantiate(PrefabSelectorCharacter) as GameObject;

        playerObject.transform.parent = gameObject.transform;
        playerObject1.transform.parent = gameObject.transform;

        EnteringPCGameObject = playerObject.GetComponent<ClothesChanger>();
        ExitingPCGameObject = playerObject1.GetComponent<ClothesChanger>();

        EnteringPCGameObject.ChangeAvatar(EnteringAvatar);
        
        CanIdle = true;
    }

    public void Start()
    {
        // Each character gets its own copy of the player's footstep settings, so their move states
        // can differ from each other and from the player's.
        _footstepSettingsEnter = MainScript.Main.PlayerScript.Stats.Footsteps.CreateCopy();
        _footstepSettingsExit = MainScript.Main.PlayerScript.Stats.Footsteps.CreateCopy();
    }

    public void HideAvatars()
    {
        EnteringPCGameObject.gameObject.SetActive(false);
        ExitingPCGameObject.gameObject.SetActive(false);
    }

    public void ShowAvatars()
    {
        EnteringPCGameObject.gameObject.SetActive(true);
        ExitingPCGameObject.gameObject.SetActive(true);
    }

    public void PlayBored()
    {
        // Picks uniformly from the first row of IdleStates; the int overload of Random.Range
        // excludes the upper bound, so every index is valid for a non-empty row.
        int rand = Random.Range(0, AnimatorStateIds.IdleStates[0].Length);
        int idleState = AnimatorStateIds.IdleStates[0][rand];
        EnteringPCGameObject.Animator.Play(idleState);
    }

    public void Update()
    {
        // HideAvatars therefore freezes both state machines where they are.
        if (!EnteringPCGameObject.gameObject.activeSelf || !ExitingPCGameObject.gameObject.activeSelf)
        {
            return;
        }

        switch (EnterState)
        {
            case eEnterState.Standing:

                float speedToStop = 10.0f;
                UpdateToFaceCamera(speedToStop);

                // Eases the animator speed toward zero: at 60 fps the lerp factor is 10 * 1.75 /
                // 60 ≈ 0.29, so about 29 % of the remaining speed is shed each frame.
                float s = EnteringPCGameObject.Animator.GetFloat(AnimatorParamIds.SpeedId);
                s = Mathf.Lerp(s, 0.0f, speedToStop * 1.75f * Time.deltaTime);
                EnteringPCGameObject.Animator.SetFloat(AnimatorParamIds.SpeedId, s);

                _idleTime += Time.deltaTime;
                // CanIdle suppresses bored idles while the timer keeps running, so the first frame
                // after it turns true can trigger one at once.
                if (_idleTime > IdleTimer
                    && CanIdle)
                {
                    EnteringPCGameObject.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);

                    _idleTime = 0.0f;
                    IdleTimer = Random.Range(4.0f, 12.0f);
                    PlayBored();
                }

                break;

            case eEnterState.Offscreen:

                break;

            case eEnterState.Entering:

                _enterTween.Update(Time.deltaTime);

                // Near the end of the tween the character turns to the camera and its footsteps
                // switch to standing, while its position keeps closing in.
                if (_enterTween.Value > 0.85f)
                {
                    UpdateToFaceCamera(10.0f);
                    _footstepSettingsEnter.MoveState = FootstepSettings.eMoveState.Stand;
                }
                else
                {
                    // The look direction is flattened to the horizontal plane, so the character
                    // only yaws toward CenterPos.
                    Vector3 faceItVec = EnterTarget - EnteringPCGameObject.gameObject.transform.position;
                    faceItVec.y = 0.0f;
                    faceItVec.Normalize();
                    EnteringPCGameObject.gameObject.transform.rotation = Quaternion.Slerp(EnteringPCGameObject.gameObject.transform.rotation,
                                                                                          Quaternion.LookRotation(faceItVec),
                                                                                          MoveTimeInSeconds * 2.0f * Time.deltaTime);

                    _footstepSettingsEnter.MoveState = FootstepSettings.eMoveState.Run;
                }

                _footstepSettingsEnter.Update(1.0f);

                // Speed falls from 1 to 0 as the tween advances, blending the walk animation into
                // a stand.
                EnteringPCGameObject.Animator.SetFloat(AnimatorParamIds.SpeedId, Mathf.Max(0.0f, 1.0f - _enterTween.Value));
                // Lerps from the current position, not from _enterOrigin, so each frame closes the
                // tween value's fraction of the remaining gap; a tween value of 1 lands exactly on
                // the target.
                EnteringPCGameObject.transform.position = Vector3.Lerp(EnteringPCGameObject.transform.position, EnterTarget, _enterTween.Value);

                // Arrival within 0.01 units snaps to CenterPos, enters Standing and restarts the
                // idle countdown.
                if(PrettyMuchAtStandPosition())
                {
                    EnteringPCGameObject.transform.position = EnterTarget;
                    EnterState = eEnterState.Standing;
                    _idleTime = 0.0f;
                }
                break;
        }

        switch (ExitState)
        {
            case eExitState.Exiting:
                // Same steering as the entering walk, aimed at the exit point that OnStartExiting
                // chose.
                Vector3 faceItVec = _exitTarget - ExitingPCGameObject.gameObject.transform.position;
                faceItVec.y = 0.0f;
                faceItVec.Normalize();
                ExitingPCGameObject.gameObject.transform.rotation = Quaternion.Slerp(ExitingPCGameObject.gameObject.transform.rotation,
                                                                                      Quaternion.LookRotation(faceItVec),
                                                                                      MoveTimeInSeconds * 2.0f * Time.deltaTime);
                _exitTween.Update(Time.deltaTime);
                ExitingPCGameObject.Animator.SetFloat(AnimatorParamIds.SpeedId, 1.0f - _exitTween.Value);
                ExitingPCGameObject.transform.position = Vector3.Lerp(ExitingPCGameObject.transform.position, _exitTarget, _exitTween.Value);

                // The footsteps below still run on the frame the exit finishes; from the next
                // frame the Offscreen branch stops updating them.
                if (Vector3.Distance(ExitingPCGameObject.transform.position, _exitTarget) < 0.01)
                {
                    ExitingPCGameObject.transform.position = _exitTarget;
                    ExitState = eExitState.Offscreen;
                }

                 _footstepSettingsExit.MoveState = FootstepSettings.eMoveState.Run;
                _footstepSettingsExit.Update(1.0f);
                break;

            case eExitState.Offscreen:

                break;
        }
    }

    private void UpdateToFaceCamera(float speedToStop)
    {
        // Turns the entering character toward the camera around the vertical axis only;
        // speedToStop is the per-second slerp factor, which is 10 in both callers.
        Vector3 faceItVec = Camera.transform.position - EnteringPCGameObject.gameObject.transform.position;
        faceItVec.y = 0.0f;
        faceItVec.Normalize();
        EnteringPCGameObject.gameObject.transform.rotation = Quaternion.Slerp(EnteringPCGameObject.gameObject.transform.rotation, 
                                                                              Quaternion.LookRotation(faceItVec),
                                                                              speedToStop * Time.deltaTime);
    }

    public void OnDrawGizmos()
    {
        // Editor aid: spheres of radius 1 at CenterPos and at both offscreen points, joined by
        // lines along the camera's right axis.
        Vector3 right = Camera.gameObject.transform.right;
        Gizmos.DrawWireSphere(CenterPos.transform.position, 1.0f);
        Gizmos.DrawLine(CenterPos.transform.position, CenterPos.transform.position + DistanceToOffScreen * right);
        Gizmos.DrawWireSphere(CenterPos.transform.position + DistanceToOffScreen * right, 1.0f);
        Gizmos.DrawLine(CenterPos.transform.position, CenterPos.transform.position + DistanceToOffScreen * right * -1.0f);
        Gizmos.DrawWireSphere(CenterPos.transform.position + DistanceToOffScreen * right * -1.0f, 1.0f);
    }

    public bool CanReplace(eAvatar replacement)
    {
        // Replacing is allowed only once the current character has arrived and the new avatar
        // differs, so this check never allows interrupting a walk in progress.
        bool prettymuch = PrettyMuchAtStandPosition();
        bool ofDiff = !(EnteringAvatar == replacement);

        return prettymuch && ofDiff;
    }
    public void Replace(eAvatar replacement, int dir)
    {
        EnteringAvatar = replacement;
        
        // After the swap, the idle offscreen instance becomes the one walking in, and the one that
        // was standing walks out.
        ClothesChanger swapper = EnteringPCGameObject;
        EnteringPCGameObject = ExitingPCGameObject;
        ExitingPCGameObject = swapper;

        // OnStartExiting leaves the outgoing character where it stands; OnStartEntering then
        // teleports the incoming one to its origin.
        OnStartExiting(dir);
        OnStartEntering(dir);

        // The avatar is applied after the swap, so it dresses the instance now walking in.
        EnteringPCGameObject.ChangeAvatar(EnteringAvatar);
    }

    private void OnStartEntering(int dir)
    {
        EnterState = eEnterState.Entering;
        
        _enterTween = new Tween(0.0f, 1.0f, MoveTimeInSeconds, Tween.EaseInOutCirc);

        // With dir -1 the newcomer enters from StageLeft while OnStartExiting sends the other to
        // StageRight, so both move the same way across the screen; any other value reverses this.
        if (dir == -1)
        {
            _enterOrigin = StageLeft;
        }
        else
        {
            _enterOrigin = StageRight;
        }

        EnteringPCGameObject.gameObject.transform.position = _enterOrigin;
    }

    public bool PrettyMuchAtStandPosition()
    {
        // Arrival test shared by Update and CanReplace: within 0.01 units of CenterPos.
        return Vector3.Distance(EnteringPCGameObject.transform.position, EnterTarget) < 0.01;
    }

    private void OnStartExiting(int dir)
    {
        ExitState = eExitState.Exiting;
        
        _exitTween = new Tween(0.0f, 1.0f, MoveTimeInSeconds, Tween.EaseInOutCirc);

        if (dir == -1)
        {
            _exitTarget = StageRight;
        }
        else
        {
            _exitTarget = StageLeft;
        }
    }

    /// <summary>
    /// The data argument is not read. Resets the stage to a still pose: the entering character at
    /// CenterPos facing the camera horizontally, the exiting one parked at StageRight, and both
    /// dressed as EnteringAvatar.
    /// </summary>
    internal void OnEnter(object data = null)
    {
        CanIdle = true;

        EnteringPCGameObject.transform.position = CenterPos.transform.position;

        Vector3 lookPos = Camera.transform.position;
        lookPos.y = EnteringPCGameObject.transform.position.y;
        EnteringPCGameObject.transform.LookAt(lookPos);

        ExitingPCGameObject.transform.position = StageRight;

        EnteringPCGameObject.ChangeAvatar(EnteringAvatar);
        ExitingPCGameObject.ChangeAvatar(EnteringAvatar);

        EnterState = eEnterState.Standing;
        ExitState = eExitState.Offscreen;
    }

    internal void PlaySelectedAnim()
    {
        // The sound is chosen by the gender of the avatar the entering character is displaying.
        SoundEffectManager.Instance.OnCrewChooseCharacter(EnteringPCGameObject.Avatars[(int)EnteringPCGameObject.AvatarToDisplay].Gender);
        EnteringPCGameObject.Animator.Play(AnimatorParamIds.AirPunchId);
    }

    internal bool IsAvatarCentral(eAvatar avatar)
    {
        // Only the avatar currently entering can count as central; it must also be within 0.01
        // units of CenterPos and within 4 degrees of facing the camera.
        if(avatar != EnteringAvatar)
        {
            return false;
        }

        bool correctPos = Vector3.Distance(EnteringPCGameObject.transform.position, CenterPos.transform.position) < 0.01f;

        Vector3 faceItVec = Camera.transform.position - EnteringPCGameObject.gameObject.transform.position;
        faceItVec.y = 0.0f;
        faceItVec.Normalize();
        // A slerp factor of 1 yields the horizontal look-at rotation itself.
        Quaternion facingRotation = Quaternion.Slerp(EnteringPCGameObject.gameObject.transform.rotation,
                                                                              Quaternion.LookRotation(faceItVec),
                                                                              1.0f);

        // This compares the rotations themselves, so a yaw away from the camera is measured in full.
        float angle = Quaternion.Angle(facingRotation, EnteringPCGameObject.transform.rotation);

        bool correctRotation = angle < 4.0f;

        return correctPos && correctRotation;
    }
}
