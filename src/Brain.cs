/*
 * Runs the per-frame behaviour of one crew member or critter. Awake gathers the sibling components
 * and builds a string-keyed state machine whose states depend on crew versus critter type. Each
 * Update pauses the animator or sleeps the brain when needed, regenerates toughness and ticks the
 * current state. It then runs a type-specific brain that reads and writes the AITracker's Status
 * and Hitter to pick the next state, and finally drives movement and sight. Hits come in through
 * OnHit and TakeDamage, animation events are forwarded to whichever state is current, and OnSpawn,
 * OnLand and EnableComponents reset a pooled object for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class Brain : MonoBehaviour, IHitListener
{
	private const float LostToBoatTimeOut = 12.0f;
	
	/// <summary>
	/// Found on the same GameObject. Its Status is the main input to every brain method, and
	/// several of them also write it so the switch on the next frame picks a state. Awake hands it
	/// the state machine and this brain.
	/// </summary>
	private AITracker			_tracker;
	
	public NavManager NavManager;

	public GameObject HeadBone;
	
	public ParticleSystem SpecialParticle;
	
	public eDebugViz DebugViz;
	/// <summary>
	/// Looked up on the global MainScript instance on every read; nothing is cached here.
	/// </summary>
	public ParticleEffectManager ParticleEffectManager { get { return MainScript.Main.ParticleEffectManager; } }
	
	/// <summary>
	/// States are keyed by the string ids added in SetupStates. Update ticks this machine once per
	/// awake frame, and the brain methods switch it through MoveToState or ChangeState.
	/// </summary>
	StateMachine					_aiStates = new StateMachine();

	/// <summary>
	/// Holds either a CrewStats or a CritterStats, whichever GatherComponents finds first. Methods
	/// cast it to one of the two depending on whether this is crew.
	/// </summary>
	internal StatsParent			_stats;
	internal SkinnedMeshRenderer 	_mesh;
	
	public Animator Animator;
	
	internal CharacterController 	_characterController;
	internal SightBehaviour			_sight;
	internal ActorController		_actorController;
	internal ApproachRadius			_approachRadius;

	public NavNode HomeNavNode { get; set; }
	public IState State  { get { return _aiStates.Current; } }
	/// <summary>
	/// Calls Change directly, without the IsCurrent guard that MoveToState adds.
	/// </summary>
	public IState ChangeState( string id ) { return _aiStates.Change( id ); }
	
	public AITracker Tracker { get { return _tracker; } }

	private CrewStatusUI 			_floater;
	
	public CrewStatusUI Floater { get { return _floater; } }
	
	/// <summary>
	/// Set in Awake from whether a CrewStats component exists. IsCrew asks the tracker instead.
	/// </summary>
	internal bool					_amICrew;
	
	/// <summary>
	/// Initialised only for crew in SetupStates and advanced each frame in
	/// HardCodedCrewBrainUpdate.
	/// </summary>
	public CrewLifeSystem LifeSystem = new CrewLifeSystem();
	
	public CharacterController CharacterController { get { return _characterController; } }

	public TouchBendingPlayerListener TouchController { get; set; } 
	
	internal BrainOptimise			_brainOptimise;
	
	public BrainOptimise Optimise
	{
		get
		{
			return _brainOptimise;
		}
	}
	
	
	public MeshRenderer SecondaryMesh;
	
	public SkinnedMeshRenderer SecondaryMeshSkinned;
	
	public SkinnedMeshRenderer PrimaryMesh;
	
	/// <summary>
	/// The HUD control created by SetupFloater; OnDie removes it from the HUD parent again.
	/// </summary>
	dfControl _floaterControl;
	
	/// <summary>
	/// Created in Awake and ticked in Update. Once it reports not invincible, Update sets
	/// _hitMeta.CanBeHit back to true.
	/// </summary>
	private Invincibility			_invincibility;
	
	/// <summary>
	/// Written only through SetPatrol and exposed read-only as PatrolPath and PathType.
	/// </summary>
	private List<Vector3>			_path;
	private PathType				_pathType;

	private Vector3 			_lastHitDir;

	/// <summary>
	/// Child HitMeta that routes hits to OnHit. Awake destroys the whole GameObject if none is
	/// found, so later code assumes it is non-null.
	/// </summary>
	private HitMeta 			_hitMeta;

	/// <summary>
	/// Reset to 0 in OnSpawn. It only advances on frames that get past the pause and sleep checks
	/// in Update.
	/// </summary>
	private float 				_lifeTime;
	
	public eHitType LastHitType { get; set; }
	public Vector3 LastHitDir { get { return _lastHitDir; } set { _lastHitDir = value; } }
	public HitMeta HitMeta { get { return _hitMeta; } }

	public BSBreakCrewLock BreakCrewLock { get; set; }
	public BSCarryTablet CarryTablet { get; set; }
	
	public BSHuddle HuddleState { get; set; }
	
	/// <summary>
	/// Frog jump timer. It grows while status is not Special and must exceed
	/// JumpAttack.TimeBetweenJumps before the frog brain allows a jump.
	/// </summary>
	public float TimeSinceLastJump { get; set; }
	
	private JumpAttack	JumpAttack { get; set; }
	
	public ParticleSystem AngryChaseParticleEffect;
	public ParticleSystem AngryParticleEffect;
	
	public ThrowSettings ThrowSettings { get; set; }
	public Swipe SlashSettings { get; set; }
	
	public PirateSettings PirateSettings { get; set; }
	public LurkSettings LurkSettings { get; set; }
	public EggLaySettings EggLaySettings { get; set; }
	public BirdCallSettings BirdCallSettings { get; set; }
	public AvoidSettings AvoidSettings { get; set; }
	public DodgeSettings DodgeSettings { get; set; }
	public TunnelSettings TunnelSettings { get; set; }
	public Shooter TurretSettings { get; set; }
	public SporeSettings MineSettings { get; set; }	
	public DrainSpitSettings DrainSpitSettings { get; set; }	
	public MimicSettings MimicSettings { get; set; }    
	
	public ParticleSystem RatmanSwipeEffectA;
	public ParticleSystem RatmanSwipeEffectB;
	public GameObject DizzyObject;
	public CharmSettings CharmSettings { get; set; } 

	/// <summary>
	/// Grows in the caveman brain when there are no ThrowSettings, and is reset to 0 when a slash
	/// starts.
	/// </summary>
	private float 				_timeSinceLastSlash;

	public bool FrogExplodeOnDie;

	/// <summary>
	/// Read from the mesh material's _Color in Awake and written back in OnSpawn, so a reused
	/// critter starts with its original tint.
	/// </summary>
	private Color OriginalColor;
    /// <summary>
    /// Assigned only when the object is not on the Crew layer, so for crew it stays null.
    /// </summary>
    private CritterStats _cStats;
	
	/// <summary>
	/// While set, Update resets the sleep bookkeeping every frame, which keeps this brain from ever
	/// staying asleep.
	/// </summary>
	public IBossDeathListener BossDeathListener { get; set; }
	/// <summary>
	/// Counts down every ratman frame. TryDodge only chooses wait or flank while it is at or below
	/// zero, and then refills it from DontRunIntoAttackCooloff.
	/// </summary>
	private float _dontRunIntoAttackCoolOff;
	
	/// <summary>
	/// Awake sets it true. Start reads it when deciding whether to snap an unspawned actor into its
	/// home node.
	/// </summary>
	public bool SnapToNavZone { get; set; }
		
	[ShowFor( "USER-PROGRAMMER" )]
	public float DontRunIntoAttackCooloff = 0.75f;
	
	
	/// <summary>
	/// Together with _speedBeforePause, this lets Update freeze the Animator once when PauseCritter
	/// turns on and restore its speed once when it turns off.
	/// </summary>
	bool _wasPaused;
	float _speedBeforePause = 1.0f;

	public float DistanceToPlayer { get { return _stats.DistanceToPlayer; } }
	
	public bool FirstTimeHired = true;

	/// <summary>
	/// GatherComponents must run first, because the lines below read _mesh, _characterController,
	/// _stats and _tracker.
	/// </summary>
	private void Awake()
	{
		if( this.gameObject == null )
			return;
		
		GatherComponents();
		
		// In Unity, reading .material gives this renderer its own material instance. OnDestroy
		// destroys these instances.
		OriginalColor = _mesh.material.GetColor( "_Color" );
		
		// Cached for BodyMidPoint and BodyTopPoint. Both values are local to the
		// CharacterController.
		BodyRadius = _characterController.radius;
		CapsuleMidPoint = _characterController.center;
		_approachRadius = this.GetComponent<ApproachRadius>();		
		
		SuperHackyCrewImmunity = false;
		
		_amICrew = this.GetComponent<CrewStats>() != null;
		_hitMeta = this.GetComponentInChildren<HitMeta>();
	
		if( _hitMeta == null )
		{
			Destroy( this.gameObject );
			return;
		}
	
		// Registers this brain so that hits on the HitMeta reach OnHit.
		_hitMeta.HitListener = this;
		
		
		if( RatmanSwipeEffectA != null )
		{
			RatmanSwipeEffectA.gameObject.SetActive( false );
			RatmanSwipeEffectB.gameObject.SetActive( false );
		}
		if( DizzyObject != null )
		{
			DizzyObject.gameObject.SetActive( false );
		}
		
		_speedBeforePause = Animator.speed;
		
		SnapToNavZone = true; 
		
		if( _characterController.radius >= _stats.CollisionRadius )
		{
			string fullPath = U.FullName( this.gameObject );
		}
		
		
		// The tracker needs the state machine before any state exists. OnSpawn later checks
		// _tracker.AIStates for null before forcing a state.
		_tracker.AIStates = _aiStates;
		_tracker.Brain = this;
	
		SetupStates();
		
		// Invincibility is given the HitMeta, both secondary meshes and the stats' FlashColor, so
		// it works on the same objects this brain uses.
		_invincibility = new Invincibility();
		_invincibility.HitMeta = _hitMeta;
		_invincibility.Mesh = Mesh;
		_invincibility.SecondaryMesh = SecondaryMesh;
		_invincibility.SecondaryMeshSkinned = SecondaryMeshSkinned;
		
		_invincibility.FlashColor = _stats.FlashColor;
		
		// Holds the sleep flag and off-screen timer that Update and AmIAwake use.
		_brainOptimise = new BrainOptimise( this ); 
		
		// Fix unitialized values
		_stats.Toughness = _stats.MaxToughess;
		// A zero regen timer means the first toughness point comes back a full
		// ToughnessOnePointRegenSecs after spawn.
		_stats.ToughnessRegen = 0;
		
        if (this.gameObject.layer != Layer.Crew)
        {
            // The cast only runs off the Crew layer. Every later use of _cStats depends on this
            // assignment.
            _cStats = (CritterStats)_stats;
        }
        
		if(AngryChaseParticleEffect != null)
		{
		    // The chase effect is hidden for dodos and always for Pigman. Update turns the
		    // Pigman's effect on when it first sees the player.
		    AngryChaseParticleEffect.gameObject.SetActive(!_cStats.IsDodo);
		    if(_cStats.CritterType == eCritterType.Pigman)
		    {
		        AngryChaseParticleEffect.gameObject.SetActive(false);
		    }
			AngryChaseParticleEffect.Play();
		}
	
		// Sentinel meaning no distance is known yet; Update writes the same value at the end of
		// each frame.
		_stats.DistanceToPlayer = float.MaxValue;
	}
	
	private void Start()
	{
		// Only an actor with no Spawner looks up its own home node here. OnSpawn sets Spawner and
		// HomeNavNode from the spawner when one is given.
		if( Spawner == null )
		{
			this.NavManager = MainScript.Main.NavManager;
		
			HomeNavNode = this.NavManager.FindNode( this.gameObject.transform.position, true );
			
			// The actor is moved only when it stands outside its node and snapping is enabled. It
			// lands at a random point in the node at its current height.
			if( !HomeNavNode.ContainsPoint( this.gameObject.transform.position ) && SnapToNavZone )
			{
				// snap the guy to the node
				this.gameObject.transform.position = HomeNavNode.RandomPointInNode(this.gameObject.transform.position.y);
			}
		}
	}
	
	/// <summary>
	/// Builds the states shared by everyone, then adds crew-only states or critter states chosen by
	/// CritterType. Every id that the brain methods pass to MoveToState must be added here for the
	/// matching kind of actor.
	/// </summary>
	private void SetupStates()
	{
		_aiStates.Add( "ko", 			new BSKO( this ) );
		_aiStates.Add( "attack", 		new BSAttack( this, _tracker ) );	
		_aiStates.Add( "chase", 		new BSChase( this, _tracker ) );
		
		_aiStates.Add( "cooloff", 		new BSCoolOff( this, _tracker ) );
		_aiStates.Add( "move", 			new BSMove( this, this.NavManager ) );
		_aiStates.Add( "knockback", 	new BSKnockback( this, _tracker ) );
		_aiStates.Add( "wander", 		new BSWander( this, _tracker ) );
		_aiStates.Add( "pause", 		new BSPaused( this, _tracker ) );
		_aiStates.Add( "flinch",		new BSFlinch( this, _tracker ) );
		
		if( _amICrew )
		{
			BSFollow fol = new BSFollow( this, _tracker );
			// The follow state is also registered with the ActorController, which receives both
			// the machine and this state.
			_aiStates.Add( "follow", fol ); _actorController.RegisterFollowState( _aiStates, fol );

			

			// Crew-only states are used by HardCodedCrewBrainUpdate: air_punch for Jump, intrigued
			// for BeingCharmed, break_lock, carry_totem, huddle and the fallback idle.
			_aiStates.Add( "air_punch", 	new BSJump( this, _tracker ) );
			_aiStates.Add( "intrigued",		new BSIntrigued( this, _tracker ) );
			_aiStates.Add( "idle",			new BSIdle( this, _tracker ) );
			BreakCrewLock = new BSBreakCrewLock( this, _tracker );
			_aiStates.Add( "break_lock",	BreakCrewLock );
			
			CarryTablet = new BSCarryTablet( this, _tracker );
			_aiStates.Add( "carry_totem",	CarryTablet );
			
			HuddleState = new BSHuddle( this, _tracker );
			_aiStates.Add( "huddle", 		HuddleState );
			
			SetupFloater();
			LifeSystem.Init( this, (CrewStats)_stats );
			_aiStates.Add( "wait", new BSWait( this ) );
		}
		else // CRITTERS
		{
			CritterStats cs = (CritterStats)_stats;
			
			switch( cs.CritterType )
			{
			case eCritterType.Mini:
				
				// With LurkSettings, a Mini starts in lurk and its status becomes SpecialAlt, so
				// HardCodedMiniBrain keeps it in lurk.
				_aiStates.Add( "wander_line", 	new BSWanderLine( this, _tracker ) );
				_aiStates.Add( "charge", 		new BSCharge( MainScript.Main, this, _tracker ) );
				this.LurkSettings = this.GetComponent<LurkSettings>();
				if( this.LurkSettings != null )
				{
					_aiStates.Add( "lurk", 	new BSLurk( this, _tracker, this.LurkSettings ) );
					MoveToState( "lurk" );
					_tracker.Status = eActorStatus.SpecialAlt;
				}
			
				break;

			case eCritterType.Caveman:
			
				// Check for pirate cannon stuff
				PirateSettings pirateSettings = GetComponent<PirateSettings>();
				if( pirateSettings != null )
				{
					// A caveman with PirateSettings gets only the canon and jump states and starts
					// in canon. None of the throw, slam or slash states are added for it.
					_aiStates.Add( "canon", new BSPirateCanon( pirateSettings ) );
					_aiStates.Add( "jump", new BSPirateJump( pirateSettings ) );
					_aiStates.Change( "canon" );
				}
				else
				{
					_aiStates.Add( "wander_square", 	new BSWanderSquare( this, _tracker ) );
					
					ThrowSettings = GetComponent<ThrowSettings>();
					if( ThrowSettings != null )
						_aiStates.Add( "throw", 		new BSThrow( this, _tracker, ThrowSettings ) );
					
					// Throw needs to exist to add in slam if there is a throw setting
					_aiStates.Add( "slam", 			new BSSlamAttack( this, _tracker, ThrowSettings != null ) );
					// Slash is added only when a Swipe is found in the children. The caveman brain
					// uses it when there are no ThrowSettings.
					SlashSettings = GetComponentInChildren<Swipe>();
					if( SlashSettings != null )
						_aiStates.Add( "slash",			new BSSlash( this, _tracker, SlashSettings ) );
				}
			
				break;
				
			case eCritterType.Plant:
				// A plant can have a turret, a mine or both. The plant brain prefers the turret.
				TurretSettings = GetComponent<Shooter>();
				if( TurretSettings != null )
				{
					_aiStates.Add( "turret_attack", new BSTurretAttack( this, _tracker, TurretSettings ) );
				}
				
				MineSettings = GetComponent<SporeSettings>();
				if( MineSettings != null )
				{
					_aiStates.Add( "mine_attack", new BSMineAttack( this, _tracker, MineSettings ) );
				}
				
				break;
				
				
			case eCritterType.Frog:
				
				_aiStates.Add("jump_attack",		new BSJumpAttack( this, _tracker ) );
				TimeSinceLastJump = JumpAttack.TimeBetweenJumps; // so he can jump right away
				
				
				if( FrogExplodeOnDie )
				{
					// When FrogExplodeOnDie is set, the frog brain uses explode_ko instead of ko
					// on death.
					_aiStates.Add( "explode_ko", new BSFrogExplodeDeath( this ) );
				}
			
				break;
				
			case eCritterType.Dodo:
				// Each dodo ability is added only when its settings component exists. The dodo
				// brain checks the same fields before using these ids.
				EggLaySettings = GetComponent<EggLaySettings>();
				if( EggLaySettings != null )
				{
					_aiStates.Add( "egg_lay", new BSEggLay( this, _tracker, EggLaySettings ) );
				}
				
				
				BirdCallSettings = GetComponent<BirdCallSettings>();
				if( BirdCallSettings != null )
				{
					_aiStates.Add( "bird_call",	new BSBirdCall( this, _tracker, BirdCallSettings ) );
				}
				
				break;
			case eCritterType.Pigman:
				// Without AvoidSettings, the Pigman brain never moves to avoid.
				AvoidSettings = GetComponent<AvoidSettings>();
				if( AvoidSettings != null )
				{
					_aiStates.Add( "avoid", new BSAvoid( this, _tracker, AvoidSettings ) );
    			}
				break;
				
			case eCritterType.Ratman:
				// dodge, wait and flank are added only with DodgeSettings, because TryDodge and
				// the ratman brain use them together.
				DodgeSettings = GetComponent<DodgeSettings>();
				if( DodgeSettings != null )
				{
					_aiStates.Add( "dodge", new BSDodge( this, _tracker, DodgeSettings ) );
					_aiStates.Add( "wait", new BSWait( this ) );
					_aiStates.Add( "flank", new BSFlank( this ) );
				}
								
						
				TunnelSettings = GetComponent<TunnelSettings>();
				// The tunnel state is added even when no TunnelSettings component is found.
				_aiStates.Add( "tunnel", new BSTunnel( this, _tracker, TunnelSettings ) );
			
				break;
			case eCritterType.Gillman:
				DrainSpitSettings = GetComponent<DrainSpitSettings>();
				if( DrainSpitSettings != null )
				{
					_aiStates.Add( "drain_spit", new BSDrainSpit( this, _tracker, DrainSpitSettings ) );
				}
				
				MimicSettings = GetComponent<MimicSettings>();
				if( MimicSettings != null )
				{
					// A Gillman with MimicSettings starts in mimic with status SpecialAlt. The
					// Gillman brain maps SpecialAlt back to mimic.
					_aiStates.Add( "mimic", new BSMimic( this, _tracker, MimicSettings ) );
					_aiStates.Change( "mimic" );
    				_tracker.Status = eActorStatus.SpecialAlt;
				}
			
				break;
			}

		}
	}
	
	public void StandStill()
	{
	 	// Resetting the destination stops path movement. Plants skip the animator speed reset, and
	 	// for crew IsCrew is true, so the CritterStats cast never runs.
	 	_actorController.Destination = ActorController.ResetPosition;

		if (IsCrew || !((CritterStats)_stats).IsPlant)
	    {
		    Animator.SetFloat(AnimatorParamIds.SpeedId, 0);
		}
	}

	/// <summary>
	/// Creates the floating status prefab under the HUD. The floater follows this GameObject
	/// through the main camera and becomes the stats' HealthUI. Nothing happens without
	/// MainScript.Main.
	/// </summary>
	private void SetupFloater()
	{
		if(MainScript.Main != null)
		{
			MainScript main = MainScript.Main;
			
			_floaterControl = main.Menus.HUD.ControlParent.AddPrefab( main.Menus.PrefabFloater );
			
			GameObject floater = _floaterControl.gameObject;
			_floater = floater.GetComponent<CrewStatusUI>();
			dfFollowObject follow = floater.GetComponent<dfFollowObject>();
			
			follow.attach = this.gameObject;
			follow.mainCamera = main.CameraController.Camera;
			follow.enabled= true;
			
			_stats.HealthUI = _floater;
			_stats.RefreshLabels();

			floater.SetActive(true);
		}
	}

	private void GatherComponents()
	{
		_tracker = this.gameObject.GetComponent<AITracker>();
		
		// Lookup order is the inspector field first, then this GameObject, then its children. The
		// Animator is resolved the same way below.
		if( PrimaryMesh != null )
		{
			_mesh = PrimaryMesh;
		}
		else
		{
			_mesh = this.gameObject.GetComponent<SkinnedMeshRenderer>();
			
			if( _mesh == null )
				_mesh = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		}
		
		if (Animator == null)
		{
			Animator = this.gameObject.GetComponent<Animator>();
			
			if( Animator == null )
				Animator =this.gameObject.GetComponentInChildren<Animator>();
		}
		// CrewStats wins over CritterStats. Init is called straight away, so stats are ready
		// before Awake reads CollisionRadius or FlashColor.
		_stats = this.gameObject.GetComponent<CrewStats>();
		
		if( _stats == null )
		{
			_stats = this.gameObject.GetComponent<CritterStats>();
		}
		
		_stats.Init( this );
		
		_characterController = this.gameObject.GetComponent<CharacterController>();
		
		if( _characterController == null )
		{
			_characterController =this.gameObject.GetComponentInChildren<CharacterController>();
		}
		
		_sight = this.gameObject.GetComponentInChildren<SightBehaviour>();
		_actorController = this.gameObject.GetComponent<ActorController>();
		
		// The frog brain and SetupStates read TimeBetweenJumps from this component.
		JumpAttack = GetComponent<JumpAttack>();
		TouchController = GetComponent<TouchBendingPlayerListener>();
	}
	
	public Vector3 CalcDirToTarget( Vector3 target )
	{
		// A zero target means no target and gives a zero direction. For example, a target at
		// (3,0,4) seen from the origin gives (0.6,0,0.8).
		Vector3 dir = Vector3.zero;
		
		if( target != Vector3.zero )
		{
			dir = target - this.transform.position;
			dir.Normalize();
		}
		
		return dir;
	}

	public float CalcAngleTo( Vector3 target )
	{
		// Returns the signed yaw in degrees, in the range -180 to 180, between the facing and the
		// target. Facing +z with a target along +x gives atan2(1,0), which is +90, so targets to
		// the right are positive. A zero target gives 0.
		Vector3 dir = CalcDirToTarget( target );

		return Mathf.Atan2( Vector3.Dot( Vector3.up, Vector3.Cross( transform.forward, dir ) ), Vector3.Dot( transform.forward, dir ) ) * Mathf.Rad2Deg;
	}

	public void MoveToState( string id )
	{
		// The guard lets brain methods call this every frame without re-entering a state that is
		// already running.
		if( !_aiStates.IsCurrent( id ) )
			_aiStates.Change( id );
	}
	
	/// <summary>
	/// Status overrides come first. Otherwise the plant goes to turret_attack, or to mine_attack
	/// when it has no turret. A plant with neither stays in its current state.
	/// </summary>
	private void HardCodedPlantBrainUpdate()
	{
		eActorStatus status = _tracker.Status;
		
		switch( status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;

		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;

		default:
				if( TurretSettings != null )
				{
					MoveToState( "turret_attack" );
				}
				else if( MineSettings != null )
				{
					MoveToState( "mine_attack" );
				}
			break;
		}		
	}
	
	/// <summary>
	/// Checks run in this order: status overrides, then fleeing on low health, then sight-driven
	/// attack or chase, and wander when the player is not seen.
	/// </summary>
	private void HardCodedPigmanBrain()
	{
		eActorStatus status = _tracker.Status;		
		
    	switch( status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			return;
		case eActorStatus.RunAway:
			
        	if( AvoidSettings != null )
        	{
        		MoveToState( "avoid" );
        		return;
        	}			
			
			break;
        }		
		// Check for avoid
		if( AvoidSettings != null && !_aiStates.IsCurrent( "avoid" ) )
		{
			// For example, with RunWhenHealthBelow 0.25 and MaxHealth 40, the Pigman flees once
			// health is 10 or less.
			if( _stats.Health <= AvoidSettings.RunWhenHealthBelow * _stats.MaxHealth )
			{
				MoveToState( "avoid" );
				return;
			}
		}
		
		if( _sight.CanSee )
		{ 
			float distance = _stats.DistanceToPlayer;
			if( distance <= _stats.AttackRange )
			{
				// An interruptible attack already running is restarted by its exit and enter
				// hooks, and the MoveToState below then does nothing. An attack that cannot be
				// interrupted keeps running.
				if( _aiStates.IsCurrent( "attack" ) )
				{
					BSAttack attack = (BSAttack)_aiStates.Current;
					if( attack.CanInterrupt() )
					{
						attack.OnExit();
						attack.OnEnter();
					}
				}

                

                MoveToState( "attack" );
				return;
			}

			// Out of range, a running attack is left alone until it can be interrupted. Only then
			// does the Pigman switch to chase.
			if( _aiStates.IsCurrent( "attack" ) )
			{
				BSAttack attack = (BSAttack)_aiStates.Current;
				if( attack.CanInterrupt() )
				{
					MoveToState( "chase" );
				}
			}
			else
			{
				MoveToState( "chase" );
			}
			return;		
		}
		else
		{
			MoveToState( "wander" );
		}
	}
	
	private void HardCodedGillmanBrain()
	{
		eActorStatus status = Tracker.Status;
		
		bool hasDoneMelee = true;
		
		// Spit timers and juice only build while not spitting. For example, with SpinRegain 2,
		// half a second adds 1 juice.
		if( DrainSpitSettings != null )
		{
			if( status != eActorStatus.Special )
			{
				DrainSpitSettings.SecondsSinceLastSpit += Time.deltaTime;
				DrainSpitSettings.SpitJuice += Time.deltaTime * DrainSpitSettings.SpinRegain;
			}
		}
		
		if( MimicSettings != null )
		{
			// hasDoneMelee stays true without MimicSettings, so spitting is not gated for a
			// Gillman that has no mimic.
			hasDoneMelee = MimicSettings.HasDoneMelee;
		}
		
		switch( status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
		case eActorStatus.Special:
			MoveToState( "drain_spit" );
			break;
		case eActorStatus.SpecialAlt:
			MoveToState( "mimic" );
			break;
        default:
			if( _sight.CanSee )
			{
				float dist = DistanceToPlayer;
				if( dist <= _stats.AttackRange )
				{
					if( _aiStates.IsCurrent( "attack" ) )
					{
						BSAttack attack = (BSAttack)_aiStates.Current;
						if( attack.CanInterrupt() )
						{
							attack.OnExit();
							attack.OnEnter();
						}
					}
					MoveToState( "attack" );
					return;
				}
				
				if( _aiStates.IsCurrent( "attack" ) )
				{
					BSAttack attack = (BSAttack)_aiStates.Current;
					if( attack.CanInterrupt() )
					{
						MoveToState( "chase" );
					}
				}
				else
				{
					if( hasDoneMelee )
					{
						// Spit needs the player nearer than SpitRadius, CanShoot to be set and
						// juice strictly above SpitCost. When juice exactly equals the cost, the
						// Gillman chases instead.
						if( DrainSpitSettings != null && dist < DrainSpitSettings.SpitRadius && DrainSpitSettings.CanShoot && DrainSpitSettings.SpitJuice > DrainSpitSettings.SpitCost )
						{
							if( _aiStates.IsCurrent( "drain_spit" ) )
							{
								BSDrainSpit drain = (BSDrainSpit)_aiStates.Current;
								if( drain.CanInterrupt() )
								{
									drain.OnExit();
									drain.OnEnter();
								}
							}
						
							MoveToState( "drain_spit" );
							return;
						}
					}
					
					
					MoveToState( "chase" );
				}
				return;
			}
			else
			{
				MoveToState( "wander" );
			}			
			break;
	
		}
	}
	
	private void HardCodedRatmanBrain()
	{
		UpdateDizzySound();
		_dontRunIntoAttackCoolOff -= Time.deltaTime;
		
		// Only one timer moves per frame. The dodge timer runs whenever DodgeSettings exists and
		// status is not Special. The tunnel timer runs only when the dodge branch does not apply.
		if( DodgeSettings != null && Tracker.Status != eActorStatus.Special )
		{
			DodgeSettings.TimeSinceLastDodged += Time.deltaTime;
		}
		else if( TunnelSettings != null && Tracker.Status != eActorStatus.SpecialAlt )
		{
			TunnelSettings.TimeSinceLastTunneled += Time.deltaTime;
		}
		else if( Tracker.Status == eActorStatus.SpecialAlt )
		{
			MoveToState( "tunnel" );
		}

		
		switch( Tracker.Status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.Cooloff:
			MoveToState( "cooloff" );
			break;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
		case eActorStatus.Special:
			MoveToState( "dodge" );
			break;
		case eActorStatus.SpecialAlt:
			MoveToState( "tunnel" );
			break;
		case eActorStatus.Wait:
			MoveToState( "wait" );
			break;
		case eActorStatus.Flank:
			MoveToState( "flank" );
			break;
			
		default:
			if( _sight.CanSee )
			{
				// Distance is measured directly to the player object here rather than through
				// DistanceToPlayer.
				float distance = ( this.transform.position - MainScript.Main.PlayerObject.transform.position ).magnitude; 
				
				if( distance <= _stats.AttackRange )
				{	
					if( _aiStates.IsCurrent( "attack" ) )
					{
						BSAttack attack = (BSAttack)_aiStates.Current;
						if( attack.CanInterrupt() )
						{
							attack.OnExit();
							attack.OnEnter();
						}
					}
					MoveToState( "attack" );
					return;
				}	
				// A ratman that is out of attack range tunnels as soon as TimeSinceLastTunneled
				// exceeds TunnelCooldown, before it considers chasing.
				if( TunnelSettings != null && TunnelSettings.TimeSinceLastTunneled > TunnelSettings.TunnelCooldown )
				{
					MoveToState( "tunnel" );
					return;
				}
				
				if( _aiStates.IsCurrent( "attack" ) )
				{
					BSAttack attack = (BSAttack)_aiStates.Current;
					if( attack.CanInterrupt() )
					{
						MoveToState( "chase" );
					}
				}
				else
				{
					MoveToState ("chase");
				}
				
				}
			else
			{
				MoveToState( "wander" );
			}
			break;
		}
	}
	
	/// <summary>
	/// Update calls this before UpdateTracker, so Hitter still holds this frame's attacker here. If
	/// the order were reversed, UpdateTracker would clear Hitter first and hits would never anger
	/// an egg-laying dodo.
	/// </summary>
	private void HardCodedDodoBrain( CritterStats cStats )
	{
		eActorStatus status = _tracker.Status;
		
		switch( status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.SpecialAlt:
			MoveToState( "egg_lay" );
			break;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
		case eActorStatus.Cooloff:
			MoveToState( "cooloff" );
			break;
		case eActorStatus.Special:
			
			// Special leads to bird_call only until the call has triggered. After that the logic
			// below decides.
			if( BirdCallSettings != null && !BirdCallSettings.HasTriggered )
			{
				MoveToState( "bird_call" );
				return;
			}
			
			break;
        }
		
		// Check if dodo has been hit, anger now 
		if( EggLaySettings != null )
		{
			if( _tracker.Hitter != null )
            {
				cStats.DodoAngered = true;			
			}
		}
		
		// An unhurt egg-laying dodo that is wandering and sees the player starts laying, with
		// status SpecialAlt so the switch keeps it there.
		if( _tracker.Hitter == null && EggLaySettings != null && _aiStates.IsCurrent( "wander" ) )
		{
			if( _sight.CanSee )
			{
				MoveToState( "egg_lay" );
				_tracker.Status = eActorStatus.SpecialAlt;
				return;
			}
		}
		else if( BirdCallSettings != null && !BirdCallSettings.HasTriggered && _aiStates.IsCurrent( "wander" ) )
		{
			// We wander to find the player.
			// Need to stand still for a few seconds to trigger the ents
			
			// Check if we can see the player
			if( _mesh.isVisible && _stats.DistanceToPlayer < 13 )
			{
				// The counter builds only while the mesh is visible and the player is within 13
				// units. For example, with TimeOnScreenBeforeCall 2, about two seconds of
				// continuous visibility trigger the call. Any frame outside those conditions
				// resets the counter to 0.
				StandStill();
				if( BirdCallSettings.OnScreenCounter >= BirdCallSettings.TimeOnScreenBeforeCall )
				{
					MoveToState( "bird_call" );
					_tracker.Status = eActorStatus.Special;
					return;
				}
				else
				{
					BirdCallSettings.OnScreenCounter += Time.deltaTime;
				}
			}
			else
			{
				BirdCallSettings.OnScreenCounter = 0;
			}
		}
		
		// Only angered dodos fight. The attack and chase logic matches the other melee critters.
		if( cStats.DodoAngered )
		{
			if( _sight.CanSee )
			{
				float distance = ( this.transform.position - MainScript.Main.PlayerObject.transform.position ).magnitude;
				
				if( distance <= _stats.AttackRange )
				{	
					if( _aiStates.IsCurrent( "attack" ) )
					{
						BSAttack attack = (BSAttack)_aiStates.Current;
						if( attack.CanInterrupt() )
						{
							attack.OnExit();
							attack.OnEnter();
						}
					}
					MoveToState( "attack" );
					return;
				}	
				
				if( _aiStates.IsCurrent( "attack" ) )
				{
					BSAttack attack = (BSAttack)_aiStates.Current;
					if( attack.CanInterrupt() )
					{
						MoveToState( "chase" );
					}
				}
				else
				{
					MoveToState( "chase" );
				}
				return;
			}
		}
		
		MoveToState( "wander" );
	}
	
	private void HardCodedMiniBrain()
	{
		eActorStatus status = Tracker.Status;
		
		switch( status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.SpecialAlt:
			MoveToState( "lurk" );
			break;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
		// A Special Mini charges only while it can be hit. Otherwise it drops to Cooloff.
		case eActorStatus.Special:
			// charge
			if( this.HitMeta.CanBeHit )
			{
				MoveToState( "charge" );
				return;
			}
			else
			{
				Tracker.Status = eActorStatus.Cooloff;
			}
			break;
		}
		
		// A Mini starts a charge only from wander_line, and only when it sees the player and can
		// be hit.
		if( _aiStates.IsCurrent( "wander_line" ) )
		{
			if( _sight.CanSee )
			{
				if( this.HitMeta.CanBeHit )
				{
					MoveToState( "charge" );
					Tracker.Status = eActorStatus.Special;
					return;
				}
			}
			
		}
		
		// While hidden in a crate, status is kept at SpecialAlt, so the next frame returns the
		// Mini to lurk.
		if( LurkSettings != null && LurkSettings.IsInCrate )
		{
			Tracker.Status = eActorStatus.SpecialAlt;
		}
		else
		{
			MoveToState( "wander_line" );
		}
	}
	
	private void HardCodedCavemanBrain()
	{
		// Throw cooldown and juice advance only when the caveman is not mid-throw. The slash timer
		// is used only for cavemen that have no ThrowSettings.
		if( ThrowSettings != null && Tracker.Status != eActorStatus.SpecialAlt )
		{
			ThrowSettings.ManualUpdateThrowCoolOff();
			ThrowSettings.ThrowJuice += Time.deltaTime * ThrowSettings.ThrowRegain;
		}
		else if( SlashSettings != null && Tracker.Status != eActorStatus.SpecialAlt )
		{
			_timeSinceLastSlash += Time.deltaTime;
		}

		
		switch( Tracker.Status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			MoveToState( "ko" );
			return;
		case eActorStatus.Flinch:
			MoveToState( "flinch" );
			break;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
		case eActorStatus.Special:
			MoveToState( "slam" );
			break;
		case eActorStatus.SpecialAlt:
			if( ThrowSettings != null )
				MoveToState( "throw" );
			else
				MoveToState( "slash" );
			
			break;
		default:
			if( _sight.CanSee )
			{
				if( ThrowSettings != null )
				{
					// A player who is too close gets a slam. Otherwise a ready throw is preferred,
					// and a throw already running is restarted through its exit and enter hooks.
					if( ThrowSettings.TooClose( MainScript.Main.PlayerObject ) )
					{
						Tracker.Status = eActorStatus.Special;
						MoveToState( "slam" );
					}
					else if( ThrowSettings.CanThrow )
	   				{
						Tracker.Status = eActorStatus.SpecialAlt;
						
						if( Tracker.AIStates.Current is BSThrow )
						{
							Tracker.AIStates.Current.OnExit();
							Tracker.AIStates.Current.OnEnter();
						}
						MoveToState( "throw" );
					}
					
					else if( ThrowSettings.LimitThrow )
					{
	    				Tracker.Status = eActorStatus.Special;
						MoveToState( "slam" );
					}
	
					else
					{
						MoveToState( "wander" );
					}
					
				}
				else if( SlashSettings != null )
				{
					// A slash starts only after SwipeCoolOff seconds, and the timer goes back to
					// zero when it does.
					if( _timeSinceLastSlash > SlashSettings.SwipeCoolOff )
					{
						_timeSinceLastSlash = 0;
						Tracker.Status = eActorStatus.SpecialAlt;
						MoveToState( "slash" );
						return;
					}
					else
					{
						MoveToState( "wander" );
					}
				}
				else
				{
					Tracker.Status = eActorStatus.Special;
					MoveToState( "slam" );
				}
			}
			MoveToState( "wander_square" );
			break;
	
		}
	}
	
	private void HardCodedFrogBrainUpdate()
	{
		UpdateDizzySound();
		// The timer pauses while jumping, so TimeBetweenJumps is measured from the end of the
		// previous jump.
		if( Tracker.Status != eActorStatus.Special )
			TimeSinceLastJump += Time.deltaTime;
		
		switch( Tracker.Status )
		{
		case eActorStatus.Paused:
			MoveToState( "pause" );
			break;
		case eActorStatus.Dead:
			if( FrogExplodeOnDie )
			{
				MoveToState( "explode_ko" );
			}
			else
			{
				MoveToState( "ko" );
			}
			break;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
		case eActorStatus.Special:
			MoveToState( "jump_attack" );
			break;
        default:
			// A jump needs a live, enabled, visible frog that sees the player and has waited
			// longer than TimeBetweenJumps.
			if
			(
				this.gameObject != null &&
				_actorController.enabled &&
				_sight.CanSee && 
				TimeSinceLastJump > JumpAttack.TimeBetweenJumps &&
				_mesh.isVisible
			)
			{
				// Distance uses the last seen location, not the live player position.
				float distToPlayer = ( _sight.LastSeenLocation - this.gameObject.transform.position ).magnitude;
				

				// Returning here skips wander for this frame. For example, with SafeRadius 15 and
				// the player 12 units from the ship, the frog never jumps.
				if(  distToPlayer > 10 ||
				     ( MainScript.Main.PlayerObject.transform.position - MainScript.Main.Island.Ship.transform.position ).magnitude < MainScript.Main.Island.SafeRadius )
				{
					return;
				}
				else
				{
					
					// Status becomes Special, so on the next frame the switch moves the frog into
					// jump_attack.
					TimeSinceLastJump = 0;
					Tracker.Status = eActorStatus.Special;
				}

			}
			MoveToState( "wander" );
			break;
	
		}
	}
	
	
	/// <summary>
	/// False while this brain sleeps off screen or while critters are globally paused.
	/// </summary>
	public bool AmIAwake { get { return !(_brainOptimise.InSleepMode || MainScript.Main.PauseCritter); } }
	
	/// <summary>
	/// Awake clears this flag and the crew brain sets it when a huddle is forced.
	/// </summary>
	public bool SuperHackyCrewImmunity { get; set; }
	
	/// <summary>
	/// Dead and Paused end the frame at once. Otherwise the life system, floater, avatar, map
	/// reveal and low-health parameter are refreshed before the status switch picks a state.
	/// </summary>
	private void HardCodedCrewBrainUpdate()
	{
		if (Tracker.Status == eActorStatus.Dead)
		{
			MoveToState("ko");
		    return;
		}

		if (Tracker.Status == eActorStatus.Paused)
		{
			MoveToState("pause");
			return;
		}
		CrewStats stats = (CrewStats)this.Stats;
		
		LifeSystem.ManualUpdate();
		
		if( ( _floater != null && _floater.gameObject != null ) )
		{
		    // The floater is shown only within 30 units of the player, and its follower is updated
		    // by hand only while it is shown.
		    if (DistanceToPlayer < 30)
		    {
		        if (!_floater.gameObject.activeSelf)
		        {
		            _floater.gameObject.SetActive(true);
		        }
		        _floater.Follower.ManualUpdate();
		    }
		    else
		    {
		        if (_floater.gameObject.activeSelf)
		        {
		            _floater.gameObject.SetActive(false);
		        }
		    }
		}

		// The avatar is refreshed once, and the flag is cleared so it does not happen again.
		if( stats.RefreshAvatarsOnAnimatorReady )
		{
			stats.RefreshAvatar();
			
			stats.RefreshAvatarsOnAnimatorReady = false;
		}
		
		// HasBeenOnScreen latches: once true, it is never checked again.
		if( _mesh.isVisible && !stats.HasBeenOnScreen )
		{
			stats.HasBeenOnScreen = MainScript.Main.PlayerScript.ShouldRevealOnMap( this.gameObject.transform.position );
		}
    	
		if( stats.Health > MainScript.Main.PlayerScript.LowHealthAmount )
		{
			Animator.SetFloat( AnimatorParamIds.LowHealthId, 0 );
		}
		else
		{
			Animator.SetFloat( AnimatorParamIds.LowHealthId, 1 );
		}
		
		// Force stop moving if other stuff is happening		
		if( MainScript.Main.PlayerScript.InHuddle && // InHuddle check
			Tracker.Hired && //hired
		    Tracker.Status != eActorStatus.Dead &&
			Tracker.Status != eActorStatus.OpeningCrewLock && 
			Tracker.Status != eActorStatus.Knockback )
		{
			// This runs on every frame the player is huddling, so a hired crew member stays still
			// and keeps status Huddle until the condition ends.
			StandStill();
			this.SuperHackyCrewImmunity = true;
			Tracker.Status = eActorStatus.Huddle;
		}
		
		switch( Tracker.Status )
		{
		case eActorStatus.Huddle:
			MoveToState( "huddle" );
			break;
		case eActorStatus.Knockback:
			MoveToState( "knockback" );
			break;
        case eActorStatus.Wait:
			MoveToState( "wait" );
			break;
		case eActorStatus.Jump:
			MoveToState( "air_punch" );			
			break;
		case eActorStatus.BeingCharmed:
			MoveToState( "intrigued" );			
			break;
		case eActorStatus.OpeningCrewLock:
			MoveToState( "break_lock" );			
			break;
		case eActorStatus.Tablet:
			MoveToState( "carry_totem" );			
			break;
		case eActorStatus.Cooloff:
			MoveToState( "cooloff" );			
			break;
		default:
			if( Tracker.Hired )
			{
				if( stats.State == eCrewState.Following || stats.State == eCrewState.Lost )
				{
					if( MainScript.Main.PlayerScript.PartyMode == ePartyMode.LineUp )
					{
						Line line = MainScript.Main.PlayerScript.Line;
						
						// A member already in the line follows. A new member joins only when crew
						// sight can see it, or when it lies within HuddleTriggerRadius on the XZ
						// plane of any member, and the line has room.
						if( line.Contains( stats ) )
						{
							MoveToState ("follow");
							return;
						}
						else
						{
							bool canAdd = _sight.CanCrewSee;
							
							if( !canAdd )
							{
								ILineMember[] members = MainScript.Main.PlayerScript.Line.Members;
								
								if( members.Length > 0 )
								{
									// If every member is null, dist stays at MaxValue and the
									// radius test fails.
									float dist = float.MaxValue;
									
									for( int i = 0; i < members.Length; i++ )
									{
										if( members[i] != null && members[i].GameObject != null )
											dist = Mathf.Min( dist, U.DistanceXZ( members[i].GameObject.transform.position, stats.gameObject.transform.position ) );
									}
									
									// For example, with HuddleTriggerRadius 4 and the nearest
									// member 3.5 units away, canAdd becomes true.
									if( dist <= MainScript.Main.PlayerScript.HuddleTriggerRadius )
									{
										canAdd = true;
									}
								}
							}
							
							if( canAdd && line.IsSpaceForOneMore )
							{
								line.AddFollower( stats );
							}
						}
					}
				}
				else if( stats.State == eCrewState.Huddled )
				{
					// Check if the huddler is still enabled
					Huddle huddler = MainScript.Main.PlayerScript.Huddler;
					
					// A disabled huddler releases this crew member, who is marked Lost.
					if( !huddler.enabled )
					{
						// This shouldnt happen, but lets handle it anyways
						ReleaseHuddle();
						stats.State = eCrewState.Lost;
						return;
					}
					
					// Am I in the radius
					float dist = ( this.gameObject.transform.position - huddler.transform.position ).magnitude;
					if( dist > huddler.Radius ) // Huddle radius
					{
						// New destination?
						if( ( this.ActorController.Destination - huddler.transform.position ).magnitude > huddler.Radius )
						{
							this.ActorController.Destination = huddler.GetRandPosInHuddle( this.gameObject );
							MoveToState( "move" );
							
						}
						return;
					}	
				}
			}
			
			// Idle
			MoveToState( "idle" );
			break;
		}

	}
	
	public void Update ()
	{
		// While the game is paused, dizzy and tunnel sounds are muted. UpdateDizzySound and
		// UpdateTunnelSound return early during a pause, so they leave the volume at zero.
		if( MainScript.Main.IsPaused )
		{
			if( DizzySound != null && DizzySound.clip != null )
			{
				DizzySound.volume = 0;
			}
			
			if( TunnelSettings != null && TunnelSound.clip != null )
			{
				TunnelSound.volume = 0;
			}
		}
		
		if( MainScript.Main.PauseCritter )
		{
			if( !_wasPaused )
			{
				// The current speed is saved on the first paused frame only, so restoring it later
				// brings back the real speed rather than 0.
				_speedBeforePause = Animator.speed;
				Animator.speed = 0;
				_wasPaused = true;
			}
			
			return;
		}
		else
		{
			if( _wasPaused )
			{
				Animator.speed = _speedBeforePause;
				_wasPaused = false;
			}
		}
		
		
			
		if( this.gameObject == null ) {
		    return;
		}

		
	
		// For example, with ToughnessOnePointRegenSecs 2, one point comes back every 2 seconds up
		// to MaxToughess. TakeDamage resets this timer.
		_stats.ToughnessRegen += Time.deltaTime;		
		if( _stats.ToughnessRegen >= _stats.ToughnessOnePointRegenSecs )
		{
			_stats.Toughness = Mathf.Min( _stats.Toughness + 1, _stats.MaxToughess );
			_stats.ToughnessRegen = 0;
		}
		
		
		if( this.gameObject.layer == Layer.Critter || this.gameObject.layer == Layer.Crew )
		{
			// Being within 39 units counts as on screen. A visible mimic counts as well, even when
			// it is farther away.
			bool isOnScreen = DistanceToPlayer < 39;
			
			if( MimicSettings != null && !isOnScreen )
			{
				BSMimic mimicState = _aiStates.Current as BSMimic;
				if( mimicState != null && mimicState.IsVisible )
				{
					isOnScreen = true;
				}
			}
			
			// Check the boss death listener
			if( BossDeathListener != null )
			{
				// A boss keeps its off-screen timer at zero on every frame, so it never reaches
				// the shutdown time.
				_brainOptimise.TimeSpentOffScreen = 0;
				_brainOptimise.InSleepMode = false;
				isOnScreen = false;
			}
			
			if(  _brainOptimise.InSleepMode )
			{
				if( isOnScreen )
				{
					_brainOptimise.TimeSpentOffScreen = 0;
					_brainOptimise.InSleepMode = false;
				}				
				else
				{
					// A sleeping brain skips everything below, including the state machine,
					// movement and sight, until it comes back within range.
					return;
				}
			}
 			else if( !isOnScreen )
 			{
				// For example, with CritterOffscreenShutdownTime 5, the brain sleeps after more
				// than 5 seconds spent beyond 39 units.
				_brainOptimise.TimeSpentOffScreen += Time.deltaTime;
				if( _brainOptimise.TimeSpentOffScreen > MainScript.Main.CritterOffscreenShutdownTime )
				{
					_brainOptimise.TimeSpentOffScreen = 0;
					_brainOptimise.InSleepMode = true;
					return;
				}
			}
		}

		_lifeTime += Time.deltaTime;
		_invincibility.ManualUpdate( );
		// TakeDamage clears CanBeHit on a hit, and it is restored here only after invincibility
		// ends.
		if ( !_invincibility.IsInvincible )
		{
			_hitMeta.CanBeHit = true;
		}


		
		
		// The current state ticks before the brain picks the next one, so a state entered below is
		// first updated on the next frame.
		_aiStates.Update();
	
		bool shouldProcessMovement = true;
		
		if( IsCrew)
		{
			UpdateTracker();
			HardCodedCrewBrainUpdate();
		}
		else
		{
			// CritterType is read from a fresh GetComponent on every frame.
			CritterStats stats = this.gameObject.GetComponent<CritterStats>();
			
			switch( stats.CritterType )
			{
			case eCritterType.Plant:
				UpdateTracker();	
				
				// Each critter that sees the player while alive and visible adds one to
				// AngrySighting on every such frame.
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				HardCodedPlantBrainUpdate();
				// Plants never move. Their actor controller is kept disabled and the movement and
				// sight updates below are skipped.
				shouldProcessMovement = false;
				
				if( _actorController.enabled )
				{
					_actorController.enabled = false;
				}
				break;
				
			case eCritterType.Frog:
				UpdateTracker();
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				
				HardCodedFrogBrainUpdate();
				break;
			case eCritterType.Caveman:
				UpdateTracker();
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				
				if( _cStats.Boss )
				    HardCodedPirateBrain();
				else
				    HardCodedCavemanBrain();
				break;
			case eCritterType.Mini:
				UpdateTracker();
				// A Mini hidden in a crate does not count as an angry sighting.
				bool isInCrate = this.LurkSettings != null && this.LurkSettings.IsInCrate;
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible && !isInCrate )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				HardCodedMiniBrain();
				break;
			case eCritterType.Dodo:
				if( _cStats.DodoAngered && Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				// The dodo brain runs before UpdateTracker so that it can still see this frame's
				// Hitter.
				HardCodedDodoBrain( stats );
				UpdateTracker();
				break;
			case eCritterType.Pigman:
				UpdateTracker();
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					// This is where the Pigman's chase effect, hidden in Awake and OnSpawn, first
					// becomes visible.
					if(AngryChaseParticleEffect && !AngryChaseParticleEffect.gameObject.activeSelf)
	              	{
						AngryChaseParticleEffect.gameObject.SetActive(true);
	              	}
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				HardCodedPigmanBrain();
				break;
			case eCritterType.Ratman:
				UpdateTracker();
				
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				HardCodedRatmanBrain();
				break;
			case eCritterType.Gillman:
				UpdateTracker();
				if( Sight.CanSee && _stats.Health > 0 && _mesh.isVisible )
				{
					MainScript.Main.PlayerScript.AngrySighting++;
				}
				HardCodedGillmanBrain();
				break;
			}
		}

		if( TouchController )
		{
			TouchController.CallAfterMoved();
		}
		
		if( shouldProcessMovement )
		{
			_actorController.ManualUpdate();
			_sight.ManualUpdate();
		}
		
		
		// DistanceToPlayer is reset to float.MaxValue at the end of every frame, and Awake sets
		// the same value. LocationMonitor.ManualUpdate fills it in again before the next Update.
		_stats.DistanceToPlayer = float.MaxValue;
    }
    
    private void HardCodedPirateBrain()
    {
    }
	
	/// <summary>
	/// Only runs while the actor is alive, critters are not paused and the player is alive. Zero
	/// health marks the actor Dead. Otherwise a hit from the Player layer forces a sighting, and
	/// Hitter is cleared, so it lasts only from OnHit until this call.
	/// </summary>
	private void UpdateTracker()
	{
		if( Tracker.Status != eActorStatus.Dead && !MainScript.Main.PauseCritter && MainScript.Main.PlayerScript.Stats.Health != 0 )
		{
			if( _stats.Health <= 0 )
			{
				Tracker.Status = eActorStatus.Dead;
			}
			else
			{
				if( Tracker.Hitter != null && Tracker.Hitter.layer == Layer.Player )
				{
					_sight.ForceSighting( Tracker.Hitter );
				}
				Tracker.Hitter = null;
			}
		}
	}
	
	public void PrintDebug()
	{

	}
	
	public SkinnedMeshRenderer Mesh 			{ get { return _mesh; } }	
	public ActorController ActorController 		{ get { return _actorController; } }
	public StatsParent Stats 					{ get { return _stats; } }
	public List<Vector3> PatrolPath				{ get { return _path; } }
	public PathType PathType					{ get { return _pathType; } }
	
	public bool IsInvincible { get { return !_hitMeta.CanBeHit; } }
	public SightBehaviour Sight { get { return _sight; } }
	
	/// <summary>
	/// The local capsule center's y is doubled. For example, a center of (0,1,0) puts the top point
	/// 2 units above the pivot, with x and z unchanged.
	/// </summary>
	public Vector3 BodyTopPoint { get { Vector3 pos = new Vector3(CapsuleMidPoint.x, CapsuleMidPoint.y * 2, CapsuleMidPoint.z); return this.gameObject.transform.position + pos; } }
	public Vector3 CapsuleMidPoint { get; private set; } // local to the characterController
	public float BodyRadius { get; private set; } // local to the characterController
	public Vector3 BodyMidPoint { get { return gameObject.transform.position + CapsuleMidPoint; } }
	public ISpawner Spawner { get; set; }
	public CritterManager CritterManager { get; private set; }

	
	/// <summary>
	/// Resets a pooled actor: colour, components, effects, home node, stats, hit and invincibility
	/// flags, critter extras and the starting state.
	/// </summary>
	public void OnSpawn( ISpawner spawner)
	{
		_lifeTime = 0;
		_mesh.material.SetColor( "_Color", OriginalColor );
		
		EnableComponents();
		
		NavManager = MainScript.Main.NavManager;
		
		
		
		if (AngryParticleEffect)
		{
		     AngryParticleEffect.gameObject.SetActive(false);
		}
		
		if( RatmanSwipeEffectA )
		{
			RatmanSwipeEffectA.Stop( true );
		}
		
		if( RatmanSwipeEffectB )
		{
			RatmanSwipeEffectB.Stop( true );
		}
		
		// A null spawner leaves HomeNavNode and Spawner as they were.
		if( spawner != null )
		{
			HomeNavNode = spawner.HomeNavNode;
			Spawner = spawner;
		}	
			
		_stats.Init( this );
		_hitMeta.CanBeHit = true;
		
		if( _invincibility != null )
		    _invincibility.Cancel();
		
		bool changeState = true;
		
		if( !IsCrew )
		{
			CritterStats cs = this.GetComponent<CritterStats>();
			cs.DodoAngered = false;
			
			// Big dodos, meaning dodos without EggLaySettings, keep their current state instead of
			// being forced into cooloff.
			if( cs.IsDodo && EggLaySettings == null )
			{
				// Is a big dodo that we don't want to change states for
				changeState = false;
			}
			
			if(AngryChaseParticleEffect != null)
			{
			    AngryChaseParticleEffect.gameObject.SetActive(!cs.IsDodo);
			    if(cs.CritterType == eCritterType.Pigman)
			    {
			        AngryChaseParticleEffect.gameObject.SetActive(false);
			    }
				AngryChaseParticleEffect.Play();
			}
						
			Animator.Play( AnimatorCritterStateIds.IdleId );
			
			if( cs.IsPlant )
			{
				RaycastHit hit;
				
				// Plants drop onto the spawn surface if it lies within 50 units below them. The
				// actor controller is then disabled, because plants never move.
				if( Physics.Raycast( this.gameObject.transform.position, Vector3.down, out hit, 50, (int)MainScript.Main.MapGenerator.SpawnSurface ) )
				{
					this.gameObject.transform.position = hit.point;
				}
							
				if( SpecialParticle != null )
				{
					SpecialParticle.enableEmission = true;
				}
				
				_actorController.enabled = false;
			}
			// Bosses lose both controllers, so this brain does not move them.
			if( cs.Boss )
			{
				_characterController.enabled = false;
				
				_actorController.enabled = false;
			}
		}
		
		if(this.LurkSettings) {
			LurkSettings.Reset();
		}
		
		if(this.BirdCallSettings)
		{
			BirdCallSettings.Reset();
		}
		
		_mesh.material.SetColor( "_FlashColor", Color.clear ); 
		
		// A mimic restarts in mimic with status SpecialAlt. Everyone else gets status Cooloff, and
		// also the cooloff state unless they are a big dodo.
		if( MimicSettings != null )
		{
			_aiStates.Change( "mimic" );
			_tracker.Status = eActorStatus.SpecialAlt;
		}
		else
		{
			_tracker.Status = eActorStatus.Cooloff;
			
			if( _tracker.AIStates != null && changeState )
			{
				_tracker.AIStates.Change( "cooloff" );
			}
		}
	}
	
	public void OnDestroy()
	{
		// Destroys the per-instance materials that reading .material created, since they are not
		// freed together with the GameObject.
		if( _mesh != null && _mesh.material != null )
		{
			Destroy( _mesh.material );
		}
		
		if( SecondaryMesh != null && SecondaryMesh.material != null )
		{
			Destroy( SecondaryMesh.material );
		}
		
		if( SecondaryMeshSkinned != null && SecondaryMeshSkinned.material != null )
		{
			Destroy( SecondaryMeshSkinned.material );
		}
	}
	
	/// <summary>
	/// Mirrors DisableComponents. It restores the crew or enemy layer and tag, the collision
	/// reporter, trigger sphere colliders, both controllers and the HitMeta object. The collision
	/// reporter always gets the Critter layer and the enemy tag.
	/// </summary>
	public void EnableComponents()
	{
		if( IsCrew )
		{
			this.gameObject.layer = Layer.Crew;
			this.gameObject.tag = "crew";
		}
		else
		{
			this.gameObject.layer = Layer.Critter;
			this.gameObject.tag = "enemy";
		}
		
		this.gameObject.SetActive( true );
					
		CollisionReporterCritter collisionReporter = this.gameObject.GetComponentInChildren<CollisionReporterCritter>();
		if( collisionReporter != null )
		{
			collisionReporter.enabled = true;
			collisionReporter.gameObject.layer = Layer.Critter;
			collisionReporter.gameObject.tag = "enemy";
		}
		
		// Only trigger sphere colliders are enabled here; solid ones are left as they are.
		SphereCollider[] scList = this.gameObject.GetComponentsInChildren<SphereCollider>();
		for( int i = 0; i < scList.Length; i++ )
		{
			if( scList[i].isTrigger )
				scList[i].enabled = true;
		}
		
		CharacterController cc = this.gameObject.GetComponent<CharacterController>();
		if( cc != null )
		{
			cc.enabled = true;
		}
		
		ActorController brainActor = this.gameObject.GetComponent<ActorController>();
		if( brainActor != null )
		{
			brainActor.enabled = true;
		}
		
		_hitMeta.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Moves the object to the Default layer and untagged, which also takes it out of the layer
	/// check that Update uses for sleeping. Disables collisions, triggers, both controllers and the
	/// HitMeta object.
	/// </summary>
	public void DisableComponents()
	{
		this.gameObject.layer = Layer.Default;
		this.gameObject.tag = "Untagged";
		
		CollisionReporterCritter collisionReporter = this.gameObject.GetComponentInChildren<CollisionReporterCritter>();
		if( collisionReporter != null )
		{
			collisionReporter.gameObject.SetActive( false );
			collisionReporter.enabled = false;
			collisionReporter.gameObject.layer = Layer.Default;
			collisionReporter.gameObject.tag = "Untagged";
		}
		
		
		SphereCollider[] scList = this.gameObject.GetComponentsInChildren<SphereCollider>();
		for( int i = 0; i < scList.Length; i++ )
		{
			if( scList[i].isTrigger )
				scList[i].enabled = false;
		}
		
		CharacterController cc = this.gameObject.GetComponent<CharacterController>();
		if( cc != null )
		{
			cc.enabled = false;
		}
		
		ActorController brainActor = this.gameObject.GetComponent<ActorController>();
		if( brainActor != null )
		{
			brainActor.enabled = false;
		}
		
		_hitMeta.gameObject.SetActive( false );
	}
	
	public bool IsInPreyRange
	{
		get
		{
			// Uses the nearest point on the player's approach perimeter rather than the player's
			// centre.
			ApproachRadius approach = MainScript.Main.PlayerScript.GetComponentInChildren<ApproachRadius>();
			if( approach == null )
			{
				return false;
			}
			else
			{				
				Vector3 pos = approach.GetPerimPosition( this.gameObject.transform.position );
				
				// The dot product is the player's distance ahead along our facing. If the player
				// is less than 1 unit ahead, for example 0.5, this returns false.
				if( Vector3.Dot( MainScript.Main.PlayerScript.transform.position - this.gameObject.transform.position, this.gameObject.transform.forward ) < 1 )
				{
					// Bec we are behind the player
					return false;
				}
				
				return( ( pos - this.gameObject.transform.position ).magnitude < _stats.AttackRange );
			}
		}
	}
	
	public void OnAttackSweetSpot()
	{
		// Animation event. It is forwarded to whichever of the four attack state types is current;
		// none match in any other state.
		BSAttack attackState = State as BSAttack;
		if( attackState != null )
			attackState.OnAttackSweetSpot();
			
		BSSlamAttack slamState = State as BSSlamAttack;
		if( slamState != null )
			slamState.OnAttackSweetSpot();
		
		BSTurretAttack turretState = State as BSTurretAttack;
		if( turretState != null )
			turretState.ShootCallback = true;
		
		BSMineAttack mineState = State as BSMineAttack;
		if( mineState != null )
			mineState.OnSpitCallback();
	}
	
	public void OnTelegraphAttack()
	{
		// Telegraph flashes happen only when CombatTelegraphFlash is enabled, and only for the
		// plain attack state.
		if( MainScript.Main.CombatTelegraphFlash )
		{
			BSAttack attackState = State as BSAttack;
			if( attackState != null )
				attackState.OnTelegraphAttack();
		}
 	}
 	
 	public void OnTunnelBreakEarth()
 	{
		// Tunnel animation events do nothing unless tunnel is the current state. The burrow effect
		// appears TunnelInOffset ahead of the actor.
		if( _aiStates.IsCurrent( "tunnel" ) )
		{		
	 		global::ParticleEffectManager.Instance.Play( eParticleEffect.Burrow, this.gameObject.transform.position + this.gameObject.transform.forward * TunnelSettings.TunnelInOffset, false );
		}
 	}
 	
 	public void AttemptBurrowAttack()
 	{
		if( _aiStates.IsCurrent( "tunnel" ) )
		{
			BSTunnel tunnelState = _aiStates.Current as BSTunnel;
			tunnelState.AttemptBurrowAttack();
		}
 	}
 	
 	public void OnTunnelOutBreakEarth()
 	{
 		if( _aiStates.IsCurrent( "tunnel" ) )
		{
 			global::ParticleEffectManager.Instance.Play( eParticleEffect.SlamBreakGround, this.gameObject.transform.position, false );
		}
 	}
	
	public void OnTunnelInDone()
	{
		if( _aiStates.IsCurrent( "tunnel" ) )
		{
			BSTunnel tunnelState = _aiStates.Current as BSTunnel;
			tunnelState.OnTunnelIsDone();
		}
	}
	
	public void OnTunnelOutStart()
	{
		if( _aiStates.IsCurrent( "tunnel" ) )
		{
			BSTunnel tunnelState = _aiStates.Current as BSTunnel;
			tunnelState.OnTunnelOutStart();
		}
	}
	
	public void OnTunnelOutDone()
	{
		if( _aiStates.IsCurrent( "tunnel" ) )
		{
			BSTunnel tunnelState = _aiStates.Current as BSTunnel;
			tunnelState.OnTunnelOutDone();
		}
	}
	
	public bool IsCrew { get { return _tracker.IsCrew(); } }
	
	/// <summary>
	/// Returns false for ignored hits. Crew ignore player bombs and get only invincibility while
	/// huddled with the hardened upgrade or while breaking a lock. Bosses hand the whole hit to
	/// their BossController. Self hits and hits during invincibility, knockback or ko are ignored.
	/// </summary>
	private bool TakeDamage( GameObject attacker, int damage, eHitType type )
	{
		CritterStats cs = null;
		CrewStats crewStats = null;
		
		if( Stats is CrewStats )
		{
			crewStats = (CrewStats)Stats;
	
			if( type == eHitType.PlayerBomb )
	 		    return false;
	 		
	 		if( MainScript.Main.PlayerScript.HasUpgrade( eUpgrade.Ship_Harden_Crew ) && Tracker.Status == eActorStatus.Huddle )
	 		{
	 			if( !_invincibility.IsInvincible )
	 				TriggerInvincibility( _stats.InvincibleTime );
	 			return false;
	 		}
	 		
	 		if( Tracker.AIStates.IsCurrent( "break_lock" ) )
	 		{
	 			if( !_invincibility.IsInvincible )
	 				TriggerInvincibility( _stats.InvincibleTime );
	 			return false;
	 		}
		}
		else if( Stats is CritterStats )
		{
			cs = (CritterStats)Stats;
			
			if( cs.Boss )
			{
				cs.BossController.OnHit( attacker, damage, type );
				return true;
			}
		}
		
 		// check invincible
		if( ( gameObject == attacker ) || _invincibility.IsInvincible || Tracker.AIStates.IsCurrent( "knockback" ) || Tracker.AIStates.IsCurrent( "ko" ) )
 		{
			return false;
		}
 
		// Any accepted hit restarts the toughness regen timer, even when it deals no damage.
		_stats.ToughnessRegen = 0;
		
 		// Non-player hits with zero or negative damage are dropped. Player hits with zero damage
 		// still go on and subtract nothing.
 		if( ( attacker.layer != Layer.Player && damage <= 0 ) ||_invincibility.IsInvincible )
 			return false;
 		
		if( damage > 0 )
		{
			if( _stats.Health <= 0 )
				return false;
				
			_hitMeta.CanBeHit = false;
			
			Tracker.HitTimeStamp = Time.time; 
			
			Tracker.Hitter = attacker;
			TriggerInvincibility( _stats.InvincibleTime );
			
			
			
		    // Toughness is checked before this hit reduces it. For example, with Toughness 2, two
		    // hits of 1 leave it at 0, and only a third hit causes knockback. Acid never causes
		    // knockback.
		    bool isBreakable = _stats.Toughness == 0 || !_stats.UseToughness;
		    
			if( type != eHitType.Acid )
		    {
		        if( isBreakable )
		        {
					Tracker.Status = eActorStatus.Knockback;
					// A knockback that is already running is restarted through its exit and enter
					// hooks.
					if( Tracker.AIStates.Current is BSKnockback )
		            {
						BSKnockback nbState = (BSKnockback)Tracker.AIStates.Current;
						nbState.OnExit();
						nbState.OnEnter();
					}
		        }
		    }
		    
			// The hit direction is flattened to the XZ plane and points from the attacker to this
			// actor. Knockback reads it through LastHitDir.
			_lastHitDir = gameObject.transform.position - attacker.transform.position;
			_lastHitDir.y = 0;
			_lastHitDir.Normalize();
 			
			Vector3 vfxPos = gameObject.transform.position;
			vfxPos.y = BodyMidPoint.y;
 		    
			if( attacker.layer == Layer.Player || attacker.layer == Layer.PlayerKnockback )
			{
				MainScript.Main.PlayerLandHitScreenShake();
				MainScript.Main.ParticleEffectManager.Play( eParticleEffect.PlayerLandsHit, vfxPos + ( _lastHitDir * _characterController.radius ), false );
			}
			
			if( crewStats != null )
			{
				// Any damaging hit makes crew leave the line and drop a tablet they carry.
				crewStats.LeaveLineBecauseHurt = true;
				
				if( crewStats.IsCarryingTablet == true )
				{
					crewStats.ForceDropTablet( false );
				}
				
				// Knockback, but no Harm
				if( attacker.layer == Layer.Player )
				{
					damage = 0;
				}
				else
				{
					MainScript.Main.Menus.HUD.TriggerDamageNumber( gameObject, damage, eDamageNumberFor.Crew, 0.1f );
				}
			}
			else
			{
				MainScript.Main.Menus.HUD.TriggerDamageNumber( gameObject, damage, eDamageNumberFor.Enemy, 0.1f );
			}
			
			if(LurkSettings && LurkSettings.IsInCrate){
				LurkSettings.ExplodeCrate();
			}
		}

		// Health is reduced even when damage was zeroed above, so a player hit on crew costs
		// nothing.
		_stats.Health -= damage;
		if( _stats.Health > 0 )
		{
			if( SoundEffectManager.Instance != null )
			{
				if( IsCrew )
				{
					SoundEffectManager.Instance.PlayTakeDamageCrew( crewStats.Gender, this.gameObject.transform.position );
					Animator.CrossFade( AnimatorStateIds.Hurt[ 0 ][ 0 ], 0.1f );
				}
				else
				{
					SoundEffectManager.Instance.PlayTakeDamage( gameObject, _cStats, DistanceToPlayer );
					
					Animator.CrossFade( AnimatorCritterStateIds.HurtId, 0.1f );
					
					// Critters flinch only when they use toughness and it is exhausted, or when
					// the global mode is Interrupt, and never while in knockback.
					bool isBreakable = _stats.UseToughness && ( _stats.Toughness == 0 || MainScript.Main.ToughnessMode == MainScript.eToughnessMode.Interrupt );
					if( !( Tracker.AIStates.IsCurrent( "knockback" ) ) && isBreakable )
					{
						Tracker.AIStates.Change( "flinch" );
					}
				}
			}
		}
		// Toughness is floored at 0. For example, Toughness 3 and damage 5 leave 0, so the next
		// hit can knock the actor back.
		_stats.Toughness = Mathf.Max( 0, _stats.Toughness - damage );
		
		return true;
	}
	
	// Guaranteed damage
	internal void DoBossDamage( GameObject attacker, int damage )
	{
		// Leaves health, status and toughness unchanged. It only sets the hit direction, five
		// seconds of invincibility, a sound, the hit particle and a damage number.
		_lastHitDir = gameObject.transform.position - attacker.transform.position;
		_lastHitDir.y = 0;
		_lastHitDir.Normalize();
		
		TriggerInvincibility( 5 );
		
		Vector3 vfxPos = gameObject.transform.position;
		vfxPos.y = BodyMidPoint.y;
			
		SoundEffectManager.Instance.PlayTakeDamage( gameObject, _cStats, 0 );
		
		MainScript.Main.ParticleEffectManager.Play( eParticleEffect.PlayerLandsHit, vfxPos + ( _lastHitDir * _characterController.radius ), false );
		MainScript.Main.Menus.HUD.TriggerDamageNumber( gameObject, damage, eDamageNumberFor.Enemy, 0.1f );
	}
	
	
	
	internal void SetPatrol( List<Vector3> list, PathType pathType)
	{
		_path = list;
		_pathType = pathType;
	}

	public void OnDrawGizmos()
	{
		// Debug drawing runs only in play mode and depends on the DebugViz setting.
		if( !Application.isPlaying )
			return;
			
		switch( DebugViz )
		{
		case eDebugViz.None:
			break;
		case eDebugViz.MoveState:
			
			if( _aiStates.IsRunning( "move" ) )
			{
				BSMove moveState = State as BSMove;
				moveState.DrawDebug();
			}
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere( this.HomeNavNode.transform.position, 1 + Mathf.Sin( Time.deltaTime * 5 ) * 0.25f );
			break;
		case eDebugViz.Attack:
			
			CritterStats stats = _stats as CritterStats;
			if( stats == null )
				stats = this.GetComponent<CritterStats>();
			
			if( stats == null )
				return;
			
			
			Gizmos.color = Color.red;
			U.DrawCircleXZ( this.transform.position + new Vector3( 0, 1, 0 ), stats.AttackRange, 30 );
			break;
		case eDebugViz.Steering:
			
			ActorController aController = _actorController;
			if( _actorController == null )
				aController = this.gameObject.GetComponent<ActorController>();
				
			aController.DrawSteeringGizmos( this.gameObject.transform.position + new Vector3( 0, _actorController.BodyCenterY, 0 ) );
			break;
		case eDebugViz.Push:
			
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere( this.transform.position, 3 );
			
			List<ApproachRadius> list = _approachRadius.NavNode.GetOccupants();
			Vector3 startPos = this.transform.position + new Vector3( 0, 2.25f, 0 );
			Vector3 totalPos = Vector3.zero;
			
			for( int i = 0; i < list.Count; i++ )
			{
				ApproachRadius pushBy = list[i];
				
				if( pushBy == null )
					continue;
				
				Vector3 pushDir = pushBy.transform.position - this.transform.position;
				float overlap = U.SphereSphereOverlapAmount( pushBy.transform.position, pushBy.Radius, this.transform.position, _approachRadius.Radius );
				
				pushDir.Normalize();
				
				// Each overlapping occupant pushes away from itself, weighted by the squared
				// overlap. For example, an overlap of 0.5 contributes 0.25. The sum is drawn in
				// yellow.
				totalPos += pushDir * -( overlap * overlap );
				
				Gizmos.color = Color.gray;
				Gizmos.DrawLine( startPos, startPos + pushDir * overlap );
			}
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine( startPos, startPos + totalPos );
			break;
		
		case eDebugViz.ApproachRadius:
			
			this.gameObject.GetComponent<ApproachRadius>().DrawDebug();
			break;
			
		case eDebugViz.Sight:
			
			if (_sight)
			    _sight.DrawDebug();
			break;
			
		case eDebugViz.WanderLine:
			
			
			BSWanderLine wanderLine = State as BSWanderLine;
			if( wanderLine != null )
			{
				Gizmos.color = Color.red;
				Gizmos.DrawLine( wanderLine.PointA, wanderLine.PointB );
			}
			
			break;
        case eDebugViz.BrainState:
            break;
		}
	}	
	
	
	/* Animation callbacks */
	public void OnAnimCallbackMove( int run )
	{
		// The run flag filters footstep events: walk events (0) play only below speed 0.5 and run
		// events (1) only at or above it. Steps alternate between PlayMoveAlt and PlayMove, and
		// the alternate plays first because _flipper starts at 0.
		float speed = Animator.GetFloat(AnimatorParamIds.SpeedId);
		
		if( run == 0 && speed >= 0.5f )
		{
			return;
		}
		if( run == 1 && speed < 0.5f )
		{
			return;
		}
        
		if( SoundEffectManager.Instance )
		{
            if( _flipper == 1)
            {
			    SoundEffectManager.Instance.PlayMove( this.gameObject, _cStats, DistanceToPlayer );
			    _flipper = 0;
            }
            else
            {
                OnMoveAlt();
                _flipper = 1;
            }
		}
	}

	public void OnMoveAlt()
	{
		if( SoundEffectManager.Instance )
		{
			SoundEffectManager.Instance.PlayMoveAlt( this.gameObject, _cStats, DistanceToPlayer );
		}
	}
    int _flipper;
	// Happens for both crew and critters (smoke)
	public bool OnHit( Vector3 hitDir, Vector3 hitPos, int damage, GameObject attacker, eHitType hitType )
	{
		// Hitter is set even when TakeDamage rejects the hit. The return value is always false.
		Tracker.Hitter = attacker;
		
		LastHitType = hitType;
		TakeDamage( attacker, damage, hitType );
		return false;
	}
	
	public void OnHitDrain()
	{
		// Each drain hit removes the BulletManager's DrainAmount from stamina.
		_stats.Stamina -= MainScript.Main.BulletManager.DrainAmount;
	}
	
	public void OnDie()
	{
		if( _amICrew )
		{
			// Only crew own a floater. It is removed from the HUD and the reference is cleared.
			MainScript.Main.Menus.HUD.ControlParent.RemoveControl( _floaterControl );
			Floater.OnCrewDie();
			_floater = null;
		}
	}
	
	public void TriggerInvincibility( float time, Color color )
	{
	    _invincibility.Trigger( time, color );
	}
	
	public void TriggerInvincibility( float time )
	{
	    _invincibility.Trigger( time );
	}
	
	public float LifeTime { get { return _lifeTime; } }
	
	public void OnLand( ISpawner spawner )
	{
		// Opposite of OnFlyOnToScreen. It re-enables this brain, respawns it, turns the
		// controllers, sight and HitMeta back on, then forces anger and a sighting of the player
		// and chases if a chase state exists.
		this.enabled = true;
		OnSpawn( spawner );
		
		_actorController.enabled = true;
		_approachRadius.enabled= true;
		Sight.gameObject.SetActive( true );
		this.HitMeta.gameObject.SetActive( true );

		_cStats.DodoAngered = true;
		Tracker.Hitter = MainScript.Main.PlayerObject;
		Sight.ForceSighting( MainScript.Main.PlayerObject );
		 
		if( _aiStates.HasState( "chase" ) ) 
		{
			ChangeState( "chase" );
		}
	}
	
	public void OnFlyOnToScreen()
	{
		
		// Disables the brain, movement, approach radius, sight and hit detection while the actor
		// is flying in.
		this.enabled = false;
		
		_actorController.enabled = false;
		_approachRadius.enabled= false;
		Sight.gameObject.SetActive( false );
		this.HitMeta.gameObject.SetActive( false );
		 
	}
	
	internal void TryDodge( GameObject go, float swipeRadius )
	{
		if( DodgeSettings == null )
			return;
		
		if( Tracker.Status == eActorStatus.Dead )
				return;
		
		if( !DodgeSettings.CanDodge() )
			return;
		
		Vector3 vToTarget = gameObject.transform.position - go.transform.position;
		// Reacts only when this actor lies in front of the attacker. For example, with swipeRadius
		// 2, a ratman 3 units away dodges. At 4 units it waits or flanks, if the cooldown allows,
		// for the player's SlashTimeInSecs.
		if( Vector3.Dot( vToTarget, go.transform.forward ) > 0 )
		{
			float distance = vToTarget.magnitude;
			
			if( distance < swipeRadius + 1.5f )
			{
				ChangeState( "dodge" );
			}
			else if( DodgeSettings.InsteadOfWalkingIntoSword == DodgeSettings.eAvoidanceOptions.Wait && _dontRunIntoAttackCoolOff <= 0 )
			{
				_dontRunIntoAttackCoolOff = DontRunIntoAttackCooloff;
				StandStill();
				BSWait wait = ChangeState( "wait" ) as BSWait;
				wait.WaitTime = MainScript.Main.PlayerScript.GetComponentInChildren<Swipe>().SlashTimeInSecs;
			}
			else if( _dontRunIntoAttackCoolOff <= 0 )
			{
				_dontRunIntoAttackCoolOff = DontRunIntoAttackCooloff;
				
				BSFlank flank = ChangeState( "flank" ) as BSFlank;
				flank.WaitTime = MainScript.Main.PlayerScript.GetComponentInChildren<Swipe>().SlashTimeInSecs;
				flank.Target = go;
			}
			
			
		}
	}
	
    public void CalcPreyDir( out Vector3 dir, out float distance )
    {
    	Vector3 preyPos = MainScript.Main.PlayerObject.transform.position;
		Vector3 mDir = preyPos - this.gameObject.transform.position;
		// Both the direction and the distance are measured on the XZ plane.
		mDir.y = 0;
		distance = mDir.magnitude;
		mDir.Normalize();
		
		dir = mDir;
    }
    
    public void CalcPreyHeadingDir( out Vector3 dir, out float distance )
    {
    	GameObject player = MainScript.Main.PlayerObject;
    	Vector3 preyPos = player.transform.position;
    	Vector3 mDir = preyPos - this.gameObject.transform.position;
		mDir.y = 0;
		distance = mDir.magnitude;
		
		// Beyond 3 units the target is led forward: 3 units if the camera moves faster than 0.3,
		// plus 6 more while sprinting, so up to 9. The returned distance is still measured to the
		// player's real position.
		if( distance > 3 )
		{
			float moveAmount = MainScript.Main.CameraController.Velocity.magnitude;
			if( moveAmount > 0.3f )
			{	
				preyPos += ( player.transform.forward * 3 );
			}
		
			if( MainScript.Main.PlayerScript.Movement.Sprinting )
			{
				preyPos += ( player.transform.forward * 6 );
			}
		}
		
		mDir = preyPos - this.gameObject.transform.position;
		mDir.y = 0;
		mDir.Normalize();
		
		dir = mDir;
    }
    
    // Callbacks for events
    public void OnSpitCallback()
    {
		// Animation event callbacks. Each one is forwarded only if the matching state type is
		// current.
		BSDrainSpit state = _aiStates.Current as BSDrainSpit;
		if( state != null )
		{
			state.OnSpitCallback();
		}
    }
    public void OnThrowRelease()
	{
		BSThrow state = _aiStates.Current as BSThrow;
		if( state != null )
		{
			state.OnThowCallback();
		}
	}
	
	public void OnSlashFinished()
	{
		BSSlash state = _aiStates.Current as BSSlash;
		if( state != null )
		{
			state.OnSlashAnimFinished();
		}
	}
	
	public void OnAnimTakeOff()
	{
		BSJumpAttack state = _aiStates.Current as BSJumpAttack;
		if( state != null )
		{
			state.OnAnimTakeOff();
		}
	}
	
	public void DoHuddle()
	{
		CrewStats cs = (CrewStats)_stats;
		
		// Tablet carriers use their own huddle animations; ReleaseHuddle mirrors this choice.
		if( cs.IsCarryingTablet )
		{
			Animator.Play(AnimatorStateIds.HuddleInTabletId);
		}
		else
		{
			Animator.Play(AnimatorStateIds.HuddleInId);
		}
	}
	
	public void ReleaseHuddle()
	{
		CrewStats cs = (CrewStats)_stats;
		
		if( cs.IsCarryingTablet )
		{
			Animator.Play(AnimatorStateIds.HuddleOutTabletId);
		}
		else
		{
			Animator.Play(AnimatorStateIds.HuddleOutId);
		}
	}
	
	public void AggroPlayer()
	{
		// Forces alert status, sets the player as Hitter and forces a sighting. Plants restart
		// their turret or start mining, and everything else chases when it has a chase state.
		Tracker.Status = eActorStatus.Alert;
		Tracker.Hitter = MainScript.Main.PlayerObject;
		Sight.ForceSighting( MainScript.Main.PlayerObject );
		
		bool isPlant = false;
		CritterStats cStats = (CritterStats)Stats;
		if( cStats != null )
		{
			isPlant = cStats.IsPlant;
		}
		
		if( isPlant ) 
		{
			if( TurretSettings != null )
			{
				MoveToState( "turret_attack" );
				_aiStates.Current.OnExit();
				_aiStates.Current.OnEnter();
			}
			else if( MineSettings != null )
			{
				MoveToState( "mine_attack" );
			}
		}
		else if( _aiStates.HasState( "chase" ) ) 
		{
			ChangeState( "chase" );
		}
	}
	
	
	
	internal void StartDizzySound()
	{
		// The _playingDizzy flag makes start and stop idempotent, so repeated calls never restart
		// or stop the clip twice.
		if( _playingDizzy )
			return;
		
		DizzySound.Play();
		_playingDizzy = true;
	}
	
	internal void StopDizzySound()
	{
		if( !_playingDizzy )
			return;
			
		DizzySound.Stop();
		_playingDizzy = false;
		
	}
	
	bool _playingDizzy = false;
	public AudioSource DizzySound;
	public void UpdateDizzySound()
	{
		if( MainScript.Main.IsPaused )
			return;
			
		if( !_playingDizzy )
			return;
		
		// Volume is U.LerpF of the player distance over 0 to CritterSoundCutoff with end values 1
		// and 0, times the master sfx volume.
		float v = U.LerpF( _stats.DistanceToPlayer, 0, SoundEffectManager.Instance.CritterSoundCutoff, 1, 0 );
		DizzySound.volume = v * SoundEffectManager.Instance.MasterSfxVolume;
	}
	
	
	bool _playingTunnel = false;
	public AudioSource TunnelSound;
	internal void StartTunnelSound()
	{
		// The same idempotent start and stop pattern as the dizzy sound, guarded by
		// _playingTunnel.
		if( _playingTunnel )
			return;
		
		TunnelSound.Play();
		_playingTunnel = true;
	}
	
	internal void StopTunnelSound()
	{
		if( !_playingTunnel )
			return;
			
		TunnelSound.Stop();
		_playingTunnel = false;
		
	}
	
	
	public void UpdateTunnelSound()
	{
		if( MainScript.Main.IsPaused )
			return;
		
		if( !_playingTunnel )
			return;
		
		// Uses the same distance-based scaling as UpdateDizzySound.
		float v = U.LerpF( _stats.DistanceToPlayer, 0, SoundEffectManager.Instance.CritterSoundCutoff, 1, 0 );
		TunnelSound.volume = v * SoundEffectManager.Instance.MasterSfxVolume;
	}

}
