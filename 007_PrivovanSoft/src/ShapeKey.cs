/*
 * Wraps a font reader and compares keys by the reader's reference identity, so two keys are equal
 * only when they share the same reader object. The other members forward to the reader's family
 * name, embedding restriction, width and weight classes, and glyph lookup.
 */
using System;

internal sealed class ShapeKey : IEquatable<ShapeKey>
{
    private readonly FontReader source;

    internal ShapeKey(FontReader source)
    {
        this.source = source;
    }

    internal FontReader Source()
    {
        return source;
    }

    public string Name()
    {
        return source.FamilyName();
    }

    public bool IsEnabled()
    {
        return source.HasEmbeddingRestriction();
    }

    public int Order()
    {
        return source.GetWidthClass();
    }

    public int Depth()
    {
        return source.GetWeightClass();
    }

    /// <summary>
    /// True when the reader's glyph lookup for the given index returns a value.
    /// </summary>
    public bool HasItem(int index)
    {
        return source.FindGlyphIndex(index).HasValue;
    }

    public bool Equals(ShapeKey other)
    {
        return other != null && ReferenceEquals(source, other.source);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ShapeKey);
    }

    public override int GetHashCode()
    {
        return source.GetHashCode();
    }

    public override string ToString()
    {
        // Text lists name, the embedding-restriction flag, weight class and width class, in that
        // order.
        return $"{EmbeddedStrings.GetString(-1351943385)}{Name()}{EmbeddedStrings.GetString(-1351943344)}{IsEnabled()}{EmbeddedStrings.GetString(-1351943297)}{Depth()}{EmbeddedStrings.GetString(-1351943315)}{Order()}";
    }
}
