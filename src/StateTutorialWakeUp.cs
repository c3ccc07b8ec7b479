/*
 * Stages the tutorial wake-up. OnEnter stands the player still, disables the machete, holds the
 * broken pose at its end, steps the iso camera, then overrides it and places it 8 units along its
 * view toward the player. The cutscene soft-pauses, waits, plays the wake-up sound, animation and
 * message, and moves the camera back. It then releases the override and unpauses. Update skips
 * paused frames, steps the cutscene and keeps day ambient and the zone's lights. It changes to
 * "control" once the cutscene finishes.
 */
using UnityEngine;

public class StateTutorialWakeUp : IState
{
  public const string Id = "t_wakeup";

  private const float RepeatTime = 1.2f;

  // Fields
  private PlayerScript _player;
  private Animator _animator;
  private CutSceneOps.CutScene _wakeCutScene;
  private MainScript _main;
  private float _originalMinZoom;


  public StateTutorialWakeUp(MainScript main, StateMachine statemachine)
  {
    _main = main;
    _player = main.PlayerScript;
    _animator = _player.Animator;

  }

  public string IdForCompare
  {
    get { return Id; }
  }

  public void Update()
  {
    if (MainScript.Main.IsPaused)
    {
      return;
    }
    _main.CameraController.UpdateCameraControls(false, true, false);
    _wakeCutScene.Update();
    RenderSettings.ambientLight = _main.DayNight.AmbientDay;
    _main.DayNight.UpdateLightSettings(MainScript.Main.MapGenerator.GetZoneData(_main.JourneyData.Zone));

    if (_wakeCutScene.IsFinished)
    {
      _main.PlayState.PlayerAction.Change("control");
    }
  }

  public void OnEnter(object data = null)
  {
    RenderSettings.ambientLight = _main.DayNight.AmbientDay;
    Debug.Log(string.Format("Entered {0}", Id));
    _player.StandStill();
    _player.DisableUpgrade(eUpgrade.Player_Machete);
    // Normalised time 1.0 on layer 0 starts the broken pose at its last frame.
    _player.Animator.Play(AnimatorCritterStateIds.BrokenId, 0, 1.0f);


    // The 32 camera updates run before the position and forward below are read, so those reads see
    // the camera after these steps.
    for (int i=0; i<32; i++)
    {
      MainScript.Main.CameraController.IsoCamera.UpdateCamera();
    }


    Vector3 startCamPos = MainScript.Main.CameraController.IsoCamera.CameraPositionForTarget(_player.transform.position);
    Vector3 lookDir = MainScript.Main.CameraController.IsoCamera.transform.forward;
    // startCamPos is the normal framing for the player. The opening shot sits 8 units further
    // along the view direction, and MoveCamera returns to startCamPos over 2 seconds.
    Vector3 endCamPos = startCamPos + lookDir * 8;

    // This op runs directly, outside the cutscene, so the override is on before the camera is
    // placed by hand. The cutscene's later OverrideCamera(false) turns it off.
    new CutSceneOps.OverrideCamera(true).Update();
    MainScript.Main.CameraController.IsoCamera.transform.position = endCamPos;
    MainScript.Main.CameraController.IsoCamera.transform.LookAt(_player.gameObject.transform.position);

    _wakeCutScene = new CutSceneOps.CutScene(
     new ICutSceneOp[] 
      { 
        new CutSceneOps.SoftPause(true),
        new CutSceneOps.Wait(2),
        new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnWakeUp),
        new CutSceneOps.Animate(_animator, AnimatorCritterStateIds.TutWakeUpId, true, false),
        new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.WakeUpText, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept),
        new CutSceneOps.MoveCamera(startCamPos, Tween.EaseOutCirc, true, CutSceneOps.eCamMoveType.MoveAndLook, 2f, _player.gameObject),
        new CutSceneOps.OverrideCamera(false),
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
