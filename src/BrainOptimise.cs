/// <summary>
/// Off-screen bookkeeping for a brain: Brain.Update counts the time spent off screen and puts the
/// creature to sleep after MainScript.CritterOffscreenShutdownTime.
/// </summary>
public class BrainOptimise
{
    Brain _brain;

    public BrainOptimise(Brain brain)
    {
        _brain = brain;
    }

    /// <summary>
    /// While true the brain skips its state, movement and sight updates.
    /// </summary>
    public bool InSleepMode { get; set; }

    public float TimeSpentOffScreen { get; set; }
}
