/*
 * Tracks whether the player is within InteractionRadius of an unhired, living crew member, turning
 * the crew to face the player while near. On entering range it adds the crew's CrewStats to
 * MainScript's TriggerSet, and on leaving it calls Remove with CrewReference. Update drives these
 * enter and exit edges through _playerInRadius; it does nothing while the crew mesh is off screen
 * and switches the object off once the crew is hired.
 */
using UnityEngine;

public class CrewInteractScript : MonoBehaviour 
{
    public GameObject  CrewReference;
    MainScript         _main;
    GameObject         _player;
    internal bool      _playerInRadius;
    AITracker          _tracker;
    Brain              _brain;
    SkinnedMeshRenderer _meshRenderer;

    public float InteractionRadiusHired = 1.5f;
    public float InteractionRadius = 5f;

	//------------------------------------------------------------------
	public void Start ()
    {
        _main = MainScript.Main;
        // Outside the main game there is no MainScript, so the component disables itself and
        // Update never runs.
        if (_main == null)
        {
            U.Warn("Don't seem to be in main game. Aborting start of game update");
            enabled = false;
            return;
        }

        _player   = _main.PlayerObject;
        // Tracker, Brain and mesh all come from the parent object, so this script must sit on a
        // child of the crew.
        _tracker  = transform.parent.gameObject.GetComponent<AITracker>();
        _brain    = transform.parent.gameObject.GetComponent<Brain>();
        _meshRenderer = transform.parent.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
	}

	//------------------------------------------------------------------
    private void OnTriggerEnter()
    {
        if (MainScript.Main.PlayerScript.IsDead) { return; }
        if (_tracker.Hired)
            return;

        CrewStats stats = _brain.Stats as CrewStats;

        _main.TriggerSet.Add(stats);
    }

    //------------------------------------------------------------------
    public void Update()
    {
        // Off-screen crews are not checked, so no enter or exit fires while invisible.
        if (!_meshRenderer.isVisible)
            return;

        if (_tracker.Hired )
        {
            // Hired crew need no interaction, so this object switches itself off.
            gameObject.SetActive(false);
            return;
        }

        if (_brain.Stats.IsDead())
        {
            // Death of the crew or of the player forces the exit path on every visible frame.
            _playerInRadius = false;
            OnTriggerExit();
            return;
        }

        if (MainScript.Main.PlayerScript.IsDead)
        {
            _playerInRadius = false;
            OnTriggerExit();
            return;
        }

        float  radius = InteractionRadius;

        Vector3   dir = MainScript.Main.PlayerObject.transform.position;
                    // Only the player's horizontal position is used: its Y is replaced by this
                    // object's Y.
                    dir.y = transform.position.y;
                    dir = dir - CrewReference.transform.position;
        float     distance = dir.magnitude;

        if (distance < radius)
        {
            dir.Normalize();
            // Keeps LookRotation away from a zero direction when the player stands exactly at the
            // crew.
            if (dir != Vector3.zero)
            {
                 // Turns Time.deltaTime × 10 of the way each frame, about a sixth of the remaining
                 // angle at 60 fps.
                 CrewReference.transform.rotation = Quaternion.Slerp(CrewReference.transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 10f);
            }

            // Enter fires only on the frame the player crosses into range, not on every frame
            // inside it.
            if (!_playerInRadius)
            {
                _playerInRadius = true;
                OnTriggerEnter();
            }
        }
        else
        {
            if (_playerInRadius)
            {
                _playerInRadius = false;
                OnTriggerExit();
            }
        }
    }

	//------------------------------------------------------------------
	public void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(CrewReference.transform.position, InteractionRadius);
    }

    //------------------------------------------------------------------
    private void OnTriggerExit()
    {
        if (!_tracker.Hired)
            _main.TriggerSet.Remove(CrewReference);
    }
}
