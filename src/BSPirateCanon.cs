using UnityEngine;

/// <summary>
/// The pirate boss's resting state, standing at its cannon. The boss room moves and animates the
/// pirate itself, so the brain does nothing here.
/// </summary>
public class BSPirateCanon : IState
{
    public const string Id = "canon";

    PirateSettings _settings;

    public BSPirateCanon( PirateSettings settings )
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
