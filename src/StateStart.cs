/*
 * Runs the title menu as one state on a shared state stack: each Update polls the controller,
 * moves a highlight through the start or warp menu, and acts on the chosen entry. A small state
 * machine moves between the start list and the warp list, using a Tween to cross-fade the logo and
 * both menu containers. On entry the gameplay camera's pose, projection and edge-detect depth are
 * saved and the camera is moved to the front-end pose. Advance and OnExit put the saved pose back,
 * so those calls must come after OnEnter. Choosing Continue rebuilds player, crew, board and stats
 * from the saved continue data and pushes island generation.
 */
using System;
using UnityEngine;

public class StateStart : IState
{
    public const string Id = "start";

    /// <summary>
    /// Steps of the menu state machine. StartOptions and WarpOptions read input. The two Trans
    /// steps only run tweens and do not poll the controller, so presses made during a fade are not
    /// read.
    /// </summary>
    public enum eState
    {
        StartOptions,
        TransToWarp,
        WarpOptions,
        TransToOptions
    }
    /// <summary>
    /// Starts at StartOptions (the enum default) and is set back to it by every OnEnter.
    /// </summary>
    private eState _state;

    private ScreenStart     _screen;
    private Controller      _controller;
    private StateStack      _stack;

    /// <summary>
    /// Replaced by OnSelectWarp and by a back press in the warp menu. Only the two Trans states
    /// advance it.
    /// </summary>
    private Tween _transTween;

    /// <summary>
    /// Highlighted row in the start menu. It is kept across re-entry and is not reset in OnEnter.
    /// </summary>
    private int _menuIndex;
    private int _menuWarpIndex;

    /// <summary>
    /// Seconds left on the black pause before the fade back to the start menu begins. It counts
    /// down only in TransToOptions.
    /// </summary>
    private float _backCounter;

    // Camera temp store for when returning to it
    private float         _fov            = 60f;
    /// <summary>
    /// Written by StoreMainCameraTransform and read back by RestoreMainCameraTransform.
    /// </summary>
    private float         _near;
    private float         _far;
    /// <summary>
    /// Edge-detect depth sensitivity saved from the main camera.
    /// </summary>
    private float         _edgeDetectSenseDepth;

