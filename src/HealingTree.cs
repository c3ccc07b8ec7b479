/*
 * Fruit trees that the player shakes for healing fruit. Each tree registers with the island's map
 * cache on Start. Each frame it checks whether the player has revealed it for the map. While it is
 * unshaken and the player stands in its trigger, it joins the main trigger set, so the player can
 * use it. OnUse hands the tree to StateUseTree, and OnInteract drops the fruit, at most once.
 */
using UnityEngine;

/// <summary>
/// A fruit tree the player can shake once (StateUseTree); shaking drops healing fruit.
/// </summary>
public class HealingTree : MonoBehaviour, IPlayerTrigger
{
	/// <summary>
	/// The part of the tree that sways while it is shaken.
	/// </summary>
	public GameObject MeshData;
	public float RotationAngle = 5f;
	public float ShakeSpeed = 20f;
	public float PlayerShakeDurationSecs = 1.5f;
	public float DelayBetweenPlayerAnimAndShakeEffect = 0.3f;

	public int FruitAmount = 3;
	public float FruitDropHeight = 3f;

	public bool ShowOnMap = true;
	public bool HasBeenOnScreen { get; set; }

	private bool _shaken;

	public void Start()
	{
		MainScript.Main.Island.MapCache.AddTree(this);
	}

	public void Update()
	{
		// Once the tree has been revealed the flag stays set, so the check stops running.
		if (!HasBeenOnScreen)
		{
			HasBeenOnScreen = MainScript.Main.PlayerScript.ShouldRevealOnMap(transform.position);
		}
	}

	/// <summary>
	/// The shake itself: the tree drops its fruit and is spent.
	/// </summary>
	public void OnInteract()
	{
		// The first call spends the tree. After that, IsActive and OnTriggerEnter stop offering
		// it, and repeat calls drop nothing.
		if (_shaken)
		{
			return;
		}
		_shaken = true;
		ShowOnMap = false;

		// With the defaults, 3 fruit start 3 units above the tree's base. Each fruit with a
		// Rigidbody gets pushed by CalcEjectDir scaled by ResourceDropEjectForce. A fruit without
		// one just stays at dropPos.
		Vector3 dropPos = transform.position + Vector3.up * FruitDropHeight;
		for (int i = 0; i < FruitAmount; ++i)
		{
			SimpleResource fruit = MainScript.Main.Pool.HP();
			fruit.transform.position = dropPos;
			Rigidbody body = fruit.GetComponent<Rigidbody>();
			if (body != null)
			{
				body.AddForce(SimpleResource.CalcEjectDir(dropPos, 0.5f) * MainScript.Main.ResourceDropEjectForce);
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!_shaken && other.gameObject == MainScript.Main.PlayerObject)
		{
			MainScript.Main.TriggerSet.Add(this);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.gameObject == MainScript.Main.PlayerObject)
		{
			MainScript.Main.TriggerSet.Remove(gameObject);
		}
	}

	// IPlayerTrigger

	public string AcceptKey { get { return "SHAKE_TREE_TRIGGER"; } }
	public string TriangleKey { get { return string.Empty; } }
	public bool IsTriangleUsed { get { return false; } }
	public bool IsAcceptEnabled { get { return true; } }
	public bool IsActive { get { return !_shaken; } }
	public bool HasPriority { get { return false; } }
	public GameObject GameObject { get { return gameObject; } }
	public Vector3 TriggerPosition { get { return transform.position; } }

	public void OnUse()
	{
		// The tree is handed to StateUseTree before the action changes to that state.
		MainScript.Main.PlayState.StateUseTree.TreeScript = this;
		MainScript.Main.PlayState.PlayerAction.Change(StateUseTree.Id);
	}
}
