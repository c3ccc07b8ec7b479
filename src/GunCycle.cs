/*
 * Runs a boss's gun attack as a state machine that IState.Update advances once per frame. After a
 * telegraph wait or a camera cutscene, the boss jumps offscreen, glides its shadow to a drop
 * locator, lands, fires for a timed span, and repeats this for JumpShootCycles rounds. After the
 * last round it jumps again, its shadow follows the player, and it slams down into a dizzy phase
 * before getting up and leaving through the jump-out and cannon-landing cutscenes. Each phase
 * stores a CutScene in _bossJump or a Tween in _bossTrackTween, and the next state is chosen when
 * that finishes. Init has to be called before OnEnter, because every phase reads the settings and
 * room state that Init stores.
 */
using System.Linq;
using UnityEngine;

public class GunCycle : MonoBehaviour, IState, ICycle
{
   

    #region Constants
    public static readonly string Id = "gun_cycle";
    #endregion
    #region Fields

    /// <summary>
    /// Phases in the order Update walks them: Telegraph or CameraToCanon, then JumpUp,
    /// ShadowToShootPoint, AttackDrop, Shoot and GunAway, looping back to JumpUp while rounds
    /// remain, then JumpUpForTrack, ShadowTrack, ButtSlamDrop, Dizzy, GetUp, JumpOut, CanonLand and
    /// Finished.
    /// </summary>
    public enum eGunState
    {
        Telegraph,
        CameraToCanon,
		JumpUp,
		ShadowToShootPoint,
        AttackDrop,
        Shoot,
        GunAway,
		JumpUpForTrack,
		ShadowTrack,
        ButtSlamDrop,
        Dizzy,
        GetUp,
        JumpOut,
		CanonLand,
        Finished,
    }

    /// <summary>
    /// Shared by every jump or landing phase. Each Enter method replaces it, and JumpUp,
    /// AttackDrop, JumpUpForTrack, ButtSlamDrop, JumpOut and CanonLand call Update on it until
    /// IsFinished.
    /// </summary>
    private CutSceneOps.CutScene _bossJump;
    private CutSceneOps.CutScene _toCanonCutscene;
    private eGunState _nextState;
    /// <summary>
    /// -1 means no countdown is running. A positive value is the seconds left before the sit hit
    /// volume is switched off. OnHit sets it to 0.5 on the killing blow.
    /// </summary>
    private float _chargeHitMetaOffCounter = -1;
    

    private Tween _bossTrackTween;

   
    private BossLevelSettings _settings;
    private StateBossRoom _roomState;

    /// <summary>
    /// Starts as Finished, so IsFinished reports true until OnEnter picks a starting phase.
    /// </summary>
    private eGunState _state = eGunState.Finished;
    /// <summary>
    /// Seconds left in Telegraph, seeded from AngryDuration in OnEnter.
    /// </summary>
    private float _preCanonTelegraphWait;

    public float GroundPunchWait = 1.2f;
    public float ButtSlamhWait = 0.33f;

    public float DazeDuration = 3f;

    public int SlamDamage = 20;
    public int SlamVariance = 2;
    /// <summary>
    /// Fall time for the shooting drop only. The butt slam reads JumpDropTime from the pirate boss
    /// settings instead.
    /// </summary>
    public float JumpDropTime = 0.2f;

    public float ShadowTrackDuration = 3f;

    // This is the spots that the boss jumps through when gun attacking with missile
    public GameObject[] DropLocatorList;
    /// <summary>
    /// Length of the tween that glides the boss and its shadow to the chosen locator.
    /// </summary>
    public float JumpToNewGunSpotSecs = 2f;

    /// <summary>
    /// Seconds left in Shoot, for example 1 burst × 1.033 s = 1.033 s.
    /// </summary>
    private float _shootCounterSecs;
    private float _gunAwayCounter;
    private float _dazeCounter;

    private float _getUpCounter;
    public eShootOptions ShootOptions;

    // Missle jumps from arena to outside to shoot
    public int JumpShootCycles = 3;

    /// <summary>
    /// Set to JumpShootCycles when the loop starts and lowered each time a JumpUp finishes. With 3,
    /// the rounds run at 2, 1 and 0, and only then is the track jump chosen. With 0 it goes to -1
    /// after the first jump, so at least one round always runs.
    /// </summary>
    private int _jumpShootCycleCounter;
    public int NumOfBulletBursts = 1;


