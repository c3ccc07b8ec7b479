/*
 * Runs a boss charge attack as a per-frame state machine. The attack goes from a telegraph wait
 * (or a camera cutscene when entered from the intro) through a jump up, a shadow that tracks the
 * player, a drop attack and a short aim at the player. The boss then charges forward until it
 * strikes a wall or a charge limit, is knocked back, stays dizzy, gets up, jumps out and lands at
 * the canon. IState.Update advances the current state using countdowns, tweens and the cutscenes
 * that StateBossRoom prepares, while OnHit applies player damage during the vulnerable window.
 * Init must run before OnEnter, because almost every step reads the stored settings and room
 * state.
 */
using UnityEngine;
using System.Collections;
using CutSceneOps;

public class ChargeCycle : MonoBehaviour, IState, ICycle
{
    /// <summary>
    /// Returned by both DebugInfo and IdForCompare.
    /// </summary>
    public static readonly string Id = "charge_cycle";

    /// <summary>
    /// Update steps through these values roughly in declared order, ending at Finished;
    /// CameraToCanon is entered only from the intro path of OnEnter.
    /// </summary>
    public enum eChargeState
    {
        Telegraph,
        CameraToCanon,
        JumpUp,
        ShadowTrack,
        AttackDrop,
        PreChargeTrack,
        Charge,
        ChargeKnockback,
        Dizzy,
        GetUp,
        JumpOut,
        CanonLand,
        Finished,
    }
    
    /// <summary>
    /// Length of the final Wait op in the attack-drop cutscene, so it delays the move to
    /// PreChargeTrack.
    /// </summary>
    public float GroundPunchWait = 1f;
    /// <summary>
    /// Seconds spent in PreChargeTrack, turning toward the player, before the charge starts.
    /// </summary>
    public float TrackTime = 1f;
    /// <summary>
    /// Slerp rate per second used by OrientateToPlayer; it is multiplied by 2.5 when the player is
    /// closer than 3 units.
    /// </summary>
    public float TrackSpeed = 3f;
    /// <summary>
    /// Horizontal charge speed in units per second; it is scaled by Time.deltaTime each frame.
    /// </summary>
    public float ChargeSpeed = 5f;
    /// <summary>
    /// Starting value of the dizzy countdown; OnHit also measures elapsed daze time against it.
    /// </summary>
    public float DazeDuration = 2f;
    public int ChargeDamage = 40;
    public float WideSweepSphereRadius = 2f;
    /// <summary>
    /// Copied into _timeOut when the charge begins and decremented during the charge.
    /// </summary>
    public float ChargeTimeout = .6f;
    /// <summary>
    /// How far the knockback carries the boss, measured from its position at impact.
    /// </summary>
    public float KnockbackDistance = 3f;

    /// <summary>
    /// Duration of the knockback tween, after which the boss becomes dizzy.
    /// </summary>
    private float KnockBackTime = .4f;
    /// <summary>
    /// Seconds in GetUp before the jump out begins.
    /// </summary>
    private float GetUpTime = 1.03f;

    /// <summary>
    /// One cutscene slot shared in turn by the jump up, attack drop, jump out and canon land
    /// states, each of which replaces it.
    /// </summary>
    CutScene _bossJump = null;

    /// <summary>
    /// Starts at Finished, so IsFinished reports true until OnEnter runs.
    /// </summary>
    private eChargeState _state = eChargeState.Finished;

    /// <summary>
    /// Target state after the camera cutscene; the CameraToCanon case acts only on JumpUp.
    /// </summary>
    private eChargeState _nextState;

    private CutScene _toCanonCutscene;

    private Tween _bossTrackTween;

    public eTrackType TrackType;
    private BossLevelSettings _settings;
    private StateBossRoom _roomState;

    /// <summary>
    /// Counts down from AngryDuration during Telegraph.
    /// </summary>
    private float _preCanonTelegraphWait;

