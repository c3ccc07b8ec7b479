/*
 * Drives the full-screen reveal shown after a treasure is picked up, using the tuning values and
 * UI references held on ScreenTreasureFound. StateTreasureFound steps through MenuIn,
 * RevealTreasure, Hold and MenuOut, each stage driven by a Tween that Update advances by frame
 * time while the mesh, shine lines and rays keep spinning. OnEnter resets the screen elements to
 * their start pose and asks the TreasureTracker which collection slot to fade in; OnExit undoes
 * the pause, HUD and navbar changes. TreasureToReveal must be set before the state is pushed,
 * since OnEnter reads it.
 */
using UnityEngine;


public class ScreenTreasureFound : MonoBehaviour
{
	public dfControl BannerControl;
	public UITreasureCollection Collection;
	public dfLabel TitleText;
	public GameObject Sparkle;
	public GameObject ShineLines;
	public UI3DTreasure TreasureMesh;
	public dfControl Rays;
	public GameObject[] RevealSparkles;
	[ShowFor("USER-PROGRAMMER")]
	public float MenuInSecs = 1f;
	public float BannerStartY = 186f;
	public float BannerEndY = 220f;
	public float CollectionStartY = 676f;
	public float CollectionEndY = 576f;
	public float SpinSpeedStart = 50f;
	public float SpinSpeedSEnd = 5f;
	public Vector3 StartTreasureScale = new Vector3(0.01f, 0.01f, 0.01f);
	public Vector3 EndTreasureScale = new Vector3(0.38f, 0.38f, 0.38f);
	public float HoldTime = 3f;
	public float RevealDelay = 2f;
}


public class StateTreasureFound : IState
{
    public static readonly string Id = "StateTreasureFound";
	private ScreenTreasureFound _screen;
	private MainScript _main;
	private Controller _controller;
	
	public enum eState { MenuIn, RevealTreasure, Hold, MenuOut };
	
	private eState _state;
	private Tween _menuInTween;
	private Tween _menuOutTween;
	private Tween _revealTreasureTween;
	
	private float _spinSpeed = 100;
	private float _treasureAngle = 0f;
	
	/// <summary>
	/// Slot index within the shown collection, from FillCollectionForReveal; it picks the
	/// RevealSparkles entry and the foreground to fade.
	/// </summary>
	private int _treasureIndex;
    private float _holdCounter = 0f;
    private float _revealPauseCount = 0f;

	public StateTreasureFound( MainScript main, ScreenTreasureFound screen ) {
		_main = main;
		_screen = screen;
		_controller = _main.Controller;		
		_screen.TitleText.Text = Localisation.Get("TITLE_TREASURE_FOUND");
	}

	public string IdForCompare { get { return Id; } }

    public int TreasureToReveal { get; set; }

	public void Update () {
		// The angle wraps with % 360 so it stays below 360 however long the screen runs.
		_treasureAngle = (_treasureAngle + Time.deltaTime * _spinSpeed) % 360f;
		_screen.TreasureMesh.transform.localRotation = Quaternion.AngleAxis(_treasureAngle, Vector3.up);
		_screen.ShineLines.transform.Rotate(Vector3.forward, Time.deltaTime * 6f);
		_screen.Rays.transform.Rotate(Vector3.forward, Time.deltaTime * 5f);
		
		switch (_state) {
		
		case eState.MenuIn:
			// The finish check comes before the tween update, so the switch to RevealTreasure
			// happens on the frame after the tween ends, and the rest of this case still runs that
			// frame.
			if (_menuInTween.IsFinished()) {
				_screen.Sparkle.gameObject.SetActive(true);
				_screen.ShineLines.gameObject.SetActive(true);
				_revealTreasureTween = new Tween(0f, 1f, 0.3f, Tween.EaseOutCirc);
				_state = eState.RevealTreasure;
				_screen.RevealSparkles[_treasureIndex].gameObject.SetActive(true);
			}
			
			_menuInTween.Update(Time.deltaTime);
			float value = _menuInTween.Value;
			_spinSpeed = Mathf.Lerp(_screen.SpinSpeedStart, _screen.SpinSpeedSEnd, value);
			
			SetControlPosition(_screen.Collection.Control, Mathf.Lerp(_screen.CollectionStartY, _screen.CollectionEndY, value));
			_screen.Collection.Control.Opacity = value;

			SetControlPosition(_screen.BannerControl, Mathf.Lerp(_screen.BannerStartY, _screen.BannerEndY, value));
			_screen.BannerControl.Opacity = value;
			
			_screen.Rays.Opacity = value;
			
			// Sparkle and shine lines turn on halfway through the menu-in tween rather than
			// waiting for it to end.
			if (value > 0.5f) {
				_screen.ShineLines.gameObject.SetActive(true);
				_screen.Sparkle.gameObject.SetActive(true);
			}
			_screen.TreasureMesh.transform.localScale = Vector3.Lerp(_screen.StartTreasureScale, _screen.EndTreasureScale, value);
			
			// Replacing the tween with a zero-length one from 1 to 1 skips the slide-in and snaps
			// the screen to its end pose.
			if (_controller.MenuAccept || _controller.DeclinePressed) {
				_menuInTween = new Tween(1f,1f,0f);
			}
            break;

        case eState.RevealTreasure:
            if (_controller.MenuAccept || _controller.MenuBack) {
                // Accept or back jumps the pause counter past RevealDelay and makes the fade
                // instant; e.g. RevealDelay 2 sets it to 3.
                _revealPauseCount = _screen.RevealDelay + 1f;
                _revealTreasureTween = new Tween(1f, 1f, 0f);
            }
            _revealPauseCount += Time.deltaTime;
            // Returns rather than breaks, so during the pause only the spin code above runs until
            // RevealDelay seconds have passed.
            if (_revealPauseCount < _screen.RevealDelay)
                return;
            _revealTreasureTween.Update(Time.deltaTime);
            float revealWhite = _revealTreasureTween.Value;			
			_screen.Collection.Foregrounds[_treasureIndex].Opacity = revealWhite;
			if (_revealTreasureTween.IsFinished()) {
				_state = eState.Hold;
			}
            break;

		case eState.MenuOut:
			if (_menuOutTween.IsFinished()) {
				// Once the out tween ends the state pops itself off the main stack.
				_main.States.Pop();
				return;
			}
			_menuOutTween.Update(Time.deltaTime);
			float valueDec = _menuOutTween.Value;

			SetControlPosition(_screen.Collection.Control, Mathf.Lerp(_screen.CollectionStartY, _screen.CollectionEndY, valueDec));
			_screen.Collection.Control.Opacity = valueDec;
			_screen.Rays.Opacity = valueDec;
			// Scale is kept at least 0.001 of the end scale so the mesh is never scaled to zero.
			_screen.TreasureMesh.transform.localScale = Mathf.Max(0.001f, valueDec) * _screen.EndTreasureScale;

			SetControlPosition(_screen.BannerControl, Mathf.Lerp(_screen.BannerStartY, _screen.BannerEndY, valueDec));
			_screen.BannerControl.Opacity = valueDec;
			break;

		case eState.Hold:				
			// Accept also presses navbar button 0, back only leaves; without input, HoldTime
			// seconds, 3 by default, end the hold on their own.
			if (_controller.MenuAccept) {
				ToMenuOut();
				_main.Menus.Navbar.PressButton(0);
			}
			if (_controller.MenuBack) {
				ToMenuOut();
			}

            // Hold and wait in this menu for HoldTime seconds until auto exit menu
            _holdCounter += Time.deltaTime;
            if (_holdCounter > _screen.HoldTime)
            {
                ToMenuOut();
            }
			break;
		}
	}

