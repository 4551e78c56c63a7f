/// <summary>
/// A mutable group of three integers, with a second constructor that copies another instance's
/// three values.
/// </summary>
internal class IntTriple
{
    internal int first;
    internal int second;
    internal int third;

    internal IntTriple(int first, int second, int third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    internal IntTriple(IntTriple other): this(other.first, other.second, other.third)
    {
    }
}
