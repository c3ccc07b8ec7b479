/*
 * Hides or arms a trigger volume at startup and, when the player enters it, calls TriggerGo on
 * every spawner registered through AddListener. Awake may deactivate the whole object by chance.
 * TryAndTrigger deactivates the object after it fires, so it stops reacting once it has fired. In
 * directional mode it fires only when the player's position lies behind the trigger along its
 * forward axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnTrigger : MonoBehaviour
{
  [Range(0.0f, 1.0f)]
  public float              ChanceToAppear            = 1.0f;
  public enum eTriggerOn { OnEnter, OnEnterFromDirection }
  public eTriggerOn         TriggerWhen               = eTriggerOn.OnEnterFromDirection;
  private List<ISpawner>    _listenerList             = new List<ISpawner>();

  public void AddListener(ISpawner triggerListener)
  {
    _listenerList.Add(triggerListener);
  }

  void Awake()
  {
    // Random.value lies in [0,1], so a chance of 1 always keeps the trigger. With 0.3, a roll of
    // 0.5 exceeds it, and the object is deactivated before any collider setup.
    if (Random.value > ChanceToAppear)
    {
      gameObject.SetActive(false);
      return;
    }
    if (GetComponent<BoxCollider>() != null) GetComponent<BoxCollider>().isTrigger = true;
    if (GetComponent<SphereCollider>() != null) GetComponent<SphereCollider>().isTrigger = true;
    gameObject.layer = Layer.Interactive;
  }

  void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.layer != Layer.Player)
      return;

    switch (TriggerWhen)
    {
      case eTriggerOn.OnEnter:
        TryAndTrigger();
        break;

      case eTriggerOn.OnEnterFromDirection:
        Debug.Log("player has entered trigger");
        PlayerScript player = MainScript.Main.PlayerScript;
        Vector3 triggerPosition = transform.position;
        Vector3 playerPosition = player.transform.position;
        // first get the y out the playerPosition, otherwise dot product is shite.
        playerPosition.y = triggerPosition.y;
        // The dot is positive when the flattened player position is behind the trigger centre
        // along forward. Trigger at the origin facing +z, player at z = -1: the dot is 1 and it
        // fires. Player at z = +1: the dot is -1, nothing fires, and the trigger stays armed for a
        // later entry.
        float dot = Vector3.Dot(triggerPosition - playerPosition, transform.forward);
        if (dot > 0.0f)
        {
          Debug.Log("trigger attempting to fire " + _listenerList.Count + " listeners");
          TryAndTrigger();
        }
        break;
    }
  }

  private void TryAndTrigger()
  {
    // if any listener will trigger sounds, trophies, etc.
    bool willTrigger = false;
    for (int i = 0; i < _listenerList.Count; i++)
    {
      willTrigger = true;
      _listenerList[i].TriggerGo();
    }
    // The sound and trophy count happen once per firing, not once per listener, and only when at
    // least one listener exists. The trigger is disabled either way.
    if (willTrigger)
    {
      SoundEffectManager.Instance.OnTriggerTrap();
      MainScript.TrophyManager.IncrementCounter(eTrophyCount.TrapAmount, 1);
    }
    gameObject.SetActive(false);
  }

  public void OnDrawGizmos()
  {
    // draw an arrow indicating the forward of the tirgger
    if (TriggerWhen == eTriggerOn.OnEnterFromDirection)
    {
      float depth = 1.0f;
      BoxCollider bc = gameObject.GetComponent<BoxCollider>();
      if (bc != null)
        depth = bc.size.z;
      // The arrow starts at the box's front face, half its z size ahead of the centre, and runs
      // one unit along forward. The head strokes go from the tip back to points 0.1 either side of
      // the line at 0.9 units.
      Vector3 start = gameObject.transform.position + (gameObject.transform.forward * (depth * 0.5f));
      Vector3 end = start + gameObject.transform.forward;
      Gizmos.DrawLine(start, end);
      Vector3 arrow = start + (gameObject.transform.forward * 0.9f); // one less than 1 to get arrow extending back below second
      float size = 0.1f;
      Gizmos.DrawLine(end, arrow - (gameObject.transform.right * size));
      Gizmos.DrawLine(end, arrow - (gameObject.transform.right * size * -1.0f));
    }
  }
}
