/*
 * Runs the upgrade menu state, where player upgrades are bought with XP and ship upgrades with
 * coins. OnEnter picks the list for the chosen type, builds one UIUpgradeItem per entry through
 * RebuildPanel and focuses the saved index. Update then runs each frame: it eases the thumb and
 * scroll, reads the controller and buys on accept. When moving focus cuts off the newly focused
 * item, the scroll target shifts by one step. Back starts the navbar press, and the state pops
 * only after that press finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateMenuUpgrades : IState
{
	MainScript _main;
	ScreenWorkbench _wbScreen;
	StateMenuWB _wbState;
	ScreenUpgrade _screen;
	eUpgradeType _upgradeType;
	Controller _controller;


	//DATA
	UpgradeData[] _dataSource;
	UIUpgradeItem[] _items;
	/// <summary>
	/// Stays -1 until RebuildPanel stores an item's height; FocusCutYDown subtracts it to find the
	/// focused item's bottom edge.
	/// </summary>
	int _itemHeightPixels = -1;

	/// <summary>
	/// Once set, Update ignores all other input and only waits for the navbar press to finish
	/// before popping the state.
	/// </summary>
	bool _exiting;


	/// <summary>
	/// Filled once by the static constructor; RebuildPanel and SetFocus look keys up with the
	/// indexer, so an upgrade without an entry throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<eUpgrade, UpgradeText> UpgradeToKey;


	//LOGIC
	int _menuIndex;
	/// <summary>
	/// _currentScroll eases toward _scrollYTarget each frame, while the target moves in whole steps
	/// of ScrollAmountPerItem.
	/// </summary>
	float _currentScroll;
	int _scrollYTarget;

	/// <summary>
	/// Only wires references and titles; the item list is built in OnEnter, and the _player cached
	/// here is what every cost and ownership check reads.
	/// </summary>
	public StateMenuUpgrades(eUpgradeType upgradeType, MainScript main, ScreenWorkbench wbScreen, StateMenuWB wbState)
	{
		_main = main;
		_wbScreen = wbScreen;
		_wbState = wbState;
		_screen = MainScript.Main.Menus.ScreenUpgrade;
		_screen.SetState(this);
		_upgradeType = upgradeType;
		_controller = _main.Controller;

		_player = MainScript.Main.PlayerScript;

		_screen.TitleUpgrades.Text = Localisation.Get("TITLE_UPGRADES");
		_screen.TitleDescription.Text = Localisation.Get("TITLE_DESCRIPTION");

		if (MainScript.Main.GetLanguageHack()!=0f)
		{
		}

	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each eUpgrade may be listed here only once.
	/// </summary>
	static StateMenuUpgrades()
	{
		//which keys for which upgrades
		Dictionary<eUpgrade,UpgradeText> temp = new Dictionary<eUpgrade,UpgradeText>();
		temp.Add(eUpgrade.Ship_Tablet_Unique_Numbers, new UpgradeText("SHIP_TABLET_UNIQUE_NUMBERS","SHIP_TABLET_UNIQUE_NUMBERS_DESC" ));
		temp.Add(eUpgrade.Ship_Tablet_Plus_One, new UpgradeText("SHIP_TABLET_PLUS_ONE","SHIP_TABLET_PLUS_ONE_DESC" ));
		temp.Add(eUpgrade.Ship_Training_Room, new UpgradeText("SHIP_UPGRADE_TRAINING_ROOM","SHIP_UPGRADE_TRAINING_ROOM_DESC" ));
		temp.Add(eUpgrade.Ship_Item_Chance, new UpgradeText("SHIP_ITEM_CHANCE","SHIP_ITEM_CHANCE_DESC" ));
		temp.Add(eUpgrade.Ship_Crew_Chance, new UpgradeText("SHIP_CREW_CHANCE","SHIP_CREW_CHANCE_DESC" ));
		temp.Add(eUpgrade.Ship_HP_Restore_I, new UpgradeText("SHIP_HP_RESTORE_I","SHIP_HP_RESTORE_I_DESC" ));
		temp.Add(eUpgrade.Ship_HP_Restore_II, new UpgradeText("SHIP_HP_RESTORE_II","SHIP_HP_RESTORE_II_DESC" ));
		temp.Add(eUpgrade.Ship_Treasure_Reveal, new UpgradeText("SHIP_TREASURE_REVEAL","SHIP_TREASURE_REVEAL_DESC" ));
		temp.Add(eUpgrade.Ship_Crew_Reveal_I, new UpgradeText("SHIP_CREW_REVEAL_I","SHIP_CREW_REVEAL_I_DESC" ));
		temp.Add(eUpgrade.Ship_Crew_Reveal_II, new UpgradeText("SHIP_CREW_REVEAL_II","SHIP_CREW_REVEAL_II_DESC" ));
		temp.Add(eUpgrade.Ship_Crew_Reveal_III, new UpgradeText("SHIP_CREW_REVEAL_III","SHIP_CREW_REVEAL_III_DESC" ));
		temp.Add(eUpgrade.Ship_Tablet_Reveal_I, new UpgradeText("SHIP_TABLET_REVEAL_I","SHIP_TABLET_REVEAL_I_DESC" ));
		temp.Add(eUpgrade.Ship_Tablet_Reveal_II, new UpgradeText("SHIP_TABLET_REVEAL_II","SHIP_TABLET_REVEAL_II_DESC" ));
		temp.Add(eUpgrade.Ship_Tablet_Reveal_III, new UpgradeText("SHIP_TABLET_REVEAL_III","SHIP_TABLET_REVEAL_III_DESC" ));
		temp.Add(eUpgrade.Ship_Tablet_Bonus_Destination_Chance, new UpgradeText("SHIP_TABLET_BONUS_CHANCE","SHIP_TABLET_BONUS_CHANCE_DESC" ));
		temp.Add(eUpgrade.Ship_Crew_Skill_Chance, new UpgradeText("SHIP_CREW_SKILL_CHANCE","SHIP_CREW_SKILL_CHANCE_DESC" ));
		temp.Add(eUpgrade.Ship_Regen, new UpgradeText("REGEN","REGEN_DESC" ));
		temp.Add(eUpgrade.Ship_Gold_Store_I, new UpgradeText("SHIP_GOLD_STORE_I","SHIP_GOLD_STORE_I_DESC" ));
		temp.Add(eUpgrade.Ship_Gold_Store_II, new UpgradeText("SHIP_GOLD_STORE_II","SHIP_GOLD_STORE_II_DESC" ));
		temp.Add(eUpgrade.Ship_Gold_Store_III, new UpgradeText("SHIP_GOLD_STORE_III","SHIP_GOLD_STORE_III_DESC" ));
		temp.Add(eUpgrade.Ship_Halo_Restore_Chance, new UpgradeText("SHIP_HALO_RESTORE_CHANCE","SHIP_HALO_RESTORE_CHANCE_DESC" ));
		temp.Add(eUpgrade.Ship_Harden_Crew, new UpgradeText("SHIP_HARDEN_CREW","SHIP_HARDEN_CREW_DESC" ));


		temp.Add(eUpgrade.Player_Machete, new UpgradeText("MACHETE","MACHETE_DESC" ));
		temp.Add(eUpgrade.Player_Sprint, new UpgradeText("SPRINT","SPRINT_DESC" ));
		temp.Add(eUpgrade.Player_Roll, new UpgradeText("ROLL","ROLL_DESC" ));
		temp.Add(eUpgrade.Player_Spin, new UpgradeText("SPIN","SPIN_DESC" ));
		temp.Add(eUpgrade.Player_Dash, new UpgradeText("DASH","DASH_DESC" ));
		temp.Add(eUpgrade.Player_Leadership_I, new UpgradeText("PLAYER_UPGRADE_LEADERSHIP_I","PLAYER_UPGRADE_LEADERSHIP_I_DESC" ));
		temp.Add(eUpgrade.Player_Leadership_II, new UpgradeText("PLAYER_UPGRADE_LEADERSHIP_II","PLAYER_UPGRADE_LEADERSHIP_II_DESC" ));
		temp.Add(eUpgrade.Player_Leadership_III, new UpgradeText("PLAYER_UPGRADE_LEADERSHIP_III","PLAYER_UPGRADE_LEADERSHIP_III_DESC" ));
		temp.Add(eUpgrade.Player_BreadCrumbs, new UpgradeText("BREAD_CRUMBS","BREAD_CRUMBS_DESC" ));
		temp.Add(eUpgrade.Player_Pockets_I, new UpgradeText("PLAYER_POCKETS_I","PLAYER_POCKETS_I_DESC" ));
		temp.Add(eUpgrade.Player_Pockets_II, new UpgradeText("PLAYER_POCKETS_II","PLAYER_POCKETS_II_DESC" ));
		temp.Add(eUpgrade.Player_Pockets_III, new UpgradeText("PLAYER_POCKETS_III","PLAYER_POCKETS_III_DESC" ));
		temp.Add(eUpgrade.Player_Speed_Up, new UpgradeText("PLAYER_SPEED_UP","PLAYER_SPEED_UP_DESC" ));
		temp.Add(eUpgrade.Player_Stamina_Up_I, new UpgradeText("PLAYER_STAMINA_UP_I","PLAYER_STAMINA_UP_I_DESC" ));
		temp.Add(eUpgrade.Player_Stamina_Up_II, new UpgradeText("PLAYER_STAMINA_UP_II","PLAYER_STAMINA_UP_II_DESC" ));
		temp.Add(eUpgrade.Player_Stamina_Up_III, new UpgradeText("PLAYER_STAMINA_UP_III","PLAYER_STAMINA_UP_III_DESC" ));
		temp.Add(eUpgrade.Player_Stamina_Regen_Up, new UpgradeText("PLAYER_STAMINA_REGEN_UP","PLAYER_STAMINA_REGEN_UP_DESC" ));
		temp.Add(eUpgrade.Player_HP_Up_I, new UpgradeText("PLAYER_HP_UP_I","PLAYER_HP_UP_I_DESC" ));
		temp.Add(eUpgrade.Player_HP_Up_II, new UpgradeText("PLAYER_HP_UP_II","PLAYER_HP_UP_II_DESC" ));
		temp.Add(eUpgrade.Player_HP_Up_III, new UpgradeText("PLAYER_HP_UP_III","PLAYER_HP_UP_III_DESC" ));
		temp.Add(eUpgrade.Player_Carnivore, new UpgradeText("PLAYER_CARNIVORE","PLAYER_CARNIVORE_DESC" ));


		UpgradeToKey = temp;
	}


	public string IdForCompare { get{ return "menu_upgr"; } }


	public void Update()
	{
		//SCREEN
		_screen.ManualUpdate(Time.deltaTime);

		// Eases the thumb toward _targetThumbY; at 60 frames per second each frame closes about
		// 3/60 = 5% of the remaining gap.
		_screen.Thumb.RelativePosition = new Vector3(_screen.Thumb.RelativePosition.x, Mathf.Lerp(_screen.Thumb.RelativePosition.y, _targetThumbY, Time.deltaTime * 3f ), _screen.Thumb.RelativePosition.z);
		_screen.Navbar.ManualUpdate(Time.deltaTime);



		//LOGIC
		_controller.Update();

		DebugMoveDebugPanel();


		// Scroll is floored to whole pixels; once within 4 of the target it snaps there so the
		// lerp does not creep forever, e.g. current 98.5 with target 100 jumps straight to 100.
		Vector3 sp = _screen.IconContainer.ScrollPosition;

		//JUMP AT VERY END
		if (Mathf.Abs(_currentScroll -_scrollYTarget) <4f)
		{
			_currentScroll = _scrollYTarget;
			sp.y = Mathf.Floor(_scrollYTarget);
			_screen.IconContainer.ScrollPosition = sp;
		}
		else
		{
			// Moves a fraction deltaTime * ScrollSpeed of the remaining distance, so scrolling
			// slows as it nears the target.
			_currentScroll = Mathf.Lerp(_currentScroll, _scrollYTarget, Time.deltaTime * _screen.ScrollSpeed );
			sp.y = Mathf.Floor(_currentScroll);
			_screen.IconContainer.ScrollPosition = sp;
		}



		if (_screen.DebugPanel.gameObject.activeSelf)
		{
			if (FocusCutYUp())
			{
				SetDebugPanelColor(0,0,1);
			}
			else if (FocusCutYDown())
			{
				SetDebugPanelColor(0,0,1);
			}
			else
			{
				SetDebugPanelColor(1,1,0);
			}
		}


		// Pop waits for IsButtonPressFinished so the press started on button 0 is shown before the
		// state leaves the stack.
		if (_exiting)
		{
			if (_screen.Navbar.IsButtonPressFinished)
			{
				_main.States.Pop();
			}
		}
		else if (_controller.MenuBack)
		{
			SoundEffectManager.Instance.OnMenuDecline();
			_screen.Navbar.PressButton(0);
			_exiting = true;

		}
		else if (_items.Length > 0)
		{
			int oldIndex = _menuIndex;

			if (_controller.MenuUp)
			{
				// Clamped to 0 and _items.Length-1, so pressing past either end leaves the index
				// unchanged and plays no sound.
				_menuIndex = Mathf.Max( 0, _menuIndex -1 );
			}
			else if (_controller.MenuDown)
			{
				_menuIndex = Mathf.Min(_items.Length-1, _menuIndex +1 );
			}


			if (oldIndex != _menuIndex)
			{
				SoundEffectManager.Instance.OnNavigateUpgrade();
				_items[oldIndex].SetFocus(false);

				_targetThumbY = U.LerpF(_menuIndex, 0f, _dataSource.Length-1, _screen.ThumbTop, _screen.ThumbBottom);

				SetFocus(_menuIndex);

				// Scroll shifts one step only in the direction of travel and only when the newly
				// focused item is cut off; GetFocusPixelTop reads _scrollYTarget, so the check
				// uses the target rather than the eased scroll.
				if (_menuIndex < oldIndex && FocusCutYUp())
				{
					PushUp();
				}
				else if (_menuIndex > oldIndex && FocusCutYDown())
				{
					PushDown();
				}
			}

			if (_controller.MenuAccept)
			{
				// A refused accept plays only OnMenuNo and changes nothing.
				if (_items[_menuIndex].CanUse)
				{
					SoundEffectManager.Instance.OnMenuAccept();
					SoundEffectManager.Instance.OnBuyUpgrade();
					BuyUpgrade();
				}
				else
				{
					SoundEffectManager.Instance.OnMenuNo();
				}
			}
		}
	}

	/// <summary>
	/// Channels are set to 0 or 1 while the panel's existing alpha is kept.
	/// </summary>
	void SetDebugPanelColor(int r, int g, int b)
	{
		Color col = _screen.DebugPanel.BackgroundColor;
		col.r = r;
		col.g = g;
		col.b = b;
		_screen.DebugPanel.BackgroundColor = col;
	}

	void PushUp()
	{
		// One step is SpacingY + PadY pixels, the same drop RebuildPanel uses between rows.
		_scrollYTarget -= ScrollAmountPerItem;
	}

	void PushDown()
	{
		_scrollYTarget += ScrollAmountPerItem;
		// Capped at MaxScrollTarget, which OnEnter sets to 3167.
		_scrollYTarget = Mathf.Min(_screen.MaxScrollTarget, _scrollYTarget);

		Vector2 viewSize = _screen.IconContainer.CalculateViewSize();
	}

	/// <summary>
	/// Deducts the cost from XP or coins, floored at 0, marks the focused item unlocked, enables
	/// the upgrade on the player and refreshes every item's state; trophies and one-off side
	/// effects follow.
	/// </summary>
	void BuyUpgrade()
	{
		if (_upgradeType == eUpgradeType.Player)
		{
			// E.g. 50 XP and a cost of 40 leaves 10; Mathf.Max stops a larger cost from going
			// negative.
			_player.Stats.XP = Mathf.Max(0, _player.Stats.XP - _dataSource[_menuIndex].GetCost(eUpgradeType.Player));
		}
		else if (_upgradeType == eUpgradeType.Ship)
		{
			_player.Coins = Mathf.Max(0, _player.Coins - _dataSource[_menuIndex].GetCost(eUpgradeType.Ship));
		}

		MainScript.Main.EverBoughtUpgrade = true;
		
		_screen.Navbar.SetTip(1, eControlIcon.Accept, "UPGRADE", false);
		_items[_menuIndex].SetState( eUpgradeState.Unlocked );
		_player.EnableUpgrade(_dataSource[_menuIndex].Upgrade);
		// Runs after EnableUpgrade and the deduction, so items whose requirements are now met
		// leave MysteryLock and affordability uses the reduced balance.
		SetCanBuyIndicators();


		//TROPHIES
		if (_player.HasUpgrade(eUpgrade.Player_HP_Up_I) 
			&& _player.HasUpgrade(eUpgrade.Player_HP_Up_II)
			&& _player.HasUpgrade(eUpgrade.Player_HP_Up_III))
		{
			MainScript.TrophyManager.AwardTrophy( eTrophy.AllHealthUpdates );
		}

		if (_player.HasUpgrade(eUpgrade.Player_Stamina_Up_I) 
			&& _player.HasUpgrade(eUpgrade.Player_Stamina_Up_II)
			&& _player.HasUpgrade(eUpgrade.Player_Stamina_Up_III))
		{
		
			MainScript.TrophyManager.AwardTrophy( eTrophy.AllStaminaUpgrades );
		}

		if (_player.HasAllUpgrades())
		{
			MainScript.TrophyManager.AwardTrophy( eTrophy.AllUpgradeSession );
		}



		if (_dataSource[_menuIndex].Upgrade == eUpgrade.Player_HP_Up_I
			|| _dataSource[_menuIndex].Upgrade == eUpgrade.Player_HP_Up_II
			|| _dataSource[_menuIndex].Upgrade == eUpgrade.Player_HP_Up_III)
		{
			//any purchase of health increase gives the player a free heal
			MainScript.Main.PlayerScript.Stats.Heal(1f);
		}



		if (_dataSource[_menuIndex].Upgrade == eUpgrade.Ship_Crew_Reveal_I
			|| _dataSource[_menuIndex].Upgrade == eUpgrade.Ship_Crew_Reveal_II
			|| _dataSource[_menuIndex].Upgrade == eUpgrade.Ship_Crew_Reveal_III)
		{
			// Each crew reveal purchase marks only the first crew member on the island not yet on
			// screen, because of the break.
			CrewStats[] crewStats = MainScript.Main.Island.gameObject.GetComponentsInChildren<CrewStats>();
			for (int i =0; i< crewStats.Length; ++i)
			{
				if (!crewStats[i].HasBeenOnScreen)
				{
					crewStats[i].HasBeenOnScreen = true;
					break;
				}
			}
		}

		if (_dataSource[_menuIndex].Upgrade == eUpgrade.Ship_Tablet_Reveal_I
			|| _dataSource[_menuIndex].Upgrade == eUpgrade.Ship_Tablet_Reveal_II
			|| _dataSource[_menuIndex].Upgrade == eUpgrade.Ship_Tablet_Reveal_III)
		{
			// Same as the crew reveal: one tablet not yet on screen is marked per purchase.
			TabletScript[] tabletStats = MainScript.Main.Island.gameObject.GetComponentsInChildren<TabletScript>();
			for (int i =0; i< tabletStats.Length; ++i)
			{
				if (!tabletStats[i].HasBeenOnScreen)
				{
					tabletStats[i].HasBeenOnScreen = true;
					break;
				}
			}
		}

	}

	/// <summary>
	/// _dataSource must be chosen before RebuildPanel, which reads it; _menuIndex is not reset, so
	/// re-entering this instance refocuses the last item.
	/// </summary>
	public void OnEnter(object data = null)
	{

		_screen.gameObject.SetActive(true);
		_screen.enabled = true;


		_targetThumbY = _screen.ThumbTop;
		_screen.Thumb.RelativePosition = new Vector3(_screen.Thumb.RelativePosition.x, _targetThumbY, _screen.Thumb.RelativePosition.z);
		_wbScreen.TurnOff();
		_screen.Navbar.Reset();
		_screen.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
		_screen.Navbar.SetTip(1, eControlIcon.Accept, "UPGRADE", true);
		_screen.Navbar.gameObject.SetActive(true);



		
		if (_upgradeType == eUpgradeType.Player)
		{
			_screen.Navbar.SetLegend("LEGEND_UPGRADE_PLAYER");
			_dataSource = _screen.PlayerUpgrades;
			
			_screen.SetCurrencyType(eUpgradeType.Player);
			
		}
		else if (_upgradeType == eUpgradeType.Ship)
		{
			_screen.Navbar.SetLegend("LEGEND_UPGRADE_SHIP");
			_dataSource = _screen.ShipUpgrades;
			
			_screen.SetCurrencyType(eUpgradeType.Ship);
			
		}
		
		
		RebuildPanel();
		
		_screen.IconContainer.Reset();
		
		_screen.IconContainer.ResetLayout();
		
		float scrollY = _screen.IconContainer.ScrollPosition.y;
		Vector2 scrollResetter = new Vector2(0, -2000);
		_screen.IconContainer.ScrollPosition = scrollResetter;
		
		_screen.MaxScrollTarget = 3167;
		
		scrollResetter.y = scrollY;
		_screen.IconContainer.ScrollPosition = scrollResetter;
		
		
		// Workbench elements are hidden while this menu is up; OnExit sets their opacity back to
		// 1.
		if (_wbScreen.WorkbenchElementsParent.Opacity>0f)
		{
			_wbScreen.WorkbenchElementsParent.Opacity = 0f;
		}
		
		SetFocus(_menuIndex);


		_screen.ManualUpdate( 30f);
		// FirstTimeEntered is static, so the cost label's Y, offset by HackUpgradePos, is measured
		// on the first entry only and reapplied on every later one.
		if (ScreenUpgrade.FirstTimeEntered)
		{
			ScreenUpgrade.CostLabelPosY = _screen.CostAmountLabel.Position.y + MainScript.Main.HackUpgradePos();
			ScreenUpgrade.FirstTimeEntered = false;
		}

		Vector3 p = _screen.CostAmountLabel.Position;
		p.y = ScreenUpgrade.CostLabelPosY;
		_screen.CostAmountLabel.Position = p;

	}

	/// <summary>
	/// Undoes OnEnter: hides this screen, turns the workbench back on, destroys the item icons and
	/// restores workbench opacity.
	/// </summary>
	public void OnExit()
	{
		_screen.enabled = false;
		_wbScreen.TurnOn();
		DestroyUpgradeIcons();
		_screen.gameObject.SetActive(false);
		
		if (_wbScreen.WorkbenchElementsParent.Opacity<1f)
		{
			_wbScreen.WorkbenchElementsParent.Opacity = 1f;
		}
	}
	
	public string DebugInfo { get { return "Select an upgrade"; }}


	public void OnTop()
	{
		
	}



	/// <summary>
	/// Lays out one item per entry. x advances 164 + PadX per item; when i % UpgradesPerRow is 0, x
	/// returns to OffsetX and y drops by SpacingY + PadY, so item 0 already sits one row below
	/// OffsetY. With UpgradesPerRow 3, items 0, 3 and 6 start rows. The row drop equals
	/// ScrollAmountPerItem, the step PushUp and PushDown use.
	/// </summary>
	internal void RebuildPanel()
	{
		DestroyUpgradeIcons();

		_items = new UIUpgradeItem[_dataSource.Length];

		int x = _screen.OffsetX;
		int y = _screen.OffsetY;
		int paneHeight = -1;
		for (int i =0; i< _dataSource.Length; ++i)
		{


			dfControl control = _screen.IconContainer.AddPrefab(_screen.PrefabUpgradeItem);
			UIUpgradeItem item = control.gameObject.GetComponent<UIUpgradeItem>();

			paneHeight = (int)item.Control.Height;
			x += 164 + _screen.PadX;

			if (i % _screen.UpgradesPerRow == 0)
			{
				x = _screen.OffsetX;
				y -= _screen.SpacingY + _screen.PadY;
			}


			item.Control.Position = new Vector3(x, y, 0);
			_items[i] = item;

			_items[i].TextLabel.Text = Localisation.Get( UpgradeToKey[_dataSource[i].Upgrade].NameKey );
		}

		// Height of the last item built, used for every item's bottom edge; stays -1 if the list
		// is empty.
		_itemHeightPixels = paneHeight;
		SetCanBuyIndicators();


		if (_screen.DebugPanel.gameObject.activeSelf)
		{
			_screen.DebugPanel.Height = _itemHeightPixels;
		}

		SetFocus(_menuIndex);
	}

	/// <summary>
	/// Order matters: unmet requirements show MysteryLock even for owned upgrades, then ownership
	/// is checked, then cost, where a cost equal to the balance counts as affordable.
	/// </summary>
	void SetCanBuyIndicators()
	{
		for (int i =0; i< _dataSource.Length; ++i)
		{
			UIUpgradeItem item = _items[i];

			int playerCurrency = _player.Coins;
			if (_upgradeType == eUpgradeType.Player)
			{
				playerCurrency = _player.Stats.XP;
			}

			if (!RequirementsMet(_player, _dataSource[i]))
			{
				item.SetState(eUpgradeState.MysteryLock);
			}
			else if ( _player.HasUpgrade( _dataSource[i].Upgrade) )
			{
				item.SetState(eUpgradeState.Unlocked);
			}
			else if ( _dataSource[i].GetCost(_upgradeType) <= playerCurrency)
			{
				item.SetState(eUpgradeState.CanUnlock);
			}
			else
			{
				item.SetState(eUpgradeState.CannotUnlock);
			}

		}
	}

	/// <summary>
	/// Empty or null requirements always pass. For All, the first missing upgrade returns false and
	/// finishing the loop returns true; for Any, the first owned one returns true and finishing
	/// returns false.
	/// </summary>
	bool RequirementsMet(PlayerScript player, UpgradeData upgradeData)
	{
		if (upgradeData.Requirements == null || upgradeData.Requirements.Length == 0)
		{
			return true;
		}

		for (int i =0; i< upgradeData.Requirements.Length; ++i)
		{
			if (upgradeData.RequirementType == eUpgradeRequireType.All)
			{
				if (!_player.HasUpgrade( upgradeData.Requirements[i] ) )
				{
					return false;
				}
			}
			else if (upgradeData.RequirementType == eUpgradeRequireType.Any)
			{
				if ( _player.HasUpgrade( upgradeData.Requirements[i] ) )
				{
					return true;
				}
			}
		}

		if ( upgradeData.RequirementType == eUpgradeRequireType.All )
		{
			return true; // we checked all reqs, and all were met
		}

		return false;
	}



	/// <summary>
	/// Focused item's top: container y plus scroll target minus one step per index. E.g. container
	/// y 0, target 400, step 200 and index 3 give 400 - 600 = -200.
	/// </summary>
	int GetFocusPixelTop()
	{
		float deltaScroll = _screen.IconContainer.Position.y;
		deltaScroll += _scrollYTarget;

		float focusPixelY = 0f;
		focusPixelY = deltaScroll - (ScrollAmountPerItem * _menuIndex);

		return (int)focusPixelY;
	}

	float _targetThumbY;
	int ScrollAmountPerItem{ get { return _screen.SpacingY + _screen.PadY;}}

	bool FocusCutYUp()
	{
		float fcuy = GetFocusPixelTop();


		// Cut at the top when the item's top lies above the container's top edge.
		if (fcuy > _screen.IconContainer.Position.y)
		{
			return true;
		}

		return false;
	}

	bool FocusCutYDown()
	{
		// Bottom edge is top minus item height, compared with the container's bottom, y minus
		// height. E.g. top -500, item 150, container y 0 and height 600: -650 < -600, so it is
		// cut.
		float fcdy = GetFocusPixelTop() - _itemHeightPixels;
		if ( fcdy < (_screen.IconContainer.Position.y - _screen.IconContainer.Height))
		{
			return true;
		}

		return false;
	}

	PlayerScript _player;

	void DebugMoveDebugPanel()
	{
		Vector3 pos = _screen.DebugPanel.Position;
		pos.y = GetFocusPixelTop();
		_screen.DebugPanel.Position = pos;
	}

	/// <summary>
	/// index must be valid in both _dataSource and _items. The accept tip is enabled only when the
	/// upgrade is not owned, its requirements are met and it is affordable; the screen also gets
	/// the cost and balance to display.
	/// </summary>
	void SetFocus(int index)
	{
		int cost = _dataSource[index].GetCost( _upgradeType );
		
		int playerCurrency = _player.Coins;
		if (_upgradeType == eUpgradeType.Player) playerCurrency = _player.Stats.XP;
		bool canAfford = ( _dataSource[index].GetCost(_upgradeType) <= playerCurrency );

		bool isUnlocked = _player.HasUpgrade(_dataSource[index].Upgrade);
		
		_screen.OnFocus(cost, playerCurrency, isUnlocked, _upgradeType);
		
		if ( isUnlocked || !RequirementsMet(_player, _dataSource[index]) || !canAfford)
		{
			_screen.Navbar.SetTip(1, eControlIcon.Accept, "UPGRADE", false);
		}
		else
		{
			_screen.Navbar.SetTip(1, eControlIcon.Accept, "UPGRADE", true);
		}

		_screen.DescriptionText = Localisation.Get(UpgradeToKey[_dataSource[index].Upgrade].DescriptionKey);
		
		_items[index].SetFocus(true);
	}

	void DestroyUpgradeIcons()
	{
		if (_items != null)
		{
			GameObject go = _screen.IconContainer.gameObject;
			
			// Removes every child of the icon container, not only the entries in _items; while
			// _items is still null, nothing is destroyed.
			for (int i = go.transform.childCount - 1; i >= 0; --i)
			{
				Transform t = go.gameObject.transform.GetChild(i);
				GameObject.Destroy(t.gameObject);
			}
			
			_items = null;
		}
	}
}
