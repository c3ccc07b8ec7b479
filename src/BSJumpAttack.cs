/*
 * Runs a creature's jump-and-slam attack as a state object that the Brain ticks every frame. The
 * creature charges in place, waits for OnAnimTakeOff, rises on an eased tween, and glides
 * horizontally toward where the player stood when the state was entered. It then dives to a ground
 * point found by a downward raycast. On landing it damages everything in HitRadius, shakes the
 * camera and vibrates the controller if the player is close, and stays dazed for a vulnerable
 * window. After that it either hands over to the "cooloff" state or charges and explodes itself.
 * OnEnter records the take-off point and turns steering off; OnExit puts back the steering,
 * collision, controllers, shadows and animator speed, whichever phase the attack was in when the
 * state was left.
 */
using System;

using UnityEngine;

public class BSJumpAttack : IState {
    public const string Id = "jump_attack";

    /// <summary>
    /// Degrees per second the dizzy object spins during the dazed and recover phases; at 100 and 60
    /// frames per second that is about 1.67 degrees a frame.
    /// </summary>
    public float Speed = 100f;
    /// <summary>
    /// Only used after landing: reset to 1 on impact, then decayed toward 0 through the vulnerable
    /// window.
    /// </summary>
    private float _shadowSize = 1f;

    private GameObject _gameObject;
    private JumpAttack _settings;
    private Brain _brain;

    private Animator _animator;
    private CritterStats _stats;

    /// <summary>
    /// Player position captured once in OnEnter. Only its x and z are used; the landing height
    /// comes from the raycast at the end of the hang.
    /// </summary>
    private Vector3 _landTarget;
    private float _waitCounter;
    private float _hangCounter;

    private Tween _jumpTween;
    /// <summary>
    /// Holds the take-off height from OnEnter until JumpUp finishes, when it is overwritten with
    /// the apex height.
    /// </summary>
    private float _startY;
    private float _startX;
    private float _startZ;

    /// <summary>
    /// Seconds spent dazed since landing, compared against VunerableTime and also driving the slam
    /// decal fade.
    /// </summary>
    private float _vunerableCounter;

    private float _explodeChargeCounter;

    /// <summary>
    /// Caches the components the phases use every frame; the JumpAttack settings and CritterStats
    /// are read from the same object as the Brain.
    /// </summary>
    public BSJumpAttack(Brain brain, AITracker tracker) {
        _brain = brain;
        _gameObject = _brain.gameObject;
        _settings = _gameObject.GetComponent<JumpAttack>();
        _animator = _brain.Animator;
        _stats = _brain.GetComponent<CritterStats>();
    }

    /// <summary>
    /// Hashed once so per-frame Play calls and the nameHash comparison in JumpRecover avoid string
    /// hashing; the "Base." prefix gives the layer-qualified state name.
    /// </summary>
    private static readonly int AnimJumpUpId = Animator.StringToHash("Base.Jump");
    private static readonly int AnimDiveId = Animator.StringToHash("Base.Dive");
    private static readonly int AnimGetUpId = Animator.StringToHash("Base.GetUp");

    private static readonly int ChargeToAttackId = Animator.StringToHash("ChargeToAttack");
    private static readonly int ChargeId = Animator.StringToHash("Base.Charge");

    /// <summary>
    /// Phases in their normal running order. JumpUp is entered only through OnAnimTakeOff, and
    /// ExplodeCharge only when the settings ask for an explosion after the jump.
    /// </summary>
    private enum eState {
        Charging,
        WaitForInAnim,
        JumpUp,
        Hang,
        JumpDown,
        JumpVunerableWindow,
        JumpRecover,
        ExplodeCharge
    };

    private eState _state;
   
    /// <summary>
    /// Countdown started at TimeBeforeStoppingCollisionCheck on take-off; once it reaches zero the
    /// collision radius is switched off until landing.
    /// </summary>
    private float _secondsBefore;
    
