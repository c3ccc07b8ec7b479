/// <summary>
/// An on-screen notice queued by StatePlay: the front one is updated until finished, then the
/// next is activated.
/// </summary>
public interface INotice
{
    void Activate();
    void Update();
    bool IsFinished();
}
