using UnityEngine;

/// <summary>
/// This class will spawn a new critter whenever the previous one is missing or dead
/// </summary>
public class Respawner : MonoBehaviour, ISpawner
{
	GameObject SpawnedCreature;
	CritterPoolScript CritterPool;
	NavNode _navNode;
	bool _canGo;
	
	// public interfaces
	void ISpawner.Go()
	{
		_canGo = true;
	}
	
	NavNode ISpawner.HomeNavNode
	{
		get
		{
			return _navNode;
		}
	}
	
	
	GameObject ISpawner.GameObject
	{
		get
		{
			return this.gameObject;
		}
	}
	
	
	
	// unity callbacks
	public void Awake()
	{
		// find the critter pool
		CritterPool = FindObjectOfType<CritterPoolScript>();
	}
	
	public void TriggerGo()
	{
		
	}
	
	// unity callbacks
	public void Start()
	{
		NavNode[] nodeList = FindObjectsOfType<NavNode>();
		
		// place us on a nav node
		_navNode = NavManager.FindNode(nodeList, gameObject.transform.position, true);
	}
	
	public eCritterType RandomCritter()
	{
		// Integer Range excludes the upper bound, so 0..6 map to the seven cases and the final
		// return is never reached.
		var x = Random.Range(0,7);
		
		switch(x)
		{
		case 0:
			return eCritterType.Caveman;
		case 1:
			return eCritterType.Dodo;
		case 2:
			return eCritterType.Frog;
		case 3:
			return eCritterType.Gillman;
		case 4:
			return eCritterType.Mini;
		case 5:
			return eCritterType.Pigman;
		case 6:
			return eCritterType.Plant;
		}
		
		return eCritterType.Plant; // default
	}
	
	public void Update()
	{
		
		bool nothing = false;
		
		// The debug option stops all respawning while it is set.
		nothing = MainScript.Main.DebugSpawnOptions == eDebugSpawnOptions.SpawnNothing;
		
		
		
		// have we been told to activate?
		if (!_canGo || nothing)
			return;
		
		
		// A new critter is spawned when the last one was removed or has died.
		if (SpawnedCreature == null || SpawnedCreature.GetComponent<CritterStats>().IsDead())
		{
			// spawn new one!!!
			SpawnedCreature = CritterPool.Get(RandomCritter());
			
			
			SpawnedCreature.transform.position = gameObject.transform.position;
			
			
			// Parented to the spawner, so moving the spawner moves the critter.
			SpawnedCreature.transform.parent = gameObject.transform;
			
			// turn it on!
			SpawnedCreature.SetActive(true);
			
			// Brain gets this spawner and so reaches HomeNavNode through ISpawner.
			SpawnedCreature.GetComponent<Brain>().OnSpawn(this);
		}
	}
	

	public void OnDeath (GameObject _gameObject)
	{
		
		
	}
	
	
}
