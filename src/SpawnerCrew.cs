/*
 * Spawns one pooled crew member at this point when the island allows it. It wires the new member
 * into the location monitor, its brain and the island's crew bookkeeping, and can set it up as the
 * tutorial assistant.
 */
using UnityEngine;

public class SpawnerCrew : MonoBehaviour, ISpawner
{
  public bool         ForTutorial;

  #region ISpawner
  public void Go()
  {
    if (MainScript.Main.Island.CanSpawnCrew())
    {
      eCrewType   crewType  = MainScript.Main.Island.RandomCrewType();
      GameObject  go        = MainScript.Main.ActorPool.Get(crewType);
      go.transform.parent   = gameObject.transform;
      go.GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
      go.transform.position = gameObject.transform.position;
      Brain brain = go.GetComponent<Brain>();
      brain.OnSpawn(this);
      MainScript.Main.Island.OnCrewSpawnActive();
      MainScript.Main.Island.MapCache.AddCrew(go.GetComponent<CrewStats>());
      if (ForTutorial)
        DoSetupForTutorial(brain);
    }
  }

  /// <summary>
  /// Overwrites the first four trait slots, so Traits must hold at least four entries. The crew
  /// member is then stored as the island's Assistant and deactivated.
  /// </summary>
  private void DoSetupForTutorial(Brain brain)
  {
    CrewStats cs = brain.GetComponent<CrewStats>();
    cs.Traits[0] = eCrewTrait.Buff_Bridge;
    cs.Traits[1] = eCrewTrait.Buff_OpenLock;
    cs.Traits[2] = eCrewTrait.Buff_Invunerable;
    cs.Traits[3] = eCrewTrait.None;
    cs.Health = cs.MaxHealth;
    MainScript.Main.Island.Assistant = cs;
    cs.gameObject.SetActive(false);
  }

  public void TriggerGo() { }

  public NavNode HomeNavNode
  {
    get
    {
      // Every crew spawner reports the same home, the first node of the island's near-boat list,
      // so that list must not be empty.
      return MainScript.Main.Island.NavNodeNearBoatList[0];
    }
  }

  public GameObject GameObject {  get { return gameObject; } }

  #endregion


  #region Direct Methods
  public void OnDrawGizmos()
  {
    Gizmos.color = Color.green;
    Gizmos.DrawSphere(gameObject.transform.position, 1.0f);
  }
  #endregion


  #region Callbacks
  public void OnDeath(GameObject _gameObject)
  {
  }
  #endregion
}
