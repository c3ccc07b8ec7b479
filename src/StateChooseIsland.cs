/*
 * Runs the island-choosing screen: on entry it rolls tablet numbers, lays out a row of 15 mini
 * islands with connectors, and parks the cursor and ship at the journey's current position. Each
 * frame Update animates tablets, cursor and treasure icons and, in the Choose sub-state, moves the
 * cursor and accepts a target only when CanGo allows it. Accepting builds a spline from
 * CalculateShipPath and switches to the Move sub-state, which sails the ship along a tween until
 * it nears the dock. OnIslandChosen then replaces this state with a generate state above a play
 * state, and OnExit destroys what OnEnter created and zeroes the player's tablets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StateChooseIsland:IState
{
	/// <summary>
	/// Tablet values rolled in OnEnter; CanGo treats each as a forward step count from the current
	/// position, and an empty list lets the player stay put outside the tutorial.
	/// </summary>
	public List<int> _rollData = new List<int>();
	enum eState {Choose,Move}
	public const string Id="choose_island";
	public List<GameObject> _treasureIcon = new List<GameObject>();
	/// <summary>
	/// Distance behind an island, against its forward axis, where the ship starts in OnEnter and
	/// where DockPosForIndex puts the dock.
	/// </summary>
	private float _boatOffset=9;
	public float Angle=10;

	/// <summary>
	/// Maps an island index to 0..1 along the row; with 15 islands, index 7 gives 7/14 = 0.5.
	/// </summary>
	float IslandIndexTo01(int i)
	{
		if (i == 0) return 0;
		float val =  (float)i/(float)(IslandList.Length-1);
		return val;
	}
	float _cursorOriginalY;
	bool _firstEntered=true;
	public string IdForCompare
	{
		get
		{
			return Id;
		}
	}
	ScreenChooseIsland _screen;
	Controller _controller;
	MainScript _main;
	IslandChooseSettings _settings;
	UINavbar _navbar;
	public StateChooseIsland(IslandChooseSettings settings)
	{

		_screen = MainScript.Main.Menus.ScreenChooseIsland;
		_controller = MainScript.Main.Controller;
		_main = MainScript.Main;
		_settings = settings;
		_navbar = MainScript.Main.Menus.Navbar;
		_journeyData = MainScript.Main.JourneyData;
	}
	float _cursorAngle;
	
	GameObject _home;
	GameObject[] IslandList;
	List<GameObject> _linkGO;
	Vector3 _cursorTarget;
	JourneyData _journeyData;
	int _cursorPosition;

	Vector3 _moveTarget;
	float _moveStart;
	Tween _moveTween;
	Spline _shipPath;
	float _arrivalPause;
	bool _havePlayedSound;
	public void Update()
	{
		// Skips the first frame after OnEnter so input from the frame of entry is not also handled
		// here.
		if (_firstEntered)
		{
			_firstEntered = false;
			return;
		}
		_controller.Update();
		Update(true);
	}
	eState _state;
	/// <summary>
	/// Per-frame work shared by both sub-states; handleInput false lets OnEnter lay out the screen
	/// without reading input.
	/// </summary>
	public void Update(bool handleInput)
	{
		_settings.Init();
		BoardSquareData data = _journeyData.ListOfBoardSquares[_cursorPosition];

		AnimateCursor();
		_navbar.ManualUpdate(Time.deltaTime);
		// Runs after AnimateCursor, so the cursor position set here is the one that stands for the
		// frame.
		PositionSelectionArrows(IslandList[_cursorPosition], _cursorPosition == 0, _cursorPosition == 15);
		for (int i = 0; i < _settings.TabletList.Length; i++)
		{
		
			if (_settings.TabletList[i].activeSelf)
			{
				if (_settings.DoBounce)
				{
					// Scale is 1 plus |sin| times TabletBounceScale, so tablets only grow, never
					// shrink; adding i*TabletBounceOffset to the phase staggers the tablets.
					_settings.TabletList[i].gameObject.transform.localScale = Vector3.one + Vector3.one * Mathf.Abs(Mathf.Sin(Time.time * _settings.TabletBounceSpeed + i * _settings.TabletBounceOffset) * _settings.TabletBounceScale);
				}
				
				if (_settings.DoShake)
				{
					_settings.TabletList[i].gameObject.transform.rotation = Quaternion.identity * Quaternion.AngleAxis(Mathf.Sin(Time.time * _settings.TabletShakeSpeed) * _settings.TabletShakeAmount, Vector3.forward);
				}
			}
		}
		_navbar.SetTip(0, eControlIcon.Accept, "SELECT_ISLAND", CanGo(_cursorPosition));

		if (data.Tutorial)
		{
			_screen.HardnessPanel.DisplayTutorial();
		}
		else if (data.Boss)
		{
			_screen.HardnessPanel.DisplayBoss();
		}
		else
		{
			_screen.HardnessPanel.DisplayHardess(data.IslandHardness);
		}

		// Lerping by 6*deltaTime eases the cursor tint toward the enabled or disabled color over
		// several frames instead of snapping.
		if (CanGo(_cursorPosition))
		{
			_settings.CursorMesh.material.color = Color.Lerp(_settings.CursorMesh.material.color, _settings.OriginalCursorColor, Time.deltaTime * 6f);
		}
		else
		{
			_settings.CursorMesh.material.color = Color.Lerp(_settings.CursorMesh.material.color, _settings.DisabledCursorColor, Time.deltaTime * 6f);
		}

		for (int i = 0; i < _treasureIcon.Count; i++)
		{
			// Adding i to time offsets each icon's rocking, which swings between -Angle and +Angle
			// degrees.
			float val = Mathf.Sin((Time.time + i) * 15f) * Angle;
			_treasureIcon[i].transform.rotation = Quaternion.Euler(0,0,val);
		}
		switch (_state)
		{
			case eState.Choose:
				if (handleInput) {
					UpdateChoose ();
				}
				break;
			case eState.Move:
				_moveTween.Update(Time.deltaTime);
				// dist is taken before this frame's move, so both tests below use the ship
				// position from the end of the previous frame.
				float dist = U.DistanceXZ(_settings.Ship.transform.position, DockPosForIndex(_cursorPosition));
				// Within 10 units of the dock the ship leaves the spline and closes in directly at
				// half ShipSpeed; within 5 it also turns toward the direction from PathStart to
				// PathEnd.
				if (dist <10)
				{
					_settings.Ship.transform.position = Vector3.MoveTowards(_settings.Ship.transform.position, DockPosForIndex(_cursorPosition), _settings.ShipSpeed*0.5f * Time.deltaTime);
					if (dist < 5)
					{
						Vector3 end = (_settings.PathStart.transform.position - _settings.PathEnd.transform.position) * -1;
						end.Normalize();
						_settings.Ship.transform.forward = Vector3.Lerp(_settings.Ship.transform.forward, end, _settings.ShipSpeed*0.5f * Time.deltaTime);
					}
				}
				else
				{
					_settings.Ship.transform.position = _shipPath.GetPositionOnLine(_moveTween.Value);
					// At tween value 1 there is no point ahead on the spline to look at, so
					// heading is only updated before the end.
					if (_moveTween.Value != 1)
					{
						Vector3 forward = _shipPath.GetPositionOnLine(_moveTween.Value + 0.01f);
						_settings.Ship.transform.LookAt(forward );
					}
				
				}

				// Arrival fades the music and hands over to OnIslandChosen, which pops this state.
				if (dist < 5)
				{
					SoundEffectManager.Instance.MusicController.FadeOut();

					OnIslandChosen();

				}
				break;
		}
	}
	void UpdateChoose()
	{
		// lastIndex lets the navigation sound play only when the cursor really moved, so pressing
		// left at island 0 stays silent.
		int lastIndex = _cursorPosition;
		if (_controller.MenuAccept)
		{
			if (CanGo( _cursorPosition))
			{
				OnGoToIsland();
			}
			else
			{
				SoundEffectManager.Instance.OnMenuNo();
			}
		}
		else if (_controller.MenuLeft)
		{
			_cursorPosition = Mathf.Max(0, _cursorPosition - 1);
		}
		else if (_controller.MenuRight)
		{
			_cursorPosition = Mathf.Min(14, _cursorPosition + 1);
		}
		if (_cursorPosition != lastIndex)
		{
			SoundEffectManager.Instance.OnNavigateIsland();
		}
	}
	void OnGoToIsland()
	{
		// The spline starts from the ship's current position; CalculateShipPath returns an empty
		// list when the cursor is on the current island.
		_shipPath = new Spline(CalculateShipPath(MainScript.Main.JourneyData.Position,_cursorPosition));

		//check for trophy
		if(_journeyData.Zone==eZone.Jungle&&_cursorPosition==1&&!_journeyData.CompletedTutorialOnceThisSession)
		{
			MainScript.TrophyManager.AwardTrophy(eTrophy.SkipTutorial);
		}
		// Choosing the tutorial square switches the zone, so the branch below either restarts at
		// square 0 or, for any other square, returns the zone to Jungle.
		if (MainScript.Main.JourneyData.ListOfBoardSquares[_cursorPosition].Tutorial==true)
		{
			_journeyData.Zone=eZone.Tutorial;
		}
		if (MainScript.Main.JourneyData.Zone == eZone.Tutorial)
		{
			if (_cursorPosition==0)
			{
				// Tutorial restart: resets Position, replaces this state with a StateGenerate for
				// JourneyData.Current and returns without sailing.
				MainScript.Main.JourneyData.Position = 0;
				MainScript.Main.States.Pop();
				StateGenerate sg = new StateGenerate(MainScript.Main);
				sg.Init(MainScript.Main.JourneyData.Current);
				MainScript.Main.States.Push(sg);
				return;
			}
			else if (MainScript.Main.JourneyData.Zone == eZone.Tutorial)
			{
				MainScript.Main.JourneyData.Zone = eZone.Jungle;
			}
		}
		SoundEffectManager.Instance.OnIslandSelect();
		_cursorTarget = IslandList[_cursorPosition].transform.position + Vector3.up * _settings.CursorHeight;
		_moveStart = IslandIndexTo01(_journeyData.Position);
		// Sail time grows with distance but short hops are padded: with SailTimeOneIsland 1.5, one
		// island takes 3s, two take 4.5s, five take 7.5s; distance 0 skips the voyage.
		int dist = Mathf.Abs(_cursorPosition - _journeyData.Position);
		if (dist == 0)
		{
			OnIslandChosen();
			return;
		}
		float time = 0;
		if (dist == 1)
		{
			time = _settings.SailTimeOneIsland * 2;
		}
		else if (dist == 2)
		{
			time = _settings.SailTimeOneIsland * 3;
		}
		else
		{
			time = _settings.SailTimeOneIsland * dist;
		}

		// The tween runs 0 to 1 over time and is read as the spline parameter in the Move branch
		// of Update.
		_moveTween = new Tween(0, 1, time);
		_arrivalPause = ArrivalPause;
		_state = eState.Move;
	}
	private const float ArrivalPause = 0;
	/// <summary>
	/// Checks in priority order: debug unlocks, staying put when no tablets were rolled outside the
	/// tutorial, skipping the tutorial from square 1, squares 0 and 1 in the tutorial zone, then a
	/// square exactly one roll ahead.
	/// </summary>
	public bool CanGo(int index)
	{
		//cheats
		if(MainScript.Main.DebugAllIslandsUnlocked)
		{
			return true;
		}

		if(MainScript.Main.DebugWarpScreen&&index==14)
		{
			return true;
		}

		//do not require player to roll to stay on same island this is for after boss
		if(_journeyData.Zone!=eZone.Tutorial&&_rollData.Count==0&&index==_journeyData.Position)
		{
			return true;
		}
		//this lets you skip tutorial
		if(_journeyData.ListOfBoardSquares[index].Tutorial&&_journeyData.Position==1&&!_journeyData.CompletedTutorialOnceThisSession)
		{
			return true;
		}
		if(_journeyData.Zone==eZone.Tutorial)
		{
			if(index==0)
			{
				return true;
			}
			if(index==1)
			{
				return true;
			}
		}
		for (int i = 0; i < _rollData.Count; i++)
		{
			// Rolls past the end land on the last island: from position 12 a roll of 4 gives
			// min(14, 16) = 14.
			var dest = Mathf.Min(14, _journeyData.Position + _rollData[i]);
			if (index == dest) return true;
		}
		return false;
	}
	void PositionSelectionArrows(GameObject go, bool isStart, bool isEnd)
	{
		// Aligns the cursor with the camera's up axis and hovers it CursorHeight above the island,
		// bobbing by 2.5% of that height.
		_settings.Cursor.transform.up = _settings.ChooseCamera.transform.up;
		_settings.Cursor.transform.position = go.transform.position + _settings.ChooseCamera.transform.up * (_settings.CursorHeight + _settings.CursorHeight * 0.025f * Mathf.Sin(Time.time * 3));


	}
	void AnimateCursor()
	{
		// The spin step is deltaTime times CursorRotateSpeed, so spin speed does not depend on
		// frame rate.
		_cursorAngle = (Time.deltaTime * _settings.CursorRotateSpeed) % 360;
		_settings.Cursor.transform.Rotate(Vector3.up, _cursorAngle);
		Vector3 pos = _settings.Cursor.transform.position;
		// Bobs around the height captured in OnEnter, then eases toward _cursorTarget, which
		// OnGoToIsland moves to the chosen island.
		pos.y = _cursorOriginalY + Mathf.Sin(Time.time * _settings.CursorBobSpeed) * _settings.CursorBobDistance;
		_settings.Cursor.transform.position = pos;
		_settings.Cursor.transform.position = Vector3.Lerp(_settings.Cursor.transform.position, _cursorTarget, Time.deltaTime * _settings.CursorSelectSpeed);

	}

	void OnIslandChosen()
	{

		var data = _journeyData.ListOfBoardSquares[_cursorPosition];
		// Position is committed before the states change so the generate state and later visits
		// start from the chosen square.
		_journeyData.Position = _cursorPosition;
		_main.States.Pop();
		_main.Menus.HUD.Opacity = 0;
		bool pushState = true;
		// After popping, a play state already on top is reused; otherwise a new StatePlay is
		// pushed first so StateGenerate sits above a play state.
		if (_main.States.Top.IdForCompare == "play")
		{
			pushState = false;
		}
		StateGenerate sg = new StateGenerate(_main);
		if (pushState)
		{
			_main.PlayState = new StatePlay(_main);
			_main.States.Push(_main.PlayState);
		}
		_main.States.Push(sg);

		// Init runs after the push, with the square's data and the zone as OnGoToIsland may have
		// changed it.
		sg.Init(data, _journeyData.Zone);

	
	}
	public void OnEnter(object enterData = null)
	{
		_havePlayedSound = false;
		_settings.DressingAtlantis.SetActive(MainScript.Main.JourneyData.Zone == eZone.Atlantis);
		_settings.DressingDesert.SetActive(MainScript.Main.JourneyData.Zone == eZone.Desert);
		_settings.DressingSnow.SetActive(MainScript.Main.JourneyData.Zone == eZone.Snow);
		_settings.DressingSwamp.SetActive(MainScript.Main.JourneyData.Zone == eZone.Swamp);
		_settings.DressingJungle.SetActive(MainScript.Main.JourneyData.Zone == eZone.Tutorial || MainScript.Main.JourneyData.Zone == eZone.Jungle);

		_settings.StateChooseIsland = this;
		_settings.MainCamera.SetActive(false);


		int tabletCount = MainScript.Main.PlayerScript.TabletAmount;
		// Three matches the size of uniqueRange, which the unique-numbers upgrade indexes by
		// tablet.
		tabletCount = Mathf.Min(3, tabletCount);//only if cheated
		if (MainScript.Main.JourneyData.Zone==eZone.Tutorial)
		{
			MainScript.Main.JourneyData.Position = 1;
		}
		for (int i = 0; i < _settings.TabletList.Length; i++)
		{
			
			_settings.TabletList[i].SetActive(false);
		}
		_rollData.Clear();
		int [] range;
		// Roll pool is start..4: normally {2,3,4}, with the plus-one upgrade {3,4}; a boss tablet
		// uses only {0}.
		int start = 2;
		if (MainScript.Main.JourneyData.BossTablet)
		{
			start = 0;
			range = new int[1];
			range[0] = 0;
		}
		else
		{
			if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Plus_One))
			{
				start = 3;
			}
			range = new int[5 - start];
			int j=0;
			for (int i = start; i < 5; i++)
			{
				range[j] = i;
				j++;
			}
			U.Shuffle(range);
		}
		// Unique-numbers values run start..start+2, e.g. {3,4,5} with the plus-one upgrade; for a
		// boss tablet they become three zeros, only one tablet is shown and the flag is cleared.
		var uniqueRange = new[] { start, start + 1, start + 2 };
		if (MainScript.Main.JourneyData.BossTablet)
		{
			uniqueRange = new int[3];
			tabletCount = 1;
			MainScript.Main.JourneyData.BossTablet = false;
		}
		U.Shuffle(uniqueRange);
		for (int i = 0; i < tabletCount; i++)
		{
		
			_settings.TabletList[i].gameObject.SetActive(true);
			int roll = 0;
			if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Unique_Numbers))
			{
				roll=uniqueRange[i];
			}
			else
			{
			    roll= U.Pick(range);
			}
			_rollData.Add(roll);
			var controller = _settings.TabletList[i].GetComponent<UIChooseIslandTablet>();
			controller.TabletNumber.Text = roll.ToString();
			// Plus-one tablets are tinted with the upgrade's discount color to mark the raised
			// values.
			if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Plus_One))
			{
				controller.TabletNumber.Color = MainScript.Main.PlayerScript.UpgradeData.DiscountColor;
			}
			else
			{
				controller.TabletNumber.Color = Color.white;
			}
		}

		int total = 0;
		for (int i = 0; i < _rollData.Count; i++)
		{
			total += _rollData[i];
		}

		// The trophy compares the sum of all rolls, e.g. 4+4+3 = 11, against HighRollerAmount.
		if (total >= MainScript.Main.TrophySettings.HighRollerAmount)
		{
			MainScript.TrophyManager.AwardTrophy(eTrophy.TabletHighRoller);
		}
		_screen.Shelf.gameObject.SetActive(tabletCount>0);
		_cursorPosition = _journeyData.Position;
		IslandList = new GameObject[15];
		// Trap squares get no island object, leaving their IslandList entry null.
		for (int i = 0; i < 15; i++)
		{
			BoardSquareData data = _journeyData.ListOfBoardSquares[i];
			if (data.Type == eBoardSquare.Trap)
			{
				continue;
			}
			if (data.Boss)
			{
				//special for boss
				var islandGO = Object.Instantiate(_settings.GetBossPrefab(_journeyData.Zone)) as GameObject;

				IslandList[i] = islandGO;
				
				// This first placement spaces islands IslandRadius+4.4 apart; it serves to measure
				// the row's span before the second pass repositions them.
				islandGO.transform.position = _settings.IslandLocator.transform.position + islandGO.transform.right * (i * (_settings.IslandRadius + 1.5f+2.9f));
				islandGO.transform.parent = _settings.IslandList.transform;
			}
			else 
			{
				var islandGO = Object.Instantiate(_settings.GetIslandPrefab(_journeyData.Zone)) as GameObject;
				IslandList[i] = islandGO;
				
				islandGO.transform.position = _settings.IslandLocator.transform.position + islandGO.transform.right * (i * (_settings.IslandRadius + 1.5f +2.9f));
				islandGO.transform.parent = _settings.IslandList.transform;
			}

		}
		_home = IslandList[_journeyData.Position];


		// Span from first to last island; subtracting half of it from SeaCamCenterPos centers the
		// row, e.g. a span of 140 starts island 0 70 units left of center.
		float camStartX = IslandList[IslandList.Length - 1].transform.position.x - IslandList[0].transform.position.x;
		Vector3 camStart = _settings.SeaCamCenterPos - new Vector3(camStartX * 0.5f, 0, 0);
		// Integer Random.Range excludes its maximum, so a multiplier of 4 gives offsets of -2, -1,
		// 0 or 1 steps of IslandOffsetDistance.
		int offsetMin = -(_settings.IslandOffsetMultiplier / 2);
		int offsetMax = _settings.IslandOffsetMultiplier / 2;

		int treasureLeft = MainScript.Main.TreasureTracker.TreasureLeft(MainScript.Main.JourneyData.Zone);

		for (int i = 0; i < 15; i++)
		{
			BoardSquareData data = _journeyData.ListOfBoardSquares[i];
			IslandList[i].transform.position = camStart + IslandList[i].transform.right * (i * (_settings.IslandRadius + 4.35f));

			// Perlin noise sampled at i/100 sets how far an island may stray: levels 1 and 2 get a
			// random forward offset, while level 3 and bosses stay on the line.
			float noise = Mathf.PerlinNoise(i / 100.0f, 0);
			int level = 3;
			if (noise > 0.6) level = 1;
			else if (noise > 0.3f) level = 2;

			if (data.Boss == true)
			{
				level = 3;
			}

			float mult = _settings.IslandOffsetDistance;
			switch (level)
			{
				case 1:
					IslandList[i].transform.position += IslandList[i].transform.forward * mult * Random.Range(offsetMin, offsetMax);
					break;
				case 2:
					IslandList[i].transform.position += IslandList[i].transform.forward * mult * Random.Range(offsetMin, offsetMax);
					break;
			}

			//not boss probably just random
			if (data.Type == eBoardSquare.Island && data.Boss == false)
			{
				IslandList[i].GetComponent<MiniIsland>().Positioner.transform.Rotate(0, data.IslandRotation, 0);

			}
			IslandList[i].GetComponent<MiniIsland>().SetCanGo(CanGo(i));
			// At most treasureLeft icons are placed, walking islands left to right, and only with
			// the treasure reveal upgrade.
			if (treasureLeft > 0 && data.TreasureAmount > 0 && MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Treasure_Reveal))
			{
				GameObject go = GameObject.Instantiate(_screen.PrefabTreasureIcon);
				// The island is converted to the choose camera's viewport, nudged 0.02 right and
				// down, then back into UI camera world space at depth 1 so the icon overlays the
				// island.
				Vector3 pos = _settings.ChooseCamera.GetComponent<Camera>().WorldToViewportPoint(IslandList[i].transform.position);

				pos.y -= .02f;
				pos.x += .02f;
				Vector3 npos = MainScript.Main.Menus.UICamera.ViewportToWorldPoint(pos);
				npos.z = 1f;
				go.transform.gameObject.transform.position = npos;
				_treasureIcon.Add(go);
				go.transform.parent =IslandList[i].transform;
				treasureLeft--;
			}

			// ResetPosition marks a square never laid out: the first entry stores the generated
			// spot and later entries restore it, so random offsets persist across visits.
			if(data.IslandPosition==ActorController.ResetPosition)
			{
				data.IslandPosition= IslandList[i].transform.position;
			}
			else
			{
				IslandList[i].transform.position=data.IslandPosition;
			}
		}
		_linkGO = new List<GameObject>();
		// Builds 14 connectors, one between each pair of neighbouring islands, flattened to
		// LinkHeight.
		for (int i = 0; i < 15; i++)
		{
			if (i == 14) break;
			var islandLinkGO = GameObject.Instantiate(_settings.PrefabIslandConnector) as GameObject;
			U.StretchQuad(islandLinkGO, islandLinkGO.GetComponent<Renderer>().material, _settings.RepeatingTextureRatio,
				IslandList[i].transform.position, IslandList[i + 1].transform.position, 1);

			var pos = islandLinkGO.transform.position;
			pos.y = _screen.LinkHeight;
			islandLinkGO.transform.position = pos;
			_linkGO.Add(islandLinkGO);
			islandLinkGO.transform.parent = _settings.IslandList.transform;
		}

		_settings.ListOfIslands = IslandList;
		// The cursor's bob base and target both start at the home island; the ship starts at the
		// same dock offset DockPosForIndex uses.
		_cursorOriginalY =  (_home.transform.position + Vector3.up * _settings.CursorHeight).y;
		_cursorTarget = _home.transform.position + Vector3.up * _settings.CursorHeight;
		_settings.Cursor.transform.position = _home.transform.position + Vector3.up * _settings.CursorHeight;
		_settings.Ship.transform.position = _home.transform.position + _home.transform.forward * -1 * _boatOffset;
		if (MainScript.Main.Island.Ship != null)
		{
			MainScript.Main.Island.Ship.gameObject.SetActive(false);
		}
		// One pass without input lays out cursor, tablets and panels before the first frame.
		Update(false);
		_firstEntered = true;
	}
	public void OnExit()
	{
		_settings.StateChooseIsland = null;
		MainScript.Main.Menus.HUD.enabled = true;
		MainScript.Main.Menus.ScreenChooseIsland.gameObject.SetActive(false);
		_screen.gameObject.SetActive(false);
		_settings.MainCamera.SetActive(true);
		MainScript.Main.CameraController.SetupEnvironmentEffects();
		_settings.gameObject.SetActive(false);
		_navbar.gameObject.SetActive(false);
		if (MainScript.Main.Island.Ship != null)
		{
			MainScript.Main.Island.Ship.gameObject.SetActive(true);
		}
		// Destroys the islands, connectors and treasure icons OnEnter created so the next entry
		// rebuilds them.
		for (int i = 0; i < 15; i++)
		{
			Object.Destroy(IslandList[i]);
		}

		for (int i = 0; i < _linkGO.Count; i++)
		{
			Object.Destroy(_linkGO[i]);
		}
		_linkGO.Clear();
		for (int i = 0; i < _treasureIcon.Count; i++)
		{
			Object.Destroy(_treasureIcon[i]);
		}
		_treasureIcon.Clear();
		for (int i = 0; i < _settings.TabletList.Length; i++)
		{
			_settings.TabletList[i].SetActive(false);
		}
		// Zeroing TabletAmount spends the tablets shown on this visit.
		MainScript.Main.PlayerScript.TabletAmount = 0;

	}
	public void OnTop()
	{
		TurnOn();
	}
	public void TurnOn()
	{
		_screen.gameObject.SetActive(true);
		MainScript.Main.Menus.HUD.enabled = false;
		MainScript.Main.Menus.ScreenChooseIsland.gameObject.SetActive(true);
		_settings.gameObject.SetActive(true);
		_navbar.gameObject.SetActive(true);
		_navbar.Reset();
		_navbar.SetTip(0, eControlIcon.Accept, "SELECT_ISLAND", true);
		_navbar.SetTip(1, eControlIcon.LeftStick, "BROWSE_ISLAND", true);
		_navbar.SetLegend("LEGEND_CHOOSE_ISLAND");
		_navbar.TurnOn();
		// Music only fades in when not already playing, so returning to the top does not restart
		// the track.
		if(!SoundEffectManager.Instance.MusicController.IsPlaying(eMusicTrack.ChooseIsland))
		{
			SoundEffectManager.Instance.MusicController.FadeIn(eMusicTrack.ChooseIsland);
		}

	}

	public string DebugInfo
	{
		get { return "StateChooseIsland"; }
	}

	public void DebugDraw()
	{
		

		// Editor drawing: islands passed through U.ProjectPointOnLine, red for the current and
		// cursor islands, plus the spline for the pending route.
		int start = MainScript.Main.JourneyData.Position;
		int end = _cursorPosition;

		Vector3 direction = (_settings.PathStart.transform.position - _settings.PathEnd.transform.position);
		direction.Normalize();

		if (_settings.ListOfIslands != null)
		{
			for (int i = 0; i < _settings.ListOfIslands.Length; i++)
			{
				var point = U.ProjectPointOnLine(_settings.ListOfIslands[i].transform.position,
					_settings.PathStart.transform.position, direction);

				if (i == start || i == end)
				{
					Gizmos.color = Color.red;
				}
				else
				{
					Gizmos.color = Color.white;
				}
				Gizmos.DrawSphere(point, 1);
			}
		}

		var path = CalculateShipPath(start, end);
		if (path.Count > 0)
		{
			var spline = new Spline(path);
			spline.DebugDraw(32);
		}

	}


	public List<Vector3> CalculateShipPath(int start, int end)
	{

		Vector3 direction = (_settings.PathStart.transform.position - _settings.PathEnd.transform.position);
		direction.Normalize();

		List<Vector3> path = new List<Vector3>();
		if (start == end)
		{
		}
		else if (end < start)
		{
			// Going back: ship position, a waypoint from the midpoint of the two islands through
			// U.ProjectPointOnLine, then the target dock.
			Vector3 middle = (_settings.ListOfIslands[end].transform.position + _settings.ListOfIslands[start].transform.position) / 2;


			Gizmos.color = Color.green;
			Vector3 point = U.ProjectPointOnLine(middle,
					_settings.PathStart.transform.position, direction);

			path.Add(_settings.Ship.transform.position);
			path.Add(point);
			path.Add(DockPosForIndex(end));
		}
		else if (end > start)
		{
			var dist = end - start;
			// A one-island hop uses the midpoint waypoint the same way as a backward move.
			if (dist == 1)
			{
				Vector3 middle = (_settings.ListOfIslands[start].transform.position + _settings.ListOfIslands[start + 1].transform.position) / 2;


				Gizmos.color = Color.green;
				Vector3 point = U.ProjectPointOnLine(middle,
						_settings.PathStart.transform.position, direction);

				path.Add(_settings.Ship.transform.position);
				path.Add(point);
				path.Add(DockPosForIndex(start + 1));
			}
			else
			{
				//add beginning always
				path.Add(_settings.Ship.transform.position);

				// Longer hops add one waypoint per island passed: start 3, end 6 gives the ship,
				// points for islands 4 and 5, then dock 6.
				for (int i = start + 1; i < end; i++)
				{

					Vector3 islandPos = _settings.ListOfIslands[i].transform.position;
					Vector3 point = U.ProjectPointOnLine(islandPos,
						_settings.PathStart.transform.position, direction);

					path.Add(point);

				}
				path.Add(DockPosForIndex(end));
			}
		}
		return path;
	}
	Vector3 DockPosForIndex(int p)
	{
		// The dock sits _boatOffset units behind the island along its forward axis, matching the
		// ship's start spot in OnEnter.
		return _settings.ListOfIslands[p].transform.position + IslandList[p].transform.forward * -1 * _boatOffset;
	}
}
