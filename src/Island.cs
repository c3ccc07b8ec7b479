/*
 * Keeps the state of the current island: its hex rooms by axial coordinate, the key/tablet and
 * treasure spawn points drawn from cleared rooms, crew and critter spawn limits, breadcrumb trails
 * back to the ship and an optional boss-room state. CreateSpawnPointList fills the spawn lists,
 * and PickSpawnPoint and PickSpawnPointTreasure then remove entries one at a time. PickSpawnPoint
 * re-ranks the remaining points by ScoreTabletPosition on each call. OnEmbarked must run before
 * the breadcrumb methods, because it creates the two trails they alternate between. Clear tears
 * the island down and resets the spawn counters. Save turns hexes and caps into a SaveDataIsland,
 * linking hexes to caps by their index in the cap array.
 */
using CutSceneOps;
using System.Collections.Generic;
using UnityEngine;


public class Island : MonoBehaviour {
    /// <summary>
    /// Sentinel axial coordinate far outside any generated map; _targetHex starts here to mean no
    /// target hex has been set.
    /// </summary>
    public readonly static Vector2 ResetAxial = new Vector2(-5000, -5000);

    public DockScript Ship;
    private LocationMonitor _locationMonitor;
    public LocationMonitor LocationMonitor { get { return _locationMonitor; } }

    public NavNode NavNodeNearShip { get; set; }
    public NavNode[] NavNodeNearBoatList;

    /// <summary>
    /// Axial coordinate to hex room object, filled by AddHex; the neighbour lookups and AddBlockers
    /// read it.
    /// </summary>
    public Dictionary<Vector2, GameObject> AxialToRoom = new Dictionary<Vector2, GameObject>();


    private Vector2 _targetHex = ResetAxial;
    public WorkbenchScript Workbench { get; set; }
    public Vector3 PlayerSpawnPosition { get; set; }
	public Vector2 TargetHex { get { return _targetHex; } }
    
    private int _breadCrumbIndex = 0;
    private Breadcrumbs[] _breadCrumbs;
    public GameObject PrefabCrumb;
    public float CrumbSpeedMS = 5;
    private int _critterCount;
	private int _crewCount;
    private string DebugSpawnerPick = "";

    public float SafeRadius = 20f;
	public int MaxCrewSpawn { get; set; }
	public int MaxCritterSpawn { get; set; }

	/// <summary>
	/// Key/tablet spawn candidates, each paired with its room's axial coordinate so
	/// ScoreTabletPosition can read that room's metadata.
	/// </summary>
	public List<SpawnPoint> _spawnPointKeyTablet = new List<SpawnPoint>();
    public List<GameObject> _spawnPointTreasure = new List<GameObject>();    
    public MapCache MapCache = new MapCache();
    private int _originalAmount = 0;


    public int DebugCritterDidSpawn;
    public int DebugCritterSpawnFailed;
    public int DebugNothingSpawned; 

    public CrewStats Assistant;


    /// <summary>
    /// Rebuilds both spawn lists from the rooms returned by GetRoomsToPutItemsIn, shuffles them and
    /// records how many key/tablet points there were in _originalAmount. Both lists are cleared
    /// first, so calling it again replaces the old points rather than adding to them.
    /// </summary>
    public void CreateSpawnPointList() {
        List<HexMetadata> metas = GetRoomsToPutItemsIn();

        string meta_names_for_readymade_debugging = "";
           
        _spawnPointTreasure.Clear();
        _spawnPointKeyTablet.Clear();
        for (int i = 0; i < metas.Count; ++i) {
            GameObject[] locators = metas[i].TabletAndKeySpawnLocators;
            for (int j = 0; j < locators.Length; ++j)
            {
                _spawnPointKeyTablet.Add( new SpawnPoint(locators[j], metas[i].Axial) );
            }
            meta_names_for_readymade_debugging += "\r\n" + metas[i].name;

            for (int j = 0; j < metas[i].TreasureSpawnLocators.Length; ++j)
            {
                _spawnPointTreasure.Add(metas[i].TreasureSpawnLocators[j]);
            }
        }

        DebugSpawnerPick = " " + _spawnPointKeyTablet.Count + " spawners where pulled from the following rooms " + meta_names_for_readymade_debugging;
        
        // Treasure points are popped from the end of the list, so this shuffle sets the order they
        // are handed out. Key/tablet points are sorted again on every pick.
        U.Shuffle(_spawnPointKeyTablet);
        U.Shuffle(_spawnPointTreasure);
        
        _originalAmount = _spawnPointKeyTablet.Count;
    }


