/*
 * Replaces itself with the prop prefab for the current journey zone, keeping its position,
 * rotation and parent. Go uses Jungle for Jungle and any unlisted zone. It returns without change
 * when that slot is empty; otherwise it spawns the prefab and destroys this spawner.
 */
using UnityEngine;

public class SpawnerZoneProp : MonoBehaviour, ISpawner
{
  public GameObject Jungle;
  public GameObject Swamp;
  public GameObject Desert;
  public GameObject Snow;
  public GameObject Atlantis;

  #region ISpawner
  public void Go()
  {
    GameObject prefab = Jungle;
    switch (MainScript.Main.JourneyData.Zone)
    {
      case eZone.Swamp:  prefab = Swamp;     break;
      case eZone.Desert: prefab = Desert;    break;
      case eZone.Snow:   prefab = Snow;      break;
      case eZone.Atlantis: prefab = Atlantis;  break;
    }

    // death zone
    if (prefab == null)
    {
      return;
    }

    // The copy is placed in world space, and assigning transform.parent afterwards keeps that
    // world pose under the spawner's parent.
    GameObject go       = GameObject.Instantiate(prefab, transform.position, transform.rotation) as GameObject;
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
    // top of the tower
    float towerTop = 2.75f;
    float maxTowerHeight = 5.5f; // absolute max the tower can be
    // With these heights this is (5.5 - 2.75) / 3 ≈ 0.917, so each step is about 1.417. The three
    // wall marks sit at heights 2.75, about 4.17 and about 5.58, each with strokes one unit out to
    // either side and 0.5 down.
    float dist2Walls = ((maxTowerHeight) - towerTop) / 3;
    float section = dist2Walls + 0.5f;
    // draw a line through the center of towers
    Gizmos.DrawLine(transform.position, transform.position + (transform.up * maxTowerHeight));
    // draw the walls
    for (int i = 0; i < 3; ++i)
    {
      float distance = 1.0f;
      Vector3 origin = transform.position + transform.up * (towerTop + (section * i));
      Gizmos.DrawLine(origin, origin + transform.right * distance - (transform.up * 0.5f));
      Gizmos.DrawLine(origin, origin + transform.right * distance * -1.0f - (transform.up * 0.5f));
    }
  }
  #endregion


  #region Callbacks
  public void OnDeath(GameObject _gameObject)
  {
  }
  #endregion
}
