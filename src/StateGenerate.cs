/*
 * Drives island generation as a per-frame state: Init resets player counters, picks a seed and
 * difficulty, starts the map generator coroutine with this state, and shows the loading overlay.
 * Update then runs one eGenerateStep per frame, in this order: Embark (ship, workbench, player,
 * crew), DoSpawn, DoOrientate, AddDoors, AddTabletsAndTreasure, and then the SetupForZone
 * coroutine, which swaps materials and moves on to FadeOut. After the fade, Intro waits for this
 * state to be on top of the state stack, and Finished pops it. Shared state lives on MainScript
 * (Island, PlayerScript, Menus) and on the MapGenerator. Init must run before Update, because
 * Update rotates the spinner that DisplayGenerationScreen assigns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class StateGenerate : IState
{
    /// <summary>
    /// Steps in the order Update walks them, except that DoZoneTextureSwap is entered only after
    /// AddDoors (boss islands) or AddTabletsAndTreasure, and is left by SetupForZone. Hexes,
    /// DoZoneTextureSwap and FailedToGenerateHex are idle steps: Update does nothing in them but
    /// spin the spinner.
    /// </summary>
    public enum eGenerateStep
    {
        FailedToGenerateHex = -1,
        Hexes,
        Embark,
        DoZoneTextureSwap,
        DoOrientate,
        DoSpawn,
        AddDoors,
        AddTabletsAndTreasure,
        FadeOut,
        Intro,
        Finished
    }

    /// <summary>
    /// Public setter, so code outside this class can move the step on; nothing here leaves Hexes,
    /// and the generator coroutine receives this state.
    /// </summary>
    public eGenerateStep GenerateStep { get; set; }
    public const string Id = "generate";

    /// <summary>
    /// Clears the player's current hex and room activity before any island exists. Easy settings
    /// stay the default difficulty until an Init overload replaces them.
    /// </summary>
    public StateGenerate(MainScript main)
    {
        _main = main;
        _main.PlayerScript.CurrentHex = null;
        _main.PlayerScript.RoomActivity = eRoomActivity.Normal;
        _mapGenerator = main.MapGenerator;
        _difficultyModifier = _mapGenerator.EasyIslandSettings;
        _cameraControlScript = main.CameraController;

        GenerateStep = eGenerateStep.Hexes;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    /// <summary>
    /// Same object as main.MapGenerator; the code uses both names for the same instance.
    /// </summary>
    private MapGenerator _mapGenerator;
    private CameraControlScript _cameraControlScript;

    private MainScript _main;
    private dfSprite _spinner;
    private dfLabel _titleText;
    /// <summary>
    /// Built as a 0-to-1 tween in Embark, then replaced by a 1-to-0, 1.5 second tween in
    /// SetupForZone; FadeOut reads the replaced one.
    /// </summary>
    private Tween _fadeTween;
    private Tween _fadeElements;
    /// <summary>
    /// Captured in Embark and restored in OnExit, so the spinner's size is the same on the next
    /// visit.
    /// </summary>
    private Vector2 _originalSpinnerSize;
    private SaveData _saveData;
    /// <summary>
    /// Set only by the two-argument Init; CalcLandAmount and GetMaxCritterSpawn read zone data
    /// through it.
    /// </summary>
    private eZone _zone;
    private DifficultyModifier _difficultyModifier;
    private BoardSquareData _boardSquareData;
    private GameObject _embarkCap;
    /// <summary>
    /// Filled by RestoreFollowers and the crew rescue roll in DoEmbark; its archetypes are taken
    /// out of the island's crew type pool.
    /// </summary>
    private List<CrewStats> _crewTransportedHere = new List<CrewStats>();

    public BoardSquareData IslandDef
    {
        get
        {
            return _boardSquareData;
        }
    }

    /// <summary>
    /// Takes the zone from JourneyData and always uses the easy settings; passes TutorialIsland to
    /// the generator on tutorial journeys. Unlike the other overload, it leaves _zone unchanged and
    /// reseeds Unity's Random.
    /// </summary>
    public void Init(BoardSquareData b)
    {
        _boardSquareData = b;

        var zone = MainScript.Main.JourneyData.Zone;

        _main.CameraController.IsoCamera.gameObject.SetActive(true);
        _main.Island.ClearIslandGenerateData();

        _difficultyModifier = _mapGenerator.EasyIslandSettings;


        // With GenerateFromSeed set, the stored seed is kept, so the same island can be rebuilt.
        // Otherwise a new seed in [0, Int32.MaxValue) is drawn.
        if (!_mapGenerator.GenerateFromSeed)
        {
            _mapGenerator.Seed = Random.Range(0, Int32.MaxValue);
        }

        // All three tablet counters start at zero for the new island; SetupForZone clears them
        // again once the materials are swapped.
        _main.PlayerScript.AbsoluteTabletAmount = 0;
        _main.PlayerScript.BonusTabletAmount = 0;
        _main.PlayerScript.TabletAmount = 0;
        // The HUD stays hidden during generation; FadeOut brings it back as 1 minus the fade
        // value.
        _main.Menus.HUD.Opacity = 0f;

        //generate island locally
        Random.seed = _mapGenerator.Seed;

        // Clears the generator before the coroutine starts, so Generate never sees the previous
        // island's data.
        _mapGenerator.Clear();

        if ( MainScript.Main.JourneyData.IsTutorial )
        {
            _main.StartCoroutine( _mapGenerator.Generate( this, zone, MainScript.Main.TutorialIsland ) );
        }
        else
        {
            // Only non-tutorial islands count toward NumberOfIslandsPlayed.
            _main.JourneyData.NumberOfIslandsPlayed++;

            _main.StartCoroutine(_mapGenerator.Generate(this, zone));
        }
        // Called last, so _spinner and _titleText are set before the first Update rotates the
        // spinner.
        DisplayGenerationScreen();
    }

    /// <summary>
    /// Reads difficulty from the board square's IslandHardness and records the zone. Island
    /// materials are cleared only when the zone changes and the previous zone was not Tutorial.
    /// </summary>
    public void Init( BoardSquareData b, eZone zone )
    {
        _boardSquareData = b;

        if (_zone != eZone.Tutorial && zone != _zone)
        {
            _main.Island.ClearMaterials();
        }

        _zone = zone;

        // This replaces the easy default from the constructor, so spawn caps, land amount and
        // tablet count follow the island's hardness.
        _difficultyModifier = _mapGenerator.GetDifficultyModifier(b.IslandHardness);

        _main.Island.ClearIslandGenerateData();

        MainScript.Main.CameraController.IsoCamera.gameObject.SetActive(true);

        if (!_mapGenerator.GenerateFromSeed)
        {
            _mapGenerator.Seed = Random.Range(0, Int32.MaxValue);            
        }

        _main.PlayerScript.AbsoluteTabletAmount = 0;
        _main.PlayerScript.BonusTabletAmount = 0;
        _main.PlayerScript.TabletAmount = 0;

        //generate island locally
        _mapGenerator.Clear();

        // The board square's Tutorial flag decides the island count here, not
        // JourneyData.IsTutorial as in the other overload.
        if ( !b.Tutorial )
        {
             _main.JourneyData.NumberOfIslandsPlayed++;
        }

        _main.StartCoroutine( _mapGenerator.Generate(this, zone) );
        

        DisplayGenerationScreen();
    }

    /// <summary>
    /// Draws a land count for the current zone and scales it by the difficulty percentage.
    /// Random.Range on ints excludes the maximum, so a Min of 10 and a Max of 16 gives 10..15. With
    /// a roll of 12 and a modifier of 0.25, floor(3) = 3, so the result is 15. A modifier of -0.5
    /// gives 12 - 6 = 6. The result is clamped to 1..24.
    /// </summary>
    public int CalcLandAmount()
    {
        var zoneData = _mapGenerator.GetZoneData(_zone);

        // This flag returns MaxLandAmount directly, skipping the difficulty scaling and the 1..24
        // clamp.
        if (MainScript.Main.AlwaysMaxRoomsForPS4)
        {
            return zoneData.MaxLandAmount;
        }

        int returnValue = Random.Range(zoneData.MinLandAmount, zoneData.MaxLandAmount);

        int moreLand = Mathf.FloorToInt(returnValue * _difficultyModifier.RoomNumPercentModifer);

        return Mathf.Clamp(returnValue + moreLand, 1, 24);
    }

    //When you get to the island we display this
    private void DisplayGenerationScreen()
    {
        // Keeps references to the shared menu spinner and title, which Update and OnExit both
        // change.
        _spinner = _main.Menus.Spinner;
        _titleText = _main.Menus.TitleText;
        _titleText.Opacity = 1f;

        // The fade quad starts fully opaque and covers the island while it is built; FadeOut takes
        // it to zero.
        _main.Menus.FadeQuad.gameObject.SetActive(true);
        _main.Menus.FadeQuad.enabled = true;
        _main.Menus.FadeQuad.Opacity = 1f;

        _spinner.enabled = true;
        _titleText.gameObject.SetActive(true);
    }

	
	// Update is called once per frame
	public void Update () 
    {
	    switch (GenerateStep)
	    {
            // Idle while the generator coroutine builds the hexes.
            case eGenerateStep.Hexes:
                break;

            case eGenerateStep.Embark:
                // Cleared first, because DoEmbark hands this list to RestoreFollowers and adds
                // rescued crew to it.
                _crewTransportedHere.Clear();
                
                _embarkCap = _mapGenerator.EmbarkCap.gameObject;

                bool generateTreasureRoom = false;
                bool generateTrapRoom = true;

                // Only rooms still in the Unknown state are considered. The first one whose object
                // name starts with "room_room" becomes the locked treasure room, and later matches
                // are left as they are.
                foreach (Vector2 key in _main.Island.AxialToRoom.Keys)
                {
                    HexMetadata hm = _main.Island.AxialToRoom[key].GetComponent<HexMetadata>();

                    if (hm.RoomState != eRoomState.Unknown)
                    {
                        continue;
                    }

                    if (!generateTreasureRoom && hm.name.StartsWith("room_room"))
                    { 
                        generateTreasureRoom = true;
                        hm.RoomState = eRoomState.TreasureLocked;
                    }
                    else
                    {
                        if (!generateTrapRoom)
                        {
                            Debug.Log("Placed trap: " + hm.Axial);

                            generateTrapRoom = true;
                            hm.RoomState = eRoomState.TrapAmbushedSet;
                        }
                    }
                }

                // DoEmbark positions the ship, workbench and player, and must run before the
                // spinner size is captured and the music starts.
                DoEmbark(_embarkCap);
                _fadeTween = new Tween(0, 1, 1f, Tween.EaseOutCirc);
                _fadeElements = new Tween(1, 0, 0.6f, Tween.EaseOutCirc);
                _originalSpinnerSize = _main.Menus.Spinner.Size;

                if ( MainScript.Main.JourneyData.IsBoss)
                {
                    SoundEffectManager.Instance.PlayBossMusic(MainScript.Main.JourneyData.Zone);
                }
                else
                {
                    SoundEffectManager.Instance.PlayMusic(MainScript.Main.JourneyData.Zone);
                }

                // Forces a collection between building the island and spawning its contents, while
                // the loading overlay is still showing.
                GC.Collect();

                // Moves to DoSpawn next frame; DoZoneTextureSwap is entered later, from AddDoors
                // or AddTabletsAndTreasure.
                GenerateStep = eGenerateStep.DoSpawn;
                break;

            case eGenerateStep.DoSpawn:

                // The crew cap comes from the difficulty's oddment table; the critter cap comes
                // from zone data scaled by difficulty.
                _main.Island.MaxCrewSpawn = _difficultyModifier.CrewOddment.Pick();

                Debug.Log("Crew on this island:" + _main.Island.MaxCrewSpawn);

                _main.Island.MaxCritterSpawn = GetMaxCritterSpawn();

                // The tutorial overrides both caps after they are computed: one crew and ten
                // critters.
                if ( MainScript.Main.JourneyData.IsTutorial )
                {
                    //on tutorial island there is only 1 crew
                    _main.Island.MaxCrewSpawn = 1;

                    _main.Island.MaxCritterSpawn = 10;
                }

                // The spawners update these counters as they run; they are zeroed here so the two
                // log lines below cover this island only.
                _main.Island.DebugCritterDidSpawn = 0;
                _main.Island.DebugCritterSpawnFailed = 0;
                _main.Island.DebugNothingSpawned = 0;

                if (MainScript.Main.DebugSpawnOptions != eDebugSpawnOptions.SpawnNothing)
                {
                    var comps = _mapGenerator.IslandObject.GetComponentsInChildren(typeof(ISpawner));

                    if (MainScript.Main.JourneyData.IsTutorial)
                    {
                        Debug.Log( "Number of spawners for tutorial " + comps.Length );
                    }

                    // Spawners run in random order, so the ones refused by the critter cap change
                    // from island to island.
                    comps.Shuffle();

                    for (int s = 0; s < comps.Length; ++s)
                    {
                        ((ISpawner)comps[s]).Go();
                    }
                }

                // Collected after spawning, so the day/night system gets the room lights that
                // exist at this point.
                _main.DayNight.RoomLightList = Object.FindObjectsOfType<RoomLight>();

				Debug.Log( string.Format( "{0}/{1} critter spawners capped. Due to spawner cap of {2}.", _main.Island.DebugCritterSpawnFailed, _main.Island.DebugCritterDidSpawn + _main.Island.DebugCritterSpawnFailed, _main.Island.MaxCritterSpawn ) );

				Debug.Log( string.Format( "{0} spawners triggered and {1} of them spawned nothing.", _main.Island.DebugCritterDidSpawn, _main.Island.DebugNothingSpawned ) );

                GenerateStep = eGenerateStep.DoOrientate;
                _crewTransportedHere.Clear();
                break;

            case eGenerateStep.DoOrientate:

                //force the cam there
                _main.CameraController.UpdateCameraControls(false, true, true);

                OrientateToCamera[] orientList = _mapGenerator.IslandObject.GetComponentsInChildren<OrientateToCamera>();

                Camera cam = MainScript.Main.CameraController.Camera;
                // The camera forward is flattened to the ground plane, normalised and reversed, so
                // it points from the scene back toward the camera. If the camera looked straight
                // down, the flattened vector would be near zero and Normalize would leave it at
                // zero.
                Vector3 dir = cam.transform.forward;

                dir.y = 0;
                dir.Normalize();
                dir *= -1;

                for (int s = 0; s < orientList.Length; ++s)
                {
                    orientList[s].DoOrientation(dir);
                }

                GenerateStep = eGenerateStep.AddDoors;
                break;

            case eGenerateStep.AddDoors:
                // Boss islands skip doors, tablets and treasure entirely and go straight to the
                // material swap.
                if (_boardSquareData.Boss)
                {
                    GenerateStep = eGenerateStep.DoZoneTextureSwap;
                    _main.Island.StartCoroutine(SetupForZone());
                    return;
                }
                else if (MainScript.Main.JourneyData.IsTutorial)
                {
                    // The tutorial door always joins the two rooms configured on TutorialIsland
                    // and is locked with a key. Tablets follow without the random door roll.
                    if (MainScript.Main.TutorialIsland.SpawnDoor)
                    {
                        GameObject hexSource = MainScript.Main.Island.AxialToRoom[MainScript.Main.TutorialIsland.RoomDoor1];
                        GameObject hexDest = MainScript.Main.Island.AxialToRoom[MainScript.Main.TutorialIsland.RoomDoor2];

                        GameObject holder = hexDest.GetComponent<HexMetadata>().PlaceDoor(hexSource, _main.MapGenerator.PrefabStoneDoor.gameObject);
                        holder.GetComponent<StoneDoor>().Lock = eLockType.KeyLock;
                    }

                    _main.Island.CreateSpawnPointList();
                    GenerateStep = eGenerateStep.AddTabletsAndTreasure;
                    return;
                }

                // The spawn point list is built before the door roll; RemoveSpawnPoint below and
                // PlaceTreasureAndTablets both draw from it.
                _main.Island.CreateSpawnPointList();
                // Random.value lies in [0, 1], so a door is added only when the roll is below
                // DoorChance. For example, a DoorChance of 0.3 adds one on about 30% of islands.
                if (Random.value >= _mapGenerator.GenerationSettings.DoorChance)
                {
                    GenerateStep = eGenerateStep.AddTabletsAndTreasure;
                }
                else
                {
                    List<Tuple<Vector2, Vector2>> keyList = new List<Tuple<Vector2, Vector2>>();

                    for (int s = 0; s < _main.MapGenerator.Links.Count; ++s)
                    {
                        Tuple<Vector2, Vector2> link = _main.MapGenerator.Links[s];
                        // Links touching axial (-1, 1), the same axial DoEmbark uses for the
                        // tutorial embark point, are never candidates.
                        if (link.Item1 == new Vector2(-1, 1) || link.Item2 == new Vector2(-1, 1))
                        {
                            continue;
                        }
                        bool aIsDock = _main.MapGenerator.IsPathToDock(link.Item1, link.Item2);
                        bool bIsDock = _main.MapGenerator.IsPathToDock(link.Item2, link.Item1);

                        // A link is kept only when IsPathToDock is true in exactly one direction.
                        // It is stored so that Item1 is the side where IsPathToDock(Item1, Item2)
                        // holds, which makes Item1 the key's room and Item2 the door's room.
                        if (bIsDock != aIsDock)
                        {
                            if (aIsDock)
                            {
                                keyList.Add(new Tuple<Vector2, Vector2>(link.Item1, link.Item2));
                            }
                            else
                            {
                                keyList.Add(new Tuple<Vector2, Vector2>(link.Item2, link.Item1));
                            }
                        }
                    }

                    // With no qualifying link, the island gets no locked door and generation moves
                    // straight on to tablets.
                    if (keyList.Count == 0)
                    {
                        GenerateStep = eGenerateStep.AddTabletsAndTreasure;
                        return;
                    }

                    Tuple<Vector2, Vector2> pick = keyList.Pick();

                    HexMetadata hexMetaSource = _mapGenerator.Map[pick.Item1].GetComponent<HexMetadata>();
                    HexMetadata hexMetaDest = _mapGenerator.Map[pick.Item2].GetComponent<HexMetadata>();

                    GameObject key = MainScript.Main.MapGenerator.PrefabKey;
                    GameObject spawnObj = Object.Instantiate(key) as GameObject;
                    // The key starts parented under the source hex; its position is set once a
                    // locator is chosen.
                    spawnObj.transform.parent = hexMetaSource.transform;

                    // Candidate key positions are the tablet/key locators of every room
                    // FindRoomForKey returns for this source and destination pair.
                    List<HexMetadata> valid = _mapGenerator.FindRoomForKey(hexMetaSource.Axial, hexMetaDest.Axial);
                    List<GameObject> locators = new List<GameObject>();
                    for (int v = 0; v < valid.Count; ++v)
                    {
                        locators.AddRange(valid[v].TabletAndKeySpawnLocators);
                    }

                    // Finds the locator nearest the midpoint between the source and destination
                    // hex centres and removes it, so the key is never placed at that spot. It is
                    // then dropped one unit above a random locator from those left.
                    int closest = -1;
                    float minDist = float.MaxValue;
                    Vector3 diff = hexMetaDest.transform.position - hexMetaSource.transform.position;
                    diff = diff * 0.5f;
                    Vector3 sourceToDest = hexMetaSource.transform.position + diff;
                    for (int s = 0; s < locators.Count; ++s)
                    {
                        float len = (locators[s].gameObject.transform.position - sourceToDest).magnitude;
                        if (len < minDist)
                        {
                            minDist = len;
                            closest = s;
                        }
                    }

                    locators.RemoveAt(closest);
                    GameObject pointOfSpawn = locators.Pick();
                    spawnObj.transform.position = pointOfSpawn.transform.position + new Vector3(0, 1, 0);

                    // The key's locator is taken out of the spawn points, so tablets and treasure
                    // placed next cannot land on it.
                    _main.Island.RemoveSpawnPoint(pointOfSpawn);

                    GameObject hexRoomObj = _mapGenerator.Map[pick.Item1];
                    // The destination hex places the stone door toward the source room, and the
                    // door is locked with a key.
                    GameObject doorObj = _mapGenerator.Map[pick.Item2].GetComponent<HexMetadata>().PlaceDoor(hexRoomObj, _main.MapGenerator.PrefabStoneDoor.gameObject);
                    doorObj.GetComponent<StoneDoor>().Lock = eLockType.KeyLock;

                    GenerateStep = eGenerateStep.AddTabletsAndTreasure;
                }
                break;

            case eGenerateStep.AddTabletsAndTreasure:
                // Runs in one frame; the coroutine started next spreads the material swap over
                // several frames.
                PlaceTreasureAndTablets();
                GenerateStep = eGenerateStep.DoZoneTextureSwap;
                _main.Island.StartCoroutine(SetupForZone());
                break;

            case eGenerateStep.DoZoneTextureSwap:
                break;

            case eGenerateStep.FadeOut:
                // The fade tween runs from 1 to 0. The fade quad and the spinner follow its value,
                // and the HUD fades in as 1 minus that value.
                _fadeTween.Update(Time.deltaTime);
                _main.Menus.HUD.DayNightUI.gameObject.SetActive(true);
                _main.Menus.HUD.Opacity = 1f - _fadeTween.Value;
                _main.PlayState.UpdateCompass();

                MainScript.Main.Menus.FadeQuad.Opacity = _fadeTween.Value;
                _spinner.Opacity = _fadeTween.Value;
                // Math.Max means the title's opacity can only rise here, never fall.
                _titleText.Opacity = Math.Max(_fadeTween.Value, _titleText.Opacity);

                //lerp all those overlays
                _cameraControlScript.UpdateCameraControls(false, true, true);
                MainScript.Main.DayNight.Update();

                if (_fadeTween.IsFinished())
                {
                    GenerateStep = eGenerateStep.Intro;
                }

                break;

            case eGenerateStep.Intro:
                // Waits until nothing is pushed above this state before finishing.
                if (_main.States.Top == this)
                {
                    GenerateStep = eGenerateStep.Finished;
                }
                break;

            case eGenerateStep.Finished:

                //remove critters
                if ( _main.JourneyData.IsTutorial )
                {
                    // On the tutorial island, every critter and the single tablet are deactivated
                    // after generation.
                    CritterStats[] comps = MainScript.Main.Island.gameObject.GetComponentsInChildren< CritterStats >();

                    for ( int d = 0; d < comps.Length; d++ )
                    {
                        comps[d].gameObject.SetActive( false );
                    }

                    MainScript.Main.Island.GetComponentInChildren< TabletScript >().gameObject.SetActive( false );
                }

                MainScript.Main.Island.GenerateIslandWithContinue = false;
                // Sets the finished flag before popping, so it is already true when the state
                // stack changes.
                _main.GenerationFinished = true;
                _main.States.Pop();

                if ( MainScript.Main.DebugMemoryOption == eDebugMemoryOption.PrintMemoryAfterEachIsland )
                {
                    // GetTotalMemory(false) reports without forcing a collection; the Full option
                    // passes true and forces one before reading.
                    Debug.Log( string.Format( "Memory (with GC collect) {0}", U.BytesToString( GC.GetTotalMemory( false ) ) ) );
                }
                else if ( MainScript.Main.DebugMemoryOption == eDebugMemoryOption.PrintFullMemoryAfterEachIsland )
                {
                    Debug.Log( string.Format( "Memory (Full) {0}", U.BytesToString(GC.GetTotalMemory(true)) ) );
                }

                // Bonus messages paused in DoEmbark resume only now, after the fade, so
                // GiveBonuses and crew rescue messages show on the finished island.
                MainScript.Main.Menus.BonusMessage.Pause = false;
                break;

            case eGenerateStep.FailedToGenerateHex:
                break;

            default:
	        break;

	    }

        //make the spinner spin
        _spinner.transform.Rotate(0f, 0f, -60f * Time.deltaTime);
	}


    /// <summary>
    /// Places the tablets first and the treasure second, both from the island's spawn point lists.
    /// StateMap is then told a new level exists.
    /// </summary>
    private void PlaceTreasureAndTablets()
    {
        int tabletNumber = _difficultyModifier.TabletNumber;

        if (_main.JourneyData.IsTutorial)
        {
            // The tutorial places one tablet, at the TutorialTabletSpawnTag object rather than at
            // the picked spawn point.
            tabletNumber = 1;
        }

        //place tablets
        for (int s = 0; s < tabletNumber; ++s)
        {
            SpawnPoint spawnPoint = _main.Island.PickSpawnPoint();

            GameObject spawnObj = spawnPoint.Locator;

            //on the tutorial island we only spawn a single tablet on a specific spawn point
            if ( _main.JourneyData.IsTutorial )
            {
                spawnObj = _main.Island.gameObject.GetComponentInChildren< TutorialTabletSpawnTag >().gameObject;
            }
            else
            {
                //only keep track of tablets (and place room locked room only) for non-tutorial islands
                _mapGenerator.Map[spawnPoint.Axial].GetComponent<HexMetadata>().TabletsSpawned += 1;
            }

            // Each tablet is parented to its locator's parent and also added to the map cache's
            // temporary tablet list.
            GameObject spawnedTablet = Object.Instantiate( _mapGenerator.PrefabTablet, spawnObj.transform.position, spawnObj.transform.rotation ) as GameObject;

            TabletScript tabletScript = spawnedTablet.GetComponentInChildren< TabletScript >();
            _main.Island.MapCache.TempTabletList.Add( tabletScript );

            spawnedTablet.transform.parent = spawnObj.transform.parent.gameObject.transform;
        }

      //place treasure
        List<int> possibleTreasures = _main.TreasureTracker.CreateAvailableTreasureList();
        possibleTreasures.Shuffle();
        // Treasure count is capped by the ids still available. Each pick removes its id, so no id
        // repeats on one island. For example, with 5 ids available and TreasureAmount 2, two
        // distinct ids are placed.
        int numTreasure = Math.Min(possibleTreasures.Count, _boardSquareData.TreasureAmount);
        for (int s = 0; s < numTreasure; ++s)
        {
            GameObject spawnObj = _main.Island.PickSpawnPointTreasure();

            int pickIndex = Random.Range(0, possibleTreasures.Count);
            int pick = possibleTreasures[pickIndex];
            possibleTreasures.RemoveAt(pickIndex);

            GameObject spawnedTreasure = Object.Instantiate(_mapGenerator.PrefabTreasure, spawnObj.transform.position, spawnObj.transform.rotation) as GameObject;

            // The FloorTreasure component may be on the prefab root or on a child, so both are
            // checked.
            FloorTreasure script = spawnedTreasure.GetComponent<FloorTreasure>();
            if (script == null)
            {
                script = spawnedTreasure.GetComponentInChildren<FloorTreasure>();
            }
            script.TreasureId = pick;
            spawnedTreasure.transform.parent = spawnObj.transform.parent.gameObject.transform;

            spawnedTreasure.name = "placed_treasure";
        }

        _main.PlayState.StateMap.OnNewLevel();
    }

    /// <summary>
    /// True for a hex with exactly five walls that holds a tablet or a floor treasure anywhere
    /// among its children.
    /// </summary>
    private bool OneDoorRoomWithTabletOrTreasure(HexMetadata h)
    {
        if (h.WallNumber() == 5)
        {
            if (h.gameObject.GetComponentInChildren<TabletScript>() != null || h.gameObject.GetComponentInChildren<FloorTreasure>() != null)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Computes the zone cap plus a floored percentage of it, never below zero. For example, a cap
	/// of 20 with a modifier of -0.25 gives 20 - 5 = 15. With -1.5 it gives 20 - 30, clamped to 0.
	/// </summary>
	private int GetMaxCritterSpawn()
	{
		ZoneData z = _mapGenerator.GetZoneData( _zone );
		int zoneSpawn = z.CritterSpawnCap;
		int moreSpawn = Mathf.FloorToInt( z.CritterSpawnCap * _difficultyModifier.CritterSpawnCapPercentModifer );
		return Mathf.Max( 0, zoneSpawn + moreSpawn );
    }

    //if we have room locked room and an unlocked treasure chest and a crew with key open act, then we force this room
    //this is to try and prevent scenarios where there are leftover tresure chests that we can't get to but the room is locked
    //since we require the key open action to open treasure chests
    private bool MakeItPossibleToAddTreasureRoom()
    {
        // Each crew member's hex is found three parents up: its parent, the parent's parent (the
        // tile) and that tile's parent, which carries HexMetadata.
        CrewStats[] crewList = MainScript.Main.Island.gameObject.GetComponentsInChildren<CrewStats>();

        for (int s = 0; s < crewList.Length; s++)
        {
            GameObject tileObject = null;

            GameObject locStateMachine = null;
            if (crewList[s].gameObject.transform.parent != null )
            {
                locStateMachine = crewList[s].gameObject.transform.parent.gameObject;
            }
            
            if (locStateMachine != null)
            {
                GameObject tile = locStateMachine.gameObject.transform.parent.gameObject;

                if (tile != null)
                {
                    tileObject = tile.transform.parent.gameObject;
                }
            }

            // Only crew standing outside the locked treasure room count, and any one of them with
            // the open-lock trait is enough to return true.
            if ( null != tileObject && tileObject.GetComponent<HexMetadata>().RoomState != eRoomState.TreasureLocked )
            { 
                if( crewList[s].HasTrait( eCrewTrait.Buff_OpenLock ) )
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Started on the Island object. Each step's yield spreads the material replacement over frames
    /// while the spinner shows. It ends by switching GenerateStep to FadeOut, which is the only way
    /// out of DoZoneTextureSwap.
    /// </summary>
    private IEnumerator SetupForZone()
    {
        // Renderers are collected before the first yield, so only objects present at this point
        // are swapped.
        MeshRenderer[] meshRenderers = MainScript.Main.Island.GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] skinnedMeshRenderers = MainScript.Main.Island.GetComponentsInChildren<SkinnedMeshRenderer>();

        _spinner.transform.Rotate(0f, 0f, -60f * Time.deltaTime);

        yield return 0;

        MaterialSwap[] zoneSwap = _mapGenerator.GetTextureSwapsForZone(MainScript.Main.JourneyData.Zone);

        // do stuff with particles here!
        ParticleEffectManager.Instance.UpdateMaterialForZone( MainScript.Main.JourneyData.Zone );

        if (zoneSwap != null)
        {
            for (int s = 0; s < zoneSwap.Length; ++s)
            {
                for (int t = 0; t < meshRenderers.Length; ++t)
                {
                    MaterialSwap swap = zoneSwap[s];
                    MeshRenderer mesh = meshRenderers[t];

                    // Matching uses StartsWith because Unity names a renderer's instanced material
                    // after the source with " (Instance)" appended. Reading .material also gives
                    // each renderer its own material copy.
                    if (mesh.material.name.StartsWith(swap.OriginalMaterial.name))
                    {
                        mesh.material = swap.ReplaceMaterial;

                        TouchBendingCollision tbc = mesh.gameObject.GetComponent<TouchBendingCollision>();

                        // Bending foliage keeps its own material references, which are set to the
                        // replacement as well.
                        if ( tbc != null )
                        {
                            tbc.SimpleBendingMaterial = swap.ReplaceMaterial;
                            tbc.TouchBendingMaterial = swap.ReplaceMaterial;
                        }
                    }
                }

                for (int t = 0; t < skinnedMeshRenderers.Length; ++t)
                {
                    MaterialSwap swap = zoneSwap[s];
                    SkinnedMeshRenderer mesh = skinnedMeshRenderers[t];

                    if (mesh.material.name.StartsWith(swap.OriginalMaterial.name))
                    {
                        mesh.material = swap.ReplaceMaterial;
                    }
                }

                // One frame is yielded per swap entry, so the work is split by swap, not by
                // renderer.
                yield return 0;
            }
        }

        _main.CameraController.SetupEnvironmentEffects();
        RenderSettings.ambientLight = _main.DayNight.AmbientDay;

        int tabletsAvailable = _main.JourneyData.Current.TabletAmount;

        _main.PlayerScript.AbsoluteTabletAmount = 0;
        _main.PlayerScript.BonusTabletAmount = 0;
        _main.PlayerScript.TabletAmount = 0;

        _main.DayNight.UpdateLightSettings(_mapGenerator.GetZoneData(_main.JourneyData.Zone));

        _spinner.transform.Rotate(0f, 0f, -60f * Time.deltaTime);

        // Setting FadeOut here hands control back to Update. The new tween fades the overlay from
        // opaque to clear over 1.5 seconds.
        GenerateStep = eGenerateStep.FadeOut;
        Shader.WarmupAllShaders();
        _fadeTween = new Tween(1, 0, 1.5f);
        // The day/night UI is forced to day and its daybreak handler is fired, matching the day
        // ambient light set above.
        _main.DayNightUIElement.ForceDay();
        _main.DayNightUIElement.Play();
        _main.DayNightUIElement.Listener.OnDaybreak();
        
        if (_main.JourneyData.IsTutorial)
        {
            _main.PlayState.PlayerAction.Change("t_wakeup", null);
        }       
    }

	/// <summary>
	/// Reads the previous session's tablet count, then clears and saves it before the three second
	/// wait, so the stored value is already zero when the bonus is paid. For example, 4 tablets
	/// with CoinsPerTablet 2.5 and XPPerTablet 1.2 give floor(10) = 10 coins and floor(4.8) = 4 XP.
	/// </summary>
	IEnumerator GiveBonuses()
	{
		float tablets = MainScript.Main.UserSettings.PrevSessionTablets;
		MainScript.Main.UserSettings.PrevSessionTablets = 0;
		MainScript.Main.UserSettings.Save();

		yield return new WaitForSeconds( 3f );

		int bonusCoins = Mathf.FloorToInt( tablets * MainScript.Main.CoinsPerTablet );
		int bonusXPs = Mathf.FloorToInt( tablets * MainScript.Main.XPPerTablet );

		MainScript.Main.PlayerScript.AddCoin( bonusCoins );
		MainScript.Main.PlayerScript.Stats.AddXP( bonusXPs );

		string desc = Localisation.Get("BONUS_DESC_XP_GP");
		desc = desc.Replace("[COIN_VALUE]", bonusCoins.ToString());
		desc = desc.Replace("[XP_VALUE]", bonusXPs.ToString());

		MainScript.Main.Menus.BonusMessage.TriggerBonusMessage( Localisation.Get("BONUS_TITLE_XP_GP"), desc );
	}

    /// <summary>
    /// Places the ship beside the embark room, then the workbench and the player on the ship's
    /// locators, and sets up navigation, followers, the crew pool and trigger objects. Bonus
    /// messages stay paused until Finished.
    /// </summary>
    private void DoEmbark(GameObject cap)
    {
        MainScript.Main.Menus.BonusMessage.Pause = true;

        GameObject embarkRoom = _main.Island.AxialToRoom[_mapGenerator.EmbarkPoint.LandAxial];
        // The direction points from the embark room's centre out toward the beach cap, and the
        // ship is placed along it.
        Vector3 direction = cap.transform.position - embarkRoom.transform.position;
        direction.Normalize();

        GameObject shipObj = null;
        GameObject holderObj = null;

        // The ship is created only once; on later islands the existing ship and its holder object
        // are reused.
        if (_main.Island.Ship == null)
        {
            shipObj = Object.Instantiate( _main.BoatPrefab, Vector3.zero, Quaternion.identity ) as GameObject;

            holderObj = new GameObject();
            holderObj.transform.parent = MainScript.Main.Island.gameObject.transform;
        }
        else
        {
            shipObj = _main.Island.Ship.gameObject;
            holderObj = shipObj.transform.parent.gameObject;
        }

        // The ship sits one hex radius plus the dock's DistanceFromShore out from the room centre,
        // raised by the hex thickness. The holder's right axis faces along the direction.
        Vector3 offset = embarkRoom.transform.position + direction * _mapGenerator.HexRadius;

        DockScript dockScript = shipObj.GetComponent<DockScript>();
        offset += direction * dockScript.DistanceFromShore;
        offset.y += _mapGenerator.ActualHexThickness;

        holderObj.transform.position = offset;
        holderObj.transform.right = direction;
        holderObj.name = "ship_location";

        shipObj.transform.parent = holderObj.transform;
        shipObj.transform.localPosition = Vector3.zero;
        shipObj.transform.localRotation = Quaternion.identity;
        shipObj.SetActive(true);

        GameObject posWorkbench = dockScript.PosWorkbench;
        GameObject posPlayerSpawn = dockScript.PosPlayerSpawn;

        _main.Island.PlayerSpawnPosition = posPlayerSpawn.transform.position;

        GameObject playerObj = _main.PlayerObject;
        _main.PlayerScript.LanternGlowEnabled = true;

        if ( _main.JourneyData.IsTutorial )
        {
            _main.DayNightEnabled = false;

            MainScript.Main.TutorialIsland.DayNightIsTurnoffBecauseTutorial = true;

            _main.PlayerScript.LanternGlowEnabled = false;

            // The tutorial replaces the embark point and takes the player spawn from
            // PlayerSpawnTag instead of the dock locator.
            _mapGenerator.EmbarkPoint = new BeachLink( new Vector2( -1, 1 ), new Vector2( -1, 2 ) );

            //find the tag that tells what spawn position we should use for the tutorial
            PlayerSpawnTag playerSpawnTag = MainScript.Main.Island.gameObject.GetComponentInChildren<PlayerSpawnTag>();

            _main.Island.PlayerSpawnPosition = playerSpawnTag.gameObject.transform.position;

            posPlayerSpawn = playerSpawnTag.gameObject;
        }
        else
        {
            _main.DayNightEnabled = true;

            MainScript.Main.TutorialIsland.DayNightIsTurnoffBecauseTutorial = false;

            _main.PlayerScript.MacheteStats.Machete.SetActive(true);
        }

        if (_main.StartUp == eStartUp.CombatTest)
        {
            int pickMe = 0;
            GameObject tileTest = null;
            // Picks the second key that Map enumeration yields and places the player five units
            // above that tile.
            foreach (Vector2 key in _mapGenerator.Map.Keys)
            {
                if (pickMe == 1)
                {
                    tileTest = _mapGenerator.Map[key];
                    break;
                }
                pickMe++;
            }

            playerObj.transform.position = tileTest.transform.position + new Vector3(0, 5, 0);
            _main.Island.PlayerSpawnPosition = playerObj.transform.position;
        }

        //spawn workbench
        GameObject workbenchObj = (GameObject)Object.Instantiate(_main.WorkbenchPrefab, Vector3.zero, Quaternion.identity);
        WorkbenchScript workbench = workbenchObj.GetComponent<WorkbenchScript>();
        workbench.Main = _main;

        _main.Island.Workbench = workbench;

        workbenchObj.transform.parent = posWorkbench.transform;
        workbenchObj.transform.localPosition = Vector3.zero;
        workbenchObj.transform.localRotation = Quaternion.identity;

        //set the person active off or on based on if we are the tutorial island or not
        //for the tutorial island, the person shouldn't show up until she plays the VO
        //for now the init is set to false here, but then the tutorial handles turning it on/off
        workbench.PersonBehindTheDesk.SetActive( _main.JourneyData.IsTutorial == false );

        NavNode[] navNodes = cap.GetComponentsInChildren<NavNode>();
        CapMetadata capMetadata = cap.GetComponent<CapMetadata>();
        capMetadata.IsEmbarkPoint = true;

        // The nav node nearest the ship is the only entry in NavNodeNearBoatList and is where
        // followers are restored.
        _main.Island.NavNodeNearShip = _mapGenerator.NavManager.FindNode(shipObj.transform.position, true);
        _main.Island.NavNodeNearBoatList = new NavNode[] { _main.Island.NavNodeNearShip };

        playerObj.transform.position = posPlayerSpawn.transform.position;

		//make the workbench manager run the crew return code
		//so need a public variable to store the amount of crew members 
		if (MainScript.Main.UserSettings.PrevSessionTablets > 0)
		{
			MainScript.Main.Island.Workbench.StartCoroutine( GiveBonuses() );
		}

		//lets rotate the camera to be facing the ship
		Vector3 iso = MainScript.Main.CameraController.IsoCamera.transform.position;
		// Only x and z follow the player; the camera keeps its current height.
		iso.x = playerObj.transform.position.x;
		iso.z = playerObj.transform.position.z;
		MainScript.Main.CameraController.IsoCamera.TeleportPosition( iso );
		
		_main.Island.Ship = shipObj.GetComponent<DockScript>();
		_main.PlayerScript.CompassTarget = _main.Island.Ship.ShipMesh;
        _main.PlayerScript.Stats.Stamina = _main.PlayerScript.Stats.MaxStamina;

        //embark code!
        _main.Island.OnEmbarked();

        MainScript.Main.PlayerScript.Line.PauseFollowers(false);
        // Followers are restored at the ship node, and this list is filled with them; their
        // archetypes leave the freshly filled type pool below.
        MainScript.Main.PlayerScript.RestoreFollowers( _main.Island.NavNodeNearShip, MainScript.Main.PlayerScript.transform.position, _crewTransportedHere );
        
        //if the player had followers, we remove them from the pool
        //since we can't generate more of that variety
        _main.Island.FillCrewTypePool();

        for (int b = 0; b < _crewTransportedHere.Count; ++b)
        {
            CrewStats stats = _crewTransportedHere[b];

            //remove from pool
            _main.Island.RemoveCrewFromTypePool(stats.Archetype);
        }

        //if the player doesn't have full line, we sometimes spawn a crew member on the boat
        int followerCount = MainScript.Main.PlayerScript.Line.FollowerCount;

        //if we are processing a command on the island, we need to disable the random crew rescue because it breaks things
        if ( MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Crew_Chance) && !MainScript.Main.Island.GenerateIslandWithContinue)
        {            
            // Rescue is rolled only when the line is not full: no followers, or 1, 2 or 3
            // followers with Leadership I, II or III respectively. For example, two followers with
            // Leadership II qualifies.
            if (followerCount == 0 || (followerCount == 1 && MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Leadership_I)
                                || (followerCount == 2 && MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Leadership_II)
                                    || (followerCount == 3 && MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Leadership_III)))))
            {

                float randomRoll = Random.value;

                // FoundCrewChance is compared with a [0, 1] roll, so a value of 0.2 rescues on
                // about one island in five.
                if (randomRoll < MainScript.Main.PlayerScript.UpgradeData.FoundCrewChance)
                {
                    MainScript.Main.Menus.BonusMessage.TriggerBonusMessage(Localisation.Get("BONUS_TITLE_CREW"), Localisation.Get("BONUS_DESC_CREW"));
                    MainScript.TrophyManager.IncrementCounter(eTrophyCount.HireAmount, 1);
                    MainScript.TrophyManager.IncrementCounter( eTrophyCount.SeaRescueCrewAmount, 1 );
                    MainScript.Main.StatTracking.TrackCrewRescued();
                    CrewStats stats = MainScript.Main.Island.AddRandomCrew(MainScript.Main.Island.Workbench.BonusCrewLocator);
                    _crewTransportedHere.Add(stats);
                }               
            }
        }

        //hardcode the camera to always start at the south
        if( _main.JourneyData.Current.Boss )
        {
            // Boss islands start the camera at a fixed rotation. The 64 updates let the camera's
            // blending settle before play, and accumulated rotation is then reset.
            MainScript.Main.CameraController.IsoCamera.Rotation = MainScript.Main.HardCodedBossCamStartRotation;

            //do some updates to force the lerp behaviour to blend the camera into place        
            for( int s = 0; s < 64; ++s )
            {
                MainScript.Main.CameraController.IsoCamera.UpdateCamera();
            }

            //we finished generating the island, so init accumulated rotation so we don't get stuck when we go into PlayerTurn
            MainScript.Main.CameraController.IsoCamera.AccumulatedRotation = 0f;
        }

        TriggerOutro outro = MainScript.Main.Island.gameObject.GetComponentInChildren<TriggerOutro>();

        // Outro and boss door triggers are switched on only when the island contains them.
        if(outro)
        {
            outro.On = true;
        }

        BossDoorTrigger bossDoor = MainScript.Main.Island.gameObject.GetComponentInChildren<BossDoorTrigger>();

        if( bossDoor )
        {
            bossDoor.On = true;
        }

        MainScript.Main.Menus.HUD.DeactivateNumbers();
    }

    public void OnEnter(object data = null)
    {
    }

    public void OnExit()
    {
        // Resets the shared fade quad, spinner and title, so the next screen using them starts
        // from the normal state.
        _main.Menus.FadeQuad.BackgroundColor = Color.black;
        _main.Menus.FadeQuad.enabled = false;

        if (_spinner)
        {
            _spinner.enabled = false;
            _main.Menus.Spinner.Size = _originalSpinnerSize;
            _main.Menus.Spinner.Opacity = 1f;
        }

        if (_titleText)
        {
            _titleText.gameObject.SetActive(false);
            _main.Menus.TitleText.Opacity = 1f;
        }
    }

    public string DebugInfo
    {
        get { return string.Empty; }
    }

    public void OnTop()
    {
    }

    public Vector2 TargetHex { get; set; }
}
