/// <summary>
/// A pair of values. Two pairs are equal when both items are equal, so lists of pairs can be
/// searched with Contains.
/// </summary>
public class Tuple<T1, T2>
{
    public Tuple(T1 item1, T2 item2)
    {
        Item1 = item1;
        Item2 = item2;
    }

    public T1 Item1 { get; private set; }
    public T2 Item2 { get; private set; }

    public override bool Equals(object obj)
    {
        Tuple<T1, T2> other = obj as Tuple<T1, T2>;
        if (other == null) return false;
        return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(Item1, other.Item1)
            && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(Item1, Item2);
    }
}
