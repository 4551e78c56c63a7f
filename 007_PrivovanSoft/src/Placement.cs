/*
 * Immutable record of one shaping result: glyph placements paired with the code points they came
 * from, a GlyphFormat, an integer flag set, and two doubles, weight and offset. The constructors
 * differ only in whether single values are wrapped into one-element arrays or the placements are
 * left empty.
 */
using System;
using System.Linq;
using System.Linq;
using System.ComponentModel;

internal readonly struct Placement
{
    private readonly GlyphPlacement[] elements;
    private readonly int[] indices;
    private readonly GlyphFormat category;
    /// <summary>
    /// Bit 0 is tested by IsMarked.
    /// </summary>
    private readonly int flags;
    private readonly double weight;
    private readonly double offset;

    public Placement(GlyphPlacement[] drawables, int[] codePoints, GlyphFormat matrix, int options, double draftLeading, double scale = 0.0)
    {
        elements = drawables;
        indices = codePoints;
        category = matrix;
        this.flags = options;
        this.weight = draftLeading;
        this.offset = scale;
    }

    public Placement(GlyphPlacement drawable, int codePoint, GlyphFormat matrix, int options, double draftLeading, double scale = 0.0)
        : this([drawable], [codePoint], matrix, options, draftLeading, scale)
    { }

    /// <summary>
    /// Code points with no placements: IsEmpty is true, and flags, weight and offset are 0.
    /// </summary>
    public Placement(int[] codePoints, GlyphFormat matrix)
        : this([], codePoints, matrix, 0, 0)
    { }

    public GlyphPlacement[] Elements()
    {
        return elements;
    }

    public int[] Indices()
    {
        return indices;
    }

    public bool IsEmpty()
    {
        return this.Elements().Length == 0;
    }

    public bool IsSingle()
    {
        // True only for exactly one code point mapped to exactly one placement; a many-to-one or
        // one-to-many result is not single.
        return Indices().Length == 1 && this.Elements().Length == 1;
    }

    /// <summary>
    /// Assumes at least one code point; an empty array makes the indexer throw.
    /// </summary>
    public int FirstIndex()
    {
        return Indices()[0];
    }

    public GlyphPlacement FirstElement()
    {
        return this.Elements()[0];
    }

    public GlyphFormat Category()
    {
        return category;
    }

    public int Flags()
    {
        return this.flags;
    }

    public bool IsMarked()
    {
        return (Flags() & 1) != 0;
    }

    public double Weight()
    {
        return this.weight;
    }

    public double Offset()
    {
        return this.offset;
    }

    public override string ToString()
    {
        // The offset part is left out when the offset is exactly 0.
        return $"{EmbeddedStrings.GetString(-1351881717)}{new string(TextIterators.ToCharSequence(Indices()).ToArray())}{EmbeddedStrings.GetString(-1351746424)}{((Offset() == 0.0) ? string.Empty : $"{EmbeddedStrings.GetString(-1352013737)}{Offset()}{EmbeddedStrings.GetString(-1351746375)}")}{Weight()}{EmbeddedStrings.GetString(-1351746386)}{Category()}{EmbeddedStrings.GetString(-1351746375)}{(IsMarked() ? EmbeddedStrings.GetString(-1351746348) : EmbeddedStrings.GetString(-1351746338))}{EmbeddedStrings.GetString(-1352013737)}{Flags()}{EmbeddedStrings.GetString(-1352013745)}";
    }
}
