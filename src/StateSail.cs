/*
 * Sails away from the island in three steps. FadeInAndSail fades the fade quad in and the HUD out
 * together. MoveToNextState then, in a single frame, pops this state and the one below, clears the
 * island, pushes the island chooser (with a tutorial or new-zone state above it when needed) and
 * pushes this state back. FadeOut fades the quad away and pops this state, leaving the pushed
 * states on top. OnEnter prepares the player and ship, and OnExit unpauses critters.
 */
using UnityEngine;

public class StateSail : IState
{
    private enum eState { FadeInAndSail, MoveToNextState, FadeOut };
	public const string Id = "sail";

	private Tween _tween = new Tween(0, 1, 1);
	private eState _state;
	private dfPanel _fadeQuad;
    private UIHUD _hud;
    JourneyData _journeyData;

    private bool _hideNavbarOnExit;

	public StateSail()
	{
        
	}

    public string IdForCompare
    {
        get { return Id; }
    }

	public void Update()
	{
        switch (_state)
        {
            case eState.FadeInAndSail:
                _tween.Update(Time.deltaTime);
                _fadeQuad.Opacity = _tween.Value;
                // The HUD's opacity is the inverse of the quad's: at a tween value of 0.25, the
                // quad is 0.25 and the HUD 0.75.
                _hud.Opacity = 1.0f - _tween.Value;
                if (!_tween.IsFinished())
                {
                    break;
                }
                _state = eState.MoveToNextState;

                break;

            case eState.MoveToNextState:

                // Pop returns this state, which is on top. It is held so the state beneath can be
                // removed, and is then pushed back above the new states with PushSkipEnter, which
                // skips OnEnter and leaves the fade quad as it is.
                IState temp = MainScript.Main.States.Pop();

                MainScript.Main.States.Pop();

                // Remove stuff from the gameplay scenes

                MainScript.Main.Island.Clear();

                _journeyData.CompletedTutorialOnceThisSession = true;

                // On the first tutorial step, the zone becomes Jungle and the tutorial chooser
                // goes above the island chooser. After a boss level, the zone advances and the
                // new-zone stats go above the chooser. Otherwise, the chooser is told directly
                // that it is on top.
                if (_journeyData.Zone == eZone.Tutorial && _journeyData.Position == 0)
                {
                    _journeyData.Zone = eZone.Jungle;
                    StateChooseIsland island = new StateChooseIsland(MainScript.Main.ChooseIslandSettings);
                    MainScript.Main.States.Push(island);
                    MainScript.Main.States.Push(new StateTutorialChooseIsland(MainScript.Main.States, island));
                }
                else if (_journeyData.Current.Boss)
                {
                    Debug.Log("BOSS LEVEL FINISHED");
                    _journeyData.MoveToNextZone();
                    StateChooseIsland island = new StateChooseIsland(MainScript.Main.ChooseIslandSettings);
                    MainScript.Main.States.Push(island);
                    MainScript.Main.States.Push(new StateNewZone(MainScript.Main, MainScript.Main.Controller, MainScript.Main.Menus.ScreenStats));
                    // Skips the per-frame trigger clearing and the prompt turn-off during the
                    // fade-out.
                    _hideNavbarOnExit = false;
                }
                else
                {
                    StateChooseIsland island = new StateChooseIsland(MainScript.Main.ChooseIslandSettings);
                    MainScript.Main.States.Push(island);
                    island.OnTop();
                }

                MainScript.Main.States.PushSkipEnter(temp);
                // A new tween for the fade-out, taking the quad from full opacity down to 0.
                _tween = new Tween(1, 0, 1);

                SoundEffectManager.Instance.MusicController.FadeOut();

                _state = eState.FadeOut;
                break;

            case eState.FadeOut:
                _tween.Update(Time.deltaTime);
                _fadeQuad.Opacity = _tween.Value;
                if (_hideNavbarOnExit)
                {
                    MainScript.Main.TriggerSet.ClearAllTriggers();
                    MainScript.Main.Menus.TurnOffPressPrompt();
                }
                // At the end, the quad is hidden, disabled and set back to 0 before this state
                // pops, which exposes the states pushed beneath it.
                if (_tween.IsFinished())
                {
                    _fadeQuad.gameObject.SetActive(false);
                    _fadeQuad.Opacity = 0;
                    _fadeQuad.enabled = false;
                    MainScript.Main.States.Pop();
                }
                break;
        }
	}

	public void OnEnter(object data = null)
	{
        MainScript.Main.CameraController.IsoCamera.DisableAllEnvEffects();
        MainScript.Main.Island.Ship.DoRock = true;
		_fadeQuad = MainScript.Main.Menus.FadeQuad;
        _hud = MainScript.Main.Menus.HUD;
        _fadeQuad.gameObject.SetActive(true);
		_fadeQuad.Opacity = 0;
		_fadeQuad.enabled = true;
		_tween = new Tween(0, 1, 1);

        MainScript.Main.PlayerScript.StandStill();
        // The followers are paused and parented to the player, then the player object is detached
        // from its own parent.
        MainScript.Main.PlayerScript.Line.PauseFollowers(true);
        MainScript.Main.PlayerScript.Line.ChildFollowersToPlayer();
        MainScript.Main.PlayerObject.transform.parent = null;
        MainScript.Main.TriggerSet.ClearAllTriggers();

        _journeyData = MainScript.Main.JourneyData;

        MainScript.Main.CameraController.ResetRotation();
        _hideNavbarOnExit = true;
        // Critters stay paused until OnExit.
        MainScript.Main.PauseCritter = true;
        
	}

	public void OnExit()
	{
        MainScript.Main.PauseCritter = false;
	}
    public void OnTop() { }

    public string DebugInfo
    {
        get { return "StateSail"; }
    }
}
