/// <summary>
/// Representation of the name object.
/// </summary>
internal struct NameToken : IEquatable<NameToken>
{
    /// <summary>
    /// Null only through the Symbol constructor or default(NameToken). The public string
    /// constructor rejects null.
    /// </summary>
    readonly string value;

    internal NameToken(Symbol symbol)
    {
        // A null symbol gives a null value instead of throwing.
        value = symbol?.GetEmpty();
    }

    public NameToken(string value)
    {
        if (value == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749255));

        this.value = value;
    }

	internal static readonly NameToken PrimaryName = new(Symbol.Primary);

	internal static readonly NameToken FallbackName = new(Symbol.Fallback);

    internal readonly string GetValue() => value;

    /// <summary>
    /// A null value prints as an empty string.
    /// </summary>
    public override string ToString() => GetValue() ?? string.Empty;

    public bool Equals(NameToken other)
    {
        // Comparison is ordinal and two null values are equal. Null and "" are unequal even though
        // both print as empty.
        if (GetValue() != null)
            return GetValue().Equals(other.GetValue());

        return other.GetValue() == null;
    }

    public override bool Equals(object obj)
    {
        if (obj is NameToken other)
            return Equals(other);

        return false;
    }

    public override int GetHashCode()
    {
        if (GetValue() != null)
            return GetValue().GetHashCode();

        // Null hashes to 0, which stays consistent with Equals.
        return 0;
    }

    public static bool operator ==(NameToken left, NameToken right) => left.Equals(right);

    public static bool operator !=(NameToken left, NameToken right) => !left.Equals(right);
}
