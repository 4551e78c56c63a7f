/*
 * An immutable text run that holds glyph queries with their char codes, font info, flags, font
 * size and char spacing. It can be built from arrays, from a single glyph and code, or from codes
 * alone. The codes-only form has no glyphs and zero flags, size and spacing.
 */
using System.Linq;

internal readonly partial struct TextRun
{
    public TextRun(GlyphQuery[] queriesGlyphs, int[] fsIndexes, FontInfo fontInfo, int flags, double locManualKerningVal, double locPromotionVal = 0)
    {
        glyphs = queriesGlyphs;
        charCodes = fsIndexes;
        this.fontInfo = fontInfo;
        this.flags = flags;
        // The parameter locManualKerningVal becomes the font size, and locPromotionVal becomes the
        // char spacing.
        fontSize = locManualKerningVal;
        charSpacing = locPromotionVal;
    }
    public TextRun(GlyphQuery queryData, int fsIndex, FontInfo fontInfo, int flags, double locManualKerningVal, double locPromotionVal = 0)
        : this(new[] { queryData }, new[] { fsIndex }, fontInfo, flags, locManualKerningVal, locPromotionVal)
    { }
    public TextRun(int[] fsIndexes, FontInfo fontInfo)
        : this(System.Array.Empty<GlyphQuery>(), fsIndexes, fontInfo, 0, 0, 0)
    { }

    public GlyphQuery[] GetGlyphs()
    {
        return glyphs;
    }

    public int[] GetCharCodes()
    {
        return charCodes;
    }

    /// <summary>
    /// Only glyphs count here, so a codes-only run is empty even when it has codes.
    /// </summary>
    public bool IsEmpty()
    {
        return GetGlyphs().Length == 0;
    }

    /// <summary>
    /// Indicates, whether a single char-glyph is contained in the text run.
    /// </summary>
    public bool IsSingleGlyph()
    {
        return GetCharCodes().Length == 1 && GetGlyphs().Length == 1;
    }

    /// <summary>
    /// Throws IndexOutOfRangeException when there are no codes. GetFirstGlyph behaves the same way
    /// when there are no glyphs.
    /// </summary>
    public int GetFirstCharCode()
    {            
        return GetCharCodes()[0];
    }

    public GlyphQuery GetFirstGlyph()
    {         
        return GetGlyphs()[0];
    }

    /// <summary>
    /// Returns <see cref="FontInfo" /> object for the text run.
    /// </summary>
    public FontInfo GetFontInfo()
    {
        return fontInfo;
    }

    public int GetFlags()
    {
        return flags;
    }

    public bool IsVertical()
    {
        // Bit 0 of the flags marks vertical text, so flags 3 reads as vertical and flags 2 does
        // not.
        return (GetFlags() & 1) != 0;
    }

    public double GetFontSize()
    {
        return fontSize;
    }

    public double GetCharSpacing()
    {
        return charSpacing;
    }

    public override string ToString()
    {
        // The char spacing part is formatted only when the spacing is non-zero. Otherwise an empty
        // string takes its place.
        return string.Format(Messages.Get(-835468938), new string(CodePointHelpers.Convert(GetCharCodes()).ToArray()), GetCharSpacing() != 0 ? string.Format(Messages.Get(-835468919), GetCharSpacing()) : string.Empty, GetFontSize(), GetFontInfo(), IsVertical() ? Messages.Get(-835468866) : Messages.Get(-835468876), GetFlags());
    }
}
