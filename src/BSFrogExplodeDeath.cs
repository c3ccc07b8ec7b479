/*
 * Death state that charges up an explosion and then removes the actor. OnEnter marks the actor
 * dead and unhittable, starts the explode animation, decides whether loot drops, notifies the pool
 * and reports the death to the spawner. For 1.5 seconds Update fades the flash colour and raises
 * the animation speed. It then fires the explosion, drops XP, disables components and parks the
 * object at the reset position. After that it waits for the decay time to run out and the mesh to
 * be out of view, then destroys the object or hands it back to its pool.
 */
using UnityEngine;
using System;

public class BSFrogExplodeDeath : IState
{
	public const string Id = "explode_ko";
	const float DecayTime = 5f;
	
	GameObject _gameObject;
	Animator _animator;
	SkinnedMeshRenderer _mesh;
	CritterStats _stats;
	ParticleEffectManager _particleEffectManager;
	Brain _brain;
	float _decayTime;
	Color _flashColor = Color.white;
	CharacterController _controller;
	float _alpha = 1f;
	bool _doLootDrop;
	OwnedByPool _ownedByPool;
	float _explodeChargeCounter;
	JumpAttack _settings;
	bool _stopUpdate;
	Explosion _explosion;

	public BSFrogExplodeDeath( Brain brain )
	{
		_brain = brain;
		_stats = _brain.Stats as CritterStats;
		_settings = _brain.gameObject.GetComponent<JumpAttack>();
		_animator = brain.Animator;
		_mesh = brain.Mesh;
		_gameObject = brain.gameObject;
		_particleEffectManager = brain.ParticleEffectManager;
		_controller = _brain.CharacterController;

		// The explosion is made ahead of time as a child of the actor. DoExplode uses it and drops
		// the reference, creating a fresh one if the actor dies again.
		GameObject newExplode = GameObject.Instantiate( _settings.PrefabExplosion ) as GameObject;
		newExplode.transform.parent = _brain.gameObject.transform;
		_explosion = newExplode.GetComponent<Explosion>();
	}

	public string IdForCompare { get { return Id; } }
	
	public void Update()
	{
		if( _stopUpdate )
		{
			_decayTime -= Time.deltaTime;
			if( _decayTime <= 0f && !_mesh.isVisible )
			{
				Despawn();
			}
			return;
		}

		if( _alpha > 0f )
		{
			// Alpha approaches zero at rate 5 per second; at 60 fps each frame keeps about 92% of
			// the previous value.
			_alpha = Mathf.Lerp( _alpha, 0f, Time.deltaTime * 5f );
			_flashColor.a = _alpha;
			_mesh.material.SetColor( "_FlashColor", _flashColor );
		}

		_explodeChargeCounter += Time.deltaTime;

		_animator.Play( AnimatorCritterStateIds.ExplodeId );
		_animator.speed = U.LerpF( _explodeChargeCounter, 0f, 1.5f, 1f, 1.8f );

		// This fires once. _stopUpdate makes all later frames run only the despawn check. _decayTime is
		// zeroed so the despawn check below can run at once.
		if( _explodeChargeCounter > 1.5f )
		{
			CritterStats crittStats = _brain.Stats as CritterStats;
			SoundEffectManager.Instance.PlayDeath( _gameObject, crittStats, _brain.DistanceToPlayer );
			DoExplode();
			DoLootDrop();
			_brain.DisableComponents();
			_gameObject.transform.position = ActorController.ResetPosition;
			_decayTime = 0f;
			_stopUpdate = true;
		}

		_decayTime -= Time.deltaTime;
		if( _decayTime <= 0f && !_mesh.isVisible )
		{
			Despawn();
		}
	}

	void DoExplode()
	{
		if( _explosion == null )
		{
			GameObject newExplode = GameObject.Instantiate( _settings.PrefabExplosion ) as GameObject;
			_explosion = newExplode.GetComponent<Explosion>();
		}

		Explosion explo = _explosion;

		explo.Damage = _settings.ExplodeDamage + Mathf.FloorToInt( U.LerpF( UnityEngine.Random.value, 0f, 1f, -1f, 1f ) * _settings.ExplodeDamageVariance );

		explo.Fire( _gameObject.transform.position, eParticleEffect.Explosion, 3f, null );
		// Clearing the field stops OnDestroy from destroying the explosion that was just fired,
		// and makes a later DoExplode instantiate a new one.
		_explosion = null;

		if( _settings.AcidOnDeath )
		{
			GameObject acid = GameObject.Instantiate( _settings.PrefabAcid ) as GameObject;
			acid.transform.position = _gameObject.transform.position;
			acid.GetComponent<AcidScript>().TurnOn();
		}
	}

	public void OnDestroy()
	{
		if( _explosion != null )
		{
			GameObject.Destroy( _explosion.gameObject );
		}
	}

