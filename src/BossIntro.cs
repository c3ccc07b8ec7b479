using UnityEngine;

/// <summary>
/// The start of a boss fight: the crew run into the arena along their paths, the door closes
/// behind them, the camera moves to the boss at its cannon and the boss does its zone's intro. It
/// leaves the camera at the cannon for the first attack cycle.
/// </summary>
public class BossIntro : MonoBehaviour, IState, ICycle
{
	public static readonly string Id = "boss_intro";

	/// <summary>One path per crew member that can be in the party.</summary>
	public BossCrewRunPath[] CrewPaths;
	public float CamToBossDuration = 1.0f;

	private BossLevelSettings _settings;
	private StateBossRoom _roomState;
	private CutSceneOps.CutScene _intro;

	public void Init(BossLevelSettings bossSettings, StateBossRoom bossRoomState)
	{
		_settings = bossSettings;
		_roomState = bossRoomState;
	}

	void IState.Update()
	{
		_intro.Update();
	}

	void IState.OnEnter(object data)
	{
		eZone zone = MainScript.Main.JourneyData.Zone;
		_intro = new CutSceneOps.CutScene(new ICutSceneOp[]
		{
			new CutSceneOps.SoftPause(true),
			new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToZero, false, 1.0f),
			new CutSceneOps.OverrideCamera(true),

			new CutSceneOps.MoveCrewForBoss(CrewPaths),
			new CutSceneOps.RunPathCrew(CrewPaths),
			new CutSceneOps.CloseDoor(_roomState.Blocker),

			new CutSceneOps.MoveCamera(
				_settings.LocatorBehindCanon.transform.position,
				Tween.EaseOutSine,
				false,
				CutSceneOps.eCamMoveType.Target,
				CamToBossDuration),
			new CutSceneOps.Wait(CamToBossDuration),

			new CutSceneOps.PlaySound2d(DanceIntroSound(zone)),
			new CutSceneOps.Animate(_roomState.Animator, AnimatorParamIds.BossIntro[(int)zone], true, false),
		}, false);
	}

	void IState.OnExit()
	{
	}

	void IState.OnTop()
	{
	}

	string IState.DebugInfo
	{
		get { return Id; }
	}

	public string IdForCompare
	{
		get { return Id; }
	}

	private AdjustableSoundEffect DanceIntroSound(eZone zone)
	{
		BossSFX sfx = SoundEffectManager.Instance.BossSFX;
		switch (zone)
		{
			case eZone.Desert: return sfx.DanceIntroDesert;
			case eZone.Swamp: return sfx.DanceIntroSwamp;
			case eZone.Snow: return sfx.DanceIntroSnow;
			case eZone.Atlantis: return sfx.DanceIntroAtlantis;
			default: return sfx.DanceIntroJungle;
		}
	}

	public bool IsFinished()
	{
		return _intro.IsFinished;
	}

	/// <summary>
	/// The boss cannot be hurt during the intro.
	/// </summary>
	public void OnHit(GameObject attacker, int damage, eHitType type)
	{
	}
}
