/*
 * Runs the boss's slam attack as a per-frame state machine: the camera moves to the canon, the
 * boss jumps up, its shadow follows the player and grows, the boss drops with an explosion, stays
 * dazed and open to hits, jumps out and lands back on the canon. Init must supply the level
 * settings and room state before OnEnter. Each phase plays a cutscene or counts down, and an Enter
 * method builds the next one. OnHit applies damage only during the daze, from player layers, once
 * per turn. OnExit turns off the vulnerability and slam effects.
 */
using UnityEngine;

public class SlamCycle : MonoBehaviour, IState, ICycle {

    public static readonly string Id = "slam_cycle";
    /// <summary>
    /// Update and the Enter methods run these phases in declaration order, each one leading to the
    /// next.
    /// </summary>
    public enum eSlamCycleState {

        CameraToCanon,
        JumpUp,
        ShadowTrack, // Shadow to position boss will attack
        AttackDrop, // Happens quickly, screen shake
        BossDazeLoop,
        JumpOut,
        CanonLand,

        Finished,
    }
    public eSlamCycleState State = eSlamCycleState.CameraToCanon;
    /// <summary>
    /// Phase to start once the camera cutscene ends; only JumpUp is handled.
    /// </summary>
    private eSlamCycleState _nextState = eSlamCycleState.CameraToCanon;

    private CutSceneOps.CutScene _toCanonCutscene;

    private CutSceneOps.CutScene _bossJump;

    /// <summary>
    /// Seconds left in the daze; OnHit can shorten it.
    /// </summary>
    private float _dazeCounter;

    private Tween _bossTrackTween;
    public Tween BossTrackTween {
        get { return _bossTrackTween; }
        set { _bossTrackTween = value; }
    }

    private BossLevelSettings _settings;
    private StateBossRoom _roomState;
    /// <summary>
    /// Seconds since the daze began, capped at SlamFadeTime, used to fade the slam effect.
    /// </summary>
    private float _slamFadeCounter;

    public float BossDropVibrateDuration = 0.1f;
    public float BossDropVibrateFalloff = 2.6f;
    public int BossDropVibrateSmall = 105;
    public int BossDropVibrateBig = 160;

    public float CamToBossDuration = 1.0f;
    public float CamHoldBossBeforeAngry = 0.5f;
    public float CamHoldBossBeforeJump = 0.5f;

    public float CamToPlayerDuration = 1.0f;

    void IState.Update() {
        // A value of -1 means no shutdown is pending; otherwise the slam hit area is turned off
        // when the countdown reaches zero.
        if (_slamHitMetaOffCounter != -1.0f) {
            _slamHitMetaOffCounter -= Time.deltaTime;
            if (_slamHitMetaOffCounter <= 0) {
                Debug.Log("Turning off special case hit meta");
                Boss.HitMetaForSlam.gameObject.SetActive(false);
                _slamHitMetaOffCounter = -1.0f;
            }
        }
        switch (State) {
            case eSlamCycleState.CameraToCanon: {
                _toCanonCutscene.Update();
                if (_toCanonCutscene.IsFinished) {
                    switch (_nextState) {
                        case eSlamCycleState.JumpUp:
                        EnterJumpUp();
                        break;
                    }
                }
            }
            break;
            case eSlamCycleState.JumpUp: {
                _bossJump.Update();
                if (_bossJump.IsFinished) {
                    // The track phase lasts ShadowTrackDuration and starts only once the jump-up
                    // cutscene has finished.
                    _bossTrackTween = new Tween(0.0f, 1.0f, _settings.PirateBossSettings.ShadowTrackDuration);
                    State = eSlamCycleState.ShadowTrack;
                }
            }
            break;
            case eSlamCycleState.ShadowTrack: {
                _bossTrackTween.Update(Time.deltaTime);
                // The room moves the boss over the player each frame while its shadow grows from
                // ShadowMinRadius to ShadowMaxRadius.
                _roomState.TrackPlayer();
                Boss.Projector.orthographicSize = U.LerpF(_bossTrackTween.Value, 0.0f, 1.0f, _settings.PirateBossSettings.ShadowMinRadius, _settings.PirateBossSettings.ShadowMaxRadius);
                if (_bossTrackTween.IsFinished()) {
                    EnterAttackDrop();
                }
            }
            break;
            case eSlamCycleState.AttackDrop: {
                _bossJump.Update(); // quick animation for the drop attack
                if (_bossJump.IsFinished) {
                    ExitAttackDrop();
                    EnterBossDazeLoop();
                }
            }
            break;
            case eSlamCycleState.BossDazeLoop: {
                _dazeCounter -= Time.deltaTime;
                // The slam alpha fades from 1 to 0 over SlamFadeTime, e.g. 0.25 s into a 1 s fade
                // gives 0.75.
                _slamFadeCounter = Mathf.Min(Boss.SlamFadeTime, _slamFadeCounter + Time.deltaTime);
                Boss.SlamAlpha(U.LerpF(_slamFadeCounter, 0.0f, Boss.SlamFadeTime, 1.0f, 0.0f));
                if (_dazeCounter <= 0) {
                    ExitBossDazeLoop();
                    EnterBossJumpOutOfArena();
                    
                }
            }
            break;
            case eSlamCycleState.JumpOut: {
                _bossJump.Update();
                if (_bossJump.IsFinished) {
                    EnterCanonLand();
                }
            }
            break;
            case eSlamCycleState.CanonLand: {
                _bossJump.Update();
                if (_bossJump.IsFinished) {
                    State = eSlamCycleState.Finished;
                }
            }
            break;
        }
    }

