/// <summary>
/// What the player draws as gizmos in the editor.
/// </summary>
public enum DebugDisplayMode
{
    None,
    Collision,
    Charge,
    Jump,
}
