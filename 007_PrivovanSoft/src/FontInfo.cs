/*
 * Groups a font's family, charset, color, weight, bold and italic flags and two style values into
 * one object. It can be copied field by field and compared by value, so two instances with the
 * same settings count as equal and give the same hash.
 */
using SkiaSharp;

/// <summary> Describes font properties as a unit. </summary>
internal sealed class FontInfo
{
    #region fields
    /// <summary> Font family name. </summary>
    public string FamilyName;

    /// <summary> Is this font bold? </summary>
    public bool IsBold;

    /// <summary> Is this font italic? </summary>
    public bool IsItalic;
    #endregion

    /// <summary>
    /// Defaults to -1 and is not used by Equals or GetHashCode.
    /// </summary>
    public int Slot = -1;

    public int Charset = -1;

    public ScriptPosition Decoration;

    public SKColor Color = new SKColor(0, 0, 0);

    public int Weight = 400;

    public UnderlineStyle Shading;

    public FontInfo(string familyName, int charset)
    {
        FamilyName = familyName;
        Charset = charset;
    }

    public FontInfo(FontInfo other)
    {
        FamilyName = other.FamilyName;
        Color = other.Color;
        Weight = other.Weight;
        Charset = other.Charset;
        IsBold = other.IsBold;
        IsItalic = other.IsItalic;
        Decoration = other.Decoration;
        Shading = other.Shading;
    }

    public override int GetHashCode()
    {
        // The first five fields are XORed and passed to DataConvert.RotateLeftHash with 6.
        // IsItalic, Decoration and Shading are XORed in after that step, outside the rotation.
        return DataConvert.RotateLeftHash(0
            ^ FamilyName.GetHashCode()
            ^ Color.GetHashCode()
            ^ Weight
            ^ Charset
            ^ IsBold.GetHashCode(), 6)
            ^ IsItalic.GetHashCode()
            ^ Decoration.GetHashCode()
            ^ Shading.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        FontInfo m = (FontInfo)obj;
        // Colors are compared by their ToString text and all other fields directly, so these are
        // the same eight fields that GetHashCode uses.
        if (m.FamilyName != FamilyName ||
            m.Color.ToString() != Color.ToString() ||
            m.Weight != Weight ||
            m.Charset != Charset ||
            m.IsBold != IsBold ||
            m.IsItalic != IsItalic ||
            m.Decoration != Decoration ||
            m.Shading != Shading)
        {
            return false;
        }
        return true;
    }
}
