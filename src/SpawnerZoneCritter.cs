/*
 * Picks a critter for the current zone and spawns it in one of two modes. With a Trigger, Go
 * spawns the critter or a mini-boss at once but hides it, and the trigger's TriggerGo call reveals
 * it. Without one, Go asks the island for permission, and CreateCritter starts a once-per-second
 * UpdateState loop that spawns by day and, when CritterRespawn is on, despawns at night. _state,
 * _critter and _onCamera are shared by these paths. OnDeath clears _critter so a later pass can
 * spawn again.
 */
using UnityEngine;

[System.Serializable]
public class SpawnListEntry
{
  private const string      _ = "Critters To Spawn";
  public eCritterType[]     SpawnList;
  public bool               ChanceToSpawnNothing;
  public GameObject         PrefabMiniBoss;
  public float              ChanceToSpawnMiniBoss;
}

[RequireComponent(typeof(MeshRenderer))]
public class SpawnerZoneCritter : MonoBehaviour, ISpawner
{
  public SpawnTrigger   Trigger;
  public NavNode        NavNode;

  public SpawnListEntry Jungle;
  public SpawnListEntry Swamp;
  public SpawnListEntry Desert;
  public SpawnListEntry Snow;
  public SpawnListEntry Atlantis;

  bool                    _onCamera;
  CritterPoolScript       _critterPool;
  public enum eState      { Inactive, TrySpawn, TryDespawn, Spawned, Despawned }
  eState                  _state = eState.Inactive;
  GameObject              _critter;
  eCritterType            _critterTypeToSpawn;


  public void Awake()
  {
    // The renderer is kept, as RequireComponent demands, because the visibility callbacks below
    // need a renderer on this object to update _onCamera.
    GetComponent<MeshRenderer>().material = null;
    GetComponent<MeshRenderer>().castShadows = false;
    GetComponent<MeshRenderer>().receiveShadows = false;
  }

  public void Start()
  {
    if (Trigger != null)
    {
      // AddListener only adds to a list, so this works even if the trigger's Awake already
      // deactivated it. Go then refuses to spawn because activeSelf is false.
      Trigger.AddListener(this);
    }
    _critterPool = MainScript.Main.CritterPool;
  }

  #region ISpawner
  public void Go()
  {
    // Trigger fires Go
    if (Trigger != null)
    {
      // only interested in first time cos they won't respawn after that. Looked worse when weird exploit created more in a scene.
      if ((Trigger.gameObject.activeSelf) &&
          (_state == eState.Inactive))
      {
        SpawnListEntry zoneChoice = GetZoneChoices(MainScript.Main.JourneyData.Zone);
        int choiceAmount = zoneChoice.SpawnList.Length;
        if(zoneChoice.PrefabMiniBoss != null)
        {
          float chanceToSpawn = Random.value;
          // The mini-boss wins when its chance is at least the roll, so a chance of 0.25 spawns it
          // on rolls up to 0.25. It replaces the normal pick entirely.
          if(zoneChoice.ChanceToSpawnMiniBoss >= chanceToSpawn)
          {
            Debug.Log("SPAWNING MINIBOSS");
            DoSpawnMiniBoss(zoneChoice.PrefabMiniBoss);
            // The critter is active during the spawn, so OnSpawn and AggroPlayer run on a live
            // object. It is then hidden until TriggerGo shows it.
            _critter.SetActive(false);
            return;
          }
        }
        if (zoneChoice.ChanceToSpawnNothing == true)
        {
          choiceAmount++;
        }
        // The extra slot from ChanceToSpawnNothing falls past the list. With three critters,
        // Random.Range(0, 4) yields 0 to 3, and a 3 spawns nothing, a one-in-four chance.
        int critterIndex = Random.Range(0, choiceAmount);
        if (critterIndex < zoneChoice.SpawnList.Length)
        {
          _critterTypeToSpawn = zoneChoice.SpawnList[critterIndex];
          DoSpawn();
          _critter.SetActive(false);
        }
      }
    }
    // initial driver
    else
    {
      // first can we spawn a critter.
      if (MainScript.Main.Island.CanSpawnCritter())
      {
        MainScript.Main.Island.DebugCritterDidSpawn++;
        CreateCritter();
      }
      else
      {
        MainScript.Main.Island.DebugCritterSpawnFailed++;
      }
    }
  }

  public void TriggerGo()
  {
    if (_critter)
    {
      ParticleEffectManager.Instance.Play(eParticleEffect.Appear, _critter.gameObject.transform.position + Vector3.up, false);
      _critter.SetActive(true);
      _critter.GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
    }
  }
  #endregion

  public void CreateCritter()
  {
    SpawnListEntry zoneChoice = GetZoneChoices(MainScript.Main.JourneyData.Zone);
    int choiceAmount = zoneChoice.SpawnList.Length;
    if (zoneChoice.PrefabMiniBoss != null)
    {
      float chanceToSpawn = Random.value;
      if (zoneChoice.ChanceToSpawnMiniBoss >= chanceToSpawn)
      {
        DoSpawnMiniBoss(zoneChoice.PrefabMiniBoss);
        return;
      }
    }
    if (zoneChoice.ChanceToSpawnNothing == true)
    {
      choiceAmount++;
    }
    int critterIndex = Random.Range(0, choiceAmount);
    if (critterIndex < zoneChoice.SpawnList.Length)
    {
      _critterTypeToSpawn = zoneChoice.SpawnList[critterIndex];
      // Starting in TryDespawn at night makes the first UpdateState find no critter and wait in
      // Despawned until day.
      if (MainScript.Main.DayNight.IsNight == true)
      {
        _state = eState.TryDespawn;
      }
      else
      {
        _state = eState.TrySpawn;
      }
      // The loop below is started by method name, so renaming UpdateState stops it. The integer
      // Random.Range gives a first delay of exactly 0 or 1 second.
      MainScript.Main.Island.OnCritterSpawnerActive();
      // delay first update by 0-1 seconds so not all update at same time
      InvokeRepeating("UpdateState", Random.Range(0, 2), 1.0f);
    }
    else
    {
      MainScript.Main.Island.DebugNothingSpawned++;
    }
  }

