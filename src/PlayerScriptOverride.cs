/*
 * Player states run by a StateMachine. Each Update checks the animator, the controller or a timer,
 * and calls Change with the next state's id, most often "control", once its condition holds.
 * Animation-bound states wait until layer 0 is out of transition and in an idle state, so control
 * is not handed back mid-blend. The two wait states are entered through static helpers that call
 * Change first and then write fields on the instance the machine now holds as Current.
 */
using UnityEngine;


public class StateWhistle : IState
{
	public const string Id = "whistle";
	private StateMachine _statemachine;
	private PlayerScript _player;
	private const float RepeatTime = 1.2f;
	private Animator _animator;
	private bool _exiting;
	public string IdForCompare { get { return Id; } }
	private float _repeatCounter = 0;

	public StateWhistle( MainScript main, CameraControlScript camController, PlayerScript player, StateMachine statemachine ) {	
		_player = player;
		_statemachine = statemachine;
		_animator = _player.Animator;
	}

	public void Update() {
		// After R1 is released the state only waits: once layer 0 settles into an idle state it
		// hands back to "control".
		if (_exiting) {
			AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);			

			if (_animator.layerCount == 0) {
				return;
			}
			
			if (_animator.IsInTransition(0)) {
				return;
			}

			if (AnimatorStateIds.IsIdleState(info.nameHash)) {			
				_statemachine.Change("control");
			}
			return;
		}
		// Releasing R1 swaps the WhistleIn trigger for WhistleOut; resetting WhistleIn first keeps
		// a still-pending in trigger from firing alongside it.
		if (MainScript.Main.Controller.R1Held == false) {
			_animator.ResetTrigger(AnimatorParamIds.WhistleInId);
			_animator.SetTrigger(AnimatorParamIds.WhistleOutId);
			_exiting = true;
		}

		// Repeats the whistle each time more than RepeatTime has built up, about every 1.2 s of
		// held R1; the count restarts at zero rather than carrying the excess.
		_repeatCounter += Time.deltaTime;
		if (_repeatCounter > RepeatTime) {
			_repeatCounter = 0;
			SoundEffectManager.Instance.PlayWhistle(_player.Stats.Gender, _player.gameObject.transform.position);
		}
	}


	public void OnEnter(object data=null) {
		_exiting = false;
		Debug.Log("Entered " + Id);
		_player.StandStill();
		_animator.SetTrigger(AnimatorParamIds.WhistleInId);
		SoundEffectManager.Instance.PlayWhistle(_player.Stats.Gender, _player.gameObject.transform.position);
		_repeatCounter = 0;
		_player.OnLineUp();
	}
		
	public void OnExit() {
		Debug.Log("Exited " + Id);
	}
	public string DebugInfo { get { return Id; } }

	public void OnTop() {

	}
}



public class StateVictory : IState
{
	public const string Id = "victory";
	private const float RepeatTime = 1.2f;
	private StateMachine _statemachine;
	private PlayerScript _player;
	private Animator _animator;
	public StateVictory( MainScript main, CameraControlScript camController, PlayerScript player, StateMachine statemachine ) {	
		_player = player;
		_statemachine = statemachine;
		_animator = _player.Animator;
	}
	public string IdForCompare { get { return Id; } }

	public void Update( ){
		// Waits for the air punch to finish: once layer 0 is out of transition and back in an idle
		// state, control returns.
		if (!_player.Animator.IsInTransition(0)) {
			if (AnimatorStateIds.IsIdleState(_player.Animator.GetCurrentAnimatorStateInfo(0).nameHash)) {
				_statemachine.Change("control");
			}
		}	
	}
	
	public void OnEnter(object data=null) {
		Debug.Log("Entered " + Id);
		_player.StandStill();
		_animator.Play(AnimatorParamIds.AirPunchId);
		SoundEffectManager.Instance.PlayJump(_player.Stats.Gender, _player.gameObject.transform.position);
	}

