/*
 * Supplies tuning values and visual effects for a charged move through ISpecialMove. Two particle
 * groups follow the charge: OnStart restarts the charging group and readies the charged group
 * without playing it, OnCharged stops the first and plays the second, and OnStop turns emission
 * off on both and fades the weapon trail.
 */
using UnityEngine;

public class SpinAttackData : MonoBehaviour, ISpecialMove
{
  /// <summary>
  /// Public fields are serialized by Unity, so scene values replace these defaults; the interface
  /// members return them unchanged.
  /// </summary>
  public int StaminaCost = 0;
  public ParticleSystem[] ParticleSystemCharging;
  public ParticleSystem[] ParticleSystemCharged;
  public XWeaponTrail WeaponTrail;
  public float TimeToChargeSecs = 0.75f;
  public float SwipeTimeMultiplier = 2;
  public float SwipeAreaMultiplier = 1;
  public float TimeOutTrigger = 5;
  public float HoldingChargeWalkSpeed = 5;

  int ISpecialMove.StaminaCost
  {
    get
    {
      return StaminaCost;
    }
  }
  float ISpecialMove.ChargeMoveSpeed
  {
    get
    {
      return HoldingChargeWalkSpeed;
    }
  }
  void ISpecialMove.OnCharged()
  {
      for (int i = 0; i < ParticleSystemCharging.Length; i++)
      {
        ParticleSystemCharging[i].Stop();
        Debug.Log("Stopped P system");
      }

      for (int i = 0; i < ParticleSystemCharged.Length; i++)
      {
        ParticleSystemCharged[i].Play();
      }
  }
  float ISpecialMove.ChargeTime
  {
    get { return TimeToChargeSecs; }
  }



  void ISpecialMove.OnCharging(float t)
  {
      
  }

  float ISpecialMove.AutoTriggerDelay
  {
    get { return TimeOutTrigger; }
  }

  /// <summary>
  /// Disables emission instead of calling Stop, so particles already emitted still live out their
  /// lifetimes.
  /// </summary>
  void ISpecialMove.OnStop()
  {
      for (int i = 0; i < ParticleSystemCharging.Length; i++)
      {
          ParticleSystemCharging[i].enableEmission = false;
      }

      for (int i = 0; i < ParticleSystemCharged.Length; i++)
      {
          ParticleSystemCharged[i].enableEmission = false;
      }

      WeaponTrail.StopSmoothly();
  }



  void ISpecialMove.OnStart()
  {
      for (int i = 0; i < ParticleSystemCharging.Length; i++)
      {
        ParticleSystemCharging[i].Clear(true);
        ParticleSystemCharging[i].enableEmission = true;
        ParticleSystemCharging[i].Play();
      }

      for (int i = 0; i < ParticleSystemCharged.Length; i++)
      {
        ParticleSystemCharged[i].Stop(true);
        ParticleSystemCharged[i].Clear(true);
        ParticleSystemCharged[i].gameObject.SetActive(true);
        ParticleSystemCharged[i].enableEmission = true;
      }
  }

  /// <summary>
  /// Never cancels; the controller argument is not read.
  /// </summary>
  bool ISpecialMove.IsChargeCancelled(Controller controller)
  {
      return false;
  }

  /// <summary>
  /// Sets every effect idle before any move begins; both arrays, their elements and WeaponTrail
  /// must be assigned, or this throws a NullReferenceException.
  /// </summary>
  public void Awake()
  {
      for (int i = 0; i < ParticleSystemCharging.Length; i++)
      {
        ParticleSystemCharging[i].Clear();
        ParticleSystemCharging[i].Stop();
      }

      for (int i = 0; i < ParticleSystemCharged.Length; i++)
      {
        ParticleSystemCharged[i].Clear();
        ParticleSystemCharged[i].Stop();
      }

      WeaponTrail.Deactivate();
      
  }
    public string StateToChangeTo
    {
        get
        {
          return "spin_attack";
        }
    }
}
