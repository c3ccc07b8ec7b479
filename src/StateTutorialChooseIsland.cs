/*
 * Shows a single tutorial message box over the island chooser as a one-op cutscene, and pops
 * itself once the cutscene reports finished. OnEnter must run before Update because Update reads
 * Cutscene, which only OnEnter sets. OnTop calls TurnOn on the chooser state passed to the
 * constructor.
 */
using UnityEngine;
using CutSceneOps;

public class StateTutorialChooseIsland : IState
{
    //---------------------------------------------------------------------
    // Fields
    //---------------------------------------------------------------------
    private  StateChooseIsland  _chooseIslandState;
    private  StateStack         _stack;

    //---------------------------------------------------------------------
    // Public properties
    //---------------------------------------------------------------------
    public CutSceneOps.CutScene Cutscene { get; set; }

    //---------------------------------------------------------------------
    // Public methods
    //---------------------------------------------------------------------
    public StateTutorialChooseIsland(StateStack stack, StateChooseIsland state)
    {
        _chooseIslandState  = state;
        _stack              = stack;
    }

    //---------------------------------------------------------------------
    // State implementation
    //---------------------------------------------------------------------
    void IState.Update()
    {
        // The finished check comes first, so the frame the cutscene ends pops the state without
        // another cutscene update.
        if (Cutscene.IsFinished)
        {
            _stack.Pop();
            return;
        }

        Cutscene.Update();
    }

    void IState.OnEnter(object data)
    {
        // A new cutscene is built on each entry, so re-entering shows the message again. The false
        // argument goes straight to the CutScene constructor.
        Cutscene = new CutScene
        (
            new ICutSceneOp[1]
            {
                // Display message box
                new MessageBox(MainScript.Main.TutorialIsland.SailScreenMessage, MessageBox.eLocalise.Localise, eControlIcon.Accept)
            }
            , false
        );
    }

    void IState.OnExit() { }

    void IState.OnTop()
    {
        // Pause state
        _chooseIslandState.TurnOn();
    }

    string IState.DebugInfo { get { return "state_tutorial_choose"; } }

    public string IdForCompare { get { return "s_tut_cis"; } }
}
