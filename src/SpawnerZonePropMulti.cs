/*
 * Replaces itself with a prefab picked at random from the current zone's array, keeping its
 * position, rotation and parent, then destroys the spawner.
 */
using UnityEngine;

public class SpawnerZonePropMulti : MonoBehaviour, ISpawner
{
  public GameObject[] Jungle;
  public GameObject[] Swamp;
  public GameObject[] Desert;
  public GameObject[] Snow;
  public GameObject[] Atlantis;

  #region ISpawner
  public void Go()
  {
    // Jungle is sampled before the zone is checked, so it needs at least one element in every
    // zone, and so does the active zone's array. A null element picked at random leaves the
    // spawner in place.
    GameObject prefab = Jungle[Random.Range(0, Jungle.Length)];
    switch (MainScript.Main.JourneyData.Zone)
    {
      case eZone.Swamp: prefab = Swamp[Random.Range(0, Swamp.Length)];     break;
      case eZone.Desert: prefab = Desert[Random.Range(0, Desert.Length)];    break;
      case eZone.Snow: prefab = Snow[Random.Range(0, Snow.Length)];      break;
      case eZone.Atlantis: prefab = Atlantis[Random.Range(0, Atlantis.Length)];  break;
    }

    // death zone
    if (prefab == null)
    {
      return;
    }

    GameObject go = GameObject.Instantiate(prefab, transform.position, transform.rotation) as GameObject;
    if (gameObject.transform.parent != null)
    {
      go.transform.parent = gameObject.transform.parent;
    }
    Destroy(gameObject);
  }

  public void TriggerGo() { }

  public ParticleEffectManager ParticleEffectManager { get { return null; } }
  // whether or not the Main needs nav manager
  public NavManager NavManager { get { return null; } }

  // can be null
  public NavNode HomeNavNode { get { return null; } }
  public GameObject GameObject { get { return gameObject; } }
  #endregion


  #region Direct Methods
  public void OnDrawGizmos()
  {
    Gizmos.color = Color.green;
    float towerHeight = 3.0f;
    // Draws a wire box one unit wide and three tall, raised by half its height so its base sits at
    // the spawner's position.
    Gizmos.DrawWireCube(transform.position + new Vector3(0, towerHeight / 2, 0), new Vector3(1, towerHeight, 1));
  }
  #endregion


  #region Callbacks
  public void OnDeath(GameObject _gameObject)
  {
  }
  #endregion
}
