/*
 * Runs the full-screen island map as a state on MainScript's state stack: OnEnter builds the map,
 * Update and ManualUpdate run each frame, and OnExit tears it down. SetupMap lays out a sprite for
 * each room reachable from axial (0,0) by walking hex neighbours outward, and adds a dock tile. It
 * then recentres, rotates and zooms the whole layout to the screen frame and fills in the legend
 * counts. Icons for the player and for seen tablets, crew, doors, locks, trees and keys are made
 * with AddMapIcon and anchored to their nearest room tile; each frame they are re-placed from that
 * tile, so they follow panning and zoom. The lists _mapPieces, _axialList, _hexSpriteList and
 * _mapSprites are shared by these steps and emptied together by Clear. OnNewLevel resets the seen
 * flags and uses ship upgrades to reveal a few random crew and tablets in advance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;

public partial class StateMap : IState
{

    public string IdForCompare
    {
        get { return Id; }
    }

    /// <summary>
    /// Shared identifier returned by both IdForCompare and DebugInfo.
    /// </summary>
    public const string Id = "map";

    /// <summary>
    /// Stick deflection at or below this magnitude counts as centred; a stick held past it when the
    /// map opens is ignored until it drops back to this level.
    /// </summary>
    private const float _centerFudge = 0.2f;

    private MainScript _main;
    private ScreenMap _screen;
    private Controller _controller;
    private UIHUD _hud;
    private PlayerScript _player;
    /// <summary>
    /// The opening transition runs 0 to 1 and the exit transition 1 to 0, each over 0.4 seconds;
    /// ManualUpdate checks for completion only while exiting.
    /// </summary>
    private Tween _transTween = new Tween(0, 0, 0);

    private bool _exiting = false;

    /// <summary>
    /// Player's direction from the centre of its nearest room in the world XZ plane, and that
    /// distance as a fraction of the room's HexSize, both set in SetupMap.
    /// </summary>
    private Vector3 _playerOffset = Vector3.zero;
    private float _playerDistance01;

    /// <summary>
    /// Pairs each room's world object with its map sprite, plus the ship with the dock sprite;
    /// FindClosestRoom searches it to anchor icons.
    /// </summary>
    private List<IslandMapSprite> _hexSpriteList = new List<IslandMapSprite>();

    /// <summary>
    /// Running bounds of tile positions, widened by the root tile and by each neighbour tile as it
    /// is placed; TearDownMap does not reset them, so they keep accumulating across SetupMap calls.
    /// </summary>
    private float _minY = float.MaxValue;
    private float _maxY = float.MinValue;

    private float _minX = float.MaxValue;
    private float _maxX = float.MinValue;

    /// <summary>
    /// Scale applied to every tile and also to tile spacing and icon offsets, so the whole layout
    /// resizes together.
    /// </summary>
    private float _scale = 0.66f;

    /// <summary>
    /// These start as 90% of the screen control's width and 75% of its height, then SetupMap
    /// replaces them with the measured extent of the laid-out tiles.
    /// </summary>
    private float _maxWidth;
    private float _maxHeight;

    /// <summary>
    /// _mapPieces and _axialList are filled in step, so index i of one matches index i of the
    /// other; the dock sprite is appended to _mapPieces afterwards with no axial entry. _mapSprites
    /// holds every icon, placed or not.
    /// </summary>
    private List<dfSprite> _mapPieces = new List<dfSprite>();
    private List<Vector2> _axialList = new List<Vector2>();
    private List<MapIcon> _mapSprites = new List<MapIcon>();

    /// <summary>
    /// Current pan, in the range -1 to 1 on each axis; it eases toward _targetScrollX and
    /// _targetScrollY.
    /// </summary>
    private Vector2 _scrollPosMinusOneOne = new Vector2(0, 0);

    /// <summary>
    /// Only ever 1 in this class, so a full pan of 1 moves the scroll parent by half a unit times
    /// the zoom level.
    /// </summary>
    private float _scrollWidth = 1;
    private float _scrollHeight = 1;

    private float _targetScrollX = 0f;
    private float _targetScrollY = 0f;

    /// <summary>
    /// _minZoom and _maxZoom are defaults here; SetupMap overwrites both from the measured map
    /// size.
    /// </summary>
    private float _currentZoomLevel = 1f;
    private float _targetZoom = 1f;
    private float _minZoom = 0.5f;
    private float _maxZoom = 1.0f;
    private float _zoomSpeed = 1.5f;

    /// <summary>
    /// Set in OnEnter when a stick is already deflected, so a held stick does not pan or zoom the
    /// newly opened map until it is released.
    /// </summary>
    private bool _waitForLeftToRecenter = false;
    private bool _waitForRightToRecenter = false;

    private eMapState _state;

    /// <summary>
    /// True if the touchpad was down when the map opened; the touchpad cannot close the map until
    /// it has been released once.
    /// </summary>
    private bool _isTouchpadDownOnEnter;

    /// <summary>
    /// Caches the screen, controller and HUD, and localises each legend label from LabelKeys by
    /// index, so KeyEntryList must have no more entries than LabelKeys.
    /// </summary>
    public StateMap(MainScript main, PlayerScript player, eMapState state = eMapState.Default)
    {
        _state = state;
        _main = main;
        _screen = _main.Menus.ScreenMap;
        _controller = _main.Controller;
        _hud = _main.Menus.HUD;

        _minX = float.MaxValue;
        _minY = float.MaxValue;

        _maxX = float.MinValue;
        _maxY = float.MinValue;

        _player = player;

        _maxWidth = _screen.Control.Width * 0.9f;
        _maxHeight = _screen.Control.Height * 0.75f;

        for (int i = 0; i < _screen.KeyEntryList.Length; i++)
        {
            _screen.KeyEntryList[i].Label.Text = Localisation.Get(LabelKeys[i]);
        }
    }

    /// <summary>
    /// Legend text keys in KeyEntryList order; SetupMap writes counts into entries 3 to 6 (tablets,
    /// crew, treasure, rooms).
    /// </summary>
    public static readonly string[] LabelKeys =
    {
        "MAP_POINT_OF_INTEREST",
        "MAP_PLAYER",
        "MAP_GATE",
        "MAP_TABLET",
        "MAP_CREW",
        "MAP_TREASURE",
        "MAP_ROOM"
    };

    /// <summary>
    /// Runs one frame of the map: reads the sticks into pan and zoom targets, eases the shown
    /// values toward them, handles the exit request and its transition, and re-places every
    /// anchored icon. SetupMap calls it with dt 1 and input ignored; since Lerp clamps its factor
    /// to 1, dt 1 makes scroll and zoom jump straight to their targets.
    /// </summary>
    public void ManualUpdate(float dt, bool ignoreInput = false)
    {
        var x = 0.0f;
        var y = 0.0f;

        var zoom = 0.0f;

        if (ignoreInput == false)
        {
            // A wait flag is cleared once that stick is back inside the dead zone; until then its
            // input stays at zero.
            if (_waitForLeftToRecenter)
            {
                if (_controller.Left.AsVector2.magnitude <= _centerFudge)
                {
                    _waitForLeftToRecenter = false;
                }
            }

            if (_waitForRightToRecenter)
            {
                if (_controller.Right.AsVector2.magnitude <= _centerFudge)
                {
                    _waitForRightToRecenter = false;
                }
            }

            // The right stick pans on both axes, and the left stick's Y axis alone drives zoom.
            if (_waitForRightToRecenter == false)
            {
                x = _controller.Right.X;
                y = _controller.Right.Y;
            }

            if (_waitForLeftToRecenter == false)
            {
                zoom = _controller.Left.Y;
            }
        }

        // Full deflection moves the target by 1.5 per second, so panning from centre to an edge
        // takes about 0.67 seconds; the clamp keeps the targets within -1 to 1.
        _targetScrollX = Mathf.Clamp(_targetScrollX + x * dt * 1.5f, -1f, 1f);
        _targetScrollY = Mathf.Clamp(_targetScrollY + y * dt * 1.5f, -1f, 1f);

        // Eases the shown pan toward the target at three times dt; for example, dt 0.02 closes 6%
        // of the gap per frame.
        _scrollPosMinusOneOne = Vector2.Lerp(_scrollPosMinusOneOne, new Vector2(_targetScrollX, _targetScrollY), dt * 3);

        // The scroll parent sits at the player origin plus the pan, scaled by half the scroll size
        // and by the zoom, so panning reaches further when zoomed in.
        _screen.MapParentScroll.gameObject.transform.position = new Vector3(_playerX + _scrollPosMinusOneOne.x * (_scrollWidth / 2) * _currentZoomLevel, _playerY + _scrollPosMinusOneOne.y * (_scrollHeight / 2) * _currentZoomLevel);

        // The zoom target moves at _zoomSpeed per second of full stick and is clamped to the range
        // SetupMap set; the shown zoom then eases toward it.
        _targetZoom = Mathf.Clamp(_targetZoom + zoom * _zoomSpeed * dt, _minZoom, _maxZoom);
        _currentZoomLevel = Mathf.Lerp(_currentZoomLevel, _targetZoom, dt * 1.5f);

        _screen.MapParent.gameObject.transform.localScale = Vector3.one * _currentZoomLevel;

        _transTween.Update(dt);

        if (_isTouchpadDownOnEnter)
        {
            // don't want to be able to exit the map immediately after entering it
            if (_controller.TouchpadReleased)
            {
                _isTouchpadDownOnEnter = false;
            }
        }

        // Once the exit transition finishes, the map replaces itself on the stack with a fade-in
        // state and returns before re-placing icons.
        if (_exiting)
        {
            if (_transTween.IsFinished())
            {
                _main.States.Pop();
                _main.States.Push(new StateFadeIn());
                return;
            }
        }
        else if (ignoreInput == false)
        {
            // Back, accept or a fresh touchpad press starts the exit: navbar slot 0 (the EXIT tip)
            // is pressed and a 0.4 second closing tween begins.
            if (_controller.MenuBack ||
                _controller.MenuAccept ||
                (_isTouchpadDownOnEnter == false && _controller.TouchpadPressed))
            {
                _main.Menus.Navbar.PressButton(0);

                _transTween = new Tween(1, 0, 0.4f, Tween.EaseInCirc);
                _exiting = true;
            }
        }

        // Each anchored icon sits at its tile's position plus an offset: the tile's up vector
        // turned by ForwardRot degrees about z, scaled by Distance01 times the screen's HexSize
        // and _scale, then by the zoom. For example, Distance01 0.5, HexSize 100 and _scale 0.66
        // give 33 units at zoom 1.
        for (int i = 0; i < _mapSprites.Count; i++)
        {
            if (_mapSprites[i].Track != null)
            {
                Vector3 forwardOff = Quaternion.Euler(0, 0, _mapSprites[i].ForwardRot) * _mapSprites[i].Track.gameObject.transform.up;
                forwardOff *= _mapSprites[i].Distance01 * _screen.HexSize * _scale;

                _mapSprites[i].gameObject.transform.position = _mapSprites[i].Track.gameObject.transform.position + forwardOff * _currentZoomLevel;
                _mapSprites[i].Control.ZOrder = 1002;
            }
        }

        // The foreground stays above the icons (1002); the navbar goes above the foreground at
        // 2001, or just under the pause screen while the game is paused.
        _screen.Foreground.ZOrder = 2000;

        if (MainScript.Main.IsPaused)
        {
            MainScript.Main.Menus.Navbar.Panel.ZOrder = MainScript.Main.Menus.ScreenPause.Control.ZOrder - 1;
        }
        else
        {
            MainScript.Main.Menus.Navbar.Panel.ZOrder = 2001;
        }

    }

    /// <summary>
    /// Set by OnEnter so that the first Update after opening skips input.
    /// </summary>
    private bool _isFirstFrame = false;

    /// <summary>
    /// Per-frame entry: updates the controller, zeroes vibration while the map is shown, then runs
    /// ManualUpdate with the frame's delta time, ignoring input on the first frame after OnEnter.
    /// </summary>
    public void Update()
    {
        var ignoreInput = false;

        if (_isFirstFrame)
        {
            ignoreInput = true;
            _isFirstFrame = false;
        }

        _controller.Update();

        _controller.SetVibrateToZero();

        ManualUpdate(Time.deltaTime, ignoreInput);
    }

    private MapIcon _playerIcon;
    private MapIcon _playerIconForward;
    private float _playerX;
    private float _playerY;

    /// <summary>
    /// Instantiates an icon from the screen's prefab and records its control and GameObject so
    /// Clear can remove and destroy it. The icon keeps its world position but is not anchored here;
    /// SetupMap anchors every icon whose Placed flag is not set.
    /// </summary>
    private MapIcon AddMapIcon(eMapIcon i, Vector3 pos)
    {
        var control = _screen.Control.AddPrefab(_screen.PrefabMapIcon.gameObject);
        var icon = control.gameObject.GetComponent<MapIcon>();
        icon.ControlToDestroy = control;
        icon.GameObjectToDestroy = control.gameObject;
        icon.SetImage(i);
        icon.WorldSpacePos = pos;
        _mapSprites.Add(icon);

        return icon;
    }

    /// <summary>
    /// Clears the seen flag on every tablet, crew member, door and crew lock under the island, then
    /// reveals a random few crew and tablets according to ship upgrades.
    /// </summary>
    public void OnNewLevel()
    {
        var tablets = MainScript.Main.Island.gameObject.GetComponentsInChildren<TabletScript>();
        var crewMembers = MainScript.Main.Island.gameObject.GetComponentsInChildren<CrewStats>();
        var doors = MainScript.Main.Island.gameObject.GetComponentsInChildren<StoneDoor>();
        var locks = MainScript.Main.Island.gameObject.GetComponentsInChildren<CrewLock>();

        for (int i = 0; i < tablets.Length; ++i)
        {
            tablets[i].HasBeenOnScreen = false;
        }

        for (int i = 0; i < crewMembers.Length; ++i)
        {
            crewMembers[i].HasBeenOnScreen = false;
        }

        for (int i = 0; i < doors.Length; ++i)
        {
            doors[i].HasBeenOnScreen = false;
        }

        for (int i = 0; i < locks.Length; ++i)
        {
            locks[i].HasBeenOnScreen = false;
        }

        //calculate upgrades ship.crewReveal amount
        int crewRevealAmount = 0;

        // Each of the three reveal tiers adds one, so the amount is 0 to 3.
        if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Crew_Reveal_I))
        {
            crewRevealAmount += 1;
        }

        if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Crew_Reveal_II))
        {
            crewRevealAmount += 1;
        } 
        
        if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Crew_Reveal_III))
        {
            crewRevealAmount += 1;
        }

        // Only unhired crew are candidates; since every seen flag was just cleared, the seen test
        // passes for all of them. After Shuffle the first min(amount, candidates) are revealed: 2
        // upgrades with 5 candidates reveal 2, and 3 upgrades with 1 candidate reveal 1.
        if (crewRevealAmount > 0)
        {
            Debug.Log("Found " + crewMembers.Length + " on island. For map reveal.");
            List<CrewStats> listOfUnHired = new List<CrewStats>();
            for (int i = 0; i < crewMembers.Length; ++i)
            {
                if (!crewMembers[i].HasBeenOnScreen && !crewMembers[i].GetComponent<Brain>().Tracker.Hired)
                {
                    listOfUnHired.Add(crewMembers[i]);
                }
            }

            listOfUnHired.Shuffle();
            for (int i = 0; i < Mathf.Min(crewRevealAmount, listOfUnHired.Count); ++i)
            {
                listOfUnHired[i].HasBeenOnScreen = true;
            }
        }

        //calculate upgrades ship.tabletReveal amount
        int tabletRevealAmount = 0;

        if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Reveal_I))
        {
            tabletRevealAmount += 1;
        }

        if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Reveal_II))
        {
            tabletRevealAmount += 1;
        }

        if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Reveal_III))
        {
            tabletRevealAmount += 1;
        }

        // Tablets follow the same pattern, without the hired check.
        if (tabletRevealAmount > 0)
        {
            Debug.Log("Found " + tablets.Length + " tablets on island. For map reveal.");
            List<TabletScript> tempList = new List<TabletScript>();
            for (int i = 0; i < tablets.Length; ++i)
            {
                if (!tablets[i].HasBeenOnScreen)
                {
                    tempList.Add(tablets[i]);
                }
            }

            tempList.Shuffle();
            for (int i = 0; i < Mathf.Min(tabletRevealAmount, tempList.Count); ++i)
            {
                tempList[i].HasBeenOnScreen = true;
            }
        }
    }
    
    /// <summary>
    /// Pauses play, hides the HUD, builds the map with its icons, and either starts the tutorial
    /// message or shows the map navbar. It also records touchpad and stick input held at entry so
    /// that input is not acted on at once.
    /// </summary>
    public void OnEnter(object data = null)
    {
        _isFirstFrame = true;
        float t0 = Time.realtimeSinceStartup;
        _isTouchpadDownOnEnter = _controller.TouchpadPressed;

        SoundEffectManager.Instance.OnMenuOpenMap();

        CutSceneOps.SoftPause.DoPause(true);

        _hud.Opacity = 0;

		// The navbar is lifted above the map screen when it is below it.
		if(MainScript.Main.Menus.Navbar.Panel.ZOrder < _screen.Control.ZOrder) {
			MainScript.Main.Menus.Navbar.Panel.ZOrder = _screen.Control.ZOrder + 1;
		}
        
        // The first SetupMap is undone by TearDownMap, which destroys its tiles and icons and
        // resets the view; the running tile bounds, which TearDownMap leaves alone, carry into the
        // second SetupMap below.
        SetupMap();

        TearDownMap();

        // Icons added from here on are unplaced, so the second SetupMap anchors them. Each list is
        // filtered to entries that exist and have been seen: tablets not being carried, crew not
        // in the player's active crew, doors still shut, locks and trees flagged ShowOnMap, and
        // any seen key.
        for (int i = 0; i < MainScript.Main.Island.MapCache.TempTabletList.Count; ++i)
        {
            if (MainScript.Main.Island.MapCache.TempTabletList[i] != null && MainScript.Main.Island.MapCache.TempTabletList[i].HasBeenOnScreen && MainScript.Main.Island.MapCache.TempTabletList[i].State != eTabletCarryState.Carried)
            {
                AddMapIcon(eMapIcon.Tablet, MainScript.Main.Island.MapCache.TempTabletList[i].gameObject.transform.position);
            }
        }

        var activeCrew = MainScript.Main.PlayerScript.BuffController.GetActiveCrew();

        for (int i = 0; i < MainScript.Main.Island.MapCache.TempCrewStatsList.Count; ++i)
        {
            var crew = MainScript.Main.Island.MapCache.TempCrewStatsList[i];
            // The Unity object test also treats destroyed crew as missing.
            if (crew && crew.HasBeenOnScreen && !activeCrew.Contains(crew))
            {
                AddMapIcon(eMapIcon.Crew, crew.gameObject.transform.position);
            }
        }

        for (int i = 0; i < MainScript.Main.Island.MapCache.TempDoorList.Count; ++i)
        {
            var door = MainScript.Main.Island.MapCache.TempDoorList[i];
            if (door && door.HasBeenOnScreen && !door.IsOpen)
            {
                AddMapIcon(eMapIcon.Door, door.gameObject.transform.position);
            }
        }

        for (int i = 0; i < MainScript.Main.Island.MapCache.TempLockList.Count; ++i)
        {
            var vis = MainScript.Main.Island.MapCache.TempLockList[i];

            if (vis != null && vis.HasBeenOnScreen && vis.ShowOnMap == true)
            {
                AddMapIcon(eMapIcon.Lock, MainScript.Main.Island.MapCache.TempLockList[i].gameObject.transform.position);
            }
        }

        // Trees and keys use the lock icon.
        for (int i = 0; i < MainScript.Main.Island.MapCache.TempTreeList.Count; ++i)
        {
            var vis = MainScript.Main.Island.MapCache.TempTreeList[i];

            if (vis != null && vis.HasBeenOnScreen && vis.ShowOnMap == true)
            {
                AddMapIcon(eMapIcon.Lock, vis.transform.position);
            }
        }

        for (int i = 0; i < MainScript.Main.Island.MapCache.TempKeyList.Count; ++i)
        {
            var vis = MainScript.Main.Island.MapCache.TempKeyList[i];

            if (vis != null && vis.HasBeenOnScreen == true)
            {
                AddMapIcon(eMapIcon.Lock, vis.transform.position);
            }
        }

        SetupMap();

        // In the tutorial the map opens under a message cutscene pushed on top of this state;
        // otherwise the navbar is set up at once.
        if (_state == eMapState.Tutorial)
        {
            MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
                new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.OpenMapMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept)
            });

            MainScript.Main.States.Push(MainScript.Main.Cutscene);
        }
        else
        {
            SetNavbarForMap();
            _main.Menus.Navbar.TurnOn();
        }

        debugEntryNumber++;

        // A stick already past the dead zone when the map opens is ignored until it returns to
        // centre.
        if (_controller.Left.AsVector2.magnitude > _centerFudge)
        {
            _waitForLeftToRecenter = true;
        }

        if (_controller.Right.AsVector2.magnitude > _centerFudge)
        {
            _waitForRightToRecenter = true;
        }

        float t1 = Time.realtimeSinceStartup;
        float diff = t1 - t0;

        Debug.Log("Time to enter map" + diff);
        MainScript.Main.PlayerScript.StandStill();
    }

    /// <summary>
    /// Builds the layout: adds the player icon and a hidden marker one unit along the camera's
    /// flattened forward, then lays out room tiles from axial (0,0) and anchors unplaced icons.
    /// Next it shifts and rotates the tiles, centres their bounding box on CenterLocator, picks a
    /// zoom from how much of the screen frame the map fills, and writes the legend counts. Finally
    /// it runs ManualUpdate twice to bring the player icon to the centre and orient it from the
    /// marker.
    /// </summary>
    private void SetupMap()
    {
        _playerIcon = AddMapIcon(eMapIcon.Player, _main.PlayerScript.transform.position);
        var playerForward = _main.CameraController.IsoCamera.transform.forward;
        playerForward.y = 0;
        playerForward.Normalize();
        _playerIconForward = AddMapIcon(eMapIcon.Player, _main.PlayerScript.transform.position + playerForward);
        _playerIconForward.gameObject.SetActive(false);

        _screen.MapState = this;
        _exiting = false;
        // The opening tween runs 0 to 1; _exiting is cleared so a reopened map is not already
        // closing.
        _transTween = new Tween(0, 1, 0.4f, Tween.EaseOutCirc);

        _screen.gameObject.SetActive(true);
        _screen.enabled = true;
        // Root tile for axial (0,0), which AxialToRoom must contain.
        var temp = _screen.Control.AddControl<dfSprite>();

        temp.Atlas = _screen.MapTextureAtlas;
        _mapPieces.Add(temp);
        temp.Anchor = dfAnchorStyle.CenterHorizontal | dfAnchorStyle.CenterVertical;
        temp.Pivot = dfPivotPoint.MiddleCenter;

        var hexMetadata = MainScript.Main.Island.AxialToRoom[new Vector2(0, 0)].GetComponent<HexMetadata>();

        temp.SpriteName = hexMetadata.MapSprite;

        // Each rotation step turns the tile by -60 degrees about its own z axis; for example,
        // Rotations 2 with RotationOffset 1 gives -180 degrees.
        temp.transform.Rotate(Vector3.forward, (hexMetadata.Rotations + _screen.RotationOffset) * -60, Space.Self);
        temp.transform.localScale = new Vector3(_scale, _scale);
        Vector2 keyAxial = new Vector2(0, 0);
        // touchedList starts with the root so the neighbour walk never revisits it; the root is
        // also index 0 in both _axialList and _mapPieces.
        List<Vector2> touchedList = new List<Vector2>();
        touchedList.Add(keyAxial);
        _axialList.Add(keyAxial);

        _hexSpriteList.Add(new IslandMapSprite(hexMetadata.gameObject, temp));
        temp.gameObject.transform.parent = _screen.MapParent.transform;

        // A depth-first walk creates and positions every room reachable from the root, widening
        // the bounds as it goes.
        GatherMapTileNeighbours(temp.gameObject, keyAxial, touchedList);

        // The root room's HexSize normalises distances for every icon.
        var hexSize = hexMetadata.HexSize;

        // Anchors each unplaced icon to the nearest room or ship by world distance: Distance01 is
        // that distance over hexSize, and ForwardRot is an angle from the room's forward to the
        // icon's direction; ManualUpdate turns both back into a map offset. For example, an icon 3
        // units from the room with hexSize 6 gets Distance01 0.5.
        for (int i = 0; i < _mapSprites.Count; ++i)
        {
            if (_mapSprites[i].Placed)
            {
                continue;
            }

            var s = FindClosestRoom(_mapSprites[i].WorldSpacePos);

            var dfSprite = s.MapSprite;
            var hex = s.Hex;

            var displacement = _mapSprites[i].WorldSpacePos - hex.transform.position;
            var magnitude = displacement.magnitude;
            displacement.Normalize();

            var forwarOffset = U.AngleAroundAxis(hex.transform.forward, displacement, Vector3.up * -1f);

            _mapSprites[i].Placed = true;

            _mapSprites[i].gameObject.transform.position = dfSprite.gameObject.transform.position;
            _mapSprites[i].Track = dfSprite.gameObject;
            _mapSprites[i].Distance01 = magnitude / hexSize;
            _mapSprites[i].ForwardRot = forwarOffset;
        }

        // The root tile gets a dock only if it is the embark land tile; otherwise the neighbour
        // walk creates the dock.
        if (keyAxial == MainScript.Main.MapGenerator.EmbarkPoint.LandAxial)
        {
            CreateDockSprite(keyAxial, temp);
        }

        // Adds the root tile to the bounds, which the neighbour tiles have already widened.
        _minY = Mathf.Min(_minY, _mapPieces[0].gameObject.transform.position.y);
        _maxY = Mathf.Max(_maxY, _mapPieces[0].gameObject.transform.position.y);
        _minX = Mathf.Min(_minX, _mapPieces[0].gameObject.transform.position.x);
        _maxX = Mathf.Max(_maxX, _mapPieces[0].gameObject.transform.position.x);

        var worldWidth = _maxX - _minX;
        var worldHeight = _maxY - _minY;

        var absoluteMiddleX = (_minX + _maxX) / 2;
        var absoluteMiddleY = (_minY + _maxY) / 2;

        // Screen-supplied shift computed from these bounds, applied to every tile and to the dock.
        var xDiff = _screen.GetXDiff(_minX, _maxX);
        var yDiff = _screen.GetYDiff(_minY, _maxY);

        _playerOffset = Vector2.zero;
        int playerTileInd = -1;
        var player = _player.FindNearestHex().GetComponent<HexMetadata>();
        var playerPos = player.gameObject.transform.position;
        // Shifts every tile by the screen offset; inside the loop _playerOffset and
        // _playerDistance01 are set from the player's position relative to its nearest room.
        for (int i = 0; i < _mapPieces.Count; ++i)
        {
            _mapPieces[i].gameObject.transform.position = _mapPieces[i].gameObject.transform.position + new Vector3(xDiff, yDiff);

            playerTileInd = i;
            _playerOffset = new Vector3(_player.transform.position.x, _player.transform.position.z) - new Vector3(playerPos.x, playerPos.z);
            var magnitude = _playerOffset.magnitude;
            _playerOffset.Normalize();
            _playerDistance01 = magnitude / player.HexSize;

        }

        // Relies on the root check or the neighbour walk having created _dockSprite; the dock is
        // shifted like the tiles, then appended to _mapPieces so Clear destroys it.
        _dockSprite.gameObject.transform.position = _dockSprite.gameObject.transform.position + new Vector3(xDiff, yDiff);
        _mapPieces.Add(_dockSprite);

        // Rotate the map parent so the south end of the Y axis is below the player
        var forwardDir = Vector3.forward;
        forwardDir.y = 0;
        forwardDir.Normalize();

        // Vector3.Angle gives 0 to 180 degrees between world forward and the flattened camera
        // forward, and that value is used directly as the map parent's z rotation.
        var cameraDir = _main.CameraController.IsoCamera.ForwardWithNoRotation();
        cameraDir.y = 0;
        cameraDir.Normalize();

        var dot = Vector3.Angle(forwardDir, cameraDir);

        _screen.MapParent.transform.localRotation = Quaternion.Euler(0, 0, dot);

        // Layout runs before measuring, so the child positions are read after it.
        _screen.MapParent.PerformLayout();

        Vector2 originalMax;
        Vector2 originalMin;

        // Midpoint of the tiles' bounding box is min plus half the diagonal; for example, min
        // (0,0) and max (4,2) give (2,1). Every MapParent child is then moved so that point lands
        // on CenterLocator.
        DiscoverWorldSpaceWidthHeight(out originalMax, out originalMin);

        var clumpMid = new Vector3(originalMin.x, originalMin.y, 0);

        var moveTowards = new Vector3(originalMax.x, originalMax.y, 0) - new Vector3(originalMin.x, originalMin.y, 0);
        var distance = moveTowards.magnitude / 2;
        moveTowards.Normalize();

        var clumpMiddle = clumpMid + moveTowards * distance;

        var vecToCenter = _screen.CenterLocator.gameObject.transform.position - clumpMiddle;

        foreach (Transform child in _screen.MapParent.transform)
        {
            child.transform.position = child.transform.position + vecToCenter;
        }
        
        Vector2 max;
        Vector2 min;

        // Bounds are measured again after centring to get the map's width and height.
        var result = DiscoverWorldSpaceWidthHeight(out max, out min);

        _maxWidth = result.x;
        _maxHeight = result.y;

        // Frame size between the screen's TopLeft and BottomRight markers.
        var wX = _screen.BottomRight.transform.position.x - _screen.TopLeft.transform.position.x;
        var h = _screen.TopLeft.transform.position.y - _screen.BottomRight.transform.position.y;

        // The larger of the two fill ratios decides the zoom, 2 minus ratio, kept within 1 to
        // 1.75. A map filling half the frame (ratio 0.5) opens at 1.5, one at 0.2 is capped at
        // 1.75, and one at or beyond the frame stays at 1. Since the level is at least 1, _minZoom
        // becomes 1 and the stick range is 1 to 1.75.
        var ratioX = _maxWidth / wX;
        var ratioH = _maxHeight / h;
        var ratio = Mathf.Max(ratioX, ratioH);

        _maxZoom = 1.75f;
        _currentZoomLevel = Mathf.Clamp(1.0f + (1.0f - ratio), 1.0f, _maxZoom);

        _targetZoom = _currentZoomLevel;
        _minZoom = Mathf.Min(1.0f, _currentZoomLevel);

        // The scroll origin is first set to CenterLocator and corrected after the first
        // ManualUpdate below.
        _playerX = _screen.CenterLocator.transform.position.x;
        _playerY = _screen.CenterLocator.transform.position.y;

        _screen.MapParentScroll.gameObject.transform.position = new Vector3(_playerX + _scrollPosMinusOneOne.x * (_scrollWidth / 2) * _currentZoomLevel, _playerY + _scrollPosMinusOneOne.y * (_scrollHeight / 2) * _currentZoomLevel);

        _targetZoom = Mathf.Clamp(_targetZoom, _minZoom, _maxZoom);

        _screen.Foreground.ZOrder = 2000;

        // Legend counts: tablets held over the journey's tablet total, hired native crew over all
        // native crew, treasure collected over total, and discovered rooms over all rooms.
        _screen.KeyEntryList[3].Count.Text = MainScript.Main.PlayerScript.TabletAmount + "/" + MainScript.Main.JourneyData.Current.TabletAmount;

        int crewAmount = 0;
        int crewHired = 0;

        if (MainScript.Main.Island.MapCache.TempCrewStatsList != null)
        {
            for (int i = 0; i < MainScript.Main.Island.MapCache.TempCrewStatsList.Count; ++i)
            {
                if (MainScript.Main.Island.MapCache.TempCrewStatsList[i] != null && MainScript.Main.Island.MapCache.TempCrewStatsList[i].gameObject != null && MainScript.Main.Island.MapCache.TempCrewStatsList[i].Native == true)
                {
                    crewAmount++;
                    if (MainScript.Main.Island.MapCache.TempCrewStatsList[i].gameObject.GetComponent<Brain>().Tracker.Hired)
                    {
                        crewHired++;
                    }
                }
            }
        }

        // The tutorial always shows a crew total of one.
        if (MainScript.Main.JourneyData.IsTutorial == true)
        {
            crewAmount = 1;
        }

        _screen.KeyEntryList[4].Count.Text = crewHired + "/" + crewAmount;
        _screen.KeyEntryList[5].Count.Text = MainScript.Main.JourneyData.Current.TreasureCollected + "/" + MainScript.Main.JourneyData.Current.TreasureAmount;

        int roomsTotal = 0;
        int roomsDiscovered = 0;
        // Counts every entry in AxialToRoom, whether or not it is discovered.
        foreach (var keypair in MainScript.Main.Island.AxialToRoom)
        {
            var metaData = MainScript.Main.Island.AxialToRoom[keypair.Key].GetComponent<HexMetadata>();

            if (metaData.PlayerDiscovered)
            {
                roomsDiscovered++;
            }

            roomsTotal++;
        }

        _screen.KeyEntryList[6].Count.Text = roomsDiscovered + "/" + roomsTotal;

        for (int i = 0; i < _screen.KeyEntryList.Length; ++i)
        {
            _screen.PositionLabel(i);
        }

        // The first pass snaps scroll and zoom and places the icons. The scroll origin is then
        // moved by the gap between CenterLocator and the player icon: an icon at (3,-2) with
        // CenterLocator at (0,0) gives origin (-3,2). The second pass applies the new origin and
        // re-places the icons.
        ManualUpdate(1, true);

        var xOff = _screen.CenterLocator.transform.position.x - _playerIcon.Control.transform.position.x;
        var yOff = _screen.CenterLocator.transform.position.y - _playerIcon.Control.transform.position.y;

        _playerX = _screen.CenterLocator.transform.position.x + xOff;
        _playerY = _screen.CenterLocator.transform.position.y + yOff;

        ManualUpdate(1, true);

        // The player icon's up is pointed from the hidden forward marker toward the player icon,
        // which ties its facing to the camera's forward on the rotated map.
        var gPos = _playerIcon.gameObject.transform.position;
        var forwardPos = _playerIconForward.gameObject.transform.position;

        var up = gPos - forwardPos;
        up.Normalize();

        _playerIcon.gameObject.transform.up = up;
    }

    /// <summary>
    /// World-space bounds of the map tiles under MapParent; returns their width and height.
    /// </summary>
    private Vector2 DiscoverWorldSpaceWidthHeight(out Vector2 max, out Vector2 min)
    {
        // Uses each direct child's position, so the extents run between tile centres rather than
        // sprite edges; with no children the returned size is negative infinity on both axes.
        max = new Vector2(float.MinValue, float.MinValue);
        min = new Vector2(float.MaxValue, float.MaxValue);
        foreach (Transform child in _screen.MapParent.transform)
        {
            max = Vector2.Max(max, child.position);
            min = Vector2.Min(min, child.position);
        }
        return max - min;
    }

    /// <summary>
    /// Navbar slots match the controls ManualUpdate reads: slot 0 is exit (pressed on close), then
    /// right stick pan and left stick zoom.
    /// </summary>
    private void SetNavbarForMap()
    {
        _main.Menus.Navbar.Reset();
		_main.Menus.Navbar.SetLegend("LEGEND_MAP");
		_main.Menus.Navbar.SetTip(0, eControlIcon.Decline, "EXIT", true);
		_main.Menus.Navbar.SetTip(1, eControlIcon.RightStick, "PAN", true);
		_main.Menus.Navbar.SetTip(2, eControlIcon.LeftStick, "ZOOM", true);
    }

    /// <summary>
    /// Linear scan by world distance over rooms and the ship; the first of equal distances wins,
    /// and an empty list gives null.
    /// </summary>
    private IslandMapSprite FindClosestRoom(Vector3 pos)
    {
        float smallestMagnitude = float.MaxValue;
        IslandMapSprite closest = null;

        for (int i = 0; i < _hexSpriteList.Count; ++i)
        {
            var worldPosDifference = pos - _hexSpriteList[i].Hex.transform.position;

            float magnitude = worldPosDifference.magnitude;

            if (magnitude < smallestMagnitude)
            {
                smallestMagnitude = magnitude;
                closest = _hexSpriteList[i];
            }
        }

        return closest;
    }

    /// <summary>
    /// Looks up a tile by axial coordinate through the matching index in _mapPieces; the dock has
    /// no axial entry, and unknown coordinates return null.
    /// </summary>
    public dfSprite AxialToSprite(Vector2 axial)
    {
        for (int i = 0; i < _axialList.Count; ++i)
        {
            if (_axialList[i] == axial)
            {
                return _mapPieces[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Recursively visits each neighbouring room in MapGenerator.NeighourOffsets order and creates
    /// its tile at the slot PositionTile gives for that same index, so the offset order must match
    /// PositionTile's 60-degree steps. touchedList stops revisits, and recursion depth can reach
    /// the number of rooms.
    /// </summary>
    private void GatherMapTileNeighbours(GameObject origin, Vector2 originAxial, List<Vector2> touchedList)
    {
        var island = MainScript.Main.Island;

        for (int i = 0; i < MapGenerator.NeighourOffsets.Length; i++)
        {
            var offset = originAxial + MapGenerator.NeighourOffsets[i];

            if (!island.AxialToRoom.ContainsKey(offset))
                continue;

            if (touchedList.Contains(offset))
                continue;
            else
                touchedList.Add(offset);

            var hexMetaData = MainScript.Main.Island.AxialToRoom[offset].GetComponent<HexMetadata>();
            var inspectorName = string.Format("{0} [{1},{2}]", hexMetaData.name, offset.x, offset.y);
            dfSprite sprite = CreateMapTile(hexMetaData.MapSprite, inspectorName);

            _hexSpriteList.Add(new IslandMapSprite(hexMetaData.gameObject, sprite));
            _axialList.Add(offset);
            _mapPieces.Add(sprite);

            // Undiscovered rooms keep their tile in the lists and bounds, but the tile is
            // disabled.
            if (!hexMetaData.PlayerDiscovered)
            {
                sprite.enabled = false;
            }

            sprite.gameObject.transform.position = PositionTile(origin.transform.position, i);

            _minY = Mathf.Min(_minY, sprite.gameObject.transform.position.y);
            _maxY = Mathf.Max(_maxY, sprite.gameObject.transform.position.y);
            _minX = Mathf.Min(_minX, sprite.gameObject.transform.position.x);
            _maxX = Mathf.Max(_maxX, sprite.gameObject.transform.position.x);

            sprite.gameObject.transform.Rotate(Vector3.forward, (hexMetaData.Rotations + _screen.RotationOffset) * -60, Space.Self);

            // The embark land tile also gets the dock next to it.
            if (offset == MainScript.Main.MapGenerator.EmbarkPoint.LandAxial)
            {
                CreateDockSprite(offset, sprite);
            }

            GatherMapTileNeighbours(sprite.gameObject, offset, touchedList);
        }
    }

    /// <summary>
    /// Places the dock tile one step from the embark land tile toward its perimeter neighbour,
    /// points the dock's up at the land tile, and turns it a further -30 degrees. In the tutorial
    /// the dock is shown only once the ship is revealed. The ship is registered with the dock so
    /// icons near the ship anchor to it, while SetupMap adds the dock to _mapPieces.
    /// </summary>
    private void CreateDockSprite(Vector2 axial, dfSprite s)
    {
        _dockSprite = CreateMapTile("dock", "dock");

        var offsetIndex = GetOffsetIndexEmarkToDock();
        _dockSprite.gameObject.transform.position = PositionTile(s.gameObject.transform.position, offsetIndex);

        var dockDiff = new Vector3(_dockSprite.gameObject.transform.position.x, _dockSprite.gameObject.transform.position.y, 0);
        var pDiff = new Vector3(s.gameObject.transform.position.x, s.gameObject.transform.position.y, 0);

        var diff = pDiff - dockDiff;
        diff.Normalize();

        _dockSprite.gameObject.transform.up = diff;
        _dockSprite.gameObject.transform.Rotate(0, 0, -30);


        if (MainScript.Main.JourneyData.IsTutorial)
        {
            _dockSprite.enabled = MainScript.Main.Island.Ship.RevealForTutorial;
        }

        _hexSpriteList.Add(new IslandMapSprite(MainScript.Main.Island.Ship.gameObject, _dockSprite));
    }

    /// <summary>
    /// Offsets origin by HexPlacementConstant times _scale, in the direction 60 times i degrees
    /// about z, with x mirrored. With constant C, i 0 gives (-0.66C, 0) and i 1 gives about
    /// (-0.33C, 0.57C).
    /// </summary>
    private Vector3 PositionTile(Vector3 origin, int i)
    {
        Quaternion aroundUp = Quaternion.AngleAxis(60 * i, Vector3.forward);
        Vector3 temp = aroundUp * new Vector3(_screen.HexPlacementConstant, 0, 0) * _scale;
        temp.x *= -1;

        return origin + temp;
    }

    /// <summary>
    /// Index of the neighbour offset leading from the embark land axial to its perimeter axial, or
    /// 0 if none matches.
    /// </summary>
    private int GetOffsetIndexEmarkToDock()
    {
        for (int i = 0; i < MapGenerator.NeighourOffsets.Length; ++i)
        {
            if (MainScript.Main.MapGenerator.EmbarkPoint.LandAxial + MapGenerator.NeighourOffsets[i] == MainScript.Main.MapGenerator.EmbarkPoint.PerimeterAxial)
            {
                return i;
            }
        }

        return 0;
    }
    
    /// <summary>
    /// Creates a centred, scaled tile under MapParent; callers add it to the lists they need.
    /// </summary>
    private dfSprite CreateMapTile(string spriteId, string name)
    {
        var sprite = _screen.Control.AddControl<dfSprite>();
        sprite.Atlas = _screen.MapTextureAtlas;

        sprite.Pivot = dfPivotPoint.MiddleCenter;
        sprite.SpriteName = spriteId;
        sprite.name = name;
        sprite.transform.localScale = new Vector3(_scale, _scale);
        sprite.gameObject.transform.parent = _screen.MapParent.transform;
        return sprite;
    }

    private dfSprite _dockSprite;

    /// <summary>
    /// Destroys all tiles and icons and resets the map parent's rotation, scale and position along
    /// with the scroll and zoom state; the bounds, zoom limits and _exiting are left as they are.
    /// </summary>
    private void TearDownMap()
    {
        Clear();

        _screen.MapParent.transform.localRotation = Quaternion.identity;


        _dockSprite = null;

        _screen.MapParent.gameObject.transform.localScale = Vector3.one;

        _screen.MapParent.Position = _screen.OriginalMapParentPos;
        _screen.MapParentScroll.gameObject.transform.position = _screen.CenterLocator.gameObject.transform.position;

        _scrollPosMinusOneOne = new Vector2(0, 0);

        _scrollWidth = 1;
        _scrollHeight = 1;

        _targetScrollX = 0;
        _targetScrollY = 0;

        _targetZoom = 1;
        _currentZoomLevel = 1;
    }

    private static int debugEntryNumber = 1;

    /// <summary>
    /// Reverses OnEnter: unpauses, hides the map and navbar, restores the HUD, destroys the layout,
    /// refreshes the navbar through the trigger set, and in the tutorial queues the close-map
    /// message.
    /// </summary>
    public void OnExit()
    {
        CutSceneOps.SoftPause.DoPause(false);

        SoundEffectManager.Instance.OnMenuCloseMap();
        _main.Menus.Navbar.TurnOff();

        _screen.gameObject.SetActive(false);
        _screen.enabled = false;

        _hud.Opacity = 1;

        TearDownMap();

        MainScript.Main.TriggerSet.RefreshNavbar();

        if (_state == eMapState.Tutorial)
        {
            MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
                new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.CloseMapMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept)
            });

            MainScript.Main.States.Push(MainScript.Main.Cutscene);
        }

        MainScript.Main.PlayerScript.StandStill();
    }

    /// <summary>
    /// Removes each tile (including the appended dock) and each icon from the screen control and
    /// destroys it, then empties all four lists so a later SetupMap starts fresh.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < _mapPieces.Count; ++i)
        {
            var go = _mapPieces[i].gameObject;
            _screen.Control.RemoveControl(_mapPieces[i]);
            GameObject.Destroy(go);
        }

        for (int i = 0; i < _mapSprites.Count; ++i)
        {
            var go = _mapSprites[i].GameObjectToDestroy;
            _screen.Control.RemoveControl(_mapSprites[i].ControlToDestroy);
            GameObject.Destroy(go);
        }

        _mapSprites.Clear();
        _mapPieces.Clear();
        _axialList.Clear();
        _hexSpriteList.Clear();
    }

    /// <summary>
    /// Re-enables the navbar panel, restores the map's tips and shows the navbar.
    /// </summary>
    public void OnTop()
    {
        MainScript.Main.Menus.Navbar.Panel.enabled = true;
        SetNavbarForMap();
        _main.Menus.Navbar.TurnOn();
    }

    public string DebugInfo { get { return Id; } }
}
