/*
 * Plays the tutorial moment of finding the machete as a player-action state. OnEnter stops the
 * player, grants the machete upgrade, builds a cutscene of sounds, the find animation and a
 * localised message box between two soft-pause ops, and turns on night spawning for the tutorial
 * island. Update keeps the camera updating and ticks the cutscene, then switches the machine to
 * "control" when the cutscene finishes. OnExit grants the upgrade once more.
 */
using UnityEngine;

public class StatePickUpMachete : IState
{
	public const string Id = "t_machete";
	private const float RepeatTime = 1.2f;

	private StateMachine _statemachine;
	private PlayerScript _player;
	private CameraControlScript _camController;
	private Animator _animator;
	private CutSceneOps.CutScene _wakeCutScene;
	
	private MainScript _main;
	
	/// <summary>
	/// Messages passed to the message-box op. They are read when OnEnter builds the cutscene, so
	/// this must be assigned before the state is entered.
	/// </summary>
	public string[] MessageList;
	
	public StatePickUpMachete(MainScript main, StateMachine statemachine)
	{
		_main = main;
		_camController = main.CameraController;
		_player = main.PlayerScript;
		_statemachine = statemachine;
		_animator = _player.Animator;
	}
	
	public string IdForCompare {
		get {
			return Id;
		}
	}
	
	public void Update()
	{
		_main.CameraController.UpdateCameraControls(false, true, false);
		_wakeCutScene.Update();
		
		if (_wakeCutScene.IsFinished) {
			_main.PlayState.PlayerAction.Change("control", null);
		}
	}

	public void OnEnter(object data = null)
	{
		Debug.Log(string.Format("Entered {0}", Id));
		_player.StandStill();
		
		_player.EnableUpgrade(eUpgrade.Player_Machete);

		_wakeCutScene = new CutSceneOps.CutScene(new ICutSceneOp[] {
			new CutSceneOps.SoftPause(true),
			new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnFindItem),
			new CutSceneOps.Animate(_player.Animator, AnimatorCritterStateIds.FindMacheteId, true, false),
			new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.HeroUniversal.MacheteAway),
			new CutSceneOps.MessageBox(MessageList, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept),
			new CutSceneOps.SoftPause(false)
		}, false);
		
		// Night spawning is enabled at entry, while the cutscene is only starting, not when it
		// ends.
		_main.TutorialIsland.NightSpawnEnabled = true;
	}

	public void OnExit()
	{
		Debug.Log(string.Format("Exited {0}", Id));
		MainScript.Main.PlayerScript.EnableUpgrade(eUpgrade.Player_Machete);
	}

	public string DebugInfo { get { return Id; } }

	public void OnTop()
	{
	}
}
