/*
 * Shows the treasure vault. OnEnter sets up the navbar, places the discovered label and count,
 * fills each collection panel from the TreasureTracker and fades out the HUD and an optional
 * parent control; OnExit restores them. Update pops the state when back is pressed.
 */
using UnityEngine;

public class StateMenuVault : IState
{
	public const string Id = "menu_vault";
	private ScreenVault _screen;
	private TreasureTracker _treasureTracker;
	private Controller _controller;
	private MainScript _main;
	public string IdForCompare { get { return Id; } }
    public bool RestoreHud { get; set; }
    public bool WasOpenedFromStartScreen { get; set; }
    dfControl _parentState;

	/// <summary>
	/// parent may be null; restoreHud false leaves the HUD faded out on exit.
	/// </summary>
	public StateMenuVault(MainScript main, bool openedFromStartScreen, dfControl parent = null, bool restoreHud = true) {
		_main = main;
		_treasureTracker = _main.TreasureTracker;
		_screen = _main.Menus.ScreenVault;
		_controller = _main.Controller;
		_parentState = parent;
        RestoreHud = restoreHud;
        WasOpenedFromStartScreen = openedFromStartScreen;
    }

    public void Update() {
		// The state polls the controller itself before reading MenuBack.
		_controller.Update();

		if (_controller.MenuBack) {
            SoundEffectManager.Instance.OnMenuBack();
            _main.Menus.Navbar.PressButton(0);
            _main.States.Pop();
            return;
        }
	}
	
	public void OnEnter(object data=null) {
		_main.Menus.Navbar.TurnOn();
		_main.Menus.Navbar.Reset();
		_main.Menus.Navbar.SetLegend("LEGEND_TREASURE_VAULT");
        _main.Menus.Navbar.SetTip(0, eControlIcon.Decline, "BACK", true);

        _screen.gameObject.SetActive(true);

		_screen.DiscoveredLabel.Text = Localisation.Get("DISCOVERED_COLON");
		if (ScreenVault.FirstTime == false) {
			ScreenVault.LabelPosY = _screen.DiscoveredLabel.Position.y;
			ScreenVault.ValuePosY = _screen.DiscoveredValue.Position.y;
			ScreenVault.FirstTime = true;
		}
		// Both labels are placed at their static baseline minus the value of TreasureTitleHack,
		// recomputed on each entry.
		var pos = _screen.DiscoveredLabel.Position;
		pos.y = ScreenVault.LabelPosY - MainScript.Main.TreasureTitleHack();
		_screen.DiscoveredLabel.Position = pos;

        // Two-digit count, e.g. 7 discovered shows as 07.
        _screen.DiscoveredValue.Text = string.Format("{0:00}", _treasureTracker.IntDiscovered);
		pos = _screen.DiscoveredValue.Position;
		pos.y = ScreenVault.ValuePosY - MainScript.Main.TreasureTitleHack();
		_screen.DiscoveredValue.Position = pos;

		CreateCollections();

        _main.Menus.HUD.Opacity = 0;
        // A null parent is allowed; only a given control is faded.
        if (_parentState != null) {
            _parentState.Opacity = 0;
        }

	}

	private void CreateCollections() {
		// Panel i shows collection i, so CollectionList must hold no more entries than the tracker
		// has collections.
		for (int i = 0; i < _screen.CollectionList.Length; i++) {
			_treasureTracker.InitCollection(_screen.CollectionList[i], i);
		}
	}

	public void OnExit() {
		_main.Menus.Navbar.TurnOff();
        _screen.gameObject.SetActive(false);
        _main.Menus.HUD.ControlParent.enabled = true;
        if (_parentState != null) {
            _parentState.Opacity = 1.0f;
        }
        if (RestoreHud) {      
            _main.Menus.HUD.Opacity = 1f;
        }

        ClearCollections();
	}
	
	private void ClearCollections() {
	}
	
	public void OnTop() {

	}
	public string DebugInfo { get { return Id; } }
}