    /// <summary>
    /// Removes the first key/tablet spawn point found, scanning from the end, whose locator is the
    /// given object. Nothing happens if no point matches.
    /// </summary>
    public void RemoveSpawnPoint(GameObject point) {
        for( int i = _spawnPointKeyTablet.Count - 1; i >= 0; --i ) {
            if( _spawnPointKeyTablet[i].Locator == point ) {
                _spawnPointKeyTablet.RemoveAt(i);
                return;
            }
        }
        for (int i = _spawnPointKeyTablet.Count - 1; i >= 0; --i)
        {
        }
    }

    /// <summary>
    /// Higher scores are preferred. The score is the room's DistanceToDock, minus 1.5 for each
    /// tablet already spawned in that room, minus a term built from the distance to the nearest
    /// tablet in MapCache.TempTabletList. For example, DistanceToDock 6 with 2 tablets gives 6 - 3
    /// = 3, before the radius term is subtracted.
    /// </summary>
    public float ScoreTabletPosition( SpawnPoint p ) {
		int hex_distance = MainScript.Main.MapGenerator.Map[p.Axial].GetComponent<HexMetadata>().DistanceToDock;
		int tabletsOnAxial = MainScript.Main.MapGenerator.Map [p.Axial].GetComponent<HexMetadata> ().TabletsSpawned;
		float radius_distance;
		// Stays at 5000 when TempTabletList is empty, and the clamp below then lowers it to 240.
		float shortest_distance = 5000;
		float radius_score = 0;

        for (int i = 0; i < MapCache.TempTabletList.Count; ++i) {
            float dist = (p.Locator.transform.position - MapCache.TempTabletList[i].transform.position).magnitude;
            if (dist < shortest_distance) {
                shortest_distance = dist;
            }
        }

        // Limits the nearest-tablet distance to 0..240 before it goes into the radius term.
        shortest_distance = Mathf.Clamp(shortest_distance, 0, 240);
        radius_score = U.LerpF(shortest_distance, 0, 240, 3, 0);
        return (float)hex_distance - ((float)tabletsOnAxial * 1.5f) - radius_score;
    }

    /// <summary>
    /// Comparison for List.Sort that orders points by ascending score. Each comparison recomputes
    /// both scores.
    /// </summary>
    private int SpawnPointComparer(SpawnPoint a, SpawnPoint b) {
        return ScoreTabletPosition(a).CompareTo(ScoreTabletPosition(b));
    }

    /// <summary>
    /// Sorts the remaining key/tablet points by score and removes and returns the last one, which
    /// has the highest score. If the list is empty, the index access throws.
    /// </summary>
    internal SpawnPoint PickSpawnPoint() {
		// Sort
		_spawnPointKeyTablet.Sort(SpawnPointComparer);

		SpawnPoint point = _spawnPointKeyTablet[_spawnPointKeyTablet.Count - 1];
        _spawnPointKeyTablet.RemoveAt(_spawnPointKeyTablet.Count - 1);
        return point;
    }

    /// <summary>
    /// Pops the last treasure locator. The order is the shuffle done in CreateSpawnPointList. An
    /// empty list throws.
    /// </summary>
    internal GameObject PickSpawnPointTreasure() {
        GameObject point = _spawnPointTreasure[_spawnPointTreasure.Count - 1];
        _spawnPointTreasure.RemoveAt(_spawnPointTreasure.Count - 1);
        return point;
    }


    /// <summary>
    /// Builds one line per AxialToRoom entry, showing the coordinate and the room name.
    /// </summary>
    private string StringDescription() {
        string output = string.Empty;
        foreach (KeyValuePair<Vector2, GameObject> kvp in AxialToRoom) {
            output += "\r\n" + kvp.Key + "\t\t" + kvp.Value.name;
        }
        return output;
    }

    public void ClearIslandGenerateData() {
        MapCache.Clear();
        MainScript.Main.ClosestTablet.ClearTablets();
    }

