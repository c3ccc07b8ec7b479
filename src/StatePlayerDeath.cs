/*
 * Plays the player's death. After a camera hold, a black full-screen quad fades in while the HUD
 * fades out. When the fade ends, the state either pops itself and starts the extra-life sequence,
 * or pops itself and the play state and pushes the game-over screen. OnEnter sets up the fade,
 * clears triggers, cancels invincibility, lets the extra-life logic react to the death and records
 * death stats.
 */
using UnityEngine;

public class StatePlayerDeath : IState
{
	private MainScript _main;
	private Tween _fadeTween;
	float _fadeHoldCounter = 0.0f;
	dfPanel _fadeQuad;
	Color _color;
	GameObject _playerObject;
	PlayerScript _player;
	CrewStats _stats;
	/// <summary>
	/// Fade length, read from the player's DeathFadeTime in the constructor.
	/// </summary>
	float _time = 1.0f;
	
	/// <summary>
	/// Camera hold before the fade begins; OnEnter resets it to DeathHoldCamTime.
	/// </summary>
	float _initialDelayCounter = 1.0f;
	
	public StatePlayerDeath(MainScript main)
	{
		_main = main;
		_color = Color.black;
		_player = main.PlayerScript;
		_playerObject = main.PlayerObject;
		_stats = _player.Stats;
		_time = _player.DeathFadeTime;
	}

	public string IdForCompare { get { return "death"; } }

	public void Update()
	{
		_main.CameraController.GravityOnlyUpdate();
		_main.CameraController.IsoCamera.UpdateCamera();
		
		// Counters are clamped at zero, so the exact != 0 tests end each wait. The camera keeps
		// updating during both waits.
		if (_initialDelayCounter != 0.0f) {
			_initialDelayCounter = Mathf.Max(0.0f, _initialDelayCounter - Time.deltaTime);
			return;
		}

		if (_fadeHoldCounter != 0.0f) {
			_fadeHoldCounter = Mathf.Max(0.0f, _fadeHoldCounter - Time.deltaTime);
			return;
		}

		_fadeTween.Update(Time.deltaTime);
		// The tween value drives both the quad's alpha and the HUD opacity. At 0.25 the quad is
		// 25% opaque and the HUD is at 75%.
		_color.a = _fadeTween.Value;
		_fadeQuad.BackgroundColor = (Color32)_color;
		MainScript.Main.Menus.HUD.Opacity = 1.0f - _fadeTween.Value;

		if (_fadeTween.IsFinished()) {
			// Pop order matters. With an extra life only this state is removed; without one, this
			// state and the play state are both removed before game over is pushed.
			if (_player.ExtraLife.HasExtraLife) {
				_main.States.Pop();
				_player.ExtraLife.StartGivenLifeSequence();
			} else {
				_main.States.Pop(); // remove us...
				_main.States.Pop(); // remove play
		
				_main.States.Push(new StateGameOver(_main.States, _main.Menus.ScreenStats, _main.Controller, eWinCondition.Died));
			}
		}
	}
	
	/// <summary>
	/// Clears triggers, places the player at the island spawn X/Z at a height of 8, and gives 5 s
	/// of invincibility.
	/// </summary>
	private void TeleportPlayerToSpawnPoint()
	{
		_main.TriggerSet.ClearAllTriggers();
		_playerObject.transform.position = new Vector3(_main.Island.PlayerSpawnPosition.x, 8.0f, _main.Island.PlayerSpawnPosition.z);
		_player.TriggerInvincible(5.0f);
	}
	
	public void OnEnter(object data = null)
	{
		_fadeQuad = _main.Menus.FadeQuad;
		_fadeQuad.gameObject.SetActive(true);
		
		_player.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.0f);
		
		_fadeTween = new Tween(0.0f, 1.0f, _time, Tween.EaseOutCirc);
		_fadeQuad.enabled = true;
		_color.a = 0.0f;
		_fadeQuad.BackgroundColor = (Color32)_color;
		
		_main.TriggerSet.ClearAllTriggers();
		
		_initialDelayCounter = _player.DeathHoldCamTime;
		
		_player.CancelInvincibility();
		_player.ExtraLife.UpdateOnPlayerDeath();
		
		// This check must follow UpdateOnPlayerDeath, because the boss death hook depends on the
		// extra-life state it leaves behind.
		if (!_player.ExtraLife.HasExtraLife && 
			MainScript.Main.Island.IsBossRoomActive) {
			MainScript.Main.Island.BossSettings.OnPlayerDie();
		}
		MainScript.Main.StatTracking.TrackPlayerDeath();
		MainScript.TrophyManager.IncrementCounter(eTrophyCount.DieAmount, 1);
	}

	public void OnExit()
	{
		_fadeQuad.enabled = false;
	}

	public string DebugInfo { get { return "Dying"; } }

	public void OnTop()
	{
	}
}
