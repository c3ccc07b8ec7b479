/*
 * Runs the player's tree-shaking interaction as one scripted cutscene. OnEnter stops the player,
 * takes the tree out of the trigger set, and builds the cutscene from the tree's approach
 * perimeter and shake settings. Update advances that cutscene each frame, and once it reports
 * finished it switches the player-action machine to "control". TreeScript must be assigned before
 * the state is entered, because OnEnter reads it straight away.
 */
using UnityEngine;
using CutSceneOps;

public class StateUseTree : IState
{
    public const string Id = "use_tree";
    private CutScene _cutscene;
    private MainScript _main = null;
    private PlayerScript _player = null;
    private bool _playerIsInFront = true;

    public StateUseTree(MainScript main)
    {
        _main = main;
        _player = main.PlayerScript;
    }

    public string IdForCompare { get { return Id; } }

    public HealingTree TreeScript { get; set; }

    public void Update()
    {
        // _cutscene is only created in OnEnter, so this state must be entered through Change
        // rather than ChangeSkipEnter.
        _cutscene.Update();
        if (_cutscene.IsFinished)
        {
            _main.PlayState.PlayerAction.Change("control");
        }
    }

    public void OnEnter(object data = null)
    {
        _player.StandStill();

        var treeGo = this.TreeScript.gameObject;
        var approach = treeGo.GetComponent<ApproachRadius>();

        Vector3 cutOut;
        // Snaps the walk target to the tree's approach perimeter nearest the player; cutOut is the
        // out vector the rotation axis is built from.
        var computedPosition = approach.GetPerimPosition(_player.gameObject.transform.position, out cutOut);
        // Keeps the player's current height so the walk stays on the player's plane.
        computedPosition.y = MainScript.Main.PlayerScript.transform.position.y;

        // Crossing with world up gives a horizontal axis at right angles to cutOut, the axis the
        // tree mesh is rocked around.
        Vector3 rotationAxis = Vector3.Cross(cutOut, Vector3.up);

        float postAnimWait = TreeScript.DelayBetweenPlayerAnimAndShakeEffect;

        MainScript.TrophyManager.IncrementCounter(eTrophyCount.ShakeTreeAmount, 1);

        // The tree leaves the trigger set before the cutscene starts.
        _main.TriggerSet.Remove(treeGo);
        // Steps are listed in order: pause, walk and snap to the perimeter point, face the tree,
        // play the shake-in animation, interact and award, then rock the mesh and play the sound,
        // shake-out, stand still and unpause. The rocking op gets PlayerShakeDurationSecs minus
        // postAnimWait, so with 3 s and 0.5 s it runs for 2.5 s.
        _cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
            new CutSceneOps.SoftPause(true),
            new CutSceneOps.WalkPlayerTo(computedPosition, 1.25f, true),
            new CutSceneOps.MoveInstant(_player.gameObject, computedPosition),
            new CutSceneOps.RotateToXZ(_player.gameObject, treeGo, 1.0f, true),
            new CutSceneOps.SnapToRotateXZ(_player.gameObject, treeGo.transform.position),
            new CutSceneOps.Animate(MainScript.Main.PlayerScript.Animator, AnimatorParamIds.ShakeInId, false, false),
            new CutSceneOps.InteractWithTree(TreeScript),
            new CutSceneOps.AwardTrophy(eTrophy.ShakeTree),
            new CutSceneOps.Wait(postAnimWait),
            new CutSceneOps.SineRotateObject(this.TreeScript.MeshData, rotationAxis, TreeScript.RotationAngle, TreeScript.ShakeSpeed, TreeScript.PlayerShakeDurationSecs - postAnimWait, false),
            new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnFruitShake),
            new CutSceneOps.Wait(TreeScript.PlayerShakeDurationSecs),
            new CutSceneOps.Animate(MainScript.Main.PlayerScript.Animator, AnimatorParamIds.ShakeOutId, false, false),
            new CutSceneOps.StandStill(),
            new CutSceneOps.SoftPause(false) }, false);
    }

    public void OnExit()
    {

    }

    public void OnTop()
    {
    }

    public string DebugInfo { get { return Id; } }
}
