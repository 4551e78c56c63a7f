using System;

/// <summary>
/// Plain data for one cell while output is built. Nothing is validated: MinValue and MaxValue stay
/// null when no bound is given, and the size fields default to 0.
/// </summary>
internal sealed class CellValueInfo
{
    public RenderContext2 Source;

    public EntryState Destination;

    public bool IsLocked;

    public double Width;

    public double Height;

    /// <summary>
    /// A null value means no lower bound, which is different from a bound of 0.
    /// </summary>
    public double? MinValue;

    /// <summary>
    /// A null value means no upper bound.
    /// </summary>
    public double? MaxValue;

    public CellValueInfo() { }
}
/// <summary>
/// A value type key around one string. Equality goes through StringUtil.Z, and the hash comes from
/// the string itself.
/// </summary>
internal struct StringKey : IColorKey, INode, IEquatable<StringKey>
{
    private readonly string text;
    /// <summary>
    /// Initializes the key with the specified text.
    /// </summary>
    /// <param name="text">A <see cref="T:System.String" /> value.</param>
    public StringKey(string text) { this.text = text; }

    /// <summary>
    /// Returns the text of the current <see cref="StringKey" />.
    /// </summary>
    /// <returns>The string that was passed to the constructor.</returns>
    public string GetText() { return text; }

    /// <summary>
    /// Returns the same text as GetText; both are kept so the key can serve through its interfaces.
    /// </summary>
    public string K9FgZ() { return this.text; }

    /// <summary>
    /// Any rule StringUtil.Z uses to treat two strings as equal must also give them equal string
    /// hash codes, or lookups in a hashed collection will miss.
    /// </summary>
    public bool Equals(StringKey other)
    {
        return StringUtil.Z(this.GetText(), other.GetText());
    }

    public override bool Equals(object obj)
    {
        StringKey @add;
        // Only a boxed StringKey can be equal; any other type, including a plain string with the
        // same text, returns false.
        if (obj is StringKey)
        {
            @add = (StringKey)obj;
        }
        else
        {
            return false;
        }

        return this.Equals(@add);
    }

    public override int GetHashCode()
    {
        // The hash uses the string's default hash, so it must stay consistent with the equality in
        // Equals(StringKey).
        return text.GetHashCode();
    }
}