    [ShowForAttribute("USER-PROGRAMMER")]
    // Gun full cycle , when its shooting , gunaway can just be one set if Total Length is summed
    // GunFull =  n * Shoot + n-1 * aim + 2 * GunAway
    // Controlled by sequence of animation states
    public float LengthOfShootAnimationInSecs = 1.033f;

    [ShowForAttribute("USER-PROGRAMMER")]
    // Time take to move back to target position when moving vertically
    // Controlled by sequence of animation states
    public float GunAwayTime = 0.533f;

    /// <summary>
    /// Seconds spent in GetUp before the jump out of the arena.
    /// </summary>
    private float GetUpTime = 1.03f;


    /// <summary>
    /// Per-second factor for the Slerp in OrientateToPlayer.
    /// </summary>
    public float TrackSpeed = 8f;

    public int BulletDamage = 10;
    public float BulletSpeed = 20f;

    /// <summary>
    /// Previous drop locator, kept so that the next jump can pick a different one.
    /// </summary>
    private GameObject _jumpTarget;
    
    private Vector3 _dirToPlayer;
    private float _distanceToPlayer;
    private Vector3 _originalCamPos;

    #endregion
    #region Prop
    public eEnterTag EnterTag { get; set; }

    public eGunState State
    {
        get { return _state; }
        set
        {
            _state = value;

           

        }
    }
    /// <summary>
    /// Looked up through the room state on each access, so it is only usable after Init.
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
    #endregion
    #region Callbacks
    void IState.Update()
    {
        
        // Countdown for the sit hit volume, which keeps running whatever the current phase is.
        if (_chargeHitMetaOffCounter != -1)
        {
            _chargeHitMetaOffCounter = _chargeHitMetaOffCounter - Time.deltaTime;
            if (_chargeHitMetaOffCounter <= 0)
            {
                Debug.Log("Turning off special case hit meta");
                Boss.HitMetaForSit.gameObject.SetActive(false);
                _chargeHitMetaOffCounter = -1;
            }
        }

        switch (State)
        {
            case eGunState.Telegraph:


                // Telegraph lasts for AngryDuration seconds, then starts the first jump with a
                // full round counter.
                _preCanonTelegraphWait -= Time.deltaTime;
                if (_preCanonTelegraphWait <= 0)
                {
                    EnterJumpUp();
                    _jumpShootCycleCounter = JumpShootCycles;

                }

                break;
            case eGunState.CameraToCanon:

                // Intro entry: the camera cutscene plays first, and then the phase stored in
                // _nextState begins.
                _toCanonCutscene.Update();
                if(_toCanonCutscene.IsFinished)
                {
                    // Only JumpUp is handled here. Any other stored phase would leave the cycle
                    // sitting in CameraToCanon.
                    switch (_nextState)
                    {// only case for now
                        case eGunState.JumpUp:
                            EnterJumpUp();
                            _jumpShootCycleCounter = JumpShootCycles;
                            break;
                    }
                }
                break;
            case eGunState.JumpUp:
                _bossJump.Update();
                if (_bossJump.IsFinished)
                {
                    // Shuffle, then take index 0 unless it is the previous target, in which case
                    // take index 1. The list therefore needs at least two entries, and the same
                    // locator object is not used twice in a row unless the list holds it twice.
                    U.Shuffle(DropLocatorList);

                    if(_jumpTarget != DropLocatorList[0])
                    {
                        _jumpTarget = DropLocatorList[0];
                    }
                    else
                    {
                        _jumpTarget = DropLocatorList[1];
                    }


                    
                  
                   

                    _jumpShootCycleCounter--;
                    _bossTrackTween = new Tween(0, 1, JumpToNewGunSpotSecs);

                    // Switched off before ShadowToShootPoint starts moving the boss by writing its
                    // transform directly.
                    _roomState.BossBrain.CharacterController.enabled = false;

                    State = eGunState.ShadowToShootPoint;

                }

                break;
            case eGunState.ShadowToShootPoint:


                // The lerp starts from the current position each frame, using the tween value as
                // its factor. At a value of 0.5, half of the remaining distance is covered that
                // frame, and the target is reached once the value hits 1.
                _bossTrackTween.Update(Time.deltaTime);

                var localTarget = _jumpTarget.transform.position;
                // Keeps the current height so the boss glides at its offscreen altitude and only x
                // and z change.
                localTarget.y = Boss.gameObject.transform.position.y;

                Boss.gameObject.transform.position = Vector3.Lerp(Boss.gameObject.transform.position, localTarget, _bossTrackTween.Value);
                Boss.gameObject.transform.forward = Vector3.Lerp(Boss.gameObject.transform.forward, _jumpTarget.transform.forward, _bossTrackTween.Value);
               
                // Maps the tween value from the range 0 to 1 onto the shadow radius range. A value
                // of 0.5 gives the midpoint between ShadowMinRadius and ShadowMaxRadius.
                Boss.Projector.orthographicSize = U.LerpF(_bossTrackTween.Value, 0, 1, _settings.PirateBossSettings.ShadowMinRadius, _settings.PirateBossSettings.ShadowMaxRadius);

                // make shadow grow
                // inc shadow scale

                if (_bossTrackTween.IsFinished())
                {
                    EnterAttackDrop();
                }
                break;
            case eGunState.AttackDrop:

                // After the landing cutscene, the shoot timer is NumOfBulletBursts ×
                // LengthOfShootAnimationInSecs, and the fire-in animation starts.
                _bossJump.Update();
                if (_bossJump.IsFinished)
                {

                    // fetch number of bursts 

                    // timer for shoot cycle
                    _shootCounterSecs = NumOfBulletBursts * LengthOfShootAnimationInSecs;
                    Animator.Play(AnimatorParamIds.BossFireInId);


                    // BOSS STARTS SHOOTING  OR MISSLING 



                    State = eGunState.Shoot;
                }


                break;
            case eGunState.Shoot:


                // Only FollowPlayer turns the boss during Shoot. Other options keep the facing it
                // took from the drop locator.
                if(ShootOptions == eShootOptions.FollowPlayer)
                {
                    OrientateToPlayer();
                }


                _shootCounterSecs -= Time.deltaTime;
                if (_shootCounterSecs <= 0)
                {
                    // The fire-out animation starts as GunAway begins, and GunAway waits
                    // GunAwayTime for it.
                    Animator.Play(AnimatorParamIds.BossFireOutId);
                    _gunAwayCounter = GunAwayTime;
                    State = eGunState.GunAway;
                }
                break;
            case eGunState.GunAway:


           


                _gunAwayCounter -= Time.deltaTime;
                if (_gunAwayCounter <= 0)
                {
                    Debug.Log("Jump Cycles remaninig: " + _jumpShootCycleCounter);
                    // Both branches reuse the jump built here. JumpUp updates it while rounds
                    // remain, and JumpUpForTrack updates it once the counter reaches zero.
                    EnterJumpUpMidShoot();
                    if (_jumpShootCycleCounter <= 0)
                    {
                        State = eGunState.JumpUpForTrack;
                    }
                    else
                    {
                        State = eGunState.JumpUp;
                    }

                }
                break;
            case eGunState.JumpUpForTrack:

                // When the jump finishes, the shadow starts growing over ShadowTrackDuration.
                _bossJump.Update();
                if (_bossJump.IsFinished)
                {
                    // start track shadow track fading In
                    _bossTrackTween = new Tween(0, 1, ShadowTrackDuration);
                    State = eGunState.ShadowTrack;
                }
                break;
            case eGunState.ShadowTrack:

                _bossTrackTween.Update(Time.deltaTime);

                // The boss's position during the track is left to the room state, while this phase
                // only grows the shadow and counts down.
                _roomState.TrackPlayer();
                

                Boss.Projector.orthographicSize = U.LerpF(_bossTrackTween.Value, 0, 1, _settings.PirateBossSettings.ShadowMinRadius, _settings.PirateBossSettings.ShadowMaxRadius);
                
                // make shadow grow
                // inc shadow scale

                if (_bossTrackTween.IsFinished())
                {
                    // Start Slam Drop
                    EnterButtSlamDrop();
                }

                break;
            case eGunState.ButtSlamDrop:


                _bossJump.Update();
                if (_bossJump.IsFinished)
                {
                    // Landing from the slam turns on the sit hit volume, sends VunerableOn to the
                    // room and starts the daze timer and the dizzy effect.
                    Boss.HitMetaForSit.gameObject.SetActive(true);
                    _roomState.SendMessage(eBossMessage.VunerableOn);

                    // Dazed state now 
                    _dazeCounter = DazeDuration;

                    _roomState.DizzyEffect.TurnOn(0.5f);

                    State = eGunState.Dizzy;
                }
                break;
            case eGunState.Dizzy:

                _dazeCounter -= Time.deltaTime;
                // OnHit can shorten _dazeCounter, so this phase may end early.
                if(_dazeCounter <=0)
                {
                    ExitDizzy();
                }
                break;
            case eGunState.GetUp:


                _getUpCounter -= Time.deltaTime;
                if(_getUpCounter <=0)
                {
                    EnterJumpOutOfArena();
                }
                break;
            case eGunState.JumpOut:

                _bossJump.Update();
                if (_bossJump.IsFinished)
                {
                    EnterCanonLand();
                }
                break;
            case eGunState.CanonLand:

                _bossJump.Update();
                if (_bossJump.IsFinished)
                {
                   
                    State = eGunState.Finished;
                }
                break;
        }

    }
    /// <summary>
    /// Boolean data of true marks entry from the intro, which plays the camera cutscene. Anything
    /// else, including null, starts with the Telegraph wait.
    /// </summary>
    void IState.OnEnter(object data= null)
    {
        EnterTag = eEnterTag.FromCycle;
        if (data != null && data is bool && (bool)data)
        {
            EnterTag = eEnterTag.FromIntro;
        }

        if (EnterTag == eEnterTag.FromCycle)
        {
            State = eGunState.Telegraph;
            _preCanonTelegraphWait = _settings.PirateBossSettings.AngryDuration;
            EnterTag = eEnterTag.FromCycle;
        }
        else
        {
            EnterCameraToCanon(eGunState.JumpUp);
        }
        // Stone skin is switched on for every entry path.
        _roomState.BossBrain.HitMeta.StoneSkinOn();


    }
    /// <summary>
    /// Cancels any pending hit-volume countdown and puts the player object back on the Player
    /// layer.
    /// </summary>
    void IState.OnExit()
    {

        _chargeHitMetaOffCounter = -1;
        MainScript.Main.PlayerObject.layer = Layer.Player;
    }
    void IState.OnTop() { }
    string IState.DebugInfo
    {
        get
        {
            return Id;
        }
    }
    #endregion
    #region Methods - Public
    public string IdForCompare
    {
        get { return Id; }
    }