    void IState.Update(){
        // Zeroing the off-screen timer every frame keeps it from building up for as long as this
        // state runs.
        _brain.Optimise.TimeSpentOffScreen = 0;
        switch(_state){
            case eState.Charging:
                _waitCounter += Time.deltaTime;
                // Maps the elapsed wait onto an animator speed from 1 to 1.8, so the charge
                // animation speeds up. For example, with a 2 second wait the speed is 1.4 after 1
                // second.
                _animator.speed = U.LerpF(_waitCounter, 0, _settings.WaitBeforeJumpSecs, 1f, 1.8f);
                if (_waitCounter > _settings.WaitBeforeJumpSecs){
                    _animator.speed = 1f;
                    _brain.Animator.Play(AnimJumpUpId);
                    _state = eState.WaitForInAnim;
                }
                break;

            // Does nothing on its own; the phase ends only when OnAnimTakeOff is called and
            // switches to JumpUp.
            case eState.WaitForInAnim:
                //wait
                break;

            case eState.JumpUp: {
                _secondsBefore -= Time.deltaTime;

                // Collision stays on for a short time after take-off, then turns off for the rest
                // of the airborne part; it comes back on at landing or in OnExit.
                if ( _secondsBefore <= 0 && _stats.CollisionRadiusActive ){
                    _stats.CollisionRadiusActive = false;
                }

                _jumpTween.Update(Time.deltaTime);
                var pos = _gameObject.transform.position;
                // Height is the start height plus the tween value (0 to 1, quadratic ease-out)
                // times JumpHeight. For example, with JumpHeight 10 and a tween at 0.5 the
                // creature is 5 units above where it started.
                pos.y = _startY + (_jumpTween.Value * _settings.JumpHeight);
                _gameObject.transform.position = pos;


                // The shadow shrinks as the creature rises but never goes below 0.2; a tween of
                // 0.9 gives 0.2, not 0.1.
                _settings.SetShadowSize01(Mathf.Max(0.2f,1f-_jumpTween.Value) );

                if (_jumpTween.IsFinished()){
                    _state = eState.Hang;
                    
                    // Both controllers are disabled so that, while airborne, the transform is
                    // moved only by the position writes in this state.
                    _gameObject.GetComponent<CharacterController>().enabled = false;
                    _brain.ActorController.enabled = false;


                    _animator.CrossFade(AnimatorCritterStateIds.IdleId, 0);


                    // Stores the apex height; Hang keeps whatever y the transform already has and
                    // changes only x and z.
                    _startY = pos.y;
                    _gameObject.transform.position = pos;
                }
            }
            break;

            case eState.Hang:{
                _hangCounter += Time.deltaTime;
                var pos = _gameObject.transform.position;

                // t goes from 0 past 1 over HangTimeSecs. x and z ease in and out on a circular
                // curve from the take-off point to the target, while the height stays at the apex.
                var t = (_hangCounter / _settings.HangTimeSecs);
                pos.x = U.NerpF(t, 0, 1, _startX, _landTarget.x, Tween.EaseInOutCirc);
                pos.z = U.NerpF(t, 0, 1, _startZ, _landTarget.z, Tween.EaseInOutCirc);

                _gameObject.transform.position = pos;

                _settings.SetShadowSize01(.2f);

                if (_hangCounter > _settings.HangTimeSecs){

                    // The last hang frame can leave t slightly above 1, so the position is snapped
                    // exactly onto the target's x and z before the dive starts.
                    var p = _gameObject.transform.position;
                    p.x = _landTarget.x;
                    p.z = _landTarget.z;
                    _gameObject.transform.position = p;

                    _state = eState.JumpDown;

                    // Reuses JumpTimeInSecs with an exponential ease-in, so the dive starts slowly
                    // and speeds up sharply near the ground.
                    _jumpTween = new Tween(0, 1, _settings.JumpTimeInSecs, Tween.EaseInExpo);

                    _brain.Animator.Play(AnimDiveId);

                    _hangCounter = 0;

                    // The dive interpolates from this hang point, so it must be recorded before
                    // the raycast picks the landing point.
                    _hangPos = p;

                    RaycastHit hit;
                    // Ray length is twice the jump height so it still reaches the ground when the
                    // landing spot is lower than the start; on a miss the creature lands back at
                    // its take-off height.
                    if (Physics.Raycast(_gameObject.transform.position, Vector3.down, out hit, _settings.JumpHeight * 2, (int)MainScript.Main.JumpHitMask)){
                        // Lifting the landing point 0.05 units above the hit point keeps the
                        // creature just above the surface instead of inside it.
                        _landPos = hit.point + Vector3.up * 0.05f;
                    }else{
                        _landPos = p - Vector3.up * _settings.JumpHeight;
                    }
                }
            }
            break;


            case eState.JumpDown: {
                _jumpTween.Update(Time.deltaTime);

                // A straight-line interpolation from the hang point to the landing point using the
                // eased tween, so x, y and z all arrive together.
                var pos = Vector3.Lerp(_hangPos, _landPos, _jumpTween.Value);
                _gameObject.transform.position = pos;
                // The shadow grows back from 0.2 toward 1 as the creature falls.
                _settings.SetShadowSize01(Mathf.Max(0.2f,_jumpTween.Value) );
                if (_jumpTween.IsFinished()){


                    // Horizontal distance only, so a height difference between the creature and
                    // the player does not change the shake check or the sound call.
                    var distToPlayer = U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, pos);

                    // Collision and both controllers come back on at impact, before the slam
                    // damage and the dazed phase.
                    _stats.CollisionRadiusActive = true;
                    _gameObject.GetComponent<CharacterController>().enabled = true;
                    _brain.ActorController.enabled = true;


                    _vunerableCounter = 0;

                    if(_brain.DizzyObject != null){ 
                        // The dizzy object appears at 0.01 scale and is grown toward full size
                        // during the vulnerable window.
                        _brain.DizzyObject.gameObject.transform.localScale = Vector3.one * 0.01f;
                        _brain.DizzyObject.gameObject.SetActive(true);
                    }

                    if (distToPlayer <= _settings.ShakeDistance){
                        MainScript.Main.CameraController.IsoCamera.Shake(MainScript.Main.ScreenShakeSettings.SlamIntensity, MainScript.Main.ScreenShakeSettings.SlamDuration);
                        MainScript.Main.Controller.Vibrate(0.5f, 3.75f, 185, 150);
                    }

                    ParticleEffectManager.Instance.PlaySlam(_gameObject.transform.position + new Vector3(0, 1, 0), _settings.HitRadius);



                    SoundEffectManager.Instance.PlaySpecialAttack2(_brain.transform.position, _stats, distToPlayer );
                    // Damage is applied around the transform position, which is now the landing
                    // point.
                    OnDoJumpSlamDamage();
                    _animator.CrossFade(AnimatorCritterStateIds.DazeId, 0.01f);

                    // Reset to full size so the window's shadow decay starts from 1.
                    _shadowSize = 1;

                    if(_brain.DizzyObject != null){ 
                        _brain.StartDizzySound();
                    }

                    _settings.SlamOn(_gameObject.transform.position);

                    _state = eState.JumpVunerableWindow;
                }
            }
                break;

            case eState.JumpVunerableWindow:{
                _vunerableCounter += Time.deltaTime;

                // The slam decal's alpha fades from 1 to 0 over SlamFadeTime. Clamping the counter
                // keeps it at 0 afterwards. For example, with SlamFadeTime 0.5 the alpha is 0.5 at
                // 0.25 seconds.
                _settings.SlamAlpha(U.LerpF( Mathf.Min(_settings.SlamFadeTime,_vunerableCounter), 0, _settings.SlamFadeTime, 1, 0) );

                // Exponential decay toward 0: each frame removes 8 × deltaTime of what is left,
                // about 13% per frame at 60 frames per second.
                _shadowSize = Mathf.Lerp(_shadowSize, 0, Time.deltaTime * 8);
                _settings.SetShadowSize01(_shadowSize);

                if (_brain.DizzyObject != null){
                    // Spins the dizzy object around the head bone's up axis by Speed × deltaTime
                    // degrees this frame.
                    _angle = Time.deltaTime * Speed % 360;
                    _brain.DizzyObject.transform.Rotate(_brain.HeadBone.transform.up, _angle);
                    _brain.DizzyObject.gameObject.transform.localScale = Vector3.Lerp(
                        _brain.DizzyObject.gameObject.transform.localScale, Vector3.one, Time.deltaTime * 5
                    );
                }

                // When the dazed time runs out the counter is cleared and the get-up animation
                // starts; the recover phase waits for it to finish.
                if(_vunerableCounter > _settings.VunerableTime){
                    _vunerableCounter = 0f;
                    _state = eState.JumpRecover;
                    _animator.Play(AnimGetUpId);
                }
            }
            break;

            case eState.JumpRecover:{
                // Nothing happens while the animator is blending, including the dizzy shrink, so
                // the phase waits for a settled state before it checks which animation is playing.
                if ( !_animator.IsInTransition(0)){
                    
                    var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);

                    if (_brain.DizzyObject != null){
                        _angle = Time.deltaTime * Speed % 360;
                        _brain.DizzyObject.transform.Rotate(_brain.HeadBone.transform.up, _angle);
                        _brain.DizzyObject.gameObject.transform.localScale = Vector3.Lerp(
                            _brain.DizzyObject.gameObject.transform.localScale, Vector3.one * 0.01f, Time.deltaTime * 5
                        );
                    }

                    // A settled state other than GetUp means the get-up animation has finished and
                    // the animator has moved on.
                    if ( stateInfo.nameHash != AnimGetUpId ){
                        if(_brain.DizzyObject != null){ 
                            _brain.StopDizzySound();
                        }

                        // In the explode path the dizzy object is left active; OnExit turns it off
                        // when the state is finally left.
                        if ( _settings.ExplodeAfterJump ){
                            _animator.Play(AnimatorCritterStateIds.ExplodeId);
                            _explodeChargeCounter = 0;
                            _state = eState.ExplodeCharge;
                        }else{

                            if(_brain.DizzyObject != null){ 
                                _brain.DizzyObject.gameObject.SetActive(false);
                            }

                            _brain.ChangeState("cooloff");
                            _brain.Tracker.Status = eActorStatus.Cooloff;
                        }
                    }
                }
            }break;