    /// <summary>
    /// Returns every hex with non-null terrain whose room state is Clear, TrapAmbushedSet or
    /// TrapAmbushTrigggered. The hex holding the ship's nav node is then removed, so that room gets
    /// no spawn points.
    /// </summary>
    private List<HexMetadata> GetRoomsToPutItemsIn()
    {
        HexMetadata[] metas = MainScript.Main.Island.GetComponentsInChildren<HexMetadata>();

        List<HexMetadata> ret = new List<HexMetadata>();
        for (int i = 0; i < metas.Length; ++i)
        {
            if (metas[i].Terrain != eTerrain.Null)
            {
                if (metas[i].RoomState == eRoomState.Clear || metas[i].RoomState == eRoomState.TrapAmbushedSet || metas[i].RoomState == eRoomState.TrapAmbushTrigggered)
                {
                    ret.Add(metas[i]);
                }
            }
        }

        // The nav node near the ship sits two levels under its hex, so its grandparent is the hex
        // object whose HexMetadata is excluded.
        GameObject join_skip_this_hex = MainScript.Main.Island.NavNodeNearShip.gameObject.transform.parent.parent.gameObject;
        ret.Remove(join_skip_this_hex.GetComponent<HexMetadata>());

        return ret;
    }

    /// <summary>
    /// Caches the scene's LocationMonitor, which the LocationMonitor property exposes.
    /// </summary>
    public void Awake() {
        _locationMonitor = GameObject.FindObjectOfType<LocationMonitor>();
    }

    /// <summary>
    /// Resets the spawn counters, detaches the player, then destroys crew, pooled actors, hex rooms
    /// and leftover children of the island. Unity's Destroy is deferred to the end of the frame, so
    /// destroyed objects can still be found until then.
    /// </summary>
    internal void Clear() {
        _critterCount = 0;
        _crewCount = 0;

        // Detach from the player
        MainScript.Main.PlayerScript.DetachFromIsland();

        // Destroy all crew
        CrewStats[] crew = gameObject.GetComponentsInChildren<CrewStats>();
        for (int i = 0; i < crew.Length; ++i) {
            // Crew in the player's line survive the island teardown.
            if (MainScript.Main.PlayerScript.Line.Contains(crew[i])) {
                continue;
            }
            Brain crewBrain = crew[i].GetComponent<Brain>();
            // A crew member with a Floater is told it died before its object is destroyed.
            if (crewBrain.Floater != null) {
                crewBrain.Floater.OnCrewDie();
            }
            Destroy(crew[i].gameObject);
        }

        //destroy all critter
        ActorPoolScript actorPool = FindObjectOfType<ActorPoolScript>();
        CritterPoolScript critterPool = FindObjectOfType<CritterPoolScript>();

        critterPool.Clear();
        foreach ( KeyValuePair<eCrewType, GameObjectPool> kvp in actorPool.CrewPoolList ) {
            // Active buff crew are taken out of the live list before actorPool.Clear, so the pool
            // does not reclaim them. The loop checks every entry, index 0 included.
            for( int i=kvp.Value.LiveList.Count - 1; i >= 0; --i ) {
                CrewStats crewInLiveList = kvp.Value.LiveList[i].GetComponent<CrewStats>();
                if (crewInLiveList != null && MainScript.Main.PlayerScript.BuffController.GetActiveCrew().Contains(crewInLiveList) ) {
                    kvp.Value.LiveList.RemoveAt(i);
                }
            }                
        }

        actorPool.Clear();
        // Destroy all hexes
        HexMetadata[] hexes = gameObject.GetComponentsInChildren<HexMetadata>();
        for (int i = 0; i < hexes.Length; ++i) {
            Destroy(hexes[i].gameObject);
        }
        // The dictionary is emptied here because the hex objects it refers to are being destroyed.
        AxialToRoom.Clear();
        // Destroy any orphan objects
        int count = transform.childCount;
        // Walks children from the last down to index 1; the child at index 0 is not destroyed by
        // this loop.
        for(int i = count - 1; i > 0; --i ) {
            Destroy(transform.GetChild(i).gameObject);
        }    
    }

    /// <summary>
    /// Registers a hex under its axial coordinate. Dictionary.Add throws if that coordinate is
    /// already present.
    /// </summary>
    internal void AddHex(HexMetadata hex) {
        AxialToRoom.Add(hex.Axial, hex.gameObject);
    }

