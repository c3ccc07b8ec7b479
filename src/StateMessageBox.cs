/// <summary>
/// Game state that shows Message through a three-step cutscene: soft pause on, a localized message
/// box waiting for Accept, then soft pause off. OnEnter stops the player and builds the cutscene
/// from the current Message, so Message must be set before the state is entered. Update keeps
/// vibration at zero and updates the camera, the cutscene and the ambient play state. It pops
/// itself off the state stack once the cutscene is finished.
/// </summary>
public class StateMessageBox : IState
{
	public const string Id = "t_msg_box";

	private	MainScript _main;
	
	private	CutSceneOps.CutScene _boxCutscene;
	
	public StateMessageBox(MainScript main)
	{
		_main = main;
	}

	public string IdForCompare
	{
		get
		{
			return Id;
		}
	}

	public string[] Message { get; set; }

	public void Update()
	{
		MainScript.Main.Controller.SetVibrateToZero();
		_main.CameraController.UpdateCameraControls(false, true, false);
		_boxCutscene.Update();
		_main.PlayState.UpdateAmbient();

		if (_boxCutscene.IsFinished)
		{
			_main.States.Pop();
		}
	}

	public void OnEnter(object data = null)
	{
		_main.PlayerScript.StandStill();

		_boxCutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
			{
				new CutSceneOps.SoftPause(true),
				new CutSceneOps.MessageBox(Message, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept),
				new CutSceneOps.SoftPause(false)
			},
			false);
	}

	public void OnExit()
	{
	}

	public string DebugInfo
	{
		get { return Id; }
	}

	public void OnTop()
	{
	}
}