  private SpawnListEntry GetZoneChoices(eZone zone)
  {
    switch (zone)
    {
      case eZone.Jungle:  return Jungle;
      case eZone.Swamp:   return Swamp;
      case eZone.Desert:  return Desert;
      case eZone.Snow:    return Snow;
      case eZone.Atlantis:return Atlantis;
    }
    // Zones that are not listed fall back to the Jungle entry.
    return Jungle;
  }

  /// <summary>
  /// Without CritterRespawn, night stays false and day stays true. The only real step is then
  /// TrySpawn calling DoSpawn, which sets Inactive and ends all further work. With it on, the cycle
  /// goes Spawned, TryDespawn at night, Despawned once the critter is unseen, TrySpawn by day, then
  /// Spawned.
  /// </summary>
  public void UpdateState()
  {
    bool shouldSpawnNight = false;
    bool shouldSpawnDay = true;
    if (MainScript.Main.CritterRespawn == true)
    {
      shouldSpawnNight = MainScript.Main.DayNight.IsNight;
      shouldSpawnDay = !shouldSpawnNight;
    }
    
    switch (_state)
    {
      case eState.Inactive:
        break;

      case eState.Spawned:
        if (shouldSpawnNight)
        {
          _state = eState.TryDespawn;
        }
        break;

      case eState.Despawned:
        if (shouldSpawnDay)
        {
          _state = eState.TrySpawn;
        }
        break;

      case eState.TryDespawn:
        if (shouldSpawnDay)
        {
          _state = eState.TrySpawn;
          break;
        }
        // if no critter then don't need to do anything.
        if (_critter == null)
        {
          _state = eState.Despawned;
          break;
        }
        // Despawning waits until the critter's own mesh is unseen, then calls its state's OnExit
        // and deactivates it instead of destroying it.
        Brain brain = _critter.GetComponent<Brain>();
        // don't despawn if critter still visible
        if (brain.Mesh.isVisible == true)
        {
          break;
        }
        brain.State.OnExit();
        _critter.SetActive(false);
        _critter = null;
        _state = eState.Despawned;
        break;

      case eState.TrySpawn:
        if (shouldSpawnNight == true)
        {
          _state = eState.TryDespawn;
          break;
        }
        // don't need to spawn if critter already there
        if (_critter != null)
        {
          _state = eState.Spawned;
          break;
        }
        // Waits until this spawn point's renderer is off camera before spawning.
        if (_onCamera == true)
        {
          break;
        }
        DoSpawn();
        if(MainScript.Main.CritterRespawn == true)
        {
          _state = eState.Spawned;
        }
        break;
    }
  }

  #region Spawn
  public void DoSpawnMiniBoss(GameObject prefab)
  {
    // Mini-bosses are instantiated fresh from the prefab, not taken from the critter pool.
    _critter                 = GameObject.Instantiate(prefab);
    _critter.transform.position = gameObject.transform.position;
    _critter.transform.parent = gameObject.transform;
    _critter.GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
    Brain brain               = _critter.GetComponent<Brain>();
    brain.OnSpawn(this);
    _critter.SetActive(true);
    if (Trigger)
    {
      brain.AggroPlayer();
    }
    if (MainScript.Main.CritterRespawn == false) { _state = eState.Inactive; }
  }

  public void DoSpawn()
  {
    _critter = _critterPool.Get(_critterTypeToSpawn);
    _critter.transform.position = gameObject.transform.position;
    _critter.transform.parent = gameObject.transform;
    _critter.GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
    Brain brain = _critter.GetComponent<Brain>();
    brain.OnSpawn(this);
    _critter.SetActive(true);
    if (Trigger)
    {
      brain.AggroPlayer();
    }
    // With CritterRespawn off, every spawn ends the state machine at Inactive. With it on, the
    // state is left as it was, and UpdateState sets Spawned itself.
    if (MainScript.Main.CritterRespawn == false) { _state = eState.Inactive; }
  }
  #endregion

  public void OnBecameVisible()
  {
    _onCamera = true;
  }

  public void OnBecameInvisible()
  {
    _onCamera = false;
  }

  public NavNode HomeNavNode
  {
    get
    {
      // can be null!
      return NavNode;
    }
  }

  public GameObject GameObject { get { return gameObject; } }


  /// <summary>
  /// Clearing the reference lets TrySpawn spawn a replacement, and it makes TriggerGo skip the dead
  /// critter.
  /// </summary>
  public void OnDeath(GameObject go)
  {
    _critter = null;
  }

  public void OnDrawGizmos()
  {
    Gizmos.color = Color.red;
    Gizmos.DrawSphere(gameObject.transform.position, 1.0f);
    if (Trigger)
    {
      Gizmos.DrawLine(gameObject.transform.position, Trigger.gameObject.transform.position);
    }
  }

  /// <summary>
  /// Text views of the state, the camera flag and the chosen type.
  /// </summary>
  public string StateAsString { get { return _state.ToString(); } }
  public string IsOnScreen { get { return _onCamera.ToString(); } }
  public string SpawnTypeAsString { get { return _critterTypeToSpawn.ToString(); } }
}