    /// <summary>
    /// Collects the existing hexes at each MapGenerator.NeighourOffsets offset from the given
    /// coordinate, skipping empty cells. It ignores whether the hexes are linked.
    /// </summary>
    public List<HexMetadata> FindNeighbours(Vector2 axial) {
        List<HexMetadata> metas = new List<HexMetadata>();
        for (int i = 0; i < MapGenerator.NeighourOffsets.Length; ++i) {
            Vector2 coord = axial + MapGenerator.NeighourOffsets[i];
            if (AxialToRoom.ContainsKey(coord)) {
                metas.Add(AxialToRoom[coord].GetComponent<HexMetadata>());
            }
        }
        return metas;
    }

    /// <summary>
    /// Returns only neighbours whose LinkedHexes flag is set. Index i of LinkedHexes is taken to be
    /// the same direction as NeighourOffsets[i]. The origin coordinate and every linked neighbour
    /// must be in AxialToRoom, or the lookup throws KeyNotFoundException.
    /// </summary>
    internal List<HexMetadata> FindLinkedNeighbours(Vector2 axial) {
        List<HexMetadata> metas = new List<HexMetadata>();
        HexMetadata origin = AxialToRoom[axial].GetComponent<HexMetadata>();

        for (int i = 0; i < MapGenerator.NeighourOffsets.Length; ++i) {
            if (origin.LinkedHexes[i]) {
                Vector2 coord = axial + MapGenerator.NeighourOffsets[i];
                metas.Add(AxialToRoom[coord].GetComponent<HexMetadata>());
            }
        }
        return metas;
    }

    internal void PrintAxialMap() {
        foreach (Vector2 axial in AxialToRoom.Keys) {
            Debug.Log(string.Format("{0}:{1}", axial, AxialToRoom[axial].FullName()));
        }
    }

    /// <summary>
    /// Places a blocker prefab through PlaceDoor on every side of the hex that is linked to a
    /// neighbour, using the same direction-index pairing as FindLinkedNeighbours.
    /// </summary>
    public void AddBlockers(HexMetadata meta) {
        for (int i = 0; i < MapGenerator.NeighourOffsets.Length; ++i) {
            if (meta.LinkedHexes[i]) {
                meta.PlaceDoor(AxialToRoom[meta.Axial + MapGenerator.NeighourOffsets[i]], MainScript.Main.MapGenerator.BlockerPrefab.gameObject); 
            }
        }
    }