	public void ToMenuOut() {
		// A 0.3 s tween from 1 down to 0 makes the MenuOut case play the menu-in motion backwards.
		_menuOutTween = new Tween(1f, 0f, 0.3f);
		_screen.ShineLines.gameObject.SetActive(false);
		_screen.Sparkle.gameObject.SetActive(false);
		_screen.RevealSparkles[_treasureIndex].gameObject.SetActive(false);
		_state = eState.MenuOut;
	}

	private void SetControlPosition(dfControl control, float yPos) {
		Vector3 pos = control.Position;
		// y is stored negated, so callers pass positive distances such as BannerStartY 186.
		pos.y = -yPos;
		control.Position = pos;
	}

	public void OnEnter (object data=null) {
		CutSceneOps.SoftPause.DoPause(true);
		_screen.gameObject.SetActive(true);
		_menuInTween = new Tween(0f, 1f, _screen.MenuInSecs);
		_screen.Rays.Opacity = 0;
		SetControlPosition(_screen.BannerControl, _screen.BannerStartY);
		SetControlPosition(_screen.Collection.Control, _screen.CollectionStartY);
		_screen.BannerControl.Opacity = 0;
		_screen.Sparkle.gameObject.SetActive(false);
		_screen.ShineLines.gameObject.SetActive(false);
		_main.Menus.Navbar.Reset();
		_main.Menus.Navbar.SetLegend("LEGEND_TREASURE_FOUND");
		_main.Menus.Navbar.SetTip(0, eControlIcon.Accept, "OK", true);
		_main.Menus.Navbar.TurnOn();

		_screen.TreasureMesh.transform.localScale = _screen.StartTreasureScale;
		_screen.Collection.Control.Opacity = 0f;
		_spinSpeed = _screen.SpinSpeedStart;

        Debug.Log("Treasure to reveal:" + TreasureToReveal);
        // It prepares the set's display with the new treasure's foreground at opacity 0 for
        // RevealTreasure to fade up.
        _treasureIndex = _main.TreasureTracker.FillCollectionForReveal(_screen.Collection, TreasureToReveal);
        _screen.TreasureMesh.SetTreasure(TreasureToReveal);

        _holdCounter = 0f;
        _revealPauseCount = 0f;
        _state = eState.MenuIn;
        // PauseCritter and the soft pause are set on entry and cleared in OnExit, so the two stay
        // paired.
        _main.PauseCritter = true;
        _main.PlayerScript.StandStill();
        _main.JourneyData.Current.TreasureCollected++;
        SoundEffectManager.Instance.OnTreasureFound();
	}

	public void OnExit () {
		CutSceneOps.SoftPause.DoPause(false);
		_screen.gameObject.SetActive(false);
		for (int i = 0; i < _screen.RevealSparkles.Length; i++)
			_screen.RevealSparkles[i].gameObject.SetActive(false);
		_main.Menus.Navbar.TurnOff();
		_main.Menus.HUD.gameObject.SetActive(true);
		_main.Menus.HUD.Opacity = 1f;
		_main.TreasureTracker.DiscoverTreasure(TreasureToReveal);
		_main.PauseCritter = false;
	}

	public void OnTop () {

	}
	public string DebugInfo { get { return Id; } }
}
