/*
 * Runs the character select menu as a state machine on the state stack. Select moves between eight
 * slots, and each slot maps to an avatar through ShuffledCharOrder, which U.Shuffle processes once
 * in the constructor. Accepting goes through WaitForPosition, WaitForAnimation and WaitForFade,
 * then Advance replaces the menu states. Back pops and enters Exiting. OnEnter builds one
 * indicator icon per slot, and OnExit destroys them and applies the chosen avatar to the player.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StateCharacterSelect : IState
{
    public const string Id = "credits";

    public enum eState
    {
        Select,        
        WaitForPosition,
        WaitForAnimation,
        WaitForFade,
        Exiting
    }

    public string IdForCompare { get { return StateCharacterSelect.Id; } }

    ScreenCharSelect _screen;
    Controller _controller;
    StateStack _stack;
    eState _state;
    int _npcIndex;
    int _lastDir;
    Tween _fadeTween;

    private const int NumberOfPCs = 8;
    /// <summary>
    /// Maps a slot index to an eAvatar value. It is filled with 0 to 7 and set up only in the
    /// constructor, so the mapping persists across re-entries.
    /// </summary>
    int[] ShuffledCharOrder = null;

    List<dfSprite> Icons = new List<dfSprite>();
    float _baseScale = 0.75f;
    float _focusScale = 1f;
    float _focusSpeed = 15f;
    float _waitCounter = -1f;
    Vector3 _dotScaleVec = Vector3.one;

    public StateCharacterSelect(StateStack stack, ScreenCharSelect screen, Controller controller)
    {
        _stack = stack;
        _controller = controller;
        _screen = screen;
        
        ShuffledCharOrder = new int[NumberOfPCs];
        for (int i = 0; i < NumberOfPCs; ++i)
        {
            ShuffledCharOrder[i] = i;
        }

        U.Shuffle(ShuffledCharOrder);
    }

    void IState.Update()
    {
        // DebugNoUpdate freezes everything. DebugNoUpdatePartial still reads the controller but
        // skips the menu logic.
        if(_screen.DebugNoUpdate)
        {
            return;
        }

        _controller.Update();

        if(_screen.DebugNoUpdatePartial)
        {
            return;
        }

        _screen.Navbar.ManualUpdate(Time.deltaTime);

        UpdateListIndicatorDots(Time.deltaTime);
        
        // Once the scenery can swap in the avatar for the current slot, it replaces it using the
        // last move direction and re-enables the confirm tip.
        if(_screen.BackingScenery.CanReplace((eAvatar)ShuffledCharOrder[_npcIndex]))
        {
            _screen.BackingScenery.Replace((eAvatar)ShuffledCharOrder[_npcIndex], _lastDir);
            _screen.Navbar.SetTip(1, eControlIcon.Accept, "CONFIRM", enabled: true);
        }

        switch (_state)
        {
            case eState.Exiting:
                // Pops once the navbar's press animation has finished, or when the navbar is off
                // or inactive. The early return skips the state switch's trailing code.
                if(_screen.Navbar.IsButtonPressFinished || _screen.Navbar.IsOn == false || _screen.Navbar.gameObject.activeSelf == false)
                {
                    _stack.Pop();
                }
                return;

            case eState.Select:
                if (_controller.MenuBack)
                {
                    Back();
                }
                else if (_controller.MenuLeft)
                {
                    var prevIndex = _npcIndex;
                    // Slot changes clamp at 0 and 7 with no wraparound. Sound and direction update
                    // only when the index actually moved: 1 for left, -1 for right.
                    _npcIndex = Mathf.Max(0, _npcIndex-1);
                    if (prevIndex != _npcIndex)
                    {
                        SoundEffectManager.Instance.OnMenuNavigate();
                        _lastDir = 1;
                    }
                }
                else if (_controller.MenuRight)
                {
                    var prevIndex = _npcIndex;
                    _npcIndex = Mathf.Min(NumberOfPCs-1, _npcIndex + 1);
                    if (prevIndex != _npcIndex)
                    {
                        SoundEffectManager.Instance.OnMenuNavigate();
                        _lastDir = -1;
                    }
                }
                else if (_controller.MenuAccept)
                {
                    // Accept is ignored until the avatar entering the scene matches the selected
                    // slot.
                    if(_screen.BackingScenery.EnteringAvatar == (eAvatar)ShuffledCharOrder[_npcIndex])
                    {                        
                        _screen.BackingScenery.CanIdle = false;
                        _state = eState.WaitForPosition;
                        _screen.Navbar.PressButton(1);
                        _screen.Navbar.TurnOff();
                    }
                }
                break;

            case eState.WaitForPosition:
                // wait for character to get to icon
                if(_screen.BackingScenery.IsAvatarCentral((eAvatar)ShuffledCharOrder[_npcIndex]))
                {
                    // Starts the selection animation and arms the post-animation wait from the
                    // scenery's seconds value.
                    _screen.BackingScenery.PlaySelectedAnim();
                    _state = eState.WaitForAnimation;
                    _waitCounter = _screen.BackingScenery.SecsToWaitAfterAirPunchAnim;
                }
                break;

            case eState.WaitForAnimation:
                ZoomIn(_screen.BackingScenery.ZoomSpeed);
                _waitCounter = _waitCounter - Time.deltaTime;

                // When the wait runs out, a one-second 0-to-1 tween starts that drives the fade
                // quad's opacity, and the music begins fading out.
                if(_waitCounter <= 0f)
                {
                    _fadeTween = new Tween(0f, 1f, 1f, Tween.EaseOutExpo);
                    MainScript.Main.Menus.FadeQuad.gameObject.SetActive(true);
                    MainScript.Main.Menus.FadeQuad.Opacity = 0;
                    Debug.Log("Fade out music");
                    SoundEffectManager.Instance.MusicController.FadeOut();
                    _state = eState.WaitForFade;
                }

                break;

            case eState.WaitForFade:
                _fadeTween.Update(Time.deltaTime);
                ZoomIn(_screen.BackingScenery.ZoomSpeed);
                MainScript.Main.Menus.FadeQuad.Opacity = _fadeTween.Value;

                // The fade quad is fully opaque when the tween finishes, and the stack changes
                // hidden behind it.
                if (_fadeTween.IsFinished())
                {
                    Advance();
                }
                break;
        }
    }

    void IState.OnEnter(object data = null)
    {
        MainScript.Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(true);
        MainScript.Main.Menus.StartMenu.Backing.gameObject.SetActive(false);

        MainScript.Main.CameraController.IsoCamera.DisableAllEnvEffects();
        MainScript.Main.CameraController.IsoCamera.EnableJungleEffects();
        MainScript.Main.CameraController.IsoCamera.transform.rotation = Quaternion.Euler(_screen.BackingScenery.CameraEulerRotation);
        
        _screen.gameObject.SetActive(true);
        _screen.BackingScenery.gameObject.SetActive(true);
        _screen.Navbar.Reset();
        _screen.Navbar.SetLegend("LEGEND_CHOOSE_CHARACTER");
        var pos = 0;
        _screen.Navbar.SetTip(pos, eControlIcon.Decline, "BACK", enabled: true);
        pos++;
        _screen.Navbar.SetTip(pos, eControlIcon.Accept, "CONFIRM", enabled: true);
        pos++;
        _screen.Navbar.SetTip(pos, eControlIcon.LeftStick, "SELECT", enabled: true);
        _screen.Navbar.TurnOn();

        _screen.Backing.Opacity = 0f;

        _screen.BackingScenery.gameObject.SetActive(true);
        _screen.BackingScenery.ShowAvatars();

        var iconSize = 48;
        var iconSpacing = 14;
        // Eight 48-wide icons plus eight 14-wide gaps give 496. For an 800-wide control the centre
        // is 400, so icon 0 sits at 152 and icon 7 at 586.
        int totalWidth = (NumberOfPCs * iconSize) + (NumberOfPCs * iconSpacing);
        var centerView = (int)_screen.Control.Width / 2;

        for (int i = 0; i < NumberOfPCs; ++i)
        {
            var icon = _screen.Control.AddControl<dfSprite>();
            icon.SpriteName = "pip_bright";
            icon.Color = Color.white;
            icon.Pivot = dfPivotPoint.MiddleCenter;

            Icons.Add(icon);
            // determine left pos not center
            int x = centerView + (i * iconSize) + (iconSpacing * i) - (totalWidth / 2);
            // The vertical position is 0.725 of the control height, negated.
            icon.Position = new Vector3(x, -_screen.Control.Height * 0.725f, 0);
        }
        
        _npcIndex = Mathf.FloorToInt(4);        
        _screen.BackingScenery.EnteringAvatar = (eAvatar)ShuffledCharOrder[_npcIndex];

        // A dt of 30 makes the lerp factor 450. Lerp clamps that to 1, so the icons snap straight
        // to their final scale and colour.
        UpdateListIndicatorDots(30f);

        _lastDir = 0;
        _waitCounter = -1f;
        _screen.BackingScenery.OnEnter();

        _state = eState.Select;
    }

    void IState.OnExit()
    {
        _screen.gameObject.SetActive(false);
        _screen.Backing.Opacity = 1;
        _screen.BackingScenery.HideAvatars();

        _screen.BackingScenery.gameObject.SetActive(false);
        for (int i = 0; i < NumberOfPCs; ++i)
        {
            // Relies on OnEnter having added exactly NumberOfPCs icons.
            var icon = Icons.ElementAt(i);
            _screen.Control.RemoveControl(icon);
            MonoBehaviour.Destroy(icon.gameObject);
        }

        Icons.Clear();

        // The avatar of the slot left selected becomes the player's displayed avatar, whether the
        // player confirmed or backed out.
        MainScript.Main.PlayerScript.AvatarToDisplay = (eAvatar)ShuffledCharOrder[_npcIndex];
        MainScript.Main.PlayerScript.RefreshAvatar();
        
        MainScript.Main.Menus.FadeQuad.Opacity = 0;
        MainScript.Main.Menus.FadeQuad.gameObject.SetActive(false);

        MainScript.Main.ResetCompleteTrackData();

        _state = eState.Select;
    }

    void IState.OnTop()
    {
        // Do nothing
    }

    string IState.DebugInfo
    {
        get
        {
            return "state character select";
        }
    }

    private void Back()
    {
        // Pops straight away and also marks the state as Exiting, while it swaps the start menu
        // backing back in.
        SoundEffectManager.Instance.OnMenuBack();
        _state = eState.Exiting;
        _screen.Navbar.PressButton(0);
        _screen.Navbar.TurnOff();
        MainScript.Main.Menus.ScreenCharacterSelect.BackingScenery.gameObject.SetActive(false);
        MainScript.Main.Menus.StartMenu.Backing.gameObject.SetActive(true);
        _stack.Pop();
    }

    private void ZoomIn(float speed)
    {
        var threePos = _screen.BackingScenery.Camera.transform.position;
        // Each frame moves the camera toward the entering character by deltaTime times speed
        // units. The lerp runs to one normalized unit step, so speed 2 at 60 fps gives about 0.033
        // units per frame.
        var head = _screen.BackingScenery.EnteringPCGameObject.transform.position - threePos;
        head.Normalize();

        _screen.BackingScenery.Camera.transform.position = Vector3.Lerp(
            threePos,
            threePos + head,
            Time.deltaTime * speed);
    }

    /// <summary>
    /// Eases each icon toward its target scale and colour: 1 and Focus for the selected slot, 0.75
    /// and NotFocus for the others. The factor is dt times 15, so at 60 fps each frame closes about
    /// a quarter of the remaining gap.
    /// </summary>
    private void UpdateListIndicatorDots(float dt)
    {
        for (int i = 0; i < NumberOfPCs; ++i)
        {
            if (i == _npcIndex)
            {
                float scalex = Mathf.Lerp(Icons[i].gameObject.transform.localScale.x, _focusScale, dt * _focusSpeed);
                float scaleY = Mathf.Lerp(Icons[i].gameObject.transform.localScale.y, _focusScale, dt * _focusSpeed);
                // _dotScaleVec is reused for every icon to avoid creating a new vector each time.
                _dotScaleVec.Set(scalex, scaleY, 1f);
                Icons[i].gameObject.transform.localScale = _dotScaleVec;

                Icons[i].Color = Color.Lerp(Icons[i].Color, _screen.Focus, dt * _focusSpeed);
            }
            else
            {
                float scaleX = Mathf.Lerp(Icons[i].gameObject.transform.localScale.x, _baseScale, dt * _focusSpeed);
                float scaleY = Mathf.Lerp(Icons[i].gameObject.transform.localScale.y, _baseScale, dt * _focusSpeed);
                _dotScaleVec.Set(scaleX, scaleY, 1f);
                Icons[i].gameObject.transform.localScale = _dotScaleVec;

                Icons[i].Color = Color.Lerp(Icons[i].Color, _screen.NotFocus, dt * _focusSpeed);
            }
        }
    }

    public void Advance()
    {
        MainScript.Main.TrackSessionTablets = 0;
        MainScript.Main.ClearContinueData();

		_stack.Pop(); // This one is the start menu
		_stack.Pop(); // Remove this state off the stack!		

        _screen.BackingScenery.gameObject.SetActive(false);

        // Players who have done the tutorial go to island selection, and a Tutorial zone is moved
        // on to Jungle.
        if(MainScript.Main.UserSettings.TakenTutorial)
        {
            _stack.Pop();
            var ns = new StateChooseIsland(MainScript.Main.ChooseIslandSettings);
            _stack.Push(ns);
            ns.TurnOn();

            if(MainScript.Main.JourneyData.Zone == eZone.Tutorial)
            {
                MainScript.Main.JourneyData.Zone = eZone.Jungle;
            }

            Debug.Log("Setting zone to " + MainScript.Main.JourneyData.Zone);
        }        
        else
        {
            // Otherwise the state now on top must be a StateGenerate. It is initialised with the
            // current journey, and the zone is set to Tutorial.
            var state = (_stack.Top as StateGenerate);
            state.Init(MainScript.Main.JourneyData.Current);

            MainScript.Main.JourneyData.Zone = eZone.Tutorial;
        }
    }
}
