/// <summary>
/// Immutable pair of strings that is compared by value: two pairs are equal only when both First
/// and Second match under case-sensitive ordinal string.Equals, and nulls are allowed. ToString
/// shows only First, so pairs that differ only in Second print alike.
/// </summary>
internal struct StringPair : System.IEquatable<StringPair>
{
    private readonly string second;

    private readonly string first;

    internal StringPair(string first, string second)
    {
        this.first = first;
        this.second = second;
    }

    /// <summary>
    /// Stores the one value in both slots, so StringPair("a") equals new StringPair("a", "a").
    /// </summary>
    internal StringPair(string value)
        : this(value, value)
    {
    }

    public readonly string Second()
    {
        return second;
    }

    public readonly string First()
    {
        return first;
    }

    public bool Equals(StringPair other)
    {
        return string.Equals(First(), other.First()) && string.Equals(this.Second(), other.Second());
    }

    public override bool Equals(object obj)
    {
        if (obj is StringPair)
        {
            StringPair pair = (StringPair)obj;
            return Equals(pair);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // A default struct has both fields null, and the ?? 0 lets it hash without throwing.
        return HashCombiner.Combine(new int[] { First()?.GetHashCode() ?? 0, Second()?.GetHashCode() ?? 0 });
    }

    public override string ToString()
    {
        return this.First();
    }

    public static bool operator ==(StringPair left, StringPair right)
    {
        // Both operators go through Equals, so == and Equals always agree.
        return left.Equals(right);
    }

    public static bool operator !=(StringPair left, StringPair right)
    {
        return !left.Equals(right);
    }
}