	public void OnExit() {
		Debug.Log("Exited " + Id);
	}
	public string DebugInfo { get { return "jump"; } }


	public void OnTop() {
		
	}

}


public class StateWait : IState
{
	public const string Id = "wait";
	private StateMachine _sm;
	public float Wait { get; set; }
	public string IdForCompare { get { return Id; } }

	public StateWait( StateMachine sm ) {
		_sm = sm;
	}

	/// <summary>
	/// Change must run before the cast, since the StateWait to configure is whichever instance the
	/// machine holds as Current afterwards.
	/// </summary>
	public static void DoWait(StateMachine sm, float wait) {
		sm.Change(StateWait.Id);
		var s = sm.Current as StateWait;
		s.Wait = wait;
	}

	public void Update() {
		// Wait counts down by frame time and the state leaves on the first frame it reaches zero
		// or below, e.g. 0.5 s at 60 fps takes about 30 frames.
		Wait -= Time.deltaTime;
		MainScript.Main.CameraController.UpdateCameraControls(false, false, false);
		if (Wait <= 0) {
			_sm.Change("control");
		}
	}
	
	public void OnEnter(object data=null) {
		
	}
	
	public void OnExit() {
	}
	
	public void OnTop() {
		
	}
	public string DebugInfo { get { return "waiting"; } }
}


public class StateWaitForAnim : IState
{
	public const string Id = "wait_for_anim";
	public int AnimId = -1;
	public string DestinationStateId;
	public float WaitTime01 = 1.0f;
	public bool UpdateCamera;
	public bool _interruptible;

	private Animator _animator;
	private StateMachine _sm;
	public string IdForCompare { get { return Id; } }

	public StateWaitForAnim( Animator animator, StateMachine sm ) {
		_animator = animator;
		_sm = sm;
	}

	public static void WaitAndChange(StateMachine sm, int animToWaitFor, string nextStateId, float wait01=1f, bool updateCamera = false, bool interruptable = false) {
		sm.Change(StateWaitForAnim.Id);
		var s = sm.Current as StateWaitForAnim;
		s.AnimId = animToWaitFor;
		s.DestinationStateId = nextStateId;
		s.WaitTime01 = wait01;
		s.UpdateCamera = updateCamera;
		s._interruptible = interruptable;
	}

	public void Update() {
		if (!_animator.IsInTransition(0)) {
			AnimatorStateInfo currentinfo0 = _animator.GetCurrentAnimatorStateInfo(0);		
			// Outside a transition, the state moves on when AnimId has reached WaitTime01 or when
			// the current state is not AnimId at all; e.g. with wait01 0.8, a 1 s clip ends the
			// wait after about 0.8 s.
			if ((currentinfo0.nameHash == AnimId && currentinfo0.normalizedTime >= WaitTime01) || currentinfo0.nameHash != AnimId) {
				_sm.Change(DestinationStateId);
				return;
			}
		}

		// Interruptible waits poll the controller themselves; on any input the player goes
		// straight into the walk animation for the current equip state and the destination state's
		// Update runs this same frame.
		if (_interruptible) {
			//on any input, just let guy walk
			MainScript.Main.Controller.Update();
			if (MainScript.Main.Controller.AnyInput()) {
				MainScript.Main.PlayerScript.Animator.Play(AnimatorStateIds.Walk[(int) MainScript.Main.PlayerScript.EquipState]);				
				_sm.Change(DestinationStateId);
				_sm.Update();
				return;
			}
		}

		if (UpdateCamera) {
			MainScript.Main.CameraController.UpdateCameraControls(true, false, false);
		}
	}
	
	public void OnEnter(object data=null) {
		
	}
	
	public void OnExit() {		
		AnimId = -1;
	}
	
	public void OnTop() {
		
	}
	public string DebugInfo { get { return "waiting for animation to end"; } }
}