	void Despawn()
	{
		// Without an OwnedByPool component the object is destroyed; pooled objects go through
		// their pool's CleanUp instead.
		if( _ownedByPool == null )
		{
			GameObject.Destroy( _gameObject );
		}
		else
		{
			_ownedByPool.CleanUp();
		}
	}

	public void DoLootDrop()
	{
		if( _doLootDrop )
		{
			CritterStats crawlerStats = _brain.Stats as CritterStats;
			float xp = crawlerStats.XP;

			// Zero base XP drops nothing, even if a player buff would add a bonus.
			if( xp == 0f )
			{
				return;
			}

			float bonus = 0f;
			if( MainScript.Main.PlayerScript )
			{
				bonus = Mathf.Max( 0, MainScript.Main.PlayerScript.BuffController.XPModifier() );
			}

			xp += bonus;

			// XP is split into 100-point and 10-point orbs, with the rest as small orbs; e.g. 237
			// gives 2 large, 3 medium and 7 small. A remainder of 7.5 gives 8 small orbs, because
			// the loop runs while i is below the fractional value.
			int large = Mathf.FloorToInt( xp / 100f );
			xp -= large * 100;
			int medium = Mathf.FloorToInt( xp / 10f );
			xp -= (medium * 10);

			Vector3 spawnPos = _brain.gameObject.transform.position + new Vector3( 0f, 2.5f, 0f );
			// All orbs share one eject direction; only their start points vary, inside a unit
			// sphere.
			Vector3 dir = SimpleResource.CalcEjectDir( spawnPos, 2.5f );

			for( int i=0; i < large; i++ )
			{
				DropXP( UnityEngine.Random.insideUnitSphere + spawnPos, dir, eXPSize.Large );
			}

			for( int i=0; i < medium; i++ )
			{
				DropXP( UnityEngine.Random.insideUnitSphere + spawnPos, dir, eXPSize.Medium );
			}

			for( int i=0; i < xp; i++ )
			{
				DropXP( UnityEngine.Random.insideUnitSphere + spawnPos, dir, eXPSize.Small );
			}
		}
	}

	public void DropXP( Vector3 pos, Vector3 dir, eXPSize size )
	{
		SimpleResource xpObj = MainScript.Main.Pool.Resource( eResource.XP, pos );
		xpObj.XPSize = size;
		xpObj.TurnOn();

		GameObject go = xpObj.gameObject;
		Rigidbody body = go.GetComponent<Rigidbody>();
		
		body.AddForce( dir * MainScript.Main.ResourceDropEjectForce, ForceMode.Impulse );
		xpObj.SetFallingTime( MainScript.Main.LootFallTime );
	}

	public void OnEnter( object data = null )
	{
		_stopUpdate = false;

		_brain.HitMeta.CanBeHit = false;
		_brain.Tracker.Status = eActorStatus.Dead;
		CritterStats crittStats = _brain.Stats as CritterStats;

		_brain.ActorController.Destination = ActorController.ResetPosition;
		_animator.SetBool( AnimatorParamIds.AttackId, false );
		_animator.Play( AnimatorCritterStateIds.ActionEmpty, 1 );
		_animator.Play( AnimatorCritterStateIds.ExplodeId );
		_explodeChargeCounter = 0f;

		_doLootDrop = false;
		// A boss death notifies the boss listener and always drops loot. Any other death drops
		// loot only if the player was the last hitter.
		if( crittStats.Boss )  { _brain.BossDeathListener.OnDeath(); _doLootDrop = true; }
		else if( crittStats.Tracked ) 
		{ 
			Debug.Log ("Tracked created killed, not really tracking though ...");
		}

		if( _brain.Tracker.Hitter == MainScript.Main.PlayerObject ) { _doLootDrop = true; }

		_ownedByPool = null;

		// The pool is notified here at once, but its CleanUp runs only later, from Despawn.
		_ownedByPool = _gameObject.GetComponent<OwnedByPool>();
		if( _ownedByPool != null ) { _ownedByPool.OnNotNeeded(); }

		_alpha = 1f;
		// The full decay time is set on each entry. The explosion step later zeroes it, so despawn
		// then waits only for the mesh to leave view.
		_decayTime = DecayTime;
		ReportDeath();
 	}

	void ReportDeath()
	{
		if( _brain.Spawner != null )
		{
			_brain.Spawner.OnDeath( _gameObject );
		}
	}
	
	public void OnExit()
	{

	}

	public void OnTop()
	{
	}
	
	public string DebugInfo { get { return Id+""; } }

	/// <summary>
	/// Skips the charge and the explosion, parking the object before despawning it.
	/// </summary>
	public void ForceDespawn()
	{
		_gameObject.transform.position = ActorController.ResetPosition;
		Despawn();
	}
}
