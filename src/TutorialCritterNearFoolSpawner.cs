/*
 * Spawns one critter from the pool at its own position on Start and reports that critter's death
 * to CritterListener, which TriggerFool sets to itself.
 */
using UnityEngine;

public class TutorialCritterNearFoolSpawner : MonoBehaviour,
    ISpawner
{
    private NavNode _navNode;
    public eCritterType CritterToSpawn = eCritterType.Pigman;

    public ITutorialCritterDeathListener CritterListener;
    private GameObject _critterThatSpawned;

    public void Start()
    {
        this._navNode = this.GetComponent<NavNode>();
        GameObject critter = MainScript.Main.CritterPool.Get(this.CritterToSpawn);
        critter.transform.parent = MainScript.Main.Island.gameObject.transform;
        critter.SetActive(true);
        // OnSpawn receives this spawner, which is how the critter's death later reaches OnDeath;
        // the position is set after activation.
        critter.GetComponent<Brain>().OnSpawn(this);
        critter.transform.position = this.gameObject.transform.position;
        this._critterThatSpawned = critter;
    }

    public void Go() { }

    public void TriggerGo() { }

    public NavNode HomeNavNode { get { return this._navNode; } }

    public GameObject GameObject { get { return this._critterThatSpawned; } }

    /// <summary>
    /// Forwards to the listener only when one has been set.
    /// </summary>
    public void OnDeath(GameObject _gameObject)
    {
        if(this.CritterListener != null)
        {
            this.CritterListener.OnCritterDeath();
        }
    }
}
