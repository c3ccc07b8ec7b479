/*
 * Runs the boss's mine attack as a per-frame state machine: a telegraph wait, the canon firing,
 * the camera returning to the player while mine shadows appear, shadow growth, the mine drop with
 * collision checks, and a closing wait before Finished. Init must supply the level settings and
 * room state before OnEnter, which takes a batch of mines from the room and picks the first phase.
 * IState.Update advances only the current State, and the Enter methods build camera cutscenes and
 * record in _nextState where to go once a cutscene ends. The Tween fields and the mine list carry
 * progress from one frame to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MineCycle : MonoBehaviour, IState, ICycle {

    public static readonly string Id = "mine_cycle";

    public GameObject PrefabMine;

    public bool DebugShowDamageArea;

    [ShowForAttribute("USER-PROGRAMMER")]
    public GameObject TopLeftDropZoneLocator;

    /// <summary>
    /// Update and the Enter methods set the run order, not this declaration order: a cycle entered
    /// from another cycle starts in CameraToCanon, then runs Telegraph, FireCanon, ReleaseCamera,
    /// GrowMineShadows, DropMines and PostMineWait.
    /// </summary>
    public enum eMineCycleState {
        Telegraph,
        FireCanon,
        ReleaseCamera,
        GrowMineShadows,
        DropMines,
        CameraToCanon,
        PostMineWait,
        Finished,
    }
    public eMineCycleState State = eMineCycleState.Telegraph;
    /// <summary>
    /// Target phase kept while a cutscene plays; ReleaseCamera and CameraToCanon read it once their
    /// cutscene ends.
    /// </summary>
    private eMineCycleState _nextState = eMineCycleState.Telegraph;

    private BossLevelSettings _settings;
    private StateBossRoom _roomState;

    /// <summary>
    /// Seconds left before the canon fires, loaded from AngryDuration on entry and again after the
    /// camera cutscene.
    /// </summary>
    private float _preCanonTelegraphWait;
    private Tween _fireCanonTween;
    private Tween _shadowTween;

    [Range(0.0f,1.0f)] public float Amount01 = 0.5f;
    public float BlastRadius = 5.0f;
    public float DropTime = 0.5f;
    public float PostDropWait = 1.0f;
    public float DropZoneRadius = 3.0f;
    public int DropZonesWidth = 6;
    public int DropZoneDepth = 6;

    private CutSceneOps.CutScene _toPlayerCutscene;
    private CutSceneOps.CutScene _toCanonCutscene;
    private Tween _dropBombTween;

    /// <summary>
    /// Height every mine starts falling from; it is read from the first mine only, so all mines
    /// fall in step.
    /// </summary>
    private float _bombStartY;
    private float _postMineCycleWait;

    /// <summary>
    /// Replaced in OnEnter by the mines handed out by the room state.
    /// </summary>
    private List<SporeScript> _dropMineList = new List<SporeScript>();

    [ShowForAttribute("USER-PROGRAMMER")]
    public float ShadowMinRadius = 0.3f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float ShadowMaxRadius = 1.25f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float MineYOffset = 24.0f;
    [ShowForAttribute("USER-PROGRAMMER")]
    public float DistanceToDrop = 19.5f;
    public float CanonFireDuration = 1.0f;
    public float ShadowGrowTime = 1.0f;
    public float ExplodeDelay = 0.01f;
    public float CamHoldBossBeforeFireCanon = 1.0f;
    public float CamToPlayerDuration = 1.0f;
    public float CamToBossDuration = 1.0f;

    public bool CollisionChecksForMinesWhileDropping = true;
    public float MineLandExplodeDistCheck = 2.0f;

    public float MineDropVibrateDuration = 0.1f;
    public float MineDropVibrateFalloff = 2.6f;
    public int MineDropVibrateSmall = 105;
    public int MineDropVibrateBig = 160;

    public int MaxNumberOfMines = 15;
    public int MinesToDropPerRound = 5;

    void IState.Update() {
        switch (State) {
            case eMineCycleState.Telegraph:
                // Counts the telegraph down by frame time; the canon fires on the first frame the
                // wait reaches zero or below.
                _preCanonTelegraphWait -= Time.deltaTime;
                if (_preCanonTelegraphWait <= 0.0f) {
                    // This tween does not move anything; it only times the canon firing, so the
                    // canon stops after CanonFireDuration seconds.
                    _fireCanonTween = new Tween(0.0f, 1.0f, CanonFireDuration, Tween.EaseInSine);
                    Debug.Log(string.Format("Fire canon setup {0}, {1}, {2}", 0, 1, CanonFireDuration));
                    _settings.Canon.FireMine();
                    State = eMineCycleState.FireCanon;
                }
                break;
            case eMineCycleState.FireCanon:
                _fireCanonTween.Update(Time.deltaTime);
                if (_fireCanonTween.IsFinished()) {
                    _settings.Canon.StopFire();
                    
                    // Hands the camera back to the player and asks for GrowMineShadows once that
                    // cutscene ends.
                    EnterReleaseCamera(eMineCycleState.GrowMineShadows);
                }
                break;
            case eMineCycleState.ReleaseCamera: {
                _toPlayerCutscene.Update();
                // While the camera returns, shadows grow from 0 to ShadowMinRadius, e.g. with the
                // default 0.3 a tween value of 0.5 gives 0.15.
                if (_nextState == eMineCycleState.GrowMineShadows) {
                    _shadowTween.Update(Time.deltaTime);
                    for (int i = 0; i < _dropMineList.Count; ++i) {
                        _dropMineList[i].Projector.orthographicSize = _shadowTween.Value * ShadowMinRadius;
                    }
                }
                // A fresh tween is needed because the one from EnterReleaseCamera has been used up
                // by the camera move.
                if (_toPlayerCutscene.IsFinished && _nextState == eMineCycleState.GrowMineShadows) {
                    _shadowTween = new Tween(0.0f, 1.0f, ShadowGrowTime);
                    State = eMineCycleState.GrowMineShadows;
                }
            }
            break;
            case eMineCycleState.GrowMineShadows:
                _shadowTween.Update(Time.deltaTime);
                for (int i = 0; i < _dropMineList.Count; ++i) {
                    // Shadows grow from ShadowMinRadius to ShadowMaxRadius, e.g. 0.3 to 1.25 with
                    // a tween value of 0.5 gives 0.775.
                    _dropMineList[i].Projector.orthographicSize = U.LerpF(ShadowTween.Value, 0.0f, 1.0f, ShadowMinRadius, ShadowMaxRadius);
                }
                if (ShadowTween.IsFinished()) {
                    // The drop starts only once the shadows are full size, and the sound plays on
                    // that same frame.
                    _bombStartY = _dropMineList[0].transform.position.y;
                    _dropBombTween = new Tween(0.0f, 1.0f, DropTime);
                    SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.OnBombsDrop);
                    State = eMineCycleState.DropMines;
                }
            break;
            case eMineCycleState.DropMines:
            {
                _dropBombTween.Update(Time.deltaTime);
                // Every mine gets the same height, e.g. starting at 24 with DistanceToDrop 19.5
                // the mines end at 4.5.
                var y = U.LerpF(_dropBombTween.Value, 0.0f, 1.0f, _bombStartY, _bombStartY - DistanceToDrop);
                for (int i = 0; i < _dropMineList.Count; ++i) {
                    var tPos = _dropMineList[i].transform.position;
                    tPos.y = y;
                    _dropMineList[i].transform.position = tPos;
                    // On the last drop frame a mine near the player explodes outright; any other
                    // mine only explodes if it touches something.
                    if (_dropBombTween.IsFinished()) {
                        // Distance is measured on X and Z only, so the height gap between mine and
                        // player is ignored.
                        if (U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, tPos) < MineLandExplodeDistCheck) {
                            _dropMineList[i].ForceExplode();
                        }
                        else {
                            PerformCollisionCheck(_dropMineList[i]);
                        }
                    }
                    else if (CollisionChecksForMinesWhileDropping){
                        PerformCollisionCheck(_dropMineList[i]);
                    }
                }
                if (_dropBombTween.IsFinished()) {
                    ExitDropBombs();
                    // The post-drop wait is set once here, so PostMineWait always counts down from
                    // PostDropWait.
                    _postMineCycleWait = PostDropWait;
                    State = eMineCycleState.PostMineWait;
                }
            }
            break;
            case eMineCycleState.CameraToCanon: {
                _toCanonCutscene.Update();
                if (_toCanonCutscene.IsFinished) {
                    switch (_nextState) {
                        case eMineCycleState.Telegraph:
                            // The telegraph wait is loaded again here because the cutscene has
                            // used up time since OnEnter.
                            _preCanonTelegraphWait = _settings.PirateBossSettings.AngryDuration;
                            State = eMineCycleState.Telegraph;
                        break;
                    }
                }
            }
            break;
            case eMineCycleState.PostMineWait:
                _postMineCycleWait -= Time.deltaTime;
                if (_postMineCycleWait <= 0.0f) {
                    State = eMineCycleState.Finished;
                }
                break;
        }
    }

    void IState.OnEnter(object data = null) {
        EnterTag = eEnterTag.FromCycle;
        // Only a boolean true marks an entry from the intro; null or any other value counts as
        // coming from a cycle.
        if (data != null && data is bool && (bool)data) {
            EnterTag = eEnterTag.FromIntro;
        }
        switch (EnterTag) {
            case eEnterTag.FromIntro:
                State = eMineCycleState.Telegraph;
                _preCanonTelegraphWait = _settings.PirateBossSettings.AngryDuration;
            break;
            default:
                // Entries from a cycle first move the camera to the canon; CameraToCanon switches
                // to Telegraph when that ends.
                EnterCameraToCanon(eMineCycleState.Telegraph);
                _preCanonTelegraphWait = _settings.PirateBossSettings.AngryDuration;
            break;
        }
        // The mine batch is requested after the first phase has been chosen; the phase code reads
        // the list only in later frames.
        _dropMineList = _roomState.RequestMines(MinesToDropPerRound);

        for (int i = 0; i < _dropMineList.Count; ++i) {
            // Shadows start at size zero so they cannot be seen until ReleaseCamera grows them.
            _dropMineList[i].Projector.orthographicSize = 0.0f;
        }

        Debug.Log("Enter mine cycle " + _dropMineList.Count);

        // EnterTag goes back to FromCycle so a later entry without data is not taken as an intro.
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

    public eEnterTag EnterTag { get; set; }

    private Animator Animator {
        get { return _roomState.Animator; }
    }
    public Tween FireCanonTween {
        get { return _fireCanonTween; }
        set { _fireCanonTween = value; }
    }
    public Tween ShadowTween {
        get { return _shadowTween; }
        set { _shadowTween = value; }
    }
    public Tween DropBombTween {
        get { return _dropBombTween; }
        set { _dropBombTween = value; }
    }
    public float BombStartY {
        get { return _bombStartY; }
        set { _bombStartY = value; }
    }
    
    public void Init(BossLevelSettings bossSettings, StateBossRoom bossRoomState) {
        _settings = bossSettings;
        _roomState = bossRoomState;
    }

    /// <summary>
    /// Checks a mine against the player's hit area, then against each cannon's Brain, then against
    /// other active mines, and calls ForceExplode on the mine when any of them touches it.
    /// </summary>
    private void PerformCollisionCheck(SporeScript sporeScript) {
        if (MainScript.Main.PlayerScript.HitMeta.IsCollision(sporeScript.HitMeta)) {
            sporeScript.ForceExplode();
        }
        // Empty cannon slots and cannons without a Brain are skipped; the loop stops at the first
        // cannon that touches the mine.
        for (int i = 0; i < _roomState.CannonPositions.Length; ++i) {
            var cannonRoomPiece = _roomState.CannonPositions[i];
            if (cannonRoomPiece) {
                var cannonBrain = cannonRoomPiece.GetComponent<Brain>();
                if (cannonBrain && cannonBrain.HitMeta.IsCollision(sporeScript.HitMeta)) {
                    sporeScript.ForceExplode();
                    break;
                }
            }
        }
        // Null entries, entries whose GameObject is gone and the mine itself are skipped; another
        // mine within 2 units makes this one explode and ends the check.
        for (int i = 0; i < _roomState.ActiveMineList.Count; ++i) {
            if (_roomState.ActiveMineList[i] == null) {
                continue;
            }
            if (_roomState.ActiveMineList[i].gameObject == null) {
                continue;
            }
            if (_roomState.ActiveMineList[i] == sporeScript) {
                continue;
            }

            if (Vector3.Distance(_roomState.ActiveMineList[i].transform.position, sporeScript.gameObject.transform.position) <= 2.0f) {
                sporeScript.ForceExplode();
                return;
            }
        }
    }

    private int CanonBallSort(Canonball a, Canonball b) {
        float distA = Vector3.Distance(a.transform.position, MainScript.Main.PlayerObject.transform.position);
        float distB = Vector3.Distance(b.transform.position, MainScript.Main.PlayerObject.transform.position);
        return distA.CompareTo(distB);
    }

    private void ExitDropBombs() {

    }

    private Vector3 _originalCamPos;
    /// <summary>
    /// Builds the cutscene that hides the HUD, takes over the camera, clears bullets, pauses
    /// critters, moves the camera behind the canon and splits CamHoldBossBeforeFireCanon around the
    /// boss's angry sound and animation.
    /// </summary>
    private void EnterCameraToCanon(eMineCycleState postState) {
        _originalCamPos = MainScript.Main.CameraController.Camera.transform.position;
        _toCanonCutscene = new CutSceneOps.CutScene(
            new ICutSceneOp[] {new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToZero, false, 1.0f),
                new CutSceneOps.OverrideCamera(true),

                new CutSceneOps.SendBossMessage(_roomState, eBossMessage.ClearBullets),
                new CutSceneOps.SendBossMessage(_roomState, eBossMessage.PauseCritters),

                new CutSceneOps.MoveCamera(_settings.LocatorBehindCanon.transform.position,
                    Tween.EaseOutSine, false, CutSceneOps.eCamMoveType.Target, CamToBossDuration, null),
                new CutSceneOps.Wait(CamToBossDuration),

                new CutSceneOps.Wait(CamHoldBossBeforeFireCanon * 0.5f),

                // Play sound 2d 
                new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.BossSFX.Angry01),
                new CutSceneOps.CrossFade(Animator, AnimatorParamIds.BossAngry01, 
                    0.3f, false, false),

                new CutSceneOps.Wait(CamHoldBossBeforeFireCanon * 0.5f),

            }, false);
        _nextState = postState;
        // The idle sound and animation start at once, before the cutscene's first frame runs.
        if (_nextState == eMineCycleState.Telegraph) {
            // Play sound 2d 
            SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.BossSFX.Idle);
            Animator.Play(AnimatorParamIds.BossIdle);
        }

        State = eMineCycleState.CameraToCanon;
    }

    public bool IsFinished() {
        return State == eMineCycleState.Finished;
    }

    public int DropZoneCount {
        get { return DropZonesWidth * DropZoneDepth; }
    }

    public int Amount {
        // Number of drop zones given by Amount01, rounded down, e.g. 0.5 of a 6 by 6 grid gives
        // 18.
        get { return Mathf.FloorToInt(Amount01 * (DropZonesWidth * DropZoneDepth)); }
    }

    public void Verify() {
        int amtTot = DropZonesWidth * DropZoneDepth;
    }

    /// <summary>
    /// Builds the cutscene that lifts the soft pause, fades the HUD back in, restores the camera,
    /// unpauses critters and gives the camera back; the shadow tween runs over the same
    /// CamToPlayerDuration.
    /// </summary>
    private void EnterReleaseCamera(eMineCycleState nextBossState) {
        if (nextBossState == eMineCycleState.GrowMineShadows) {
            _shadowTween = new Tween(0.0f, 1.0f, CamToPlayerDuration, Tween.Linear);
        }
        _toPlayerCutscene = new CutSceneOps.CutScene(
            new ICutSceneOp[] {
                new CutSceneOps.SoftPause(false),
                new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToOne, false, CamToPlayerDuration),
                new CutSceneOps.RestoreCamera(CamToPlayerDuration, true),

                new CutSceneOps.SendBossMessage(_roomState, eBossMessage.UnpauseCritters),

                new CutSceneOps.OverrideCamera(false),
            }, false);
        _nextState = nextBossState;
        State = eMineCycleState.ReleaseCamera;
    }

    public void OnDrawGizmos() {
        if (TopLeftDropZoneLocator != null) {
            Gizmos.color = Color.green;
            var baseTrans = TopLeftDropZoneLocator.gameObject.transform;

            // Draws the drop zone grid from the top-left locator, stepping one diameter apart,
            // e.g. radius 3 puts centres 6 units apart along forward and right.
            for (int w = 0; w < DropZonesWidth; ++w) {
                for (int d = 0; d < DropZoneDepth; ++d) {
                    Vector3 center = baseTrans.position + baseTrans.forward*w*DropZoneRadius*2.0f + 
                        baseTrans.right*d*DropZoneRadius*2.0f;
                    U.DrawCircleXZ(center, DropZoneRadius, 30);
                }
            }
        } 
    }

    public void OnHit(GameObject attacker, int damage, eHitType type) { }
}