    /// <summary>
    /// The intro flag is read from data but both kinds of entry start with the camera-to-canon
    /// cutscene, and EnterTag is reset to FromCycle at the end.
    /// </summary>
    void IState.OnEnter(object data = null) {
        EnterTag = eEnterTag.FromCycle;
        if (data != null && data is bool && (bool)data) {
            EnterTag = eEnterTag.FromIntro;
        }
        _slamHitMetaOffCounter = -1.0f;
        EnterCameraToCanon(eSlamCycleState.JumpUp);
        EnterTag = eEnterTag.FromCycle;
        // Stone skin is turned on at every entry; ExitAttackDrop later sets CanBeHit.
        _roomState.BossBrain.HitMeta.StoneSkinOn();


    }

    /// <summary>
    /// Clears the slam hit area, vulnerability and slam effect whatever phase the cycle stopped in.
    /// </summary>
    void IState.OnExit() {
        Boss.HitMetaForSlam.gameObject.SetActive(false);
        _roomState.SendMessage(eBossMessage.VunerableOff);
        Boss.SlamOff();
    }

    void IState.OnTop() {
        
    }

    string IState.DebugInfo {
        get { return Id; }
    }

    public string IdForCompare {
        get { return Id; }
    }

    private Animator Animator {
        get { return _roomState.Animator; }
    }

    private PirateSettings Boss {
        get { return _roomState.Boss; }
    }

    public void Init(BossLevelSettings bossSettings, StateBossRoom bossRoomState) {
        _settings = bossSettings;
        _roomState = bossRoomState;
    }

    private void EnterCanonLand() {
        _bossJump = _roomState.PrepareCanonLand();
        State = eSlamCycleState.CanonLand;
    }

    private Vector3 _originalCamPos;
    private void EnterCameraToCanon(eSlamCycleState postState) {
        _originalCamPos = MainScript.Main.CameraController.Camera.transform.position;
        _toCanonCutscene = _roomState.PrepareCameraToCanon();
        _nextState = postState;

        State = eSlamCycleState.CameraToCanon;
    }