            case eState.ExplodeCharge:{
                _explodeChargeCounter += Time.deltaTime;

                // The same 1 to 1.8 speed ramp as Charging, this time across ExplodeChargeTime.
                _animator.speed = U.LerpF(_explodeChargeCounter, 0, _settings.ExplodeChargeTime, 1f, 1.8f);

                if ( _explodeChargeCounter > _settings.ExplodeChargeTime ){    
                    
                    DoExplode();

                    // Health is set to 0 before the death state is entered. The cast that follows
                    // assumes MoveToState has made that state current, and ForceDespawn then
                    // removes the body at once instead of letting it decay.
                    _brain.Stats.Health = 0;
                    if ( _brain.FrogExplodeOnDie ){
                        
                        _brain.MoveToState("explode_ko");
                        var explode = _brain.State as BSFrogExplodeDeath;
                        explode.ForceDespawn();

                    }else{
                        _brain.MoveToState("ko");
                        var ko = _brain.State as BSKO;
                        ko.ForceDespawn();
                    }
                }
            }
            break;
        }
    }
    /// <summary>
    /// Steering state saved in OnEnter and written back in OnExit, so the creature returns to what
    /// it had before the attack.
    /// </summary>
    bool _wasSteeringEnabled;
    void IState.OnEnter(object data = null){

        _wasSteeringEnabled = _brain.ActorController.SteeringEnabled;
        _brain.ActorController.SteeringEnabled = false;

        _brain.Tracker.Status = eActorStatus.Special;

        _brain.StandStill();

        // Read only once here, so the player moving after the charge starts does not move the
        // landing spot.
        _landTarget =  MainScript.Main.PlayerObject.transform.position;

        _waitCounter = 0;
        var pos = _gameObject.transform.position;
        _startY = pos.y;
        _startX = pos.x;
        _startZ = pos.z;

        _animator.Play(ChargeId);

        _state = eState.Charging;

        _settings.SetShadowSize01(1);
        // While attacking, the creature's height is shown by the scaled drop shadow instead of the
        // mesh's own shadow; OnExit reverses both settings.
        _settings.DropShadow.enabled = true;
        _brain.Mesh.castShadows = false;
    }

    /// <summary>
    /// Resets everything the phases may have changed, so leaving the state in any phase restores
    /// collision, controllers, shadows and animator speed.
    /// </summary>
    void IState.OnExit(){
        _settings.SlamOff();

        _brain.ActorController.SteeringEnabled = _wasSteeringEnabled;

        _brain.Tracker.Status = eActorStatus.Cooloff; 

        _settings.SetShadowSize01(0);
        _settings.DropShadow.enabled = false;
        _brain.Mesh.castShadows = true;

        _animator.speed = 1f;
        _animator.Play(AnimatorCritterStateIds.IdleId);

        _stats.CollisionRadiusActive = true;
        _gameObject.GetComponent<CharacterController>().enabled = true;
        _brain.ActorController.enabled = true;

        if(_brain.DizzyObject != null){ 
            _brain.DizzyObject.gameObject.SetActive(false);
            _brain.StopDizzySound();
        }
    }

    void IState.OnTop(){

    }

    string IState.DebugInfo{
        get{
            // Reports the current phase and whether the brain's optimiser is in sleep mode.
            return _state.ToString() + " is in sleep " + _brain.Optimise.InSleepMode;
        }
    }

    public string IdForCompare{
        get{
            return Id;
        }
    }

    public string DebugStateAsString{
        get{
            return "_state: " + _state.ToString() + " inSleepMode: " + _brain.Optimise.InSleepMode;
        }
    }




    /// <summary>
    /// Per-frame rotation step for the dizzy object, recalculated in each phase that spins it.
    /// </summary>
    float _angle;
    /// <summary>
    /// Dive end point, chosen by the raycast when the hang ends.
    /// </summary>
    Vector3 _landPos;
    Vector3 _hangPos;

    /// <summary>
    /// Spawns the explosion prefab at the creature and, if AcidOnDeath is set, an acid pool at the
    /// same spot.
    /// </summary>
    private void DoExplode(){
        var obj = GameObject.Instantiate(_settings.PrefabExplosion);
        var expl = obj.GetComponent<Explosion>();
        // Damage is ExplodeDamage plus floor(r × ExplodeDamageVariance), with r uniform in −1..1.
        // For example, with damage 10, variance 3 and r = −0.5 the result is 10 + floor(−1.5) = 8,
        // so results fall roughly within ExplodeDamage ± variance.
        expl.Damage = _settings.ExplodeDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0, 1, -1, 1) * _settings.ExplodeDamageVariance);

        //normal always 3 explosion radius for properly sized explosion graphic
        expl.Fire(_gameObject.transform.position, eParticleEffect.Explosion, 3f);

        if ( _settings.AcidOnDeath ){
            var acidObj = GameObject.Instantiate(_settings.PrefabAcid);
            acidObj.transform.position = _gameObject.transform.position;
            acidObj.GetComponent<AcidScript>().TurnOn();
        }
    }
    /// <summary>
    /// Hits every collider on the slam layer mask within HitRadius of the landing point. Colliders
    /// without a HitMeta and the creature's own HitMeta are skipped, and a hit lands only if the
    /// target can currently be hit.
    /// </summary>
    private void OnDoJumpSlamDamage() {
        var colliders = Physics.OverlapSphere(_gameObject.transform.position, _settings.HitRadius, (int)MainScript.Main.SlamMask);
        
        for (var i = 0; i < colliders.Length; i++) {
            var col = colliders[i];
            if (col.gameObject == null){
                continue;
            }

            var currentMeta = col.gameObject.GetComponent<HitMeta>();

            if (currentMeta == null){
                continue;
            }

            if (currentMeta == _brain.HitMeta){
                continue;
            }

            // Direction runs in 3D from the creature to the target. If the two positions coincide,
            // Vector3.Normalize returns a zero vector.
            var hitDir = currentMeta.gameObject.transform.position - _gameObject.transform.position;
            hitDir.Normalize();

            if (currentMeta.CanBeHit){
                currentMeta.OnHit(hitDir, currentMeta.gameObject.transform.position, _settings.AttackDamage, _gameObject, eHitType.Default);
            }
        }
    }


    /// <summary>
    /// Starts the airborne part; it sets JumpUp whatever phase is current. Invincibility lasts as
    /// long as the rise, and the rise tween uses a quadratic ease-out.
    /// </summary>
    public void OnAnimTakeOff(){
        _state = eState.JumpUp;
        _secondsBefore = _settings.TimeBeforeStoppingCollisionCheck;

        _brain.TriggerInvincibility( _settings.JumpTimeInSecs );

        _jumpTween = new Tween(0, 1, _settings.JumpTimeInSecs, Tween.QuadEaseOut);

        ParticleEffectManager.Instance.Play(eParticleEffect.CollectCoin, _gameObject.transform.position, false);
        SoundEffectManager.Instance.PlaySpecialAttack(_brain.transform.position, _stats, _stats.DistanceToPlayer);        
    }

    /// <summary>
    /// Checks every collider within HitRadius, with no layer mask, and sorts them by type. The
    /// player takes 1 damage. Crew and critters are found through a Brain on the object or its
    /// parent and, unless it is this creature, get hit with AttackDamage. Containers on the
    /// Container layer are blown open.
    /// </summary>
    private void OnDoJumpSlamDamagePerSec() {
        var colliders = Physics.OverlapSphere(_gameObject.transform.position, _settings.HitRadius);
        
        for (var i = 0; i < colliders.Length; i++) {
            var col = colliders[i];
            if (col.gameObject == null){
                continue;
            }

            var go = col.gameObject;

            if (go == MainScript.Main.PlayerObject){
                MainScript.Main.PlayerScript.TakeDamage( go.transform.position, 1, eHitType.Default);
            }else if (go.layer == Layer.Crew || go.layer ==  Layer.Critter){
                var brain = go.GetComponent<Brain>();
                if ( brain == null){
                    brain = go.transform.parent.GetComponent<Brain>();
                }

                if ( _brain != brain){
                    if (brain.HitMeta.CanBeHit){
                        var dir = go.transform.position - _brain.transform.position;
                        // Knockback is kept horizontal; a zero vector is left as is instead of
                        // being normalised.
                        dir.y = 0;
                        if ( !U.V3Equal(dir,Vector3.zero) ){
                            dir.Normalize();
                        } 
                        
                        brain.OnHit(dir, go.transform.position, _settings.AttackDamage, go, eHitType.Default);
                    }
                }
            }else if (go.layer == Layer.Container){
                var container = go.GetComponent<ContainerScript>();
                container.DashExplode();
            }
        }
    }
}
