using UnityEngine;

/// <summary>
/// Bomb phase of the boss fight: the camera goes to the cannon, the boss fires it, the camera
/// returns to the player, and cannonball shadows grow at the primed drop points (one under the
/// player) before the balls fall and explode. BombRoundCount rounds are dropped; after the last
/// the cycle waits PostLastBombDropWait and finishes. Driven one step per frame through
/// IState.Update, like MineCycle.
/// </summary>
public class BombCycle : MonoBehaviour, IState, ICycle {

    public static readonly string Id = "bomb_cycle";

    public GameObject PrefabBomb;
    public GameObject PrefabExplosion;

    /// <summary>Corner of the drop-zone grid, which runs along its forward and right axes.</summary>
    public GameObject TopLeftDropZoneLocator;

    public enum eBombCycleState {
        CameraToCanon,
        Telegraph,
        FireCanon,
        ReleaseCamera,
        GrowBombShadows,
        DropBombs,
        PostBombWait,
        Finished,
    }
    public eBombCycleState State = eBombCycleState.Telegraph;

    private BossLevelSettings _settings;
    private StateBossRoom _roomState;

    [Range(0.0f, 1.0f)] public float Amount01 = 0.25f;
    public float DropZoneRadius = 3.0f;
    public int DropZonesWidth = 6;
    public int DropZoneDepth = 6;

    public int BombingRounds = 1;
    public float BombYOffset = 24.0f;
    public float BlastRadius = 3.0f;
    public int BombDamage = 20;
    public int BombDamageVariance = 2;
    public float DropTime = 0.5f;
    public float ShadowMaxRadius = 1.25f;
    public float ShadowGrowTime = 1.0f;
    public float CanonFireDuration = 1.0f;
    public float PostDropWait = 1.0f;
    public float PostLastBombDropWait = 1.0f;
    public float CamHoldBossBeforeFireCanon = 1.0f;
    public float CamToBossDuration = 1.0f;
    public float CamToPlayerDuration = 1.0f;

    /// <summary>Rounds to drop each time the cycle runs, set by the boss room.</summary>
    public int BombRoundCount { get; set; }

    /// <summary>
    /// The camera move to the cannon. It starts as the lead-in built in EnterCameraToCanon, whose
    /// last step has the boss room replace it with the move itself.
    /// </summary>
    public CutSceneOps.CutScene ToCanonCutScene { get; set; }

    public eEnterTag EnterTag { get; set; }

    private float _waitCounter;
    private int _roundsLeft;
    private Tween _tween;
    private CutSceneOps.CutScene _toPlayerCutscene;
    private float _bombStartY;

    public int DropZoneCount {
        get { return DropZonesWidth * DropZoneDepth; }
    }

    public int Amount {
        // Fraction of the drop-zone grid, rounded down, e.g. 0.25 of a 6x6 grid gives 9.
        get { return Mathf.FloorToInt(Amount01 * DropZoneCount); }
    }

    private Animator Animator {
        get { return _roomState.Animator; }
    }

    public void Init(BossLevelSettings bossSettings, StateBossRoom bossRoomState) {
        _settings = bossSettings;
        _roomState = bossRoomState;
    }

    /// <summary>
    /// Centre of drop zone index, counting across the grid's right axis first.
    /// </summary>
    public Vector3 IndexToPosDropZone(int index) {
        Transform baseTrans = TopLeftDropZoneLocator.transform;
        int w = index / DropZoneDepth;
        int d = index % DropZoneDepth;
        return baseTrans.position + baseTrans.forward * w * DropZoneRadius * 2.0f +
            baseTrans.right * d * DropZoneRadius * 2.0f;
    }

