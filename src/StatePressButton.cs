/*
 * Runs a ButtonPressEffect on the given control; once it finishes, this state replaces itself on
 * the stack with the state it was given, which is entered only then.
 */
using UnityEngine;

public class StatePressButton : IState
{
    private IState _next;
    private ButtonPressEffect _buttonPress;

    public StatePressButton(dfControl control, IState next)
    {
        _buttonPress = new ButtonPressEffect(control, 1.1f, 0.2f);
        _next = next;
    }

    public string IdForCompare
    {
        get { return "press_but"; }
    }


    public void Update()
    {
        MainScript.Main.CameraController.UpdateCameraControls(false, false, false);
        _buttonPress.Update(Time.deltaTime);
        if (_buttonPress.IsFinished)
        {
            OnTransistion();
        }
    }

    private void OnTransistion()
    {
        // Popping first means _next takes this state's place instead of stacking above it.
        MainScript.Main.States.Pop();
        MainScript.Main.States.Push(_next);
    }

    public void OnEnter(object data = null)
    {
    }

    public void OnExit()
    {
    }

    public void OnTop()
    {
    }

    public string DebugInfo
    {
        get { return "press button"; }
    }
}
