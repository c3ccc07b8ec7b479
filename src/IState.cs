/// <summary>
/// A state run by a StateStack or StateMachine: entered with optional data, updated while current,
/// told when it is back on top of the stack, and exited.
/// </summary>
public interface IState
{
    string IdForCompare { get; }
    void Update();
    void OnEnter(object data = null);
    void OnExit();
    void OnTop();
    string DebugInfo { get; }
}