    void IState.Update() {
        switch (State) {
            case eBombCycleState.CameraToCanon:
                ToCanonCutScene.Update();
                if (ToCanonCutScene.IsFinished) {
                    EnterTelegraph();
                }
                break;
            case eBombCycleState.Telegraph:
                _waitCounter -= Time.deltaTime;
                if (_waitCounter <= 0.0f) {
                    EnterFireCanon();
                }
                break;
            case eBombCycleState.FireCanon:
                _tween.Update(Time.deltaTime);
                if (_tween.IsFinished()) {
                    Animator.Play(AnimatorParamIds.BossFireUpOutId);
                    _settings.Canon.StopFire();
                    EnterReleaseCamera();
                }
                break;
            case eBombCycleState.ReleaseCamera:
                _toPlayerCutscene.Update();
                if (_toPlayerCutscene.IsFinished) {
                    EnterGrowBombShadows();
                }
                break;
            case eBombCycleState.GrowBombShadows:
                _tween.Update(Time.deltaTime);
                for (int i = 0; i < _roomState.CanonballList.Length; ++i) {
                    _roomState.CanonballList[i].Projector.orthographicSize = _tween.Value * ShadowMaxRadius;
                }
                if (_tween.IsFinished()) {
                    _bombStartY = _roomState.CanonballList[0].transform.position.y;
                    _tween = new Tween(0.0f, 1.0f, DropTime, Tween.EaseInSine);
                    SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.OnBombsDrop);
                    State = eBombCycleState.DropBombs;
                }
                break;
            case eBombCycleState.DropBombs:
                _tween.Update(Time.deltaTime);
                // Every ball falls from the primed height by BombYOffset, down to the floor.
                float y = U.LerpF(_tween.Value, 0.0f, 1.0f, _bombStartY, _bombStartY - BombYOffset);
                for (int i = 0; i < _roomState.CanonballList.Length; ++i) {
                    Canonball ball = _roomState.CanonballList[i];
                    // Balls parked at the reset position this round stay there.
                    if (ball.transform.position == ActorController.ResetPosition) {
                        continue;
                    }
                    Vector3 pos = ball.transform.position;
                    pos.y = y;
                    ball.transform.position = pos;
                }
                if (_tween.IsFinished()) {
                    ExplodeBombs();
                    _roundsLeft--;
                    _waitCounter = _roundsLeft > 0 ? PostDropWait : PostLastBombDropWait;
                    State = eBombCycleState.PostBombWait;
                }
                break;
            case eBombCycleState.PostBombWait:
                _waitCounter -= Time.deltaTime;
                if (_waitCounter <= 0.0f) {
                    if (_roundsLeft > 0) {
                        // Later rounds drop straight away; the camera stays with the player.
                        EnterGrowBombShadows();
                    }
                    else {
                        State = eBombCycleState.Finished;
                    }
                }
                break;
        }
    }

    void IState.OnEnter(object data = null) {
        // A true bool marks entry from the intro, which has left the camera at the cannon.
        EnterTag = eEnterTag.FromCycle;
        if (data != null && data is bool && (bool)data) {
            EnterTag = eEnterTag.FromIntro;
        }
        _roundsLeft = BombRoundCount;
        if (EnterTag == eEnterTag.FromIntro) {
            EnterTelegraph();
        }
        else {
            EnterCameraToCanon();
        }
        EnterTag = eEnterTag.FromCycle;
    }

    void IState.OnExit() {
    }

    void IState.OnTop() {
    }

    string IState.DebugInfo {
        get { return Id; }
    }

    public string IdForCompare {
        get { return Id; }
    }

    public bool IsFinished() {
        return State == eBombCycleState.Finished;
    }

    /// <summary>
    /// The boss stays out of reach at its cannon, so hits do nothing.
    /// </summary>
    public void OnHit(GameObject attacker, int damage, eHitType type) {
    }

    private void EnterCameraToCanon() {
        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.Idle);
        Animator.Play(AnimatorParamIds.BossIdle);
        ToCanonCutScene = new CutSceneOps.CutScene(new ICutSceneOp[] {
            new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToZero, false, 1.0f),
            new CutSceneOps.OverrideCamera(true),
            new CutSceneOps.SendBossMessage(_roomState, eBossMessage.ClearBullets),
            new CutSceneOps.SendBossMessage(_roomState, eBossMessage.PauseCritters),
            new CutSceneOps.SendBossMessage(_roomState, eBossMessage.FinishCameraToCanonForBombCyc),
        }, false);
        State = eBombCycleState.CameraToCanon;
    }

    private void EnterTelegraph() {
        _waitCounter = _settings.PirateBossSettings.AngryDuration;
        State = eBombCycleState.Telegraph;
    }

    /// <summary>
    /// The boss fires the cannon upwards; the firing animation fires the cannon itself.
    /// </summary>
    private void EnterFireCanon() {
        Animator.Play(AnimatorParamIds.BossFireUpInId);
        _tween = new Tween(0.0f, 1.0f, CanonFireDuration);
        State = eBombCycleState.FireCanon;
    }

    private void EnterReleaseCamera() {
        _toPlayerCutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
            new CutSceneOps.SoftPause(false),
            new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToOne, false, CamToPlayerDuration),
            new CutSceneOps.RestoreCamera(CamToPlayerDuration, true),
            new CutSceneOps.SendBossMessage(_roomState, eBossMessage.UnpauseCritters),
            new CutSceneOps.OverrideCamera(false),
        }, false);
        State = eBombCycleState.ReleaseCamera;
    }

    private void EnterGrowBombShadows() {
        _roomState.PrimeBombLocations();
        _tween = new Tween(0.0f, 1.0f, ShadowGrowTime);
        State = eBombCycleState.GrowBombShadows;
    }

    /// <summary>
    /// Each ball that fell explodes where it landed and is parked again; one sound and one screen
    /// shake cover them all.
    /// </summary>
    private void ExplodeBombs() {
        for (int i = 0; i < _roomState.CanonballList.Length; ++i) {
            Canonball ball = _roomState.CanonballList[i];
            if (ball.transform.position == ActorController.ResetPosition) {
                continue;
            }
            Explosion explosion = _roomState.ExplosionList[i];
            explosion.Damage = BombDamage + Mathf.FloorToInt(U.LerpF(Random.value, 0.0f, 1.0f, -1.0f, 1.0f) * BombDamageVariance);
            explosion.Fire(ball.transform.position, eParticleEffect.Explosion, BlastRadius, _roomState.Boss.gameObject);
            ball.Projector.orthographicSize = 0.001f;
            ball.transform.position = ActorController.ResetPosition;
        }
        SoundEffectManager.Instance.OnBossBattleExplode();
        _roomState.SendMessage(eBossMessage.CanonExplodes);
    }
}
