/*
 * Spawns test actors in front of the player for debugging. Each Spawn method passes a prefab and a
 * label to GenericCritter. GenericCritter creates the actor through MainScript.Main.CreateActor,
 * placing it six units ahead of Player and snapped to the ground by GetSpawnPos, and freezes its
 * brain when SpawnPaused is set. CombatTestSpawn picks a single spawn or a small group from
 * CombatTestType, and PositionViaPlayer then moves group members around the player. Player must be
 * assigned before any Spawn call.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour
{
  public GameObject PrefabMapDesk;
  public GameObject PrefabDigSpot;
  public GameObject PrefabLockSpot;
  public GameObject PrefabBridgeSpot;
  public GameObject PrefabLandmine;
  public GameObject CratePrefab;

  public GameObject MiniSpawner;
  public GameObject FrogSpawner;
  public GameObject PlantSpawner;
  public GameObject RakeSpawner;

  public PoolScript Pool;

  public GameObject BrokenShip;
  public GameObject FruitTree;
  public GameObject PrefabAcid;
  public GameObject MiniBossPrefab;

  public bool SpawnPaused;

  public eCombatTestMobs CombatTestType;

  /// <summary>
  /// Takes a point distance units along t's forward and raised 0.5, casts a ray straight down from
  /// 5 units above it for up to 15 units, and on a hit returns the hit point plus 0.5. Example: t
  /// at the origin facing +Z with distance 3 gives (0, 0.5, 3); the ray starts at (0, 5.5, 3);
  /// ground at y = 1 returns (0, 1.5, 3). With no hit the unsnapped point is returned.
  /// </summary>
  public Vector3 GetSpawnPos( Transform t, float distance = 3 )
  {
    Vector3 location = t.position;
    Vector3 forward = t.forward;
    Vector3 spawnPos = location + forward * distance + new Vector3( 0, 0.5f, 0 );
    Vector3 rayOffset = spawnPos + new Vector3( 0, 5f, 0 );
    RaycastHit hit;
    if ( Physics.Raycast( rayOffset, Vector3.down, out hit, 15 ) )
    {
      spawnPos = hit.point + new Vector3( 0, 0.5f, 0 );
    }

    return spawnPos;
  }

  /// <summary>
  /// Every Spawn method goes through here, so all actors appear six units in front of the player.
  /// When SpawnPaused is on, the actor's Brain tracker is set to Paused so it stays idle, and the
  /// prefab needs a Brain component for that step.
  /// </summary>
  public GameObject GenericCritter( GameObject prefab, string name )
  {
    GameObject go = MainScript.Main.CreateActor( prefab, gameObject, name, GetSpawnPos( Player.gameObject.transform, 6f ) );

    if ( SpawnPaused )
    {
      go.GetComponent<Brain>().Tracker.Status = eActorStatus.Paused;
    }

    return go;
  }

  public GameObject SpawnCaveman()
  {
    return GenericCritter( MainScript.Main.CritterPool.PrefabCaveman, "caveman" );
  }

  public GameObject SpawnCavemanThrow()
  {
    return GenericCritter( MainScript.Main.CritterPool.PrefabCavemanThrow, "caveman_throw" );
  }

  public GameObject SpawnCavemanSlash()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabCavemanSlash, "caveman_slash");
  }

  public GameObject SpawnMini()
  {
    return GenericCritter( MainScript.Main.CritterPool.PrefabMini, "mini" );
  }

  public GameObject SpawnMiniTail()
  {
    return GenericCritter( MainScript.Main.CritterPool.PrefabMiniTail, "mini_tail" );
  }
  public GameObject SpawnMiniCloak()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabMiniCloak, "mini_cloak");
                                       
  }
  /// <summary>
  /// Uses the inspector-assigned MiniBossPrefab instead of a CritterPool prefab.
  /// </summary>
  public GameObject SpawnMiniBoss()
  {
    return GenericCritter(MiniBossPrefab, "mini_boss");
  }

  public GameObject SpawnFrog()
  {
    return GenericCritter( MainScript.Main.CritterPool.PrefabFrog, "frog" );
  }

  public GameObject SpawnPigman()
  {
    return GenericCritter( MainScript.Main.CritterPool.PrefabPigman, "pigman" );
  }

  public GameObject SpawnDodo()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabDodo, "dodo");
  }

  public GameObject SpawnDodoCall()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabDodoCall, "dodo_call");
  }

  public GameObject SpawnDodoEgg()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabDodoEgg, "dodo_egg");
  }

  public GameObject SpawnPigmanAngry()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabPigmanAngry, "pigman_angry");
  }

  public GameObject SpawnPigmanRetreat()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabPigmanRetreat, "pigman_retreat");
  }

  public GameObject SpawnRatman()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabRatmanDodge, "ratman_dodge");
  }

  public GameObject SpawnRatmanThief()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabRatmanThief, "ratman_thief");
  }

  public GameObject SpawnRatmanTunnel()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabRatmanTunnel, "ratman_tunnel");
  }

  public GameObject SpawnFrogBomb()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabFrogBomb, "frog_bomb");
  }

  public GameObject SpawnFrogAcid()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabFrogAcid, "frog_acid");
  }

  public GameObject SpawnGillman()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabGillman, "gillman");
  }

  public GameObject SpawnGillmanRed()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabGillmanSteal, "gillman_steal");
  }

  public GameObject SpawnGillmanMimic()
  {
    return GenericCritter(MainScript.Main.CritterPool.PrefabGillmanMimic, "gillman_mimic");
  }

  public PlayerScript Player;

  /// <summary>
  /// Spawns the CavemanThrowBrown prefab under the label "caveman_throw", the same label
  /// SpawnCavemanThrow uses.
  /// </summary>
  public GameObject SpawnBigfoot()
  {    
    return GenericCritter( MainScript.Main.CritterPool.PrefabCavemanThrowBrown, "caveman_throw" );
  }

  /// <summary>
  /// Group cases first spawn each actor at the GenericCritter point and then move it with
  /// PositionViaPlayer. A CombatTestType value without a case spawns nothing.
  /// </summary>
  internal void CombatTestSpawn()
  {
    switch ( CombatTestType )
    {
      case eCombatTestMobs.Caveman:
        SpawnCaveman();
        break;
      case eCombatTestMobs.Mini:
        SpawnMini();
        break;
      case eCombatTestMobs.Frog:
        SpawnFrog();
        break;
      case eCombatTestMobs.Pigman:
        SpawnPigman();
        break;
      case eCombatTestMobs.Dodo:
        SpawnDodo();
        break;
      case eCombatTestMobs.GroupA:   
        GameObject caveman_01 = SpawnCaveman();
        PositionViaPlayer(0, 7f, caveman_01 );
        GameObject caveman_02 = SpawnCaveman();
        PositionViaPlayer( 90, 8f, caveman_02 );
        GameObject mini = SpawnMini();
        PositionViaPlayer( -180, 5f, mini );
        break;
      case eCombatTestMobs.GroupB:
        // The first pigman is not repositioned, so it stays six units in front of the player.
        GameObject pigman_01 = SpawnPigman();
        GameObject mini_02 = SpawnMini();
        PositionViaPlayer( -180, 5f, mini_02 );
        GameObject pigman_02 = SpawnPigman();
        GameObject pigman_03 = SpawnPigman();
        GameObject pigman_04 = SpawnPigman();

        PositionViaPlayer( 90, 8f, pigman_02 );
        PositionViaPlayer( 80, 8f, pigman_03 );
        PositionViaPlayer( 70, 8f, pigman_04 );
        break;
    }
  }

  /// <summary>
  /// Turns the player's right vector, scaled by distance, by degree degrees about this panel's up
  /// axis and adds it to the player position. The result is not ground-snapped, so the actor keeps
  /// the player's height. Example: (0, 7) puts it 7 units to the player's right and (-180, 5) puts
  /// it 5 units to the left; with both up axes at world up, 90 turns right into backward.
  /// </summary>
  void PositionViaPlayer( float degree, float distance, GameObject go )
  {

    Vector3 forward = MainScript.Main.PlayerObject.transform.right * distance;
    Quaternion rot = Quaternion.AngleAxis( degree, gameObject.transform.up );
    Vector3 point = rot * forward;

   
    go.transform.position = MainScript.Main.PlayerObject.transform.position + point;
  }
}
