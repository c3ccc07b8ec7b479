/*
 * Disguises the actor as a crew member. OnEnter shows the crew object, hides the gillman object
 * and copies a random avatar's mesh and materials onto the crew renderer. While that renderer is
 * visible, Update turns the actor to face the player once they are within MimicTriggerRadius and
 * sets the tracker to Attacking. OnExit swaps the objects back and plays an appear effect at body
 * centre height.
 */
using UnityEngine;

public class BSMimic : IState
{
    public const string Id = "mimic";

    MimicSettings _settings;
    AITracker _tracker;
    Brain _brain;
    ActorController _actorController;
    CharacterController _characterController;
    Animator _animator;
    CritterStats _stats;
    GameObject _gameObject;
    ParticleEffectManager _particleEffectManager;
    /// <summary>
    /// Assigned in OnEnter; IsVisible and Update read it, so OnEnter has to run first.
    /// </summary>
    SkinnedMeshRenderer _crewMesh;

    public BSMimic(Brain brain, AITracker tracker, MimicSettings settings)
    {
        _brain = brain;
        _tracker = tracker;
        _actorController = _brain.ActorController;
        _animator = brain.Animator;
        _particleEffectManager = _brain.ParticleEffectManager;
        _stats = (CritterStats) brain.Stats;
        _gameObject = brain.gameObject;
        _characterController = _brain.CharacterController;
        _settings = settings;
        // The shared settings' melee flag is cleared once, at construction, not on each entry.
        _settings.HasDoneMelee = false;
    }

    public string IdForCompare { get { return Id; } }

    public bool IsVisible {
        get {return _crewMesh.isVisible;}
    }

    public void Update()
    {
        if (_crewMesh.isVisible)
        {
            // Vector3 converts to Vector4 with w set to 0, so the magnitude is the plain 3D
            // distance; the vertical offset is kept, so the actor also tilts toward the player.
            Vector4 diff = MainScript.Main.PlayerObject.transform.position - _settings.gameObject.transform.position;
            float dist = diff.magnitude;
            
            if (dist <= _settings.MimicTriggerRadius)
            {
                diff.Normalize ();
                // A Slerp factor of 1 returns the target rotation, so the turn is instant.
                _gameObject.transform.rotation = Quaternion.Slerp (_gameObject.transform.rotation, Quaternion.LookRotation ((Vector3)diff), 1f);

                _tracker.Status = eActorStatus.Attacking;
            }
        }
    }

    public void OnEnter(object data = null)
    {
        _brain.StandStill();

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        SkinnedMeshRenderer mesh = _settings.AvatarList [Random.Range (0, _settings.AvatarList.Length)];
        
        _settings.CrewObject.SetActive (true);
        _settings.GillmanObject.SetActive (false);
        _crewMesh = _settings.CrewMesh.GetComponent<SkinnedMeshRenderer>();
       

        _crewMesh.sharedMesh = mesh.sharedMesh;
        _crewMesh.sharedMaterials = mesh.sharedMaterials;
    }

    public void OnExit()
    {
        _settings.CrewObject.SetActive (false);
        _settings.GillmanObject.SetActive (true);  
        ParticleEffectManager.Instance.Play(eParticleEffect.Appear, _settings.gameObject.transform.position + new Vector3(0, _actorController.BodyCenterY, 0), false);
    }

    public void OnTop()
    { }

    public string DebugInfo
    {
        get { return Id; }
    }
}
