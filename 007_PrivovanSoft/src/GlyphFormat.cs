/*
 * Holds an immutable set of text drawing values behind getter methods: font, size, a CultureTag
 * stored as matrix, color, left offset, width and height. Equality compares all seven values one
 * by one, and ToString joins them with embedded label strings.
 */
using System;

internal readonly struct GlyphFormat
{
    private readonly FontFace font;

    private readonly double fontSize;

    private readonly CultureTag matrix;

    private readonly ColorValue paint;

    private readonly double left;

    private readonly double width;

    private readonly double height;

    public GlyphFormat(FontFace font, double fontSize, CultureTag matrix, ColorValue paint, double left, double width, double height)
    {
        this.font = font;
        this.fontSize = fontSize;
        this.matrix = matrix;
        this.paint = paint;
        this.left = left;
        this.width = width;
        this.height = height;
    }

    public FontFace GetFont()
    {
        return font;
    }

    public double GetFontSize()
    {
        return fontSize;
    }

    public ColorValue GetPaint()
    {
        return paint;
    }

    public double GetLeft()
    {
        return left;
    }

    public CultureTag GetMatrix()
    {
        return matrix;
    }

    public double GetWidth()
    {
        return width;
    }

    public double GetHeight()
    {
        return height;
    }

    public override string ToString()
    {
        // The width value itself is never printed; a nonzero width only appends one more embedded
        // string, and a width of zero appends nothing.
        return string.Concat(new object[]
        {
            EmbeddedStrings.GetString(-1351748839),
            GetFont(),
            EmbeddedStrings.GetString(-1352011435),
            GetFontSize(),
            EmbeddedStrings.GetString(-1351748851),
            GetPaint(),
            EmbeddedStrings.GetString(-1351748804),
            GetLeft(),
            EmbeddedStrings.GetString(-1351748819),
            GetHeight(),
            EmbeddedStrings.GetString(-1351748781),
            GetMatrix(),
            (GetWidth() != 0.0) ? EmbeddedStrings.GetString(-1351748799) : string.Empty
        });
    }

    public bool Equals(GlyphFormat other)
    {
        // The doubles are compared with ==, so a NaN in any numeric field makes a value unequal
        // even to itself.
        return GetFont().Equals(other.GetFont()) && GetFontSize() == other.GetFontSize() && GetMatrix().Equals(other.GetMatrix()) && GetLeft() == other.GetLeft() && GetPaint().Equals(other.GetPaint()) && GetWidth() == other.GetWidth() && GetHeight() == other.GetHeight();
    }

    public override bool Equals(object obj)
    {
        // A boxed value of any other type, or null, gives false.
        return obj is GlyphFormat && Equals((GlyphFormat)obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
