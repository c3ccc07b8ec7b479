/*
 * Runs a creature or crew member from the moment it dies until its body is removed. OnEnter makes
 * it unhittable, tints non-crew meshes, plays the death sound and animation, counts trophy kills,
 * decides whether loot drops, detaches it from any pool and reports the death to its spawner and
 * floater. Update then slides the body along the last hit direction for the knockback time and
 * drops loot when that time runs out. It also fades a white flash on the mesh and, after
 * DecayTime, despawns the body once the mesh is off screen. DropXP splits an XP total into large,
 * medium and small pickups thrown out of the body.
 */
using System;

using UnityEngine;

public class BSKO : IState {
    public const string Id = "ko";
    public string IdForCompare{
        get{
            return Id;
        }
    }

    /// <summary>
    /// The minimum time before a despawn; the body also has to be off screen, so it can stay
    /// longer.
    /// </summary>
    private const float DecayTime = 5.0f;

    private GameObject _gameObject;
    private Animator _animator;
    private SkinnedMeshRenderer _mesh;
    private ParticleEffectManager _particleEffectManager;

    /// <summary>
    /// White flash whose alpha is faded each frame and written to the mesh's "_FlashColor".
    /// </summary>
    private Color _flashColor = Color.white;
    private float _alpha = 1;

    private Brain _brain;
    private float _decayTime;
    private CritterStats _stats;
    private float _knockbackCounter;

    private CharacterController _controller;
    private Vector3 _knockbackDir = Vector3.zero;

    /// <summary>
    /// Set in OnEnter; DoLootDrop does nothing while it is false.
    /// </summary>
    private bool _doLootDrop;

    private OwnedByPool _ownedByPool;

    public BSKO(Brain brain){
        _brain = brain;
        _stats = _brain.Stats as CritterStats;
        _animator = brain.Animator;
        _mesh = brain.Mesh;
        _gameObject = brain.gameObject;
        _particleEffectManager = brain.ParticleEffectManager;
        _controller = _brain.CharacterController;
    }

    public void Update(){
        // Knockback and the delayed loot drop run only when the object is not on the Default
        // layer.
        if ( _gameObject.layer != Layer.Default ){
            if ( _knockbackCounter > 0) {
                _knockbackCounter -= Time.deltaTime;

                if (_stats != null && !_stats.IsPlant){
                    // Slides the body along the last hit direction at 10 units per second; plants
                    // stay where they are.
                    _controller.Move(_knockbackDir * 10 * Time.deltaTime);
                }

                // Runs once, on the frame the counter crosses zero. Plants have the counter set to
                // 0 in OnEnter, so they drop loot there instead of here.
                if (_knockbackCounter <= 0){
                    DoLootDrop();

                    if (_stats == null || !_stats.IsPlant){
                        _brain.DisableComponents();
                    }
                }
            }
        }

        if (_alpha > 0){
            // Exponential fade: each frame removes 5 × deltaTime of the remaining alpha, about 8%
            // per frame at 60 frames per second.
            _alpha = Mathf.Lerp(_alpha, 0, Time.deltaTime * 5);
            _flashColor.a = _alpha;
            _mesh.material.SetColor("_FlashColor", _flashColor);

            if (_brain.SecondaryMeshSkinned != null) {
                _brain.SecondaryMeshSkinned.material.SetColor("_FlashColor", _flashColor);
            }
        }

        _decayTime -= Time.deltaTime;
        // Both the timer and invisibility are needed, so a body that stays on screen is kept past
        // DecayTime.
        if (_decayTime <= 0 && !_mesh.isVisible){
            Despawn();
        }
    }

    void Despawn(){
        // The body is moved to the shared reset position before it is destroyed or handed back to
        // its pool.
        _gameObject.transform.position = ActorController.ResetPosition;
        if (_ownedByPool == null){
            GameObject.Destroy(_gameObject);
        }else{
            _ownedByPool.CleanUp();
        }
    }

