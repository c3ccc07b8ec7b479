/*
 * Lets a critter keep up to MaxMineNumber spore mines in play. After a cool-off of
 * MinePlaceRateSecs, it checks the count, picks a random location and plays the spit animation,
 * then waits for OnSpitCallback to spawn the mine. Each spawned SporeScript gets this object as
 * its owner and reports back through OnMineDestroyed, which lowers the count so another mine can
 * be placed. Throughout, DoTrack turns the settings' object toward either the player or the chosen
 * mine location.
 */
using System;
using UnityEngine;

public class BSMineAttack : IMineOwner, IState
{
    public const string Id = "mine_attack";

    public enum eState
    {
        CheckForSpace,
        CoolOff,
        WaitForCallback
    }
    
    GameObject _critter;
    Brain _brain;
    CritterStats _stats;
    AITracker _tracker;
    Animator _animator;
    ParticleEffectManager _particleEffectManager;
    SporeSettings _settings;
    PoolScript _pool;
    BulletManager _bulletManager;
    
    eState _state;
    float _coolOffCounter;
    /// <summary>
    /// Count of live mines; it is not reset in OnEnter, so it carries across re-entries.
    /// </summary>
    int _landminesDeployed = 0;
    /// <summary>
    /// Chosen in CheckForSpace and used as the eject target and as the facing direction until the
    /// next choice.
    /// </summary>
    Vector3 _mineLocation;
    
    public BSMineAttack(Brain brain, AITracker tracker, SporeSettings settings)
    {
        _brain = brain;
        _critter = _brain.gameObject;
        _settings = settings;
        _stats = _critter.GetComponent<CritterStats>();
        _tracker = tracker;
        _animator = brain.Animator;
        _particleEffectManager = brain.ParticleEffectManager;
        _pool = MainScript.Main.Pool;
        _bulletManager = _pool.GetComponent<BulletManager>();
    }

    void IMineOwner.OnMineDestroyed (SporeScript b)
    {
        _landminesDeployed--;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        switch (_state)
        {
            case eState.CheckForSpace:
                Vector3 diff = MainScript.Main.PlayerObject.transform.position - _brain.gameObject.transform.position;
                DoTrack (diff);

                // At the limit it cools off and checks again after the next MinePlaceRateSecs;
                // e.g. with a limit of 3 and 3 live mines, nothing spawns until one reports its
                // destruction.
                if (_landminesDeployed < _settings.MaxMineNumber)
                {
                    _mineLocation = _settings.CalcRandomMineLocation ();
                    SoundEffectManager.Instance.PlayAttack(_brain.gameObject.transform.position, _stats, _brain.DistanceToPlayer);
                    _animator.Play(AnimatorCritterStateIds.SpitId);
                    _state = eState.WaitForCallback;
                }
                else
                {
                    _state = eState.CoolOff;
                }
                
                break;
            case eState.WaitForCallback:
            {
                Vector3 diff2 = _mineLocation - _brain.gameObject.transform.position;
                DoTrack (diff2);
            }
                break;
            case eState.CoolOff:
                // Keeps facing the last mine location while more mines may be placed, and faces
                // the player otherwise.
                if (_landminesDeployed < _settings.MaxMineNumber)
                {
                    Vector3 diff3 = _mineLocation - _brain.gameObject.transform.position;
                    DoTrack (diff3);
                }
                else
                {
                    Vector3 diff4 = MainScript.Main.PlayerObject.transform.position - _brain.gameObject.transform.position;
                    DoTrack (diff4);
                }

                _coolOffCounter += Time.deltaTime;

                if (_coolOffCounter > _settings.MinePlaceRateSecs)
                {
                    _state = eState.CheckForSpace;
                    _coolOffCounter = 0;
                }
                break;
        }
    }

    private void DoTrack(Vector3 diff)
    {
        // A Slerp factor of TrackSpeed * deltaTime covers part of the remaining angle each frame,
        // so the turn eases in rather than snapping.
        diff.Normalize ();
        _settings.GameObject.transform.rotation = Quaternion.Slerp (_settings.GameObject.transform.rotation, Quaternion.LookRotation (diff), _settings.TrackSpeed * Time.deltaTime);
    }

    public void OnEnter(object data = null)
    {
        // Starting in CoolOff with the counter at zero delays the first mine by MinePlaceRateSecs.
        _state = eState.CoolOff;
        _coolOffCounter = 0;
    }

    public void OnExit()
    {
    }

    public void OnTop()
    {
    }

    public void OnSpitCallback()
    {
        // Calls outside WaitForCallback are ignored, so at most one mine spawns per spit.
        if (_state != eState.WaitForCallback)
        {
            return;
        }

        GameObject newMine = GameObject.Instantiate(_settings.PrefabLandMine) as GameObject;
        newMine.transform.parent = MainScript.Main.Island.transform;
        newMine.transform.position = _settings.EjectMarker.transform.position;
        SporeScript liveMine = newMine.GetComponent<SporeScript> ();
        // Setting the owner is what lets the mine call OnMineDestroyed later.
        liveMine.Parent = this;
        liveMine.Eject (_mineLocation);
        _landminesDeployed++;
        _state = eState.CoolOff;
    }

    public string DebugInfo
    {
        get { return Id; }
    }

    public bool DestroyOnExplode
    {
        get
        {
            return true;
        }
    }
}
