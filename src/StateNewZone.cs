/// <summary>
/// Shows the stats screen with a single OK tip; in this document it is pushed by StateSail after a
/// boss level. OnEnter fills the tracked stats before telling stat tracking the zone finished, and
/// sets ZOrder 102 for the screen and 103 for the navbar so the tip draws above it. Update waits
/// for Accept, animates navbar button 0 and pops this state; OnExit hides the screen.
/// </summary>
public class StateNewZone : IState
{
	private ScreenStats _screen;
	private Controller _controller;
	private MainScript _main;
	private UINavbar _navbar;
	private StateStack _stack;
	public const string Id = "new_z";

	public StateNewZone(MainScript main, Controller controller, ScreenStats screen)
	{
		_screen = screen;
		_controller = controller;
		_main = main;
		_navbar = _main.Menus.Navbar;
		_stack = main.States;
	}

    public string IdForCompare
    {
        get { return Id; }
    }

    private void SetupNavbar()
    {
        _navbar.Reset();
        _navbar.SetLegend("LEGEND_VIEW_STATS");
        _navbar.SetTip(0, eControlIcon.Accept, "OK", true);
        _navbar.TurnOn();
    }

	public void Update()
	{
        _controller.Update();
        if(_controller.MenuAccept)
        {
            _navbar.PressButton(0);
            _stack.Pop();
            return;
        }
	}

	public void OnEnter(object data = null)
	{
		_screen.gameObject.SetActive(true);
		_screen.SetTrackedStats();
		MainScript.Main.StatTracking.OnZoneFinished();
        SetupNavbar();

        _screen.Control.ZOrder = 102;
        _navbar.Panel.ZOrder = 103;
	}

	public void OnExit()
	{
        _screen.gameObject.SetActive(false);
    }
    public void OnTop() {}
    public string DebugInfo
    {
        get { return "New Zone"; }
    }
}
