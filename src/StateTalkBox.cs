using UnityEngine;

/// <summary>
/// Shows debug dialogue lines through a soft-paused cutscene, then hands control back (a carry
/// goes on) and pops itself off the state stack once it ends.
/// </summary>
public class StateTalkBox : IState
{
  public const string Id = "t_talk_box";
  private MainScript _main;
  private CutSceneOps.CutScene _boxCutscene;

  public StateTalkBox(MainScript main)
  {
    _main = main;
  }

  /// <summary>
  /// Must be set before entry because OnEnter passes it to the talk box.
  /// </summary>
  public string[] Content
  {
    get;
    set;
  }

  public string IdForCompare
  {
    get { return Id; }
  }

  public void Update()
  {
    _main.PlayState.UpdateAmbient();
    _main.CameraController.UpdateCameraControls(false, true, false);
    _boxCutscene.Update();
    if (_boxCutscene.IsFinished)
    {
      _main.PlayState.GivePlayerControl();
      _main.States.Pop();
    }
  }

  public void OnEnter(object data = null)
  {
    Debug.Log(string.Format("Entered {0}", Id));
    _main.PlayerScript.StandStill();


    // Soft pause brackets the talk box so the world pauses only while text is shown.
    _boxCutscene = new CutSceneOps.CutScene(
     new ICutSceneOp[] 
      { 
        new CutSceneOps.SoftPause(true),
        new CutSceneOps.TalkBox(Content, CutSceneOps.TalkBox.eLocalise.DebugRaw),
        new CutSceneOps.SoftPause(false),
      }
     , false);
  }

  public void OnExit()
  {
    Debug.Log(string.Format("Exited {0}", Id));
  }

  public string DebugInfo
  {
    get { return Id; }
  }
  public void OnTop()
  {
  }
}