    public StateStart(StateStack stack, ScreenStart screen, Controller controller)
    {
        _screen     = screen;
        _controller = controller;
        _stack      = stack;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        switch (_state)
        {
            case eState.StartOptions:
                _controller.Update();
                // The labels shift when a Continue row exists, so the same index maps to different
                // actions in the two switches below.
                _menuIndex = UpdateMenu(_screen.StartMenuLabels, _menuIndex);

                if (_controller.MenuAccept)
                {

                    // Adjust to accomodate continue option
                    if (MainScript.Main.ContinueData == null)
                    {
                        // No continue data: 0 New Game, 1 Warp, 2 Vault, 3 Settings, 4 Quit,
                        // matching the labels written in OnEnter.
                        switch (_menuIndex)
                        {
                            case 0: OnSelectNewGame();          break;
                            case 1: OnSelectWarp();             break;
                            case 2: OnSelectTreasureVault();    break;
                            case 3: OnSelectSettings();         break;
                            case 4: OnSelectQuit();             break;
                        }
                    }
                    else
                    {
                        // With continue data every entry moves down one row. For example, index 2
                        // is Warp here but Treasure Vault above.
                        switch (_menuIndex)
                        {
                            case 0: OnSelectContinue();         break;
                            case 1: OnSelectNewGame();          break;
                            case 2: OnSelectWarp();             break;
                            case 3: OnSelectTreasureVault();    break;
                            case 4: OnSelectSettings();         break;
                            case 5: OnSelectQuit();             break;
                        }
                    }
                }

                break;
            case eState.TransToWarp:
                _transTween.Update(Time.deltaTime);

                // The tween runs 0 to 1, so the logo and start menu fade from fully visible to
                // hidden. OnSelectWarp has already set the warp menu to full opacity.
                float opacity = 1.0f - _transTween.Value;
                _screen.Logo.Opacity = opacity;
                _screen.StartMenuContainer.Opacity = opacity;

                if (_transTween.IsFinished())
                {
                    _state = eState.WarpOptions;
                }

                break;
            case eState.TransToOptions:
                // Pause on a black screen
                _backCounter -= Time.deltaTime;
                // While the counter is above zero the tween is not advanced. For example, with
                // InTransDuration 2 this gives a 0.8 s pause and then a 1 s fade.
                if (_backCounter > 0)
                    return;

                _transTween.Update(Time.deltaTime);

                // This is the opposite of TransToWarp: the start menu fades in as the warp menu
                // fades out.
                float opacity2 = _transTween.Value;
                _screen.Logo.Opacity             = opacity2;
                _screen.StartMenuContainer.Opacity = opacity2;
                _screen.WarpMenuContainer.Opacity  = 1.0f - opacity2;

                if (_transTween.IsFinished())
                {
                    // The warp container is hidden only after the fade has fully finished, so it
                    // stays visible during the cross-fade.
                    _screen.WarpMenuContainer.gameObject.SetActive(false);
                    _state = eState.StartOptions;
                }

                break;
            case eState.WarpOptions:
                _controller.Update();
                _menuWarpIndex = UpdateMenu(_screen.WarpMenuLabels, _menuWarpIndex);

                // The back check and the accept check are separate ifs, so both branches run if
                // both flags are set in the same frame.
                if (_controller.MenuBack)
                {
                    _transTween = new Tween(0f, 1f, _screen.InTransDuration * 0.5f);
                    _state      = eState.TransToOptions;
                    _screen.TriggerWarpReverse();
                    _backCounter = _screen.InTransDuration * 0.4f; // Match trigger warp counter in ScreenStart
                    MainScript.Main.Menus.Navbar.TurnOff();

                    SoundEffectManager.Instance.OnMenuBack();
                }

                if (_controller.MenuAccept)
                {
                    // Check zone unlocked here
                    if (CanWarpToZone(_menuWarpIndex))
                    {
                        // Rows 0 to 3 map to Desert, Swamp, Snow and Atlantis. Any other row still
                        // sets the warp flag and advances without changing the zone.
                        if (_menuWarpIndex == 0)
                        {
                            MainScript.Main.JourneyData.Zone = eZone.Desert;
                            MainScript.Main.JourneyData.OnWarped();
                        }

                        if (_menuWarpIndex == 1)
                        {
                            MainScript.Main.JourneyData.Zone = eZone.Swamp;
                            MainScript.Main.JourneyData.OnWarped();
                        }

                        if (_menuWarpIndex == 2)
                        {
                            MainScript.Main.JourneyData.Zone = eZone.Snow;
                            MainScript.Main.JourneyData.OnWarped();
                        }

                        if (_menuWarpIndex == 3)
                        {
                            MainScript.Main.JourneyData.Zone = eZone.Atlantis;
                            MainScript.Main.JourneyData.OnWarped();
                        }

                        MainScript.Main.Island.GameStartedWithWarp = true;
                        SoundEffectManager.Instance.OnMenuAccept();
                        Advance();
                    }
                    else
                    {
                        SoundEffectManager.Instance.OnMenuNo();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves the index one step on up or down, clamped to the range 0 to menu.Length-1, and plays
    /// the navigate sound only when the index actually changed. It then tints the rows and returns
    /// the new index for the caller to store.
    /// </summary>
    private int UpdateMenu(dfLabel[] menu, int index)
    {
        if (_controller.MenuUp)
        {
            int prevIndex  = index;
            // At the top row the Max keeps the index at 0, so no sound plays.
            index = Mathf.Max(index - 1, 0);

            if (prevIndex != index)
            {
                SoundEffectManager.Instance.OnMenuNavigate();
            }
        }
        else if (_controller.MenuDown)
        {
            int prevIndex = index;
            index = Mathf.Min(index + 1, menu.Length - 1);

            if (prevIndex != index)
            {
                SoundEffectManager.Instance.OnMenuNavigate();
            }
        }

        for (int i = 0; i < menu.Length; ++i)
        {
            if (i == index)
            {
                // Color.Lerp clamps t to 1, so once Time.time is past 0.1 s each label takes the
                // focus or white colour at once rather than blending.
                menu[i].Color = Color.Lerp(menu[i].Color, MainScript.Main.ButtonLabelFocus, Time.time * 10.0f);
            }
            else
            {
                menu[i].Color = Color.Lerp(menu[i].Color, Color.white, Time.time * 10.0f);
            }
        }
        return index;
    }

    private static void OnSelectQuit()
    {
        Application.Quit();
        SoundEffectManager.Instance.OnMenuAccept();
    }

    private void OnSelectSettings()
    {
        _screen.gameObject.SetActive(false);
        // The start screen is hidden before the settings state goes on top. OnTop shows it again
        // when that state is popped.
        _stack.Push(new StateSettings(MainScript.Main, _controller, MainScript.Main.Menus.ScreenSettings));
        SoundEffectManager.Instance.OnMenuAccept();
    }

    private void OnSelectTreasureVault()
    {
        _screen.gameObject.SetActive(false);

        // Target menu is hidden below main menu at this point
        _stack.Push(new StateMenuVault(MainScript.Main, true, _screen.Control, false));
        SoundEffectManager.Instance.OnMenuAccept();
    }

    private void OnSelectWarp()
    {
        // If the warp button is locked, only the refusal sound plays and the state stays at
        // StartOptions.
        if (WarpButtonUnlocked())
        {
            _state = eState.TransToWarp;

            // The warp container is activated at full opacity underneath. The start menu then
            // fades off above it during TransToWarp.
            _screen.WarpMenuContainer.gameObject.SetActive(true);
            _screen.WarpMenuContainer.Opacity = 1.0f;

            _screen.TriggerWarp();

            SetWarpNavbar();
            MainScript.Main.Menus.Navbar.TurnOn();

            // The fade takes a third of InTransDuration. For example, 2 s gives 0.66 s.
            _transTween = new Tween(0f, 1f, _screen.InTransDuration * 0.33f);

            SoundEffectManager.Instance.OnMenuAccept();
        }
        else
        {
            SoundEffectManager.Instance.OnMenuNo();
        }
    }

    /// <summary>
    /// Rebuilds a saved run from MainScript.Main.ContinueData and pushes island generation. Every
    /// field is copied before ClearContinueData at the end, which is why that call must stay last.
    /// </summary>
    private void OnSelectContinue()
    {
        // Revert
        MainScript.Main.Island.GameStartedWithWarp = false;
        MainScript.Main.Island.GenerateIslandWithContinue = true;
        SoundEffectManager.Instance.OnMenuAccept();
        MainScript.Main.TrackSessionTablets = 0;

        // Pop previous states
        _stack.Pop();
        _screen.gameObject.SetActive(false);

        MainScript.Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);

        _stack.Pop();

        // Revert to default player
        MainScript.Main.PlayerScript.AvatarToDisplay = eAvatar.Bruce;
        MainScript.Main.PlayerScript.RefreshAvatar();

        MainScript.Main.Menus.FadeQuad.Opacity = 0.0f;
        MainScript.Main.Menus.FadeQuad.gameObject.SetActive(false);

        MainScript.Main.ResetCompleteTrackData();


        // FIX zone
        if (MainScript.Main.JourneyData.Zone == eZone.Tutorial)
        {
            // Default to jungle
            MainScript.Main.JourneyData.Zone = eZone.Jungle;
        }

        Debug.Log("Setting zone to " + MainScript.Main.JourneyData.Zone);

        // Get the data
        ContinueData data = MainScript.Main.ContinueData;

        // Copy over

        // Will become false when needed for generation
        MainScript.Main.Island.GameStartedWithWarp = data.DidGameStartWithWarp;
        MainScript.Main.TrackSessionTablets        = data.TrackSessionTablets;

        // The zone ends up as the one parsed from the saved string, with Jungle as the fallback
        // value. This overwrites the Tutorial check just above.
        MainScript.Main.JourneyData.Zone = data.ZoneAsString.ToEnum(eZone.Jungle);
        MainScript.Main.JourneyData.Position = data.IslandIndex;
        MainScript.Main.JourneyData.NumberOfIslandsPlayed = data.NumberOfIslandsPlayed;

        // Rebuilds ListOfBoardSquares for the restored zone. The loop below then overwrites each
        // square with its saved island values.
        MainScript.Main.JourneyData.InitRandomZone(MainScript.Main.TreasureTracker, MainScript.Main.JourneyData.Zone);

        BoardSquareData[] list = MainScript.Main.JourneyData.ListOfBoardSquares;
        // The loop runs over the board's length and indexes the saved list by the same i, so
        // IslandDataList must hold at least that many entries.
        for (int i = 0; i < list.Length; ++i)
        {
            IslandData islandData               = data.IslandDataList[i];
            list[i].IslandHardness              = islandData.HardnessAsString.ToEnum(eIslandHardness.Easy);
            list[i].IslandRotation              = islandData.IslandRotation;
            list[i].TreasureAmount              = islandData.TreasureAmount;
            list[i].Type                        = islandData.TypeAsString.ToEnum(eBoardSquare.Island);
            list[i].Boss                        = islandData.IsBoss;
            list[i].IslandPosition              = islandData.IslandPosition;
        }

        // Player
        PlayerData playerData                   = data.PlayerData;
        MainScript.Main.PlayerScript.AvatarToDisplay    = playerData.AvatarAsString.ToEnum(eAvatar.Bruce);
        MainScript.Main.PlayerScript.RefreshAvatar();
        // The arrays are cloned so the player does not share them with the continue data that is
        // cleared at the end.
        MainScript.Main.PlayerScript.Upgrades           = (bool[])playerData.Upgrades.Clone();
        MainScript.Main.PlayerScript.Coins              = playerData.Coins;
        MainScript.Main.PlayerScript.Stats.Health       = playerData.Health;
        MainScript.Main.PlayerScript.Stats.XP           = playerData.XP;
        MainScript.Main.PlayerScript.Stats.Gender       = playerData.IsMale ? eGender.Male : eGender.Female;
        MainScript.Main.PlayerScript.HasKey             = playerData.HasKey;

        if (MainScript.Main.PlayerScript.HasKey)
        {
            MainScript.Main.Menus.HUD.KeyItem.gameObject.SetActive(true);
        }

        // Items
        eItemType itemType0  = playerData.Item0AsString.ToEnum(eItemType.None);
        eItemType itemType1  = playerData.Item1AsString.ToEnum(eItemType.None);
        eItemType itemType2  = playerData.Item2AsString.ToEnum(eItemType.None);
        eItemType itemType3  = playerData.Item3AsString.ToEnum(eItemType.None);

        // Saved items fill free slots in order 0 to 3. Once no slot is free, the remaining items
        // are skipped.
        if (MainScript.Main.PlayerScript.IsThereAFreeItemSlot())
            MainScript.Main.PlayerScript.SetSecondaryItem(itemType0);
        if(MainScript.Main.PlayerScript.IsThereAFreeItemSlot())
            MainScript.Main.PlayerScript.SetSecondaryItem(itemType1);
        if (MainScript.Main.PlayerScript.IsThereAFreeItemSlot())
            MainScript.Main.PlayerScript.SetSecondaryItem(itemType2);
        if (MainScript.Main.PlayerScript.IsThereAFreeItemSlot())
            MainScript.Main.PlayerScript.SetSecondaryItem(itemType3);

        // Crew
        for (int i = 0; i < data.CrewDataList.Length; ++i)
        {
            // Each saved crew member gets a fresh prefab instance, whose defaults are then
            // overwritten with the saved values.
            GameObject newCrew = (GameObject)GameObject.Instantiate(MainScript.Main.PrefabCrewMaster);
            newCrew.name = "crew_loaded_from_continue";

            // Get stats
            CrewStats stats = newCrew.GetComponent<CrewStats>();

            // Inactive crew are not active gameObjects
            if (stats.Brain.Floater)
            {
                if (stats.Brain.Floater.gameObject.activeSelf)
                {
                    stats.Brain.Floater.gameObject.SetActive(false);
                }
            }

            if (stats.gameObject.activeSelf)
            {
                stats.gameObject.SetActive(false);
            }



            // Restore stats
            CrewData crewData = data.CrewDataList[i];

            stats.Archetype            = crewData.AvatarAsString.ToEnum(eCrewType.Bruce_v1);
            stats.Gender               = crewData.IsMale ? eGender.Male : eGender.Female;
            stats.RefreshAvatar();
            stats.Traits               = (eCrewTrait[])crewData.Traits.Clone();
            stats.Health               = crewData.Health;
            stats.Brain.LifeSystem.LifeToGive = crewData.LifeToGive;

            // Loaded crew are marked as already hired and following. This means they join the
            // player's follow line and stowed list rather than going through hiring again.
            stats.Brain.Tracker.Hired  = true;
            stats.Brain.FirstTimeHired = false;
            stats.State                = eCrewState.Following;

            // Store in follow queue
            MainScript.Main.PlayerScript.Line.AddFollower(stats);
            MainScript.Main.PlayerScript.AddStowedCrew(stats);

            // Set parent
            stats.gameObject.transform.parent = MainScript.Main.PlayerObject.transform;
        }

        // Prevent following in front of player
        MainScript.Main.PlayerScript.Line.PauseFollowers(true);

        // Stats
        MainScript.Main.StatTracking.SaveStats   = data.SaveStats.Clone();
        MainScript.Main.StatTracking.SessionStats = data.SessionStats.Clone();

        // Push into level generation state
        StateChooseIsland state   = new StateChooseIsland(MainScript.Main.ChooseIslandSettings);
        // The new state is pushed before TurnOn is called on it.
        _stack.Push(state);
        state.TurnOn();

        // Destroy
        MainScript.Main.ClearContinueData();
    }

    private void OnSelectNewGame()
    {
        MainScript.Main.Island.GameStartedWithWarp = false;
        MainScript.Main.Island.GenerateIslandWithContinue = false;
        Advance();
        SoundEffectManager.Instance.OnMenuAccept();
    }

    /// <summary>
    /// The label order written here must match the index switch in Update: Continue if present,
    /// then New Game, Warp, Vault, Settings, Quit.
    /// </summary>
    public void OnEnter(object data = null)
    {
        Debug.Log("Is continue data null? " + (MainScript.Main.ContinueData == null));

        _screen.StartMenuContainer.gameObject.SetActive(true);

        // Store current main camera position - we will restore this then go back to warp position if ordered
        StoreMainCameraTransform();

        // The front-end camera is used only as a source of position, rotation and projection
        // values for the main camera.
        _screen.FrontEndCamera.gameObject.SetActive(false);

        MoveCameraToStart();

        // Setup menu
        int menuIndex = 0;
        if (MainScript.Main.ContinueData != null)
        {
            _screen.StartMenuLabels[menuIndex].Text = Localisation.Get("CONTINUE_PROMPT");
            ++menuIndex;
        }

        _screen.StartMenuLabels[menuIndex].Text = Localisation.Get("NEW_GAME");
        ++menuIndex;

        // Setup warp menu
        _screen.StartMenuLabels[menuIndex].Text = Localisation.Get("WARP");
        // Only the sprite changes when the warp button is locked. OnSelectWarp checks the lock
        // again when the row is chosen.
        if (WarpButtonUnlocked())
        {
            _screen.Buttons[menuIndex].Sprite.SpriteName = "startscreen_button";
        }
        else
        {
            _screen.Buttons[menuIndex].Sprite.SpriteName = "startscreen_button_locked";
        }
        ++menuIndex;

        _screen.StartMenuLabels[menuIndex].Text = Localisation.Get("TREASURE_VAULT");
        ++menuIndex;
        _screen.StartMenuLabels[menuIndex].Text = Localisation.Get("SETTINGS");
        ++menuIndex;
        _screen.StartMenuLabels[menuIndex].Text = Localisation.Get("QUIT");

        // Hide env base
        MainScript.Main.CameraController.IsoCamera.DisableAllEnvEffects();
        MainScript.Main.CameraController.IsoCamera.EnableJungleEffects();

        _screen.gameObject.SetActive(true);
        MainScript.Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);

        MainScript.Main.Menus.StartMenu.Backing.gameObject.SetActive(true);
        _state = eState.StartOptions;

        SoundEffectManager.Instance.MusicController.FadeIn(eMusicTrack.FrontEnd);

        for(int i = 0; i < _screen.StartMenuLabels.Length; ++i)
        {
            if (i == _menuIndex)
            {
                // With t fixed at 1, Lerp returns the target colour, so labels snap straight to
                // their focus or white state.
                _screen.StartMenuLabels[i].Color = Color.Lerp(_screen.StartMenuLabels[i].Color, MainScript.Main.ButtonLabelFocus, 1.0f);
            }
            else
            {
                _screen.StartMenuLabels[i].Color = Color.Lerp(_screen.StartMenuLabels[i].Color, Color.white, 1.0f);
            }
        }

        for (int i = 0; i < _screen.WarpMenuLabels.Length; ++i)
        {
            if (i == _menuIndex)
            {
                _screen.WarpMenuLabels[i].Color = Color.Lerp(_screen.WarpMenuLabels[i].Color, MainScript.Main.ButtonLabelFocus, 1.0f);
            }
            else
            {
                _screen.WarpMenuLabels[i].Color = Color.Lerp(_screen.WarpMenuLabels[i].Color, Color.white, 1.0f);
            }

            // Setup lock state
            if (CanWarpToZone(i))
            {
                _screen.WarpButtons[i].Sprite.SpriteName = "startscreen_button";

                if(i == 0)
                {
                    _screen.WarpMenuLabels[0].Text = Localisation.Get("WARP_MENU_DESERT");
                }

                if (i == 1)
                {
                    _screen.WarpMenuLabels[1].Text = Localisation.Get("WARP_MENU_SWAMP");
                }

                if (i == 2)
                {
                    _screen.WarpMenuLabels[2].Text = Localisation.Get("WARP_MENU_SNOW");
                }

                if (i == 3)
                {
                    _screen.WarpMenuLabels[3].Text = Localisation.Get("WARP_MENU_ATLANTIS");
                }
            }
            else
            {
                _screen.WarpButtons[i].Sprite.SpriteName = "startscreen_button_locked";
                _screen.WarpMenuLabels[i].Text = Localisation.Get("UNKNOWN");
            }
        }
    }

    /// <summary>
    /// Warp rows start at zone 2, so row i needs ZoneUnlocked of at least i+2. For example,
    /// ZoneUnlocked 3 allows rows 0 and 1. With ZoneUnlocked 1 or less, no row passes.
    /// </summary>
    private bool CanWarpToZone(int i)
    {
        return i <= (MainScript.Main.UserSettings.ZoneUnlocked - 2); // Warps to zone 2 onwards
    }

    /// <summary>
    /// The debug flag can open the warp menu even when ZoneUnlocked is 1. In that case
    /// CanWarpToZone refuses every row.
    /// </summary>
    public bool WarpButtonUnlocked()
    {
        return MainScript.Main.UserSettings.ZoneUnlocked > 1 || MainScript.Main.DebugWarpScreen; // Warps to zone 2 onwards
    }

    void StoreMainCameraTransform()
    {
        // The position and rotation are kept on a scene transform. The projection values and edge
        // depth go into the fields.
        Transform transStore = _screen.CameraTransformStore.transform;
        Transform trans      = MainScript.Main.CameraController.IsoCamera.gameObject.transform;

        transStore.position = trans.position;
        transStore.rotation = trans.rotation;

        _fov = MainScript.Main.CameraController.IsoCamera.gameObject.GetComponent<Camera>().fieldOfView;
        _far = MainScript.Main.CameraController.IsoCamera.gameObject.GetComponent<Camera>().farClipPlane;
        _near = MainScript.Main.CameraController.IsoCamera.gameObject.GetComponent<Camera>().nearClipPlane;

        EdgeDetectEffectNormalsPS4 edge = trans.gameObject.GetComponent<EdgeDetectEffectNormalsPS4>();
        _edgeDetectSenseDepth = edge.sensitivityDepth;
    }

    /// <summary>
    /// Undoes MoveCameraToStart: puts back the saved pose and clip planes and turns the vignette on
    /// again. The edge depth is set to 6.0 rather than to _edgeDetectSenseDepth.
    /// </summary>
    void RestoreMainCameraTransform()
    {
        Transform transStore = _screen.CameraTransformStore.transform;
        Transform trans      = MainScript.Main.CameraController.IsoCamera.gameObject.transform;

        trans.position = transStore.position;
        trans.rotation = transStore.rotation;

        MainScript.Main.CameraController.IsoCamera.gameObject.GetComponent<Camera>().fieldOfView = _fov;
        MainScript.Main.CameraController.IsoCamera.gameObject.GetComponent<Camera>().nearClipPlane = _near;
        MainScript.Main.CameraController.IsoCamera.gameObject.GetComponent<Camera>().farClipPlane = _far;
        MainScript.Main.CameraController.IsoCamera.GetComponent<ImageEffectsBridge>().SetVignette(true);

        EdgeDetectEffectNormalsPS4 edge = trans.gameObject.GetComponent<EdgeDetectEffectNormalsPS4>();
        edge.sensitivityDepth = 6.0f; // Hardcoded for this task sorry
    }

    public void OnExit()
    {
        _screen.gameObject.SetActive(false);
        MainScript.Main.CameraController.IsoCamera.GetComponent<ImageEffectsBridge>().SetVignette(true);

        // Restoring here as well as in Advance means the gameplay camera is back whichever way the
        // state leaves the stack.
        RestoreMainCameraTransform();
    }

    /// <summary>
    /// Called when a state pushed above this one is popped. It shows the screen again and returns
    /// the camera to the front-end pose that Advance or the pushed state changed.
    /// </summary>
    public void OnTop()
    {
        // Hide env base
        MainScript.Main.CameraController.IsoCamera.DisableAllEnvEffects();
        MainScript.Main.CameraController.IsoCamera.EnableJungleEffects();

        MainScript.Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);

        _screen.gameObject.SetActive(true);

        // The warp navbar is set up again only if the warp list was open when the other state was
        // pushed.
        if(_state == eState.WarpOptions)
        {
            SetWarpNavbar();

            MainScript.Main.Menus.Navbar.TurnOn();
        }

        MoveCameraToStart();
    }

    void SetWarpNavbar()
    {
        MainScript.Main.Menus.Navbar.Reset();
        MainScript.Main.Menus.Navbar.SetLegend("LEGEND_WARP");
        MainScript.Main.Menus.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);
        MainScript.Main.Menus.Navbar.SetTip(1, eControlIcon.Accept, "WARP", true);
    }

