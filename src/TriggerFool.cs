/*
 * Drives the tutorial fool as a state machine that moves forward through Update, player triggers,
 * hits and a critter-death callback. It starts in WaitForCritterDeath. The spawner's
 * OnCritterDeath plays a cutscene and switches to WaitToWalk, after which Update walks the fool
 * along the TutorialFoolPath nodes, pausing whenever the player falls behind, until it settles at
 * the dock. At the dock the fool registers itself in MainScript.Main.TriggerSet so the player can
 * talk to it. OnUse plays the key cutscene once and then a repeat message. A hit freezes the state
 * machine for a short hurt pause, and OnPlayerPickedUpTablet finally removes the fool.
 */
using UnityEngine;

public class TriggerFool : MonoBehaviour, IHitListener, IPlayerTrigger, ITutorialCritterDeathListener
{
    /// <summary>
    /// Length in seconds of the hurt pause: OnHit loads it into _hurtCount, and Update counts it
    /// down by Time.deltaTime and skips all state logic until it reaches zero.
    /// </summary>
    private const float HurtCount = 1.133f;
    /// <summary>
    /// World position of the KeySpawnTag, read in Start and reused by the second-talk cutscene for
    /// its appear effect.
    /// </summary>
    private Vector3 _keySpawn;
    private PlayerScript _player;
    private TutorialFoolPath _path;
    /// <summary>
    /// Index of the path node currently being walked toward; it only increases, and it equals
    /// Nodes.Length once the dock is reached.
    /// </summary>
    private int _pathIndex;
    public Animator Animator;
    /// <summary>
    /// The Animator's GameObject; all movement and rotation are applied to it rather than to this
    /// component's transform.
    /// </summary>
    private GameObject _fullFool;
    /// <summary>
    /// Forward vector of the last path node, captured on arrival so that AtDock can turn the fool
    /// to face it.
    /// </summary>
    private Vector3 _dockFaceDir;
    /// <summary>
    /// Its radius doubles as the talk distance that Update checks while arriving at and waiting at
    /// the dock.
    /// </summary>
    private SphereCollider _sphereCollider;
    private eFoolState _state;
    private HitMeta _hitMeta;
    private bool _inHurt;
    private float _hurtCount;
    /// <summary>
    /// Player distance beyond which the walk stops; the slow-down bands in WalkToDock are measured
    /// back from this value.
    /// </summary>
    public float WalkRadius = 10f;
    private float MoveSpeed = 4.5f;

    string IPlayerTrigger.AcceptKey { get { return "TALK"; } }
    string IPlayerTrigger.TriangleKey { get { return string.Empty; } }
    bool IPlayerTrigger.IsTriangleUsed { get { return false; } }
    GameObject IPlayerTrigger.GameObject { get { return this.gameObject; } }

    /// <summary>
    /// Called when the player accepts this trigger. AtDock is treated like SecondTalk, so the
    /// player can talk before the turn toward the dock direction finishes. OnSecondTalk then
    /// switches to ThirdTalk, so every later use shows the repeat message instead.
    /// </summary>
    void IPlayerTrigger.OnUse()
    {
        if(this._state == eFoolState.SecondTalk || this._state == eFoolState.AtDock)
        {
            this._state = eFoolState.SecondTalk;
            this.OnSecondTalk();
        }
        else if(this._state == eFoolState.ThirdTalk)
        {
            this.OnThirdTalk();
        }

        // Dropped from the trigger set after each use; OnTriggerEnter or the AtDock check adds it
        // back when the player is in range again.
        MainScript.Main.TriggerSet.Remove(this.gameObject);
    }

    UnityEngine.Vector3 IPlayerTrigger.TriggerPosition { get { return this._fullFool.transform.position; } }
    /// <summary>
    /// Only the talk states make the trigger selectable, so CalcNearest ignores the fool while it
    /// waits or walks.
    /// </summary>
    bool IPlayerTrigger.IsActive { get { return this._state == eFoolState.ThirdTalk || this._state == eFoolState.AtDock || this._state == eFoolState.SecondTalk; } }
    bool IPlayerTrigger.IsAcceptEnabled { get { return true; } }
    bool IPlayerTrigger.HasPriority { get { return false; } }