    /// <summary>
    /// Caps are saved as indices into capMetas, the island's CapMetadata components in
    /// GetComponentsInChildren order. CapPositions, CapTypes and CapRotations are written in that
    /// same order, so each saved index points at the matching cap record.
    /// </summary>
    public SaveDataIsland Save() {
        SaveDataIsland data = new SaveDataIsland();

        // Capture the maps seed for both hexs and caps
        data.Seed = MainScript.Main.MapGenerator.Seed;

        HexMetadata[] hexMetas = gameObject.GetComponentsInChildren<HexMetadata>();
        CapMetadata[] capMetas = gameObject.GetComponentsInChildren<CapMetadata>();

        data.HexPositions = new SaveDataVector3[hexMetas.Length];
        data.HexTypes = new int[hexMetas.Length];
        data.HexRotations = new int[hexMetas.Length];
        data.AxialPositions = new SaveDataVector2[hexMetas.Length];
        data.CapIndices = new int[hexMetas.Length][];
        data.LinkedCapIndices = new int[hexMetas.Length][];
        data.LinkedHexes = new bool[hexMetas.Length][];
        data.RoomState = new eRoomState[hexMetas.Length];

        for (int i = 0; i < hexMetas.Length; ++i) {
            HexMetadata hex = hexMetas[i];

            data.HexPositions[i] = (SaveDataVector3)hex.gameObject.transform.position;
            data.HexTypes[i] = hex.HexPoolIndex;
            data.HexRotations[i] = hex.Rotations;
            data.AxialPositions[i] = (SaveDataVector2)hex.Axial;
            data.RoomState[i] = hex.RoomState;
            data.LinkedHexes[i] = new bool[6];
            data.CapIndices[i] = new int[hex.Caps.Count];
            data.LinkedCapIndices[i] = new int[hex.LinkedCaps.Count];

            // Copies exactly six link flags, one for each hex side; hex.LinkedHexes must hold at
            // least six entries.
            System.Array.Copy(hex.LinkedHexes, data.LinkedHexes[i], 6);

            for (int ii = 0; ii < hex.Caps.Count; ++ii) {
                GameObject go = hex.Caps[ii];
                // Linear search for the cap's position in capMetas. If no component matches, the
                // entry keeps the int default of 0.
                for (int j = 0; j < capMetas.Length; ++j) {
                    if ( capMetas[j].gameObject == go) {
                        Debug.Log(string.Format("Save index: {0}", j ));
                        data.CapIndices[i][ii] = j;
                    }
                }
            }
            if (hex.Axial == new Vector2(-2, 1)) {
                Debug.Log("Saving out -2, 1 the embark hex.");
                Debug.Log("    Linked caps:" + hex.LinkedCaps.Count );
            }
            for (int ii = 0; ii < hex.LinkedCaps.Count; ++ii) {
                GameObject go = hex.LinkedCaps[ii];
                
                for (int j = 0; j < capMetas.Length; ++j) {
                    if (capMetas[j].gameObject == go) {
                        Debug.Log(string.Format("Save index: {0}", j));
                        data.LinkedCapIndices[i][ii] = j;
                    }
                }
            }
        }
        data.TargetHex = (SaveDataVector2)_targetHex;
        Debug.Log("Saving target hex as " + _targetHex );
        data.CapPositions = new SaveDataVector3[capMetas.Length];
        data.CapTypes = new int[capMetas.Length];
        data.CapRotations = new SaveDataVector3[capMetas.Length];

        for(int i=0;i<capMetas.Length; ++i ){
            data.CapPositions[i] = (SaveDataVector3)capMetas[i].gameObject.transform.position;
            data.CapRotations[i] = (SaveDataVector3)capMetas[i].gameObject.transform.eulerAngles;
            data.CapTypes[i] = capMetas[i].CapPoolIndex;

            // If more than one cap is marked as an embark point, the last one in array order is
            // the one recorded.
            if (capMetas[i].IsEmbarkPoint) {
                data.EmbarkCapIndex = i;
            }
        }

        return data;
    }

    public void Load(SaveDataIsland data) {
        // Handled by mapgenerator when re-creating the map, when we do a manual load.
    }

    // Use this for initialization
    public void Start() {
        
    }

    public void OnDrawGizmosSelected() {
        if (_breadCrumbs != null) {
            _breadCrumbs[0].DebugDraw();
            _breadCrumbs[1].DebugDraw();
        }
    }
    /// <summary>
    /// Starts at -1 so the first call compares the current time against -1.
    /// </summary>
    private float _lastCrumbTimeStamp = -1;
    /// <summary>
    /// Rebuilds one of the two trails from the given position and then switches to the other. It
    /// does nothing until BreadCrumbTimeOut seconds have passed since the last rebuild. It needs
    /// _breadCrumbs from OnEmbarked, or it throws.
    /// </summary>
    internal void CreateBreadcrumbsToShip(Vector3 source) {
        float timeDif = Time.time - _lastCrumbTimeStamp;
        if (timeDif > MainScript.Main.PlayerScript.BreadCrumbTimeOut) {
            _breadCrumbs[_breadCrumbIndex].Recreate(source);
            _breadCrumbIndex = (_breadCrumbIndex + 1) % 2;
            _lastCrumbTimeStamp = Time.time;
        }
    }

