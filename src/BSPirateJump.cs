using UnityEngine;

/// <summary>
/// The pirate boss in the air between its cannon and the arena. The boss room's cutscenes move and
/// animate the pirate, so the brain does nothing here.
/// </summary>
public class BSPirateJump : IState
{
    public const string Id = "jump";

    PirateSettings _settings;

    public BSPirateJump( PirateSettings settings )
    {
        _settings = settings;
    }

    public string IdForCompare
    {
        get { return Id; }
    }

    public void Update()
    {}

    public void OnEnter( object data = null )
    {}

    public void OnExit()
    {}

    public void OnTop()
    {}

    public string DebugInfo
    {
        get { return Id; }
    }
}