    /// <summary>
    /// Turns day-night off for the tutorial until OnSecondTalk turns it back on, and routes hits
    /// from the child HitMeta to OnHit.
    /// </summary>
    public void Awake()
    {
        this._player = MainScript.Main.PlayerScript;
        this._fullFool = this.Animator.gameObject;
        this._sphereCollider = this.GetComponent<SphereCollider>();
        MainScript.Main.DayNightEnabled = false;
        MainScript.Main.TutorialIsland.DayNightIsTurnoffBecauseTutorial = true;
        this._hitMeta = this.GetComponentInChildren<HitMeta>();
        this._hitMeta.HitListener = this;
    }

    public void Start()
    {
        // Registers as the critter spawner's death listener, which is what moves the fool out of
        // WaitForCritterDeath. It then finds the path and key position under the island and spawns
        // the key prefab there up front.
        TutorialCritterNearFoolSpawner spawner = MainScript.Main.Island.gameObject.GetComponentInChildren<TutorialCritterNearFoolSpawner>();
        spawner.CritterListener = this;
        this._path = MainScript.Main.Island.gameObject.GetComponentInChildren<TutorialFoolPath>();
        this._keySpawn = MainScript.Main.Island.gameObject.GetComponentInChildren<KeySpawnTag>().transform.position;
        CutSceneOps.SpawnPrefab.ForceSpawn(this._keySpawn, MainScript.Main.MapGenerator.PrefabKey);
        this.Animator.Play(AnimatorStateIds.HuddleInId);
    }

