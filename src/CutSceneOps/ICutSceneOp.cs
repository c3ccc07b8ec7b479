/// <summary>
/// One step of a cut scene. A CutScene updates its steps in order each frame; a blocking step
/// holds back the steps after it until it is finished. Declared in the global namespace: files
/// outside CutSceneOps name it without a using directive.
/// </summary>
public interface ICutSceneOp
{
    void Update();
    bool IsFinished { get; }
    bool IsBlocking { get; }
}
