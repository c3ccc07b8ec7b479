/*
 * Runs a critter's bird call, which summons a set number of pooled Dodo critters in a ring and
 * then turns the caller against the player. The constructor takes the Dodos from the pool, parents
 * them under the caller and gives each a new FollowCallPath, and a coroutine hides them two frames
 * later. Once entered, Update steps through BuildUp, Call and Arrival: the build-up timer runs
 * out, one Dodo per frame is placed and triggered, and then a one-second tween delays the aggro.
 * OnExit also sets DodoAngered and the player as hitter, so leaving early still angers the caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class BSBirdCall : IState
{
    public const string Id = "bird_call";

    public enum eState
    {
        BuildUp,
        Call,
        Arrival,
    }

    /// <summary>
    /// These are the critters cached by the state.
    /// </summary>
    FollowCallPath[] _cachedDodoList;

    GameObject _critter;
    Brain _brain;
    AITracker _tracker;
    Animator _animator;
    CritterStats _stats;
    /// <summary>
    /// Seconds left in BuildUp; set from BuildUpCounterSecs in OnEnter and counted down by frame
    /// time.
    /// </summary>
    float _buildUpCounter;
    eState _state;
    ParticleEffectManager _particleEffectManager;
    BirdCallSettings _settings;
    ActorController _actorController;

    Tween _arrivalTween;
    /// <summary>
    /// Index of the next Dodo to place in Call; reaching the array length after the last one ends
    /// the Call state.
    /// </summary>
    int _callIndex;
    Vector3 _callPos;

    public BSBirdCall(Brain brain, AITracker tracker, BirdCallSettings settings)
    {
        _brain = brain;
        _critter = brain.gameObject;
        _settings = settings;
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _stats = brain.Stats as CritterStats;
        _actorController = brain.ActorController;
        // One slot per Dodo; the Call state in Update reads them in order by _callIndex.
        _cachedDodoList = new FollowCallPath[_settings.CritterAmount];

        for (int i = 0; i < _settings.CritterAmount; i++)
        {
            var go = MainScript.Main.CritterPool.Get(eCritterType.Dodo);
            go.SetActive(true);
            var brain2 = go.GetComponent<Brain>();

            // set it's state back to normal.
            brain2.OnFlyOnToScreen();
            brain2.Spawner = null;
            // make it a child of this critter.  This is necessary to make sure
            // it doesn't get cleaned up when we step out of the state.
            go.transform.parent = brain.gameObject.transform;
            var followCallPath2 = go.GetComponent<FollowCallPath>();
            if (followCallPath2 != null)
            {
                // If the pooled Dodo already has a FollowCallPath, that one is destroyed and a new
                // one is added below, so the cached component is always the newly added one.
                Object.Destroy(followCallPath2);
            }

            var followCallPath = go.AddComponent<FollowCallPath>();
            _cachedDodoList[i] = followCallPath;
        }

        // The Dodos stay active for two frames so their components can set up, then
        // DelayDeactivate hides them until Call reactivates each one.
        _brain.StartCoroutine(DelayDeactivate());
    }

    void IState.Update()
    {
        switch (_state)
        {
            case eState.BuildUp:
                _buildUpCounter -= Time.deltaTime;
                if (_buildUpCounter <= 0.0)
                {
                    _arrivalTween = new Tween(0, 1, 1);

                    // Centre of the ring: the settings object's position raised by HeightOffset.
                    _callPos = _settings.gameObject.transform.position +
                               new Vector3(0, _settings.HeightOffset, 0);
                    _state = eState.Call;
                }

                break;
            case eState.Call:

                // Each Dodo sits at an equal angle around the settings object's up axis,
                // CallRadius out along its rotated right vector; with CritterAmount 4, index 1
                // gives 90 degrees and index 2 gives 180.
                var rotation = Quaternion.AngleAxis(360f / _settings.CritterAmount * _callIndex,
                    _settings.gameObject.transform.up);
                var offset = rotation * (_settings.gameObject.transform.right * _settings.CallRadius);
                var pos = _callPos + offset;

                var followCallPath = _cachedDodoList[_callIndex];
                var go = followCallPath.gameObject;
                go.transform.position = pos;
                // Reparenting to the island takes the Dodo out from under the caller, so it no
                // longer moves with the caller.
                go.transform.parent = MainScript.Main.Island.gameObject.transform;
                go.SetActive(true);

                followCallPath.Trigger(
                    pos,
                    _brain.gameObject,
                    _settings.CallRadius,
                    _settings.LandingCircle,
                    _settings.TimeToDescend
                );

                _callIndex++;

                if (_callIndex == _cachedDodoList.Length)
                {
                    _state = eState.Arrival;
                    // Set once the last Dodo has been triggered.
                    _settings.HasTriggered = true;
                }

                break;
            case eState.Arrival:

                // The tween was created when BuildUp ended but only advances here, so the
                // one-second delay counts from the last Dodo's trigger.
                _arrivalTween.Update(Time.deltaTime);
                if (_arrivalTween.IsFinished())
                {
                    _brain.AggroPlayer();
                    _stats.DodoAngered = true;
                }

                break;
        }

    }

    void IState.OnEnter(object data)
    {
        _state = eState.BuildUp;
        _brain.Tracker.Status = eActorStatus.Special;
        _brain.StandStill();

        SoundEffectManager.Instance.OnCallIn(_brain.transform.position);

        _brain.Animator.CrossFade(AnimatorCritterStateIds.CallId, 0.2f);
        _buildUpCounter = _settings.BuildUpCounterSecs;
    }

    void IState.OnExit()
    {
        // use CrossFade otherwise the critter will pop into a T-Pose.
        _brain.Animator.CrossFade(AnimatorCritterStateIds.MoveId, 0.2f);
        // These run on every exit, early or not: the tracker's hitter becomes the player and the
        // caller is marked angered.
        _tracker.Hitter = MainScript.Main.PlayerObject;
        _stats.DodoAngered = true;
    }

    void IState.OnTop()
    {

    }

    string IState.DebugInfo
    {
        get { return string.Empty; }
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    /// <summary>
    /// We need a frame or two delay at the start.
    /// </summary>
    System.Collections.IEnumerator DelayDeactivate()
    {
        // make sure that the critter actually populates the components
        // for the prefab.
        yield return null;
        yield return null;

        for (var i = 0; i < _settings.CritterAmount; i++)
        {
            _cachedDodoList[i].gameObject.SetActive(false);
        }
    }

    public string StateAsStr
    {
        get { return _state.ToString(); }
    }
}