    /// <summary>
    /// Copies the front-end camera's pose, field of view and clip planes onto the main camera,
    /// turns the vignette off and uses a lower edge-detect depth of 1.5.
    /// </summary>
    void MoveCameraToStart()
    {
        Transform trans      = MainScript.Main.CameraController.IsoCamera.gameObject.transform;
        Transform sceneTrans = _screen.FrontEndCamera.gameObject.transform;

        trans.position = sceneTrans.position;
        trans.rotation = sceneTrans.rotation;

        trans.gameObject.GetComponent<Camera>().fieldOfView = _screen.FrontEndCamera.gameObject.GetComponent<Camera>().fieldOfView;
        trans.gameObject.GetComponent<Camera>().nearClipPlane = _screen.FrontEndCamera.gameObject.GetComponent<Camera>().nearClipPlane;
        trans.gameObject.GetComponent<Camera>().farClipPlane = _screen.FrontEndCamera.gameObject.GetComponent<Camera>().farClipPlane;

        // Set effects
        MainScript.Main.CameraController.IsoCamera.GetComponent<ImageEffectsBridge>().SetVignette(false);
        EdgeDetectEffectNormalsPS4 edge = trans.gameObject.GetComponent<EdgeDetectEffectNormalsPS4>();
        edge.sensitivityDepth = 1.5f;
    }

    public string DebugInfo { get { return Id; } }

    /// <summary>
    /// Restores the gameplay camera first, then hides the menu and pushes character select. Both
    /// New Game and a successful warp reach this point.
    /// </summary>
    public void Advance()
    {
        RestoreMainCameraTransform();

        _screen.gameObject.SetActive(false);

        MainScript.Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(true);

        if (MainScript.Main.Menus.StartMenu.Backing.activeSelf)
        {
            MainScript.Main.Menus.StartMenu.Backing.SetActive(false);
        }

        _stack.Push(new StateCharacterSelect(_stack, MainScript.Main.Menus.ScreenCharacterSelect, _controller));
    }
}
