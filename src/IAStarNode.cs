/// <summary>
/// A node AStarImproved can search: Cost holds its score and queue priority, Parent links the path
/// back toward the start. Both are reset after each search.
/// </summary>
public interface IAStarNode<T>
{
    float Cost { get; set; }
    T Parent { get; set; }
}