    /// <summary>
    /// Stores the settings and room state that every other member reads, so it has to run before
    /// OnEnter or Update.
    /// </summary>
    public void Init(BossLevelSettings bossSettings,
        StateBossRoom bossRoomState)
    {
        _settings = bossSettings;
        _roomState = bossRoomState;
        bool anyIsNull = false;
        for (int i = 0; i < DropLocatorList.Length; i++)
        {
            if(DropLocatorList[i] == null)
            {
                anyIsNull = true;
            }
        }

    }
    #endregion
    #region Methods - Private


    private void OrientateToPlayer()
    {


        Brain brain = _roomState.BossBrain;
        brain.CalcPreyHeadingDir(out _dirToPlayer, out _distanceToPlayer);


      

        // With the player within 3 units the boss turns 2.5 times faster for this frame only.
        float turnSpeed = TrackSpeed;
        if(_distanceToPlayer < 3)
        {

            turnSpeed *= 2.5f;
        }


        // Slerp moves the rotation by turnSpeed × deltaTime of the remaining angle. At 60 fps that
        // is 8 × 0.0167 ≈ 0.13 of the way, or about 0.33 when the player is close.
        Boss.gameObject.transform.rotation = Quaternion.Slerp(Boss.gameObject.transform.rotation, Quaternion.LookRotation(_dirToPlayer)
            , turnSpeed* Time.deltaTime);


        
       
    }