    private void EnterAttackDrop() {
        // The per-turn hit flag is reset before each drop so the coming daze can take one hit.
        _roomState.HasBossBeenHitThisTurn = false;
        // The landing point keeps the boss's X and Z at a fixed height of 4; the translate,
        // particles and explosion all use it.
        var dropStart = new Vector3(Boss.gameObject.transform.position.x, 4, Boss.gameObject.transform.position.z);
        _bossJump = new CutSceneOps.CutScene(
            new ICutSceneOp[] {
                new CutSceneOps.Animate(Animator, AnimatorParamIds.BossJumpAttackId, false, false),
                new CutSceneOps.Translate(Boss.gameObject, 
                    dropStart, 
                    _settings.PirateBossSettings.JumpDropTime, 
                    Tween.EaseInExpo, true),
                new CutSceneOps.Animate(Animator, AnimatorParamIds.BossLandBounceId, false, false),
                new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.Land,
                    dropStart),
                new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpAttack),
                new CutSceneOps.SendBossMessage(_roomState, eBossMessage.BossHasDoneAttackDrop),
                new CutSceneOps.DropExplosion(Boss.gameObject,
                    dropStart,
                    _settings.PirateBossSettings.PrefabExplosion,
                    _settings.PirateBossSettings.JumpDamage,
                    _settings.PirateBossSettings.JumpDamageVariance,
                    _settings.PirateBossSettings.DamageRadius),
            }, false);

        State = eSlamCycleState.AttackDrop;
    }

    /// <summary>
    /// Runs after the drop cutscene: shows the slam area at the boss with DamageRadius, hides the
    /// track shadow, makes the boss hittable and lets its body and hat cast shadows.
    /// </summary>
    private void ExitAttackDrop() {
        var brain = _roomState.BossBrain;
        if (_settings.PirateBossSettings.DebugShowDamageArea) {
            U.DropDebugSphere(Boss.gameObject.transform.position, _settings.PirateBossSettings.DamageRadius, 2.0f, false);
        }
        Boss.SlamOn(Boss.gameObject.transform.position, _settings.PirateBossSettings.DamageRadius);
        Boss.Projector.gameObject.SetActive(false);
        brain.HitMeta.CanBeHit = true;
        brain.Mesh.castShadows = true;
        Boss.PirateHatMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }

    /// <summary>
    /// Starts the daze countdown and fade from zero, then opens the boss to hits through the room
    /// message and the slam hit area.
    /// </summary>
    private void EnterBossDazeLoop() {
        _slamFadeCounter = 0.0f;
        var brain = _roomState.BossBrain;
        _dazeCounter = _settings.PirateBossSettings.DazeDuration;
        State = eSlamCycleState.BossDazeLoop;
        _roomState.SendMessage(eBossMessage.VunerableOn);
        _roomState.Boss.HitMetaForSlam.gameObject.SetActive(true);
    }

    private void EnterJumpUp() {
        _bossJump = _roomState.PrepareForJumpUp();
        State = eSlamCycleState.JumpUp;
    }

    public bool IsFinished() {
        return State == eSlamCycleState.Finished;
    }

    private void EnterBossJumpOutOfArena() {
        _bossJump = _roomState.PrepareForJumpOut(eJumpOut.FromFloor);
        State = eSlamCycleState.JumpOut;
    }

    private void ExitBossDazeLoop() {
        Boss.SlamOff();
        var brain = _roomState.BossBrain;
        _roomState.DizzyEffect.TurnOff(0.5f);
        // The slam hit area stays on for another 0.5 s, and Update turns it off.
        _slamHitMetaOffCounter = 0.5f;

    }

    private float _slamHitMetaOffCounter = -1.0f;

    /// <summary>
    /// Records the hitter and hit type first, so they are set even for hits that are then ignored.
    /// </summary>
    public void OnHit(GameObject attacker, int damage, eHitType type) {
        var brain = _roomState.BossBrain;
        brain.Tracker.Hitter = attacker;
        brain.LastHitType = type;

        if (!_roomState.BossIsVunerable) {
            return;
        }
        // Only hits from objects on the Player or PlayerKnockback layers count.
        if (attacker.layer != Layer.Player && attacker.layer != Layer.PlayerKnockback) {
            Debug.Log("RETURNING");
            return;
        }

        // A second hit in the same turn only clears CanTakeHit and does no damage.
        if (_roomState.HasBossBeenHitThisTurn) {
            if (_roomState.CanTakeHit) {
                _roomState.CanTakeHit = false;
            }
            return;
        }
        _roomState.HasBossBeenHitThisTurn = true;
        brain.DoBossDamage(attacker, damage);
        _roomState.CanTakeHit = false;

        // A hit shortens what is left of the daze, e.g. with DazeDuration 5 and
        // DazeDurationOnceHit 1, a hit after 2 s sets the counter from 3 to 1.
        var dazeTime = _settings.PirateBossSettings.DazeDuration - _dazeCounter;
        if (dazeTime > _settings.PirateBossSettings.DazeDurationOnceHit) {
            _dazeCounter = Mathf.Min(_dazeCounter, _settings.PirateBossSettings.DazeDurationOnceHit);
        }

        MainScript.Main.PlayerLandHitScreenShake();

        // Each counted hit takes one point of health whatever damage was passed; at zero or below
        // the boss gets 0.3 s of invincibility, the room handles the death and the daze is ended.
        _roomState.BossHealth -= 1;
        if (_roomState.BossHealth <= 0) {

            brain.TriggerInvincibility(0.3f);
            _roomState.OnBossKilled(eDeathOut.FromFloorDazeLoop);
            ExitBossDazeLoop();
        }

    }

    public eEnterTag EnterTag { get; set; }
}
