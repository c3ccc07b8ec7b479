/*
 * Runs a cutscene supplied by the caller as a pushed state, keeping ambient lighting and the
 * camera updated, and pops itself when the cutscene finishes. On exit it pushes NextState if one
 * was set and then clears it, so each NextState is used only once.
 */
using UnityEngine;

public class StateRunCutscene : IState
{
	public const string Id = "t_run_cutscene";
	
	private MainScript _main;
	
	public StateRunCutscene(MainScript main)
	{
		_main = main;
	}
	
	/// <summary>
	/// Must be assigned before the first Update, which ticks it without a null check.
	/// </summary>
	public CutSceneOps.CutScene Cutscene { get; set; }
	
	public string IdForCompare {
		get {
			return Id;
		}
	}
	
	public IState NextState;
	
	public void Update()
	{
		_main.PlayState.UpdateAmbient();
		
		_main.CameraController.UpdateCameraControls(false, true, false);
		Cutscene.Update();
		
		if (Cutscene.IsFinished) {
			_main.States.Pop();
		}
	}
	
	public void OnEnter(object data = null)
	{
		_main.PlayerScript.StandStill();
	}
	
	public void OnExit()
	{
		if (NextState != null) {
			Debug.Log("Pushing the next state");
			_main.States.Push(NextState);
		}
		
		NextState = null;
	}
	
	public string DebugInfo { get { return Id; } }
	
	public void OnTop()
	{
	}
}
