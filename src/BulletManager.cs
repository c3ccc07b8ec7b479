/*
 * Pools bullets and simulates them, and flies boulders. A fixed number of bullet objects is made
 * in Start and moved between the free, active and dying lists. Boulders are the caller's own
 * objects and are tracked as BoulderData arcs. FixedUpdate moves everything only during play,
 * player-damage and player-death states. Two coroutines started in Start run the collision tests,
 * spread across frames. A hit passes damage to the target's HitMeta, may spawn scatter fragments,
 * and returns the bullet to the free list. A bullet that goes past Range waits in the dying list
 * for a short delay first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
	public GameObject PrefabBullet;
	public LayerMask HitMask;
	public LayerMask HitMetaMask;
	/// <summary>
	/// This is the pool size. CreateBullet drops a request silently when every pooled bullet is in
	/// use.
	/// </summary>
	public int Amount = 14;
	/// <summary>
	/// The number of CollisionBullet tests the coroutines run before they yield to the next frame.
	/// </summary>
	public int CollisionTestsPerFrame = 10;

	/// <summary>
	/// Bullets move from free to active on CreateBullet, from active back to free on a hit, and
	/// from active to dying to free when their range runs out.
	/// </summary>
	private LinkedList<BulletScript> _freeList = new LinkedList<BulletScript>();
	private LinkedList<BulletScript> _activeList = new LinkedList<BulletScript>();
	private List<BulletScript> _dyingList = new List<BulletScript>();

	public float Speed = 10f;
	public float Range = 40f;
	public float BulletDieTime = 0.3f;
	public int DrainAmount = 5;

	private LinkedList<BoulderData> _boulders = new LinkedList<BoulderData>();

	void Start()
	{
		for (int i = 0; i < Amount; ++i)
		{
			AllocateBullet();
		}

		StartCoroutine("UpdateBulletCollisions");
		StartCoroutine("UpdateBoulderCollisions");
	}

	void AllocateBullet()
	{
		GameObject go = (GameObject)GameObject.Instantiate(PrefabBullet);
		go.transform.parent = transform;
		go.SetActive(false);
		_freeList.AddLast(go.GetComponent<BulletScript>());
	}

	public void CreateBullet(Vector3 pos, Vector3 dir, GameObject bulletOwner, eBulletType type = eBulletType.Normal, int damage = 1)
	{
		// The pool never grows, because AllocateBullet is only called from Start.
		if (_freeList.Count == 0)
			return;

		BulletScript bullet = _freeList.First.Value;
		_freeList.RemoveFirst();

		bullet.transform.position = pos;
		bullet.transform.forward = dir;
		bullet.PrevPos = pos;
		bullet.OriginalPos = pos;
		bullet.Type = type;
		bullet.Damage = damage;
		bullet.Owner = bulletOwner;
		// Exactly one visual child is switched on for each listed type. Gun and Boss share the
		// Bullet child.
		if (bullet.Type == eBulletType.Scatter)
		{
			bullet.Fish.SetActive(false);
			bullet.Bullet.SetActive(false);
			bullet.Basic.SetActive(false);
			bullet.Scatter.SetActive(true);
		}
		else if (bullet.Type == eBulletType.Normal)
		{
			bullet.Fish.SetActive(false);
			bullet.Bullet.SetActive(false);
			bullet.Basic.SetActive(true);
			bullet.Scatter.SetActive(false);
		}
		else if (bullet.Type == eBulletType.Gun)
		{
			bullet.Fish.SetActive(false);
			bullet.Bullet.SetActive(true);
			bullet.Basic.SetActive(false);
			bullet.Scatter.SetActive(false);
		}
        else if (bullet.Type == eBulletType.Boss)
        {
            bullet.Fish.SetActive(false);
            bullet.Bullet.SetActive(true);
            bullet.Basic.SetActive(false);
            bullet.Scatter.SetActive(false);
        }
        else if (bullet.Type == eBulletType.Fish)
		{
			bullet.Fish.SetActive(true);
			bullet.Bullet.SetActive(false);
			bullet.Basic.SetActive(false);
			bullet.Scatter.SetActive(false);
		}

		if (bullet.Trail != null)
		{
			// Clearing the trail stops it from streaking from wherever this pooled bullet was last
			// used to its new spawn point.
			bullet.Trail.Clear(true);
		}

		bullet.gameObject.SetActive(true);
		_activeList.AddLast(bullet);
	}

	public void LaunchBoulder(GameObject boulder, Vector3 target, GameObject owner, int damage, bool isBrown)
	{
		// The boulder is not taken from the pool. BoulderData turns it to face the target, and
		// PrevPos starts the first collision sweep at the launch point.
		BoulderData boulderData = new BoulderData(boulder, target);
		boulderData.Boulder.PrevPos = boulderData.Boulder.transform.position;
		boulderData.Boulder.OriginalPos = boulderData.Boulder.transform.position;
		boulderData.Boulder.Owner = owner;
		boulderData.Boulder.Damage = damage;
		boulderData.Boulder.IsBrown = isBrown;

		_boulders.AddLast(boulderData);
	}

	public void DestroyBullet(BulletScript b)
	{
		// Boulders are only switched off and unlinked from _boulders. They never enter the free
		// list.
		if (b.Boulder == true)
		{
			b.gameObject.SetActive(false);

			BoulderData boulderData = null;
			foreach (BoulderData data in _boulders)
			{
				if(data.Boulder == b)
				{
					boulderData = data;
					break;
				}
			}
			if ( boulderData != null)
			{
				_boulders.Remove(boulderData);
			}


		}
		else
		{
			_activeList.Remove(b);
			b.gameObject.SetActive(false);

			// Add to free list
			_freeList.AddLast(b);
		}
	}

	void FixedUpdate()
	{
		if ( !(MainScript.Main.States.Top is StatePlay) && 
		     !(MainScript.Main.States.Top is StatePlayerTakeDamage) &&
			 !(MainScript.Main.States.Top is StatePlayerDeath) )
		{
			return;
		}
		foreach (BulletScript b in _activeList)
		{
			if (b.Type == eBulletType.Boss)
			{
				// Boss bullets get their boss speed in addition to Speed on the next line. With
				// Speed 10, BossBulletSpeed 5 and a step of 0.02, they move 0.3 units per step.
				b.gameObject.transform.position += b.gameObject.transform.forward * (MainScript.Main.Island.BossSettings.BossBulletSpeed * Time.fixedDeltaTime);
			}
			b.gameObject.transform.position += b.gameObject.transform.forward * (Speed * Time.fixedDeltaTime);
		}

		// The loop runs backwards so that RemoveAt does not shift entries that have not been
		// visited yet. Inside FixedUpdate, Time.deltaTime reads as the fixed step, so 0.3 seconds
		// at 0.02 lasts about 15 steps.
		for (int i = _dyingList.Count - 1; i >= 0; i--)
		{
			BulletScript b = _dyingList[i];

			b.DieCounter -= Time.deltaTime;
			if (b.DieCounter <= 0f)
			{
				_dyingList.RemoveAt(i);
				b.gameObject.SetActive(false);

				// Add to free list
				_freeList.AddLast(b);
			}
		}

		if (_boulders.First != null)
		{
			LinkedListNode<BoulderData> node = _boulders.First;
			while (node != null)
			{
				BoulderData boulder = node.Value;
				// The next node is taken before the boulder may be removed, so removing it does
				// not break the walk.
				node = node.Next;
				boulder.UpdatePosition();
				if (boulder.HasFinished == true)
				{
					boulder.Boulder.gameObject.SetActive(false);
					_boulders.Remove(boulder);

					Explosion explosion = MainScript.Main.Pool.Explosion() as Explosion;
					explosion.Damage = boulder.Boulder.Damage;
					if (boulder.Boulder.IsBrown == true)
					{
						explosion.Fire(boulder.Boulder.gameObject.transform.position, eParticleEffect.DirtExplode);
					}
					else
					{
						explosion.Fire(boulder.Boulder.gameObject.transform.position, eParticleEffect.IceExplode);
					}
					// Returning here means at most one boulder lands per step. Boulders later in
					// the list are not moved until the next step.
					return;
				}
			}
		}
	}

	IEnumerator UpdateBoulderCollisions()
	{
		while (true)
		{
			int doPerFrame = CollisionTestsPerFrame;

			// The next node is saved before CollideBullet runs, because a hit can remove the
			// current boulder from the list.
			LinkedListNode<BoulderData> node = _boulders.First;
			while (node != null)
			{
				BulletScript b = node.Value.Boulder;
				node = node.Next;
				CollideBullet(b, eCritterType.Caveman);
				doPerFrame--;
				// When the budget reaches zero the coroutine yields, and the walk continues next
				// frame from the saved node.
				if (doPerFrame == 0)
				{
					yield return null;
				}
			}

			yield return null;
		}
	}

	IEnumerator UpdateBulletCollisions()
	{
		while (true)
		{
			int doPerFrame = CollisionTestsPerFrame;
			LinkedListNode<BulletScript> node = _activeList.First;
			while (node != null)
			{
				BulletScript b = node.Value;
				// The node is advanced first because CollideBullet may call DestroyBullet, which
				// unlinks the current node.
				node = node.Next;
				CollideBullet(b, eCritterType.Plant);
				doPerFrame--;
				if (doPerFrame == 0)
				{
					yield return null;
				}
			}

			yield return null;
		}
	}

	void CollideBullet(BulletScript b, eCritterType ignore)
	{
		// The sweep covers all movement since the last test, which can span several physics steps
		// because tests are spread across frames.
		Vector3 movementDelta = b.transform.position - b.PrevPos;
		float dist = movementDelta.magnitude;

		bool testMetaMask = true;

		// A bullet that has not moved skips the hit tests, but it still gets the range check
		// below.
		if (dist > 0f)
		{
			RaycastHit hit;
			bool napalmCollideTest = Physics.SphereCast(b.PrevPos, b.Radius, b.transform.forward, out hit, dist, HitMask);
			GameObject collidedGameObject = null;
			if (napalmCollideTest == true)
			{
				collidedGameObject = hit.collider.gameObject;
			}
			else
			{
				// If the sweep misses, an overlap test on HitMetaMask, ignoring triggers, catches
				// targets already inside the sphere. The bullet's own collider is skipped.
				Collider[] colliders = Physics.OverlapSphere(b.transform.position, b.Radius, HitMetaMask, QueryTriggerInteraction.Ignore);
				for (int i = 0; i < colliders.Length; ++i)
				{
					if (colliders[i].gameObject != b.gameObject)
					{
						collidedGameObject = colliders[i].gameObject;
						break;
					}
				}
			}

			if (collidedGameObject)
			{
				if (collidedGameObject == b.gameObject)
				{
					testMetaMask = false;
				}
				else
				{
					testMetaMask = true;

					// A Slashable hit stops the bullet only when its owner (the HitMeta's parent)
					// is not the bullet's owner, the precise SphereCollision passes, and the
					// target is not tagged bush. A bush still takes the hit but lets the bullet
					// continue. A hit on any other layer always stops the bullet.
					if (collidedGameObject.layer == Layer.Slashable)
					{
						testMetaMask = false;

						HitMeta meta = collidedGameObject.GetComponent<HitMeta>();
						GameObject owner = meta.gameObject.transform.parent.gameObject;
						if (owner != b.Owner && meta.SphereCollision(b.transform.position, b.Radius, false))
						{
							if (meta.CanBeHit)
							{
                                if (b.Type == eBulletType.Drain)
                                {
                                    meta.OnHitDrain();
                                }
                                else
                                {
                                    // The hit type depends on whether the shooter is on the Player
                                    // layer.
                                    meta.OnHit(movementDelta, b.transform.position, b.Damage, b.Owner, (b.Owner.layer == Layer.Player) ? eHitType.CrewAttacking : eHitType.CrewCalledHit);
                                }
                            }

							if (meta.gameObject.tag != "bush")
							{
								testMetaMask = true;
							}
						}
					}

					if (testMetaMask)
					{
						// Play a sound
						SoundEffectManager.Instance.OnBulletHit(b.gameObject.transform.position, b.Type);


						ParticleEffectManager.Instance.Play(eParticleEffect.BulletHit, b.gameObject.transform.position);

						// Bullet is scatter style - create 4 more bullets
						if (b.Type == eBulletType.Scatter)
						{
							// Calculate spawn positions
							Vector3 bulletFirePosVector = ( b.transform.right + b.transform.forward ) * 0.5f;

							int spawnCount = 4;
							for (int i = 0; i < spawnCount; i++)
							{
								Quaternion r = Quaternion.AngleAxis(360.0f / spawnCount * i, b.transform.up);
								Vector3 rotPosVector = r * bulletFirePosVector;

								// Fragments are Normal bullets that keep the owner and damage.
								// They start one radius out along each direction and only appear
								// while free pool slots remain. They are created before
								// DestroyBullet, so this bullet's own slot is not yet free.
								CreateBullet(b.transform.position + rotPosVector * b.Radius, rotPosVector, b.Owner, eBulletType.Normal, b.Damage);
							}
						}

						DestroyBullet(b);
						return;
					}
				}
			}
		}

		// Boss bullets never expire by distance. Range is measured from the spawn point, not by
		// path length.
		if (b.Type != eBulletType.Boss && Vector3.Distance(b.transform.position, b.OriginalPos) > Range)
		{
			// Play a sound
			SoundEffectManager.Instance.OnBulletDie(b.gameObject.transform.position);

			ParticleEffectManager.Instance.Play(eParticleEffect.BulletTooFar, b.transform.position);

			_activeList.Remove(b);
			// The bullet leaves the active list, so it stops moving and colliding. It stays
			// visible in the dying list until DieCounter runs out.
			b.DieCounter = BulletDieTime;
			_dyingList.Add(b);

			b.Basic.SetActive(false);
			b.Scatter.SetActive(false);
			b.Fish.SetActive(false);

			return;
		}

		// This is reached only when the bullet survives, so the next sweep starts from here.
		b.PrevPos = b.transform.position;
	}

	public void ClearBullets()
	{
		var node = _activeList.First;
		while( node != null )
		{
			BulletScript b = node.Value;
			// The next node is captured first because DestroyBullet unlinks the current one.
			// Boulders and dying bullets are not cleared.
			var next = node.Next;

			ParticleEffectManager.Instance.Play(eParticleEffect.PlayerLandsHit, node.Value.transform.position);

			DestroyBullet(node.Value);
			node = next;
		}
	}

}