    /// <summary>
    /// Counts the kill for stats and trophies. If the player has the carnivore upgrade, a random
    /// roll below the drop chance adds a health pickup one unit higher. The critter's XP is then
    /// dropped.
    /// </summary>
    public void DoLootDrop() {
        if ( _doLootDrop ) {
            MainScript.Main.StatTracking.TrackCritterKilled();
            MainScript.TrophyManager.IncrementCounter(eTrophyCount.KillAmount, 1);

            var stats = _brain.Stats as CritterStats;
            int xpAmount = stats.XP;

            if ( MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Carnivore) &&
                UnityEngine.Random.value < MainScript.Main.PlayerScript.UpgradeData.CarnivoreDropChance ) {
                var pos = _gameObject.transform.position + Vector3.up;
                ParticleEffectManager.Instance.Play(eParticleEffect.Appear, pos, false);

                var particleShake = MainScript.Main.Pool.HP();
                particleShake.gameObject.transform.position = pos + new Vector3(0, 1, 0);
            }

            DropXP(_brain.gameObject.transform.position, xpAmount);
        }
    }

    /// <summary>
    /// Adds the player's XP buff (ignored if negative) and splits the total into hundreds, tens and
    /// units. For example, 237 gives 2 large, 3 medium and 7 small pickups, 12 in all. A base
    /// amount of 0 returns before the buff is added. Every pickup starts at a random point within a
    /// unit sphere 2.5 units above the body, and all share one eject direction.
    /// </summary>
    public static void DropXP(Vector3 pos, int amount) {
        if ( amount == 0 ) {
            return;
        }

        if ( MainScript.Main.PlayerScript ) {
            amount += Mathf.Max(0, MainScript.Main.PlayerScript.BuffController.XPModifier());
        }

        // calculating how much XP to give
        var xpGroupLarge = Mathf.FloorToInt(amount / 100);
        amount -= xpGroupLarge * 100;

        var xpGroupMedium = Mathf.FloorToInt(amount / 10);
        amount -= xpGroupMedium * 10;

        var pos2 = pos + new Vector3(0, 2.5f, 0);

        var dir = SimpleResource.CalcEjectDir(pos2, 2.5f);

        // special "big" resources
        for( var i = 0; i < xpGroupLarge; ++i ) {
            DropXP( UnityEngine.Random.insideUnitSphere + pos2, dir, eXPSize.Large );
        }

        // less special just not as pretty
        for( var i = 0; i < xpGroupMedium; ++i ) {
            DropXP( UnityEngine.Random.insideUnitSphere + pos2, dir, eXPSize.Medium );
        }

        // and just, meh.
        for( var i = 0; i < amount; ++i ) {
            DropXP( UnityEngine.Random.insideUnitSphere + pos2 , dir, eXPSize.Small );
        }
    }

    /// <summary>
    /// Takes an XP pickup from the pool, sets its size and switches it on. It is then given an
    /// instant velocity of dir × ResourceDropEjectForce and the shared loot fall time.
    /// </summary>
    public static void DropXP(Vector3 pos, Vector3 dir, eXPSize size) {
        SimpleResource resource = MainScript.Main.Pool.Resource(eResource.XP, pos);
        resource.XPSize = size;
        resource.TurnOn();

        var go = resource.gameObject;
        
        Rigidbody body = go.GetComponent<Rigidbody>();


        body.AddForce(dir * MainScript.Main.ResourceDropEjectForce, ForceMode.VelocityChange);
        resource.SetFallingTime(MainScript.Main.LootFallTime);
    }

    public void OnEnter(object data = null){
        _brain.HitMeta.CanBeHit = false;
        // The knockback length comes from the stats; plants reset it to 0 further down.
        _knockbackCounter = _brain.Stats.Knockback.NEWKnockbackTimeDeath;
        _brain.StandStill();
        
        if (_brain.IsCrew){
            var stats = _brain.Stats as CrewStats;
            if (SoundEffectManager.Instance != null){
                SoundEffectManager.Instance.PlayDeathCrew(stats.Gender, _gameObject.transform.position);    
            }

            //so you can't collect the life of a member of the crew that died.
            _brain.LifeSystem.LifeToGive = false;
            // Crew deaths skip the tint, loot and trophy logic; they only play a sound, block life
            // collection and call the tablet drop.
            stats.ForceDropTablet(false);

        }else{
            _mesh.material.SetColor("_Color", MainScript.Main.CritterDeathColor);
            
            if (_brain.SecondaryMesh) {
                _brain.SecondaryMesh.material.SetColor("_Color", MainScript.Main.CritterDeathColor);
                var animatedColor = _brain.SecondaryMesh.GetComponent<AnimatedColor>();
                if (animatedColor) {
                    animatedColor.enabled = false;
                }
            } else if (_brain.SecondaryMeshSkinned) {
                _brain.SecondaryMeshSkinned.material.SetColor("_Color", MainScript.Main.CritterDeathColor);    
            }            

            var stats = _brain.Stats as CritterStats;

            if (SoundEffectManager.Instance != null){
                SoundEffectManager.Instance.PlayDeath(_gameObject, _stats, _brain.DistanceToPlayer);
            }

            // Loot drops for a boss, or when the player dealt the last hit; any other kill gives
            // nothing.
            _doLootDrop = false;
            if (stats.Boss){
                _brain.BossDeathListener.OnDeath();
                _doLootDrop = true;
            }else if (stats.Tracked){
                Debug.Log("Tracked created killed, not really tracking though ...");
            }

            // Only kills dealt by the player object count toward the kill-type trophies, the
            // berserk streak and loot.
            if ( _brain.Tracker.Hitter == MainScript.Main.PlayerObject ) {
                //spin stuff
                if (_brain.LastHitType == eHitType.Spin) {
                    Debug.Log("Spin kill amount incremented.");
                    MainScript.TrophyManager.IncrementCounter(eTrophyCount.SpinKillAmount, 1);
                }else if (_brain.LastHitType == eHitType.Dash){
                    Debug.Log("Dash kill amount incremented.");
                    MainScript.TrophyManager.IncrementCounter(eTrophyCount.DashKillAmount, 1);
                }else if (_brain.LastHitType == eHitType.PlayerBullet ){
                    Debug.Log("Bullet kill amount incremented.");
                    MainScript.TrophyManager.IncrementCounter(eTrophyCount.GunKillAmount, 1);
                }else if (_brain.LastHitType == eHitType.PlayerBomb){
                    Debug.Log("Bomb kill amount incremented.");
                    MainScript.TrophyManager.IncrementCounter(eTrophyCount.BombKillAmount, 1);
                }

                if(MainScript.Main.PlayerScript.IsItemInEffect(eItemType.Bezerk)){
                    MainScript.Main.PlayerScript.BezerkStreak++;
                    Debug.Log("Bezerk streak " + MainScript.Main.PlayerScript.BezerkStreak);

                    // The trophy is awarded on every player kill from the threshold onward while
                    // the berserk item is in effect, not just once.
                    if(MainScript.Main.PlayerScript.BezerkStreak >= MainScript.Main.TrophySettings.BezerkKillAmount){
                        MainScript.TrophyManager.AwardTrophy(eTrophy.BezerkKillCountStreak);
                    }
                }

                //regular kill amount
                _doLootDrop = true;
            }

            if (!stats.IsPlant){
                _animator.Play(AnimatorCritterStateIds.ActionEmpty, 1);
            }
        }

        _ownedByPool = null;
        // Looked up every time the state is entered, so the body knows whether to go back to a
        // pool or be destroyed on despawn.
        _ownedByPool = _gameObject.GetComponent<OwnedByPool>();

        if (_ownedByPool != null){
            _ownedByPool.OnNotNeeded();
        }

        _alpha = 1;
        // Knockback direction saved now; Update moves the body along it.
        _knockbackDir = _brain.LastHitDir;
        
        if (_brain.IsCrew){
            _animator.CrossFade(AnimatorStateIds.Death[0][0], 0.06f);
            _brain.LifeSystem.ParticleSystem.gameObject.transform.position = ActorController.ResetPosition;
        }else{
            var stats = _brain.Stats as CritterStats;

            // Plants skip knockback and drop loot straight away. Shooter plants also play their
            // own death effect, are moved to the reset position at once and get no death
            // animation.
            if (stats.IsPlant){
                if (stats.CritterVariantType == eCritterType.Shooter){
                    _particleEffectManager.Play(eParticleEffect.OctoDeath, _gameObject.transform.position, false);
                    _gameObject.transform.position = ActorController.ResetPosition;
                }

                _knockbackCounter = 0;
                _brain.DisableComponents();
                DoLootDrop();

                if (_brain.SpecialParticle != null) {
                    _brain.SpecialParticle.enableEmission = false;
                }
            }

            if ( !stats.IsPlant || stats.CritterVariantType != eCritterType.Shooter ) {
                _animator.CrossFade(AnimatorCritterStateIds.DeathId, 0.06f);
            }

            if (_brain.AngryChaseParticleEffect){
                _brain.AngryChaseParticleEffect.Stop();
            }
        }

        // Decay countdown starts only after all the entry work is done.
        _decayTime = DecayTime;

        ReportDeath();
    }

    /// <summary>
    /// Tells the spawner, if there is one, which object died; a crew member with a floater also
    /// notifies it.
    /// </summary>
    private void ReportDeath() {
        if (_brain.Spawner != null) {
            _brain.Spawner.OnDeath( _gameObject );
        }

        if (_brain.IsCrew && _brain.Floater != null) {
            _brain.Floater.OnCrewDie();
        }
    }

    public void OnExit() {
    }

    public void OnTop() {
    }

    public string DebugInfo {
        get {
            return Id;
        }
    }

    /// <summary>
    /// Removes the body at once, whatever the decay timer or visibility; the jump attack's
    /// self-destruct calls it right after entering this state.
    /// </summary>
    public void ForceDespawn(){
        _gameObject.transform.position = ActorController.ResetPosition;
        Despawn();
    }
}
