/// <summary>
/// What a patrol does at the end of its path: Loop goes round from the last point to the first,
/// PingPong turns back along the path, Restart starts again from the beginning.
/// </summary>
public enum PathType
{
    Loop,
    PingPong,
    Restart
}