    public void Update()
    {
        // While hurt, the timer runs down and the state machine is frozen for the frame, so
        // walking and turning resume only after the hurt pause ends.
        if(this._inHurt)
        {
            this._hurtCount -= Time.deltaTime;
            if(this._hurtCount <= 0f)
            {
                this._inHurt = false;
            }

            return;
        }

        switch(this._state)
        {
            case eFoolState.WaitToWalk:
                // Holds still until the top of the state stack is no longer a StateRunCutscene,
                // then starts walking.
                if((MainScript.Main.States.Top as StateRunCutscene) == null)
                {
                    this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.75f);
                    this._state = eFoolState.WalkToDock;
                }
                break;

            case eFoolState.WaitForPlayer:
                // Resumes walking once the player is back within WalkRadius; meanwhile the fool
                // turns smoothly toward the player.
                if(U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, this._fullFool.transform.position) <= this.WalkRadius)
                {
                    this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.75f);
                    this._state = eFoolState.WalkToDock;
                }

                Vector3 facingDirection = MainScript.Main.PlayerObject.transform.position - this._fullFool.transform.position;
                facingDirection.Normalize();
                this._fullFool.transform.rotation = Quaternion.Slerp(this._fullFool.transform.rotation, Quaternion.LookRotation(facingDirection), Time.deltaTime * 5f);
                this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0f);
                break;

            case eFoolState.WalkToDock:
                float distanceFromPlayer = U.DistanceXZ(MainScript.Main.PlayerObject.transform.position, this._fullFool.transform.position);
                float currMoveSpeed = this.MoveSpeed;
                Vector3 pathStartPos = this._path.Nodes[0].transform.position;
                // Within 3 units of the first node the fool walks at full speed without checking
                // the player. Further along, speed scales with player distance. With WalkRadius
                // 10: beyond 10 it stops and waits, above 8.5 it moves at 2.25 with animation
                // speed 0.375, above 7.5 at 3.375 with 0.5625, and otherwise at the full 4.5 with
                // 0.75.
                if(U.DistanceXZ(pathStartPos, this._fullFool.transform.position) >= 3f)
                {
                    if(distanceFromPlayer > this.WalkRadius)
                    {
                        this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0f);
                        this._state = eFoolState.WaitForPlayer;
                        return;
                    }
                    else if(distanceFromPlayer > this.WalkRadius - 1.5f)
                    {
                        currMoveSpeed *= .5f;
                        this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.75f * .5f);
                    }
                    else if(distanceFromPlayer > this.WalkRadius - 2.5f)
                    {
                        currMoveSpeed *= .75f;
                        this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.75f * .75f);
                    }
                    else
                    {
                        this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0.75f);
                    }
                }

                // Steps toward the current node by at most speed times frame time and turns toward
                // it; within 0.3 units the next node becomes the target.
                this._fullFool.transform.position = Vector3.MoveTowards(this._fullFool.transform.position, this._path.Nodes[this._pathIndex].transform.position, Time.deltaTime * currMoveSpeed);
                Vector3 facingDir = this._path.Nodes[this._pathIndex].transform.position - this._fullFool.transform.position;
                facingDir.Normalize();
                this._fullFool.transform.rotation = Quaternion.Slerp(this._fullFool.transform.rotation, Quaternion.LookRotation(facingDir), Time.deltaTime * 18f);
                if(U.NearXZ(this._fullFool.transform.position, this._path.Nodes[this._pathIndex].transform.position, 0.3f))
                {
                    this._pathIndex++;

                    // After the last node, the fool adds itself as a talk trigger if the player is
                    // already inside the collider radius, because OnTriggerEnter only does so in
                    // the talk states. It then stops and enters AtDock.
                    if(this._pathIndex == this._path.Nodes.Length)
                    {
                        if(U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, this._fullFool.transform.position) < this._sphereCollider.radius)
                        {
                            MainScript.Main.TriggerSet.Add(this);
                        }

                        this._dockFaceDir = this._path.Nodes[this._path.Nodes.Length - 1].transform.forward;
                        this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0f);
                        this._state = eFoolState.AtDock;
                    }
                }

                break;

            case eFoolState.AtDock:
                // Keeps re-adding the trigger while the player is close (Add ignores duplicates)
                // and eases the facing toward _dockFaceDir. Once Unity's approximate vector
                // equality holds, the state becomes SecondTalk.
                if(U.DistanceXZ(MainScript.Main.PlayerScript.transform.position, this._fullFool.transform.position) < this._sphereCollider.radius)
                {
                    MainScript.Main.TriggerSet.Add(this);
                }

                this._fullFool.transform.forward = Vector3.Lerp(this._fullFool.transform.forward, this._dockFaceDir, Time.deltaTime * 8f);
                if(this._fullFool.transform.forward == this._dockFaceDir)
                {
                    this._state = eFoolState.SecondTalk;
                }

                break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering the sphere only registers the trigger in SecondTalk and ThirdTalk; every other
        // state, including WaitToWalk, ignores it.
        if(this._state == eFoolState.WaitToWalk)
        {
            return;
        }

        if(other.gameObject.layer == Layer.Player)
        {
            switch(this._state)
            {
                case eFoolState.WaitForCritterDeath:
                    break;

                case eFoolState.SecondTalk:
                    MainScript.Main.TriggerSet.Add(this);
                    break;

                case eFoolState.ThirdTalk:
                    MainScript.Main.TriggerSet.Add(this);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds and pushes the key cutscene. The camera moves to look past the player, and the fool
    /// turns to the player and speaks. The player then turns, raises the lantern and faces the
    /// fool, and an appear effect plays at the key position before camera and control are restored.
    /// The method also equips the lantern, re-enables day-night, activates the assistant and
    /// switches to ThirdTalk, so OnUse does not build this cutscene again.
    /// </summary>
    public void OnSecondTalk()
    {
        SoundEffectManager.Instance.OnMeetFool();
        // The normal camera position for the player; the look target sits 8 units further along
        // the camera's forward.
        Vector3 playerFrontPos = MainScript.Main.CameraController.IsoCamera.CameraPositionForTarget(this._player.transform.position);
        Vector3 playerFrontLookPos = playerFrontPos + MainScript.Main.CameraController.IsoCamera.transform.forward * 8f;

        MainScript.Main.PlayerScript.EquipState = ePlayerEquipState.Lantern;
        MainScript.Main.DayNightEnabled = true;
        MainScript.Main.TutorialIsland.DayNightIsTurnoffBecauseTutorial = false;
        MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
        {
            // Soft pause the run state
            new CutSceneOps.SoftPause(true),

            // Make the camera play nice
            new CutSceneOps.OverrideCamera(true),
            new CutSceneOps.MoveCamera(playerFrontLookPos, Tween.EaseOutCirc, false, CutSceneOps.eCamMoveType.MoveAndLook, 1f, this._player.gameObject),

            // Force the mankey to look at the player
            new CutSceneOps.RotateToXZ(this.transform.parent.gameObject, MainScript.Main.PlayerObject, -1f, false),

            // Turn off day night
            new CutSceneOps.ForceNight(false),

            // The mankey mentions the key is light sensitive, and has dropped it.
            new CutSceneOps.TalkBox(MainScript.Main.TutorialIsland.DockTalkOne, CutSceneOps.TalkBox.eLocalise.Localise),

            // The mankey turns to look at the player.
            // Turn on the player's lantern
            // Make the player play the item find animation with the lantern
            // Make the player look at the mankey as the key pops up
            new CutSceneOps.RotateToXZ(MainScript.Main.PlayerObject, MainScript.Main.CameraController.IsoCamera.gameObject, 2.5f, false),
            new CutSceneOps.SetLanternLight(true),
            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnFindItem),
            new CutSceneOps.Animate(MainScript.Main.PlayerScript.Animator, AnimatorCritterStateIds.FindLanternId, true, false),
            new CutSceneOps.RotateToXZ(MainScript.Main.PlayerObject, this.transform.parent.gameObject, -1f, false),

            // Wait for the player to see the key, then spawn the key with a nice poof
            new CutSceneOps.Wait(0.5f),
            new CutSceneOps.ParticleEffect(eParticleEffect.Appear, this._keySpawn),
            new CutSceneOps.Wait(1f),

            // Restore the camera
            new CutSceneOps.MoveCamera(playerFrontPos, Tween.EaseOutCirc, true, CutSceneOps.eCamMoveType.MoveAndLook, 1f, this._player.gameObject),
            new CutSceneOps.OverrideCamera(false),

            // Release the soft pause on the run state
            new CutSceneOps.SoftPause(false)
        }, false);

        MainScript.Main.States.Push(MainScript.Main.Cutscene);
        MainScript.Main.Island.Assistant.gameObject.SetActive(true);
        MainScript.Main.Island.Assistant.GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
        this._state = eFoolState.ThirdTalk;
    }

    /// <summary>
    /// Leaving the sphere removes the trigger and hides the press prompt, whatever the state.
    /// </summary>
    private void OnTriggerExit(Collider leave)
    {
        if(leave.gameObject.layer == Layer.Player)
        {
            MainScript.Main.TriggerSet.Remove(this.gameObject);
            MainScript.Main.Menus.TurnOffPressPrompt();
        }
    }

    /// <summary>
    /// Shows FoolRepeatMessage as a one-op cutscene; the state stays ThirdTalk, so this repeats on
    /// every use.
    /// </summary>
    private void OnThirdTalk()
    {
        MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
        {
            new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.FoolRepeatMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept)
        }, false);

        MainScript.Main.States.Push(MainScript.Main.Cutscene);
    }

    /// <summary>
    /// Reached through the spawner's death listener. Activates the first TabletScript under the
    /// island, including inactive ones. It then plays a cutscene in which the fool leaves its
    /// huddle and delivers the critter kill message, reveals the ship, and switches to WaitToWalk.
    /// </summary>
    public void OnCritterDeath()
    {
        Debug.Log("Fool has noted the pigman died");
        SoundEffectManager.Instance.OnMeetFool();
        MainScript.Main.Island.gameObject.GetComponentsInChildren<TabletScript>(true)[0].gameObject.SetActive(true);

        Vector3 playerFrontPos = MainScript.Main.CameraController.IsoCamera.CameraPositionForTarget(this._player.transform.position);
        // The camera is placed on the near side of the fool: the camera's forward times its
        // distance, flattened, is subtracted from the fool's position, at the height of the
        // player's normal camera position.
        Vector3 faceDir = MainScript.Main.CameraController.IsoCamera.transform.forward * MainScript.Main.CameraController.IsoCamera.Distance;
        faceDir.y = 0;
        Vector3 foolFrontPos = this._fullFool.gameObject.transform.position - faceDir;
        foolFrontPos.y = playerFrontPos.y;

        // HUD fade-in time grows with player distance: distance 3 gives 0.6 seconds, distance 1 is
        // raised to 0.5, and distance 5 or more reaches 1, which is the cap that Mathf.Min applies
        // in the cutscene.
        float z = Mathf.Min(5f, Vector3.Distance(this._player.transform.position, this._fullFool.gameObject.transform.position));
        z *= 0.2f;
        z = Mathf.Clamp(z, 0.5f, 1.5f);

        MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[]
        {
            new CutSceneOps.SoftPause(true),

            // Make the camera play nice, and look at the fool
            new CutSceneOps.OverrideCamera(true),
            new CutSceneOps.Wait(.5f),

            new CutSceneOps.Animate(this.Animator, AnimatorStateIds.HuddleOutId, false, false),
            new CutSceneOps.MoveCamera(foolFrontPos, Tween.EaseOutCirc, false, CutSceneOps.eCamMoveType.MoveAndLook, .0001f, this._fullFool.gameObject),

            // Fool talks to player
            // Show the critter death message
            new CutSceneOps.RotateToXZ(this.transform.parent.gameObject, MainScript.Main.PlayerObject, -1f, false), new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToZero, true, 1f),
            new CutSceneOps.MessageBox(MainScript.Main.TutorialIsland.CritterKillMessage, CutSceneOps.MessageBox.eLocalise.Localise, eControlIcon.Accept),

            // Restore the camera, returning it to normal and restoring control
            new CutSceneOps.MoveCamera(playerFrontPos, Tween.EaseOutCirc, true, CutSceneOps.eCamMoveType.MoveAndLook, .0001f, this._player.gameObject),
            new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToOne, true, Mathf.Min(z, 1f)),
            new CutSceneOps.OverrideCamera(false),
            new CutSceneOps.SoftPause(false)
        }, false);

        // WaitToWalk then holds in Update until this cutscene no longer tops the state stack.
        this._state = eFoolState.WaitToWalk;
        MainScript.Main.Island.Ship.RevealForTutorial = true;
        MainScript.Main.States.Push(MainScript.Main.Cutscene);
    }

    /// <summary>
    /// Parks the fool at ActorController.ResetPosition before destroying it, and lets the workbench
    /// show the fool in its place.
    /// </summary>
    internal void OnPlayerPickedUpTablet()
    {
        this._fullFool.transform.position = ActorController.ResetPosition;
        Destroy(this._fullFool);
        MainScript.Main.Island.Workbench.ShowFool();
    }

    /// <summary>
    /// Ignores hits during the hurt pause. Otherwise it starts the pause, plays the damage sound
    /// and landing-hit effect, stops the walk animation, and restarts the first hurt animation at
    /// time 0 on layer 0. It returns false in both cases.
    /// </summary>
    public bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType)
    {
        if(this._inHurt)
        {
            return false;
        }

        this._inHurt = true;
        this._hurtCount = HurtCount;
        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.CrewMale.TakeDamage);
        ParticleEffectManager.Instance.Play(eParticleEffect.PlayerLandsHit, hitPos);
        this.Animator.SetFloat(AnimatorParamIds.SpeedId, 0f);
        this.Animator.Play(AnimatorStateIds.Hurt[0][0], 0, 0f);

        // Damageable
        return false;
    }

    public void OnHitDrain() { }

    /// <summary>
    /// WaitForCritterDeath is declared first, so as the default value of _state it is the starting
    /// state.
    /// </summary>
    private enum eFoolState
    {
        WaitForCritterDeath,
        SecondTalk,
        ThirdTalk,
        WaitToWalk,
        WaitForPlayer,
        WalkToDock,
        AtDock
    }
}
