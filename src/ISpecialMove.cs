/// <summary>
/// A charged player move (spin, dash): StateChargeUp reads its timings and calls it back while
/// charging, then changes to StateToChangeTo.
/// </summary>
public interface ISpecialMove
{
    int StaminaCost { get; }

    /// <summary>
    /// Top walking speed while the move charges.
    /// </summary>
    float ChargeMoveSpeed { get; }

    /// <summary>
    /// Seconds of charging before the move is ready.
    /// </summary>
    float ChargeTime { get; }

    /// <summary>
    /// Seconds a charged move waits before it fires by itself.
    /// </summary>
    float AutoTriggerDelay { get; }

    string StateToChangeTo { get; }

    /// <summary>
    /// While charging, true cancels the move; once charged, true fires it.
    /// </summary>
    bool IsChargeCancelled(Controller controller);

    void OnStart();

    void OnCharging(float t);

    void OnCharged();

    void OnStop();
}