    /// <summary>
    /// Sets up the two breadcrumb trails that CreateBreadcrumbsToShip and UpdateBreadcrumb use,
    /// then starts the ship rocking. With the Ship_Item_Chance upgrade, and when the island is not
    /// being generated for a continue, it may also spawn a bonus item at the workbench.
    /// </summary>
    internal void OnEmbarked() {
        Workbench.MapTable.OnNewEmbark();

        _breadCrumbs = new Breadcrumbs[2];
        _breadCrumbs[0] = new Breadcrumbs(MainScript.Main.NavManager, CrumbSpeedMS, PrefabCrumb);
        _breadCrumbs[1] = new Breadcrumbs(MainScript.Main.NavManager, CrumbSpeedMS, PrefabCrumb);
        
        Ship.DoRock = true;

        if ( MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Item_Chance) && !GenerateIslandWithContinue) {
            float rand = Random.value;
            Debug.Log("checking for found item" + rand + " is found? " + (rand < MainScript.Main.PlayerScript.UpgradeData.FoundItemChance));

            // Random.value lies in [0,1], so a FoundItemChance of 0.25 gives the item about one
            // embark in four.
            if (rand < MainScript.Main.PlayerScript.UpgradeData.FoundItemChance ) {
                MainScript.Main.Menus.BonusMessage.TriggerBonusMessage(Localisation.Get("BONUS_TITLE_ITEM"), Localisation.Get("BONUS_DESC_ITEM"));

                Vector3 position = MainScript.Main.Island.Workbench.BonusCrewLocator.transform.position;
                ParticleEffectManager.Instance.Play( eParticleEffect.Appear, position, false );
                GameObject item = MainScript.Main.Pool.Item(MainScript.Main.ItemSettings.GetRandomItem());
                item.transform.position = position;
                // Parenting the item to the island means Clear's removal of island children also
                // takes it away.
                item.transform.parent = MainScript.Main.Island.transform;
            }        
        }
    }

    /// <summary>
    /// Compares against MaxCritterSpawn. The count only grows through OnCritterSpawnerActive and
    /// goes back to zero in Clear.
    /// </summary>
    internal bool CanSpawnCritter() {
        return _critterCount < MaxCritterSpawn;
    }

    internal void OnCritterSpawnerActive() {
        _critterCount++;
    }

    /// <summary>
    /// Same limit for crew: _crewCount is raised by OnCrewSpawnActive and reset in Clear.
    /// </summary>
    internal bool CanSpawnCrew() {
        return _crewCount < MaxCrewSpawn;
    }

    internal void OnCrewSpawnActive() {
		_crewCount++;
	}

    /// <summary>
    /// Returns the first ship dismiss locator where a 0.25-radius sphere one unit above it touches
    /// no collider. If every spot is blocked it falls back to locator 0; an empty locator array
    /// throws.
    /// </summary>
    internal Vector3 FindDismissPosition()
    {
        for (int i = 0; i < Ship.CrewDismissLocators.Length; ++i)
        {
            if (!Physics.CheckSphere(Ship.CrewDismissLocators[i].transform.position + Vector3.up, 0.25f))
            {
                return Ship.CrewDismissLocators[i].transform.position;
            }
        }
        return Ship.CrewDismissLocators[0].transform.position;
    }

    /// <summary>
    /// Creates a crew member of a type drawn from the unique type pool, parented to the island. It
    /// is marked following, non-native and hired, and its home node is the nav node near the ship.
    /// </summary>
    public CrewStats AddRandomCrew(GameObject locator) {
        GameObject go = MainScript.Main.CreateCrew(MainScript.Main.Island.RandomCrewType(), gameObject, "sea rescued crew", locator.transform.position);
        Brain brain = go.GetComponent<Brain>();
        CrewStats stats = go.GetComponent<CrewStats>();
        stats.State = eCrewState.Following;
        stats.Native = false;
        brain.Tracker.Hired = true;

        if (MainScript.Main != null) {
            MainScript m = MainScript.Main;
            brain.HomeNavNode = m.Island.NavNodeNearShip;
        }
        go.transform.position = locator.transform.position;
        // Set after placing the crew at the locator exactly, so the brain does not move it onto a
        // nav zone.
        brain.SnapToNavZone = false;

        return stats;
    }

    internal void UpdateBreadcrumb() {
        if (_breadCrumbs != null) {
            _breadCrumbs[0].Update();
            _breadCrumbs[1].Update();
        }
    }

    /// <summary>
    /// Crew types not yet handed out. RandomCrewType draws from it without replacement.
    /// </summary>
    private List<eCrewType> _crewTypePool = new List<eCrewType>();
    public List<eCrewType> DebugCrewTypePool { get { return _crewTypePool; } }

    /// <summary>
    /// Refills the pool with every eCrewType value from 0 up to, but not including, LENGTH.
    /// </summary>
    public void FillCrewTypePool() {
        _crewTypePool.Clear();
        for( int i = 0; i < (int)eCrewType.LENGTH; ++i ) {
            _crewTypePool.Add( (eCrewType)i );
        }
    }

    public void RemoveCrewFromTypePool(eCrewType type) {
        _crewTypePool.Remove(type);
    }
    
    /// <summary>
    /// Draws a type and removes it from the pool, so repeated calls give distinct types until the
    /// pool is empty. After that it picks any type at random, and duplicates become possible.
    /// </summary>
    public eCrewType RandomCrewType() {
        if (_crewTypePool.Count == 0) {
            Debug.Log("WARNING FOR SOME REASON CANNOT PIKC A UNIQUE CREW MEMBER! MAYBE THEY'RE ALL USED UP?");
            return (eCrewType)Random.Range(0, (int)eCrewType.LENGTH);
        }

        eCrewType toReturn = U.Pick(_crewTypePool);
        RemoveCrewFromTypePool(toReturn);
        return toReturn;
    }

    public bool TutorialVisitedWorkbench;
    private bool _tutorialTabletTipDisplayed = false;
    public bool TutorialPlayerHasPickedUpTablet { get { return _tutorialTabletTipDisplayed; } } 
    /// <summary>
    /// Shows the tablet pickup message cutscene only once, because the flag is set before the
    /// cutscene is pushed. It then notifies the TriggerFool under the island.
    /// </summary>
    internal void TryFireTabletTutorialTip() {
        if (_tutorialTabletTipDisplayed) {
            return;
        }
        _tutorialTabletTipDisplayed = true;
        MainScript.Main.Cutscene.Cutscene = new CutScene(new ICutSceneOp[] { new MessageBox(MainScript.Main.TutorialIsland.TabletPickUpMessage, MessageBox.eLocalise.Localise, eControlIcon.Accept) }, false);
        MainScript.Main.States.Push(MainScript.Main.Cutscene);

        MainScript.Main.Island.GetComponentInChildren<TriggerFool>().OnPlayerPickedUpTablet();
    }
    
    public int DebugCrewCount { get { return _crewCount; } }



    private bool _bossActive;
    private StateBossRoom _bossRoomState;
    public bool GameStartedWithWarp;
    internal bool GenerateIslandWithContinue = false;

    public StateBossRoom BossSettings { get { return _bossRoomState; } }
    public bool IsBossRoomActive { get { return _bossActive; } }

    /// <summary>
    /// Drives the boss-room state each frame, but only while a boss room is active.
    /// </summary>
    public void Update() {
        if (!_bossActive) {
            return;
        }
        _bossRoomState.Update();
    }

    /// <summary>
    /// Builds a new boss-room state, marks it active and calls OnEnter with no previous state. From
    /// then on Update drives it.
    /// </summary>
    public void ActiveBossRoom(BossLevelSettings settings, ScreenAnnounceBoss announceScreen, BossDoorTrigger doorTrigger, Blocker blocker) {
        StateBossRoom state = new StateBossRoom(MainScript.Main, settings, announceScreen, doorTrigger, blocker);
        _bossActive = true;
        _bossRoomState = state;
        _bossRoomState.OnEnter(null);
    }

    /// <summary>
    /// Calls OnExit if a state exists, then clears both fields, so calling it twice is harmless.
    /// </summary>
    public void DeactivateBossRoom() {
        if (_bossRoomState != null) {
            _bossRoomState.OnExit();
        }
        _bossRoomState = null;
        _bossActive = false;
    }

    public List<CrewStats> CrewList { get; set; }

    /// <summary>
    /// A session trophy is refused when the game started with a warp.
    /// </summary>
    public bool CanGiveSessionTrophy() {
        return !GameStartedWithWarp;
    }

    public void OnDestroy() {
        ClearMaterials();
    }

    /// <summary>
    /// Destroys the material of each MeshRenderer under the island. Reading renderer.material gives
    /// a per-renderer instance, which is not freed with the object otherwise.
    /// </summary>
    public void ClearMaterials() {
        if (MainScript.Main != null && MainScript.Main.Island != null) {
            MeshRenderer[] renderers = MainScript.Main.Island.GetComponentsInChildren<MeshRenderer>();
            if (renderers != null) {
                for (int i = 0; i < renderers.Length; ++i) {
                    if (renderers[i].material != null) {
                        Destroy(renderers[i].material );
                    }
                }
            }            
        }

        MeshRenderer[] child_renderers = MainScript.Main.Island.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < child_renderers.Length; ++i)
        {
            if (child_renderers[i] != null && child_renderers[i].material != null)
            {
                Destroy(child_renderers[i].material);
            }
        }
    }
}