    /// <summary>
    /// Reached when the daze times out or when a hit kills the boss. It starts GetUp, fades out the
    /// dizzy effect, plays the recovery animation and stops the daze loop sound.
    /// </summary>
    private void ExitDizzy()
    {

       
        _getUpCounter = GetUpTime;
        _roomState.DizzyEffect.TurnOff(0.5f);

        State = eGunState.GetUp;

        Animator.Play(AnimatorParamIds.BossDizzyToIdleId);

        SoundEffectManager.Instance.StopLoop(eLoopingSound.BossDaze);
    
    }

    /// <summary>
    /// Remembers the camera position, builds the camera cutscene through the room state and records
    /// which phase should follow it.
    /// </summary>
    private void EnterCameraToCanon(eGunState postState)
    {

        _originalCamPos = MainScript.Main.CameraController.Camera.transform.position;
        _toCanonCutscene = _roomState.PrepareCameraToCanon();


        _nextState = postState;
        State = eGunState.CameraToCanon;
    }

    /// <summary>
    /// Clears the per-turn hit flag so that the coming dizzy window can take a hit. The boss drops
    /// straight down to height 4 below its current x and z, and the cutscene ends with a
    /// ButtSlamhWait pause.
    /// </summary>
    private void EnterButtSlamDrop()
    {
        _roomState.HasBossBeenHitThisTurn = false;
        var localLand = new Vector3(Boss.gameObject.transform.position.x, 4, Boss.gameObject.transform.position.z);

        _bossJump = new CutSceneOps.CutScene(
            new ICutSceneOp[]
            {

                new CutSceneOps.CrossFade(Animator,AnimatorParamIds.BossButtDropId,0.25f,false,false),
                new CutSceneOps.Translate(Boss.gameObject, localLand,
                    _settings.PirateBossSettings.JumpDropTime,
                    Tween.EaseInExpo,
                    true),
                new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.Land,localLand),
                new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpAttack),
                new CutSceneOps.SendBossMessage(_roomState, eBossMessage.BossHasDoneAttackDrop),
                new CutSceneOps.DropExplosion(Boss.gameObject
                    ,localLand,
                    _settings.PirateBossSettings.PrefabExplosion, _settings.PirateBossSettings.JumpDamage, _settings.PirateBossSettings.JumpDamageVariance, _settings.PirateBossSettings.DamageRadius),

                new CutSceneOps.Wait(ButtSlamhWait)
            }, false);
        // can technically use a different position for drop

        State = eGunState.ButtSlamDrop;
    }

    /// <summary>
    /// True only after CanonLand has finished, or before the first OnEnter.
    /// </summary>
    public bool IsFinished()
    {

        return _state == eGunState.Finished;
    }

    /// <summary>
    /// Same landing as the butt slam, but with the punch animation, the JumpDropTime field and a
    /// GroundPunchWait pause. It also clears the per-turn hit flag.
    /// </summary>
    private void EnterAttackDrop()
    {
        _roomState.HasBossBeenHitThisTurn = false;
        var localLand = new Vector3(Boss.gameObject.transform.position.x, 4, Boss.gameObject.transform.position.z);

        _bossJump = new CutSceneOps.CutScene(
            new ICutSceneOp[]
            {

                new CutSceneOps.Animate(Animator,AnimatorParamIds.BossJumpInPunchId,false,false),
                new CutSceneOps.Translate(Boss.gameObject, localLand,
                    JumpDropTime,
                    Tween.EaseInExpo,
                    true),
                new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.Land,localLand),
                new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.JumpAttack),
                  new CutSceneOps.SendBossMessage(_roomState, eBossMessage.BossHasDoneAttackDrop),
                new CutSceneOps.DropExplosion(Boss.gameObject
                    ,localLand,
                    _settings.PirateBossSettings.PrefabExplosion, _settings.PirateBossSettings.JumpDamage, _settings.PirateBossSettings.JumpDamageVariance, _settings.PirateBossSettings.DamageRadius),
                new CutSceneOps.Wait(GroundPunchWait)
            }, false);
        // can technically use a different position for drop

        State = eGunState.AttackDrop;
    }
    private void EnterJumpUp()
    {

        _bossJump = _roomState.PrepareForJumpUp();
        State = eGunState.JumpUp;
    }
    /// <summary>
    /// Shows the shadow projector at its minimum radius, makes the boss unhittable and turns off
    /// its mesh shadows, so that only the projected shadow marks where it is. The boss rises to the
    /// offscreen locator's height while keeping its x and z.
    /// </summary>
    private void EnterJumpUpMidShoot()
    {
        var localBrain = _roomState.BossBrain;
        Boss.Projector.gameObject.SetActive(true);
        Boss.Projector.orthographicSize = _settings.PirateBossSettings.ShadowMinRadius;

        localBrain.HitMeta.CanBeHit = false;
        localBrain.Mesh.castShadows = false;
        localBrain.SecondaryMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        _bossJump = new CutSceneOps.CutScene(
            new ICutSceneOp[]
            {
                new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Jump),
                new CutSceneOps.ParticleEffect(_settings.PirateBossSettings.JumpUp,Boss.transform.position),
                new CutSceneOps.Animate(Animator,AnimatorParamIds.BossJumpReadyId,true,false),
                new CutSceneOps.Translate(Boss.gameObject,
                    new Vector3(Boss.gameObject.transform.position.x,_settings.BossJumpOffscreenLocator.transform.position.y,Boss.gameObject.transform.position.z),
                    _settings.PirateBossSettings.JumpToOffsceenDuration,
                    Tween.EaseOutExpo,
                    false),

                new CutSceneOps.Wait(_settings.PirateBossSettings.JumpToOffsceenDuration ),
            }, false);
    }
    /// <summary>
    /// Both controllers are turned off before the jump-out cutscene moves the boss.
    /// </summary>
    private void EnterJumpOutOfArena()
    {
        _roomState.BossBrain.CharacterController.enabled = false;
        _roomState.BossBrain.ActorController.enabled = false;
        _bossJump = _roomState.PrepareForJumpOut(eJumpOut.FromStand);
        State = eGunState.JumpOut;
    }
    private void EnterCanonLand()
    {

        _bossJump = _roomState.PrepareCanonLand();
        State = eGunState.CanonLand;
    }


    /// <summary>
    /// The hitter and hit type are recorded before any checks, so even rejected hits update the
    /// tracker.
    /// </summary>
    public void OnHit(GameObject attacker, int damage, eHitType type)
    {
      
        Brain brain = _roomState.BossBrain;
        brain.Tracker.Hitter = attacker;
        brain.LastHitType = type;

     
        // Hits count only while the room reports the boss as vulnerable and the attacker is on the
        // Player or PlayerKnockback layer.
        if (!_roomState.BossIsVunerable) { return; }

        if (attacker.layer != Layer.Player && attacker.layer != Layer.PlayerKnockback) { return; }
        // One hit per turn. A repeat hit only clears CanTakeHit and deals no damage.
        if (_roomState.HasBossBeenHitThisTurn)
        {
            if (_roomState.CanTakeHit)
            {
                _roomState.CanTakeHit = false;
            }
            return;
        }
  
        _roomState.HasBossBeenHitThisTurn = true;
        brain.DoBossDamage(attacker, damage);
        _roomState.CanTakeHit = false;


      
            // shorten the remaining daze once the boss has been hit
            var elapsed = DazeDuration - _dazeCounter;

        // Shortens the rest of the daze only after more than DazeDurationOnceHit seconds have
        // passed. If that setting were 1 and DazeDuration were 3, a hit with 2.5 s left does
        // nothing, while a hit with 1.5 s left lowers the counter to 1.
        if (elapsed > _settings.PirateBossSettings.DazeDurationOnceHit)
        {
            _dazeCounter = Mathf.Min(_dazeCounter, _settings.PirateBossSettings.DazeDurationOnceHit);
           
        }
       
        MainScript.Main.PlayerLandHitScreenShake();

        _roomState.BossHealth--;
        // At zero health the boss gets brief invincibility, the kill handler runs, the hit volume
        // is set to switch off after 0.5 s, and the dizzy phase ends at once so the boss gets up
        // and jumps out.
        if (_roomState.BossHealth <= 0)
        {
            brain.TriggerInvincibility(0.3f);


            _roomState.OnBossKilled(eDeathOut.FromSitDizzyLoop);
            _chargeHitMetaOffCounter = 0.5f;
            ExitDizzy();
        }
        


    }

    #endregion
    public void OnBossStateFinished()
    {

    }

    public void OnDrawGizmos()
    {
    
    }

}