    /// <summary>
    /// Chooses how much to snap rotation toward the player when the charge starts; any other value
    /// leaves rotation as tracked.
    /// </summary>
    public ePreChargeFudge PreChargeFudge;

    public int ChargeDamageVariance;

    /// <summary>
    /// Sampled with 1 minus the knockback tween value, so the input runs from 1 down to 0 and the
    /// output is the lerp factor from knockback origin to destination.
    /// </summary>
    public AnimationCurve KnockbackSlowDown;

    /// <summary>
    /// Instantiated once in Init and reused for every wall hit.
    /// </summary>
    public ParticleSystem PrefabBossWallCollisionParticle;
    
    /// <summary>
    /// Layers hit by the 5-unit wall raycast that places the impact effect and picks the knockback
    /// normal.
    /// </summary>
    [ShowForAttribute("USER-PROGRAMMER")]
    public LayerMask ColliderMask;

    public bool DebugCollisionSphere;

    /// <summary>
    /// When set, Update returns at PreChargeTrack, so the boss freezes there and never charges.
    /// </summary>
    [ShowForAttribute("USER-PROGRAMMER")]
    public bool DebugDoNullState;

    /// <summary>
    /// Each frame, first runs the hit-meta timer whatever the state, then advances only the current
    /// state's logic.
    /// </summary>
    void IState.Update()
    {
        // A value of -1 means the timer is idle; ExitDizzy arms it with 0.5 seconds, after which
        // the sit hit meta is hidden.
        if (_chargeHitMetaOffCounter != -1)
        {
            _chargeHitMetaOffCounter -= Time.deltaTime;

            if (_chargeHitMetaOffCounter <= 0f)
            {
                Debug.Log("Turning off special case hit meta");
                Boss.HitMetaForSit.gameObject.SetActive(false);
                _chargeHitMetaOffCounter = -1f;
            }
        }

        switch (State)
        {
            case eChargeState.Telegraph:
                _preCanonTelegraphWait -= Time.deltaTime;
                if (_preCanonTelegraphWait <= 0)
                {
                    EnterJumpUp();
                }
                break;
                
            case eChargeState.CameraToCanon:
                
                // The cutscene advances only while in this state; if _nextState is not JumpUp,
                // nothing leaves CameraToCanon.
                _toCanonCutscene.Update();
                
                if (_toCanonCutscene.IsFinished)
                {
                    switch (_nextState)
                    {
                        case eChargeState.JumpUp:      
                            EnterJumpUp();
                            break;
                    }
                }
                
                break;
                
            case eChargeState.JumpUp:
                _bossJump.Update();                
                if (_bossJump.IsFinished)
                {
                    Debug.Log("ENTERED SHADOW TRACK");
                    // The character controller stays off while the shadow tracks and through the
                    // drop, and it is re-enabled when the charge starts.
                    _roomState.BossBrain.CharacterController.enabled = false;
                    // The 0-to-1 tween over ShadowTrackDuration drives the projector size between
                    // ShadowMinRadius and ShadowMaxRadius.
                    _bossTrackTween = new Tween(0f, 1f, _settings.PirateBossSettings.ShadowTrackDuration);                  
                    State = eChargeState.ShadowTrack;
                }
                break;
            case eChargeState.ShadowTrack:
                _bossTrackTween.Update(Time.deltaTime);
                _roomState.TrackPlayer();
                Boss.Projector.orthographicSize = U.LerpF(_bossTrackTween.Value, 0f, 1f, _settings.PirateBossSettings.ShadowMinRadius, _settings.PirateBossSettings.ShadowMaxRadius);
                if (_bossTrackTween.IsFinished())
                {
                    EnterAttackDrop();
                }
                break;

            case eChargeState.AttackDrop:
                _bossJump.Update();
                if (_bossJump.IsFinished)
                {
                    // The drop cutscene has finished, so tracking starts with a full TrackTime
                    // countdown.
                    _trackCounter = TrackTime;
                    State = eChargeState.PreChargeTrack;
                }
                break;

            case eChargeState.PreChargeTrack:
                if (DebugDoNullState)
                    return;

                _trackCounter -= Time.deltaTime;

                if (TrackType == eTrackType.FacePlayer)
                {
                    OrientateToPlayer();
                }

                // Once tracking time is used up, movement is re-enabled, the charge loop plays and
                // an optional final snap toward the player is applied.
                if (_trackCounter <= 0)
                {
                    _roomState.BossBrain.CharacterController.enabled = true;
                    Animator.Play(AnimatorParamIds.BossChargeLoopId);
                    
                    // HardAlign slerps by this fraction: 0.1 turns the boss a tenth of the way to
                    // the player, 0.33 about a third, and 1 faces the player exactly.
                    if (PreChargeFudge == ePreChargeFudge.ALittle)
                    {
                        HardAlign(.1f);
                    }
                    else if (PreChargeFudge == ePreChargeFudge.ALot)
                    {
                        HardAlign(.33f);
                    }
                    else if(PreChargeFudge == ePreChargeFudge.AlwaysAlign )
                    {
                        HardAlign(1f);
                    }

                    // The collision radius is off for the whole charge; it comes back on when the
                    // knockback ends and in OnExit.
                    _roomState.BossBrain.Stats.CollisionRadiusActive = false;
                    _timeOut = ChargeTimeout;

                    State = eChargeState.Charge;                 
                }
                
                break;
            
            case eChargeState.Charge:
                         
                // The forward vector is flattened to the ground plane and normalised, so a tilted
                // boss does not charge up or down. For example, at ChargeSpeed 5 and deltaTime
                // 0.02 the step is 0.1 units, plus ActorGravity taken off y.
                Vector3 fwd = Boss.gameObject.transform.forward;
                fwd.y = 0;
                fwd.Normalize();
                Vector3 pos = fwd;
                pos.y = 0f;
                pos *= ChargeSpeed;
                pos *= Time.deltaTime;
                pos.y -= MainScript.Main.ActorGravity;

                _timeOut -= Time.deltaTime;

                // The collision check sets the knockback origin and destination before the state
                // switches, so ChargeKnockback has its endpoints ready on the next frame.
                if (CheckForChargeCollisions() == eCollisionType.HitWall)
                {
                    SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.HitWall);
                    State = eChargeState.ChargeKnockback;
                    _knockbackTween = new Tween(0, 1, KnockBackTime);
                    Animator.Play(AnimatorParamIds.BossChargeCollideId);
                    // Opens the window in which OnHit can damage the boss, and shows the sit hit
                    // meta until ExitDizzy arms its timer.
                    _roomState.SendMessage(eBossMessage.VunerableOn);
                    Boss.HitMetaForSit.gameObject.SetActive(true);
                }

                // The move is still applied on the frame a wall is hit, because it sits after the
                // collision branch.
                _roomState.BossBrain.CharacterController.Move(pos);

                break;

            case eChargeState.ChargeKnockback:
                _knockbackTween.Update(Time.deltaTime);
                float slowDown = KnockbackSlowDown.Evaluate( 1- _knockbackTween.Value);
                // Position is set directly, not through the character controller, so the knockback
                // path is not blocked by collisions.
                Boss.gameObject.transform.position = Vector3.Lerp(_knockbackOrigin, _knockbackDestination, slowDown);

                if(_knockbackTween.IsFinished())
                {
                    // The daze countdown starts from DazeDuration here; a player hit in OnHit can
                    // shorten it.
                    _dazeCounter = DazeDuration;
                    _roomState.BossBrain.Stats.CollisionRadiusActive = true;
                    State = eChargeState.Dizzy;
                }
                break;

            case eChargeState.Dizzy:
                _dazeCounter -= Time.deltaTime;
                if (_dazeCounter <= 0f)
                {
                    ExitDizzy();
                }
                break;

            case eChargeState.GetUp:
                _getUpCounter -= Time.deltaTime;
                if(_getUpCounter <= 0)
                {
                    EnterJumpOutOfArena();
                }         
                break;

            case eChargeState.JumpOut:
                _bossJump.Update();
                if(_bossJump.IsFinished)
                {
                    EnterCanonLand();
                }
                break;

            case eChargeState.CanonLand:
                // Reaching Finished makes IsFinished return true, which is how the cycle reports
                // completion.
                _bossJump.Update();

                if(_bossJump.IsFinished)
                {
                    State = eChargeState.Finished;
                }

                break;
        }
    }

    /// <summary>
    /// A boxed true in data selects the intro path through the camera cutscene; null, false or any
    /// other value starts at Telegraph. Stone skin is turned on in both cases.
    /// </summary>
    void IState.OnEnter(object data = null)
    {
        EnterTag = eEnterTag.FromCycle;
        if (data != null && data is bool && ((bool)data == true))
        {
            EnterTag = eEnterTag.FromIntro;
        }
        // Clears any hit-meta timer left over from an earlier run of the cycle.
        _chargeHitMetaOffCounter = -1f;
        if (EnterTag == eEnterTag.FromCycle)
        {
            State = eChargeState.Telegraph;
            _preCanonTelegraphWait = _settings.PirateBossSettings.AngryDuration;
            EnterTag = eEnterTag.FromCycle;
        }
        else
        {
            EnterCameraToCanon(eChargeState.JumpUp);
        }
        _roomState.BossBrain.HitMeta.StoneSkinOn();
    }

    /// <summary>
    /// Undoes charge side effects in case the state is left early: the collision radius, the player
    /// layer that a knockback may still hold, and the slam hit meta.
    /// </summary>
    void IState.OnExit()
    {
        _roomState.BossBrain.Stats.CollisionRadiusActive = true;
        MainScript.Main.PlayerObject.layer = Layer.Player;
        Boss.HitMetaForSlam.gameObject.SetActive(false);
    }

    void IState.OnTop()
    {
    }

    string IState.DebugInfo
    {
        get
        {
            return Id;
        }
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public eChargeState State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    /// <summary>
    /// Stores the settings and room state that every other method reads through _settings,
    /// _roomState, Boss and Animator. It also makes one wall-impact particle parented to this
    /// object, which OnBossStateFinished destroys.
    /// </summary>
    public void Init ( BossLevelSettings bossSettings, StateBossRoom bossRoomState)
    {
        _settings = bossSettings;
        _roomState = bossRoomState;

        var go = Instantiate(PrefabBossWallCollisionParticle.gameObject) as GameObject;
        _bossWallCollisionParticle = go.GetComponent<ParticleSystem>();
        go.transform.parent = this.gameObject.transform;        
    }

    /// <summary>
    /// amount is the slerp fraction toward the player's heading, from 0 (no change) to 1 (exact).
    /// It also refreshes the cached direction and distance to the player.
    /// </summary>
    void HardAlign( float amount)
    {
        Brain brain = _roomState.BossBrain;

        brain.CalcPreyHeadingDir(out _dirToPlayer, out _distanceToPlayer);
        Boss.gameObject.transform.rotation = Quaternion.Slerp(Boss.gameObject.transform.rotation, Quaternion.LookRotation(_dirToPlayer), amount);
    }

    /// <summary>
    /// Called when the daze runs out and when a hit kills the boss. It moves to GetUp and starts
    /// the 0.5-second timer that Update uses to hide the sit hit meta.
    /// </summary>
    void ExitDizzy()
    {        
        State = eChargeState.GetUp;
        _getUpCounter = GetUpTime;
        _roomState.DizzyEffect.TurnOff(.5f);
        _chargeHitMetaOffCounter = .5f;
        Animator.Play(AnimatorParamIds.BossDizzyToIdleId);
        SoundEffectManager.Instance.StopLoop(eLoopingSound.BossDaze);
    }

    /// <summary>
    /// Restores the player's layers after the knockback window that CheckForChargeCollisions opens
    /// with a 1.25-second timeout.
    /// </summary>
    IEnumerator OnPlayerKnockback(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        MainScript.Main.PlayerObject.layer = Layer.Player;
        MainScript.Main.PlayerScript.HitMeta.gameObject.layer = Layer.Slashable;
    }

    /// <summary>
    /// Knocks the boss straight back along its heading at the same height. For example, a boss at
    /// (0,0,10) facing +z with KnockbackDistance 3 goes to (0,0,7).
    /// </summary>
    private void SetKnockbackAgainstHeading()
    {
        _knockbackOrigin = Boss.transform.position;
        _knockbackDestination = _knockbackOrigin - Boss.transform.forward * this.KnockbackDistance;
        _knockbackDestination.y = _knockbackOrigin.y;
    }

    /// <summary>
    /// Probes a sphere placed 1.25 up and 0.45 ahead of the boss. The first Default or Terrain
    /// collider, or the first colliding hit meta, ends the scan, while bush hits are damaged and
    /// the scan continues. If nothing has stopped the boss yet, the charge-limit planes are tested
    /// next. When HitWall is returned, the knockback endpoints have already been written.
    /// </summary>
    eCollisionType CheckForChargeCollisions()
    {
        eCollisionType type = eCollisionType.NothingToWorryAbout;
        Vector3 center = this._roomState.Boss.gameObject.transform.position + new Vector3(0f, 1.25f, 0f) + this._roomState.Boss.gameObject.transform.forward * .45f;

        float collisionSphereRadius = this.WideSweepSphereRadius;
        if (DebugCollisionSphere)
            U.DropDebugSphere(center, collisionSphereRadius, .1f, false);
        
        Collider[] colliders = Physics.OverlapSphere(center, collisionSphereRadius, (int)MainScript.Main.BulletManager.HitMask);
        for (int i = 0; i < colliders.Length;i++ )
        {
            Collider c = colliders[i];


            // Skips the boss's own hit meta, which would otherwise always overlap the sphere.
            if (c.gameObject == this._roomState.BossBrain.HitMeta.gameObject)
                continue;
            
            // World geometry counts as a wall. The raycast starts at the boss's base and looks up
            // to 5 units ahead; a hit bounces the boss along the surface normal, and a miss knocks
            // it straight back.
            if (c.gameObject.layer == Layer.Default || c.gameObject.layer == Layer.Terrain)
            {
                RaycastHit hit;
                if (Physics.Raycast(new Ray(this._roomState.Boss.gameObject.transform.position, Boss.gameObject.transform.forward), out hit, 5f, (int)ColliderMask, QueryTriggerInteraction.Ignore))
                {
                    _bossWallCollisionParticle.transform.position = hit.point;
                    _bossWallCollisionParticle.transform.forward = hit.normal;
                    _bossWallCollisionParticle.Clear(true);
                    _bossWallCollisionParticle.Play();

                    _knockbackOrigin = Boss.transform.position;
                    _knockbackDestination = _knockbackOrigin + hit.normal * this.KnockbackDistance;
                    _knockbackDestination.y = _knockbackOrigin.y;
                }
                else
                {
                    SetKnockbackAgainstHeading();
                }
                type = eCollisionType.HitWall;
                break;
            }
            
            HitMeta hitMeta = c.gameObject.GetComponent<HitMeta>();
            
            // Bushes are damaged without the IsCollision test and without a break, so one charge
            // can cut through several bushes and keep going.
            if (hitMeta.gameObject.tag == "bush")
            {
                int bossChargeDamage = this.ChargeDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0f, 1f, -1f, 1f) * this.ChargeDamageVariance);
                hitMeta.OnHit(this._roomState.Boss.gameObject.transform.forward, center, bossChargeDamage, this._roomState.Boss.gameObject, eHitType.Default);
            }
            else if (hitMeta.IsCollision(center, collisionSphereRadius))
            {
                if (hitMeta.CanBeHit)
                {
                    int bossChargeDamage = this.ChargeDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0f, 1f, -1f, 1f) * this.ChargeDamageVariance);
                    hitMeta.OnHit(this._roomState.Boss.gameObject.transform.forward, center, bossChargeDamage, this._roomState.Boss.gameObject, eHitType.Default);                    
                }
				else
				{
					// A hit meta that collides but cannot be hit stops the charge like a wall,
					// with a straight-back knockback.
					SetKnockbackAgainstHeading();
					type = eCollisionType.HitWall;
					break;
				}
                // If the hit meta's parent is on the Player layer, the player is shoved sideways,
                // toward the boss's right when the angle is positive and its left otherwise. The
                // shove moves them 20 × 0.02 = 0.4 units at once, and they stay on the knockback
                // layer for 1.25 seconds.
                if (hitMeta.gameObject.transform.parent != null)
                {
                    GameObject obj = hitMeta.gameObject.transform.parent.gameObject;
                    if (obj.layer == Layer.Player)
                    {
                        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.HitPlayer);
                        Vector3 dir;
                        float angle = U.AngleAroundAxis(this._roomState.Boss.gameObject.transform.forward, MainScript.Main.PlayerObject.transform.position - this._roomState.Boss.transform.position, Vector3.up);

                        if (angle > 0)
                        {
                            dir = this._roomState.Boss.gameObject.transform.right * 1f;
                        }
                        else
                        {
                            dir = this._roomState.Boss.gameObject.transform.right * -1f;
                        }
                        float pushDistance = 20f;
                        MainScript.Main.CameraController.PushData.VectorPush(this._roomState.Boss.gameObject.transform.position, dir, pushDistance, 2.5f, 1.25f);
                        obj.gameObject.layer = Layer.PlayerKnockback;
                        MainScript.Main.PlayerScript.HitMeta.gameObject.layer = Layer.PlayerKnockback;
                        MainScript.Main.PlayerScript.Controller.Move(dir * pushDistance * .02f);
                        StartCoroutine(OnPlayerKnockback(1.25f));
                    }
                }
                // After the first colliding hit meta, whether player or not, no further colliders
                // are checked this frame.
                break;
            }
        }

        // Charge limits are planes through each limit object with normal along its forward. A
        // positive distance means the point 0.5 ahead of the boss has crossed to the front side,
        // and the boss is knocked back against that forward.
        if (type != eCollisionType.HitWall)
        {
            Vector3 raycastCenter = this._roomState.Boss.gameObject.transform.position + this._roomState.Boss.gameObject.transform.forward * .5f;
            for (int i = 0; i < this._settings.PirateBossSettings.ChargeLimits.Length; i++)
            {
                GameObject chargeLimit = this._settings.PirateBossSettings.ChargeLimits[i];
                Vector3 limitPos = chargeLimit.transform.position;
                // Moves the plane's point to the probe's height so that only horizontal placement
                // decides the crossing.
                limitPos.y = raycastCenter.y;

                Plane plane = new Plane(chargeLimit.transform.forward, limitPos);
                float distance = plane.GetDistanceToPoint(raycastCenter);

                if (distance > 0)
                {
                    _bossWallCollisionParticle.transform.position = raycastCenter;
                    _bossWallCollisionParticle.transform.forward = chargeLimit.transform.forward;
                    _bossWallCollisionParticle.Clear(true);
                    _bossWallCollisionParticle.Play();

                    _knockbackOrigin = Boss.transform.position;
                    _knockbackDestination = _knockbackOrigin + chargeLimit.transform.forward * -1f * this.KnockbackDistance;
                    _knockbackDestination.y = _knockbackOrigin.y;
                    type = eCollisionType.HitWall;
                    break;
                }
            }
        }

        return type;
    }

    /// <summary>
    /// Turns the boss toward the player by a fraction of trackSpeed × deltaTime each frame. For
    /// example, TrackSpeed 3 at deltaTime 0.02 gives 0.06, and 0.15 when the player is within 3
    /// units.
    /// </summary>
    void OrientateToPlayer()
    {
        Brain brain = _roomState.BossBrain;
        brain.CalcPreyHeadingDir(out _dirToPlayer, out _distanceToPlayer);

        float trackSpeed = TrackSpeed;
        if (_distanceToPlayer < 3f)
        {
            trackSpeed *= 2.5f;
        }

        Boss.gameObject.transform.rotation = Quaternion.Slerp(Boss.gameObject.transform.rotation, Quaternion.LookRotation(_dirToPlayer), trackSpeed * Time.deltaTime);
    }
    /// <summary>
    /// Records the camera position, takes the camera cutscene from the room state and stores where
    /// to go once it ends.
    /// </summary>
    void EnterCameraToCanon(eChargeState postState)
    {
        _originalCamPos = MainScript.Main.CameraController.Camera.gameObject.transform.position;

        _toCanonCutscene = _roomState.PrepareCameraToCanon();
        _nextState = postState;
        State = eChargeState.CameraToCanon;
    }

    public bool IsFinished()
    {
        return this._state == eChargeState.Finished;
    }

    /// <summary>
    /// Resets the once-per-turn hit flag and builds the drop cutscene. The boss lands at its
    /// current x and z at height 4, with a land effect, a sound, a message to the room state, an
    /// explosion and the ground-punch wait.
    /// </summary>
    void EnterAttackDrop()
    {
        Debug.Log("ENTERED ATTACK DROP");
        _roomState.HasBossBeenHitThisTurn = false;

        Vector3 bossEndPos = new Vector3(Boss.gameObject.transform.position.x, 4f, Boss.gameObject.transform.position.z);
        _bossJump = new CutScene(new ICutSceneOp[] {
        new Animate(Animator, AnimatorParamIds.BossJumpInPunchId, false, false),        
        new Translate(Boss.gameObject, bossEndPos, _settings.PirateBossSettings.JumpDropTime, Tween.EaseInExpo, true),
        new ParticleEffect(_settings.PirateBossSettings.Land,bossEndPos),
        new PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpAttack),
        new SendBossMessage(_roomState, eBossMessage.BossHasDoneAttackDrop),
        new DropExplosion(Boss.gameObject, bossEndPos, _settings.PirateBossSettings.PrefabExplosion, _settings.PirateBossSettings.JumpDamage, _settings.PirateBossSettings.JumpDamageVariance, _settings.PirateBossSettings.DamageRadius),
        new Wait(GroundPunchWait),
        }, false);

        State = eChargeState.AttackDrop;
    }
    
    /// <summary>
    /// The JumpUp, JumpOut and CanonLand entries all replace the shared _bossJump with a cutscene
    /// from the room state before switching state, so Update never advances a stale cutscene.
    /// </summary>
    void EnterJumpUp()
    {
        Debug.Log("ENTERED JUMP UP");
        _bossJump = _roomState.PrepareForJumpUp();            
        State = eChargeState.JumpUp;                     
    }

    void EnterJumpOutOfArena()
    {
        Debug.Log("ENTERED JUMP OUT");
        _bossJump = _roomState.PrepareForJumpOut(eJumpOut.FromStand);
        State = eChargeState.JumpOut;
    }

    void EnterCanonLand()
    {
        Debug.Log("ENTERED CANON LAND");
        _bossJump = _roomState.PrepareCanonLand();
        State = eChargeState.CanonLand;
    }

    /// <summary>
    /// Records the attacker and hit type even for hits it then rejects. Damage lands only while the
    /// boss is vulnerable, the attacker is on the Player or PlayerKnockback layer, and no hit has
    /// landed this turn; a repeat hit clears CanTakeHit.
    /// </summary>
    public void OnHit(GameObject attacker, int damage, eHitType type)
    {
        Brain brain = _roomState.BossBrain;
        brain.Tracker.Hitter = attacker;
        brain.LastHitType = type;

        if (!_roomState.BossIsVunerable)
        {
            Debug.Log("Returning because boss not set to vunreable");
            return;
        }

        if ((attacker.layer != Layer.Player) && (attacker.layer != Layer.PlayerKnockback) )
        {
            Debug.Log("Returning because attacker layer in not player");
            return;
        }
        if (_roomState.HasBossBeenHitThisTurn)
        {
            Debug.Log("Returning because boss has already been hit");
            if (_roomState.CanTakeHit)
            {
                _roomState.CanTakeHit = false;
            }
            return;
        }
        _roomState.HasBossBeenHitThisTurn = true;
        Debug.Log("HITTING BOSS");

        brain.DoBossDamage(attacker, damage);
        _roomState.CanTakeHit = false;
        // This is how long the boss has already been dazed. If that exceeds DazeDurationOnceHit,
        // what is left of the daze is cut to at most DazeDurationOnceHit.
        float timeDazed = this.DazeDuration - _dazeCounter;
        
        // For example, with DazeDuration 2 and DazeDurationOnceHit 0.5, a hit at counter 1.2 gives
        // timeDazed 0.8, so the counter drops to 0.5. A hit at counter 1.8 gives timeDazed 0.2, so
        // the counter is unchanged.
        if (timeDazed > _settings.PirateBossSettings.DazeDurationOnceHit)
        {
            _dazeCounter = Mathf.Min(_dazeCounter, _settings.PirateBossSettings.DazeDurationOnceHit);
        }

        MainScript.Main.PlayerLandHitScreenShake();
        _roomState.BossHealth--;
        // At zero health the boss is briefly invincible, the death is reported, and ExitDizzy
        // moves it to GetUp at once.
        if (_roomState.BossHealth <= 0)
        {
            brain.TriggerInvincibility(.3f);
            _roomState.OnBossKilled(eDeathOut.FromSitDizzyLoop);
            ExitDizzy();
        }
    }

    /// <summary>
    /// Destroys the particle object that Init created; the check covers a particle that is already
    /// gone.
    /// </summary>
    public void OnBossStateFinished()
    {
        if (_bossWallCollisionParticle)
        {
            Destroy(_bossWallCollisionParticle.gameObject);
        }
    }

    /// <summary>
    /// Animator and Boss read through _roomState, so they are unusable before Init.
    /// </summary>
    private Animator Animator
    {
        get
        {
            return _roomState.Animator;
        }
    }

    private PirateSettings Boss
    {
        get
        {
            return _roomState.Boss;
        }
    }

    private ParticleSystem _bossWallCollisionParticle;

    /// <summary>
    /// Set by CheckForChargeCollisions or SetKnockbackAgainstHeading and read each frame of
    /// ChargeKnockback.
    /// </summary>
    private Vector3 _knockbackOrigin;
    private Vector3 _knockbackDestination;

    private Tween _knockbackTween;

    /// <summary>
    /// Cached by HardAlign and OrientateToPlayer from CalcPreyHeadingDir.
    /// </summary>
    private Vector3 _dirToPlayer;
    private float _distanceToPlayer;
    private float _trackCounter;

    private float _dazeCounter;

    private float _getUpCounter;
    private float _timeOut;

    /// <summary>
    /// -1 marks the hit-meta timer as idle; any other value is seconds left.
    /// </summary>
    private float _chargeHitMetaOffCounter = -1;

    /// <summary>
    /// Set by OnEnter to record whether the cycle was entered from the intro or from the normal
    /// cycle.
    /// </summary>
    public eEnterTag EnterTag
    {
        get;
        set;
    }

    private Vector3 _originalCamPos;
}
