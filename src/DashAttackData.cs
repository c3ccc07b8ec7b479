using UnityEngine;

/// <summary>
/// The dash: charged with L2 (its stamina is spent when the charge starts), it fires when L2 is
/// let go or after AutoTriggerDelay, and StateDashAttack then drives the player forward at Speed for
/// Duration seconds, hitting what it meets for DashDamage.
/// </summary>
public class DashAttackData : MonoBehaviour, ISpecialMove
{
    public int StaminaCost = 1;
    public int DashDamage = 2;
    public float Duration = 0.35f;
    public float Speed = 20f;
    public float TimeToChargeSecs = 0.3f;
    public float TimeOutTrigger = 2f;
    public float HoldingChargeWalkSpeed = 3f;

    /// <summary>
    /// The dash needs its upgrade.
    /// </summary>
    public bool CanPerform(PlayerScript player)
    {
        return player.HasUpgrade(eUpgrade.Player_Dash);
    }

    int ISpecialMove.StaminaCost { get { return StaminaCost; } }

    float ISpecialMove.ChargeMoveSpeed { get { return HoldingChargeWalkSpeed; } }

    float ISpecialMove.ChargeTime { get { return TimeToChargeSecs; } }

    float ISpecialMove.AutoTriggerDelay { get { return TimeOutTrigger; } }

    string ISpecialMove.StateToChangeTo { get { return StateDashAttack.Id; } }

    /// <summary>
    /// Letting go of L2 cancels a charging dash and fires a charged one.
    /// </summary>
    bool ISpecialMove.IsChargeCancelled(Controller controller)
    {
        return !controller.L2Held;
    }

    void ISpecialMove.OnStart()
    {
    }

    void ISpecialMove.OnCharging(float t)
    {
    }

    void ISpecialMove.OnCharged()
    {
    }

    void ISpecialMove.OnStop()
    {
    }
}
