/*
 * Holds a text label drawn with the font and size in the TextMeasurer currentSource and the color
 * in dgi. The constructor seeds both from GetLabelText's properties. Most accessors pass straight
 * through to base color and border members. SetWidth and SetLabel validate their input, while
 * SetKind and SetWidth hand a measurer and color to SetSource.
 */
using System;
using System.Linq;

internal sealed class CellText : RotatableElement
{
    private string label;

    internal CellText(ClonedObject source, string label)
        : base(source)
    {
        // When dyf is present, its entry 0 is resolved as a dictionary whose style supplies the
        // fallback font, and entry 1 as a number giving the size. Otherwise the dingbat font with
        // size 0 is used.
        ElementProperties properties = GetLabelText();
        if (properties.u.dyf != null)
        {
            FontMatch preferredBlendFunction = new FontMatch(StyleBase.FromNode((HashDictionary)ValueHelpers.GetResolvedObject(properties.u.dyf, 0, new ValueKind[] { ValueKind.Dictionary })).GetFallback());
            double globalConstantAlpha = ((NumericValue)ValueHelpers.GetResolvedObject(properties.u.dyf, 1, new ValueKind[] { ValueKind.Number })).GetEmpty();
            currentSource = new TextMeasurer(preferredBlendFunction, globalConstantAlpha);
        }
        else
        {
            currentSource = new TextMeasurer(FontMatch.DingbatFont, 0.0);
        }
        // A missing y value falls back to PresetVectors.Z.
        dgi = properties.y.GetValueOrDefault(PresetVectors.Z);
        this.label = label;
    }

    public ColorValue? GetStore()
    {
        return GetColorBase();
    }

    public void SetCaret(ColorValue? value)
    {
        SetColorBase(value);
    }

    public ColorValue? GetAnchor()
    {
        return GetColor();
    }

    public void SetAnchor(ColorValue? value)
    {
        SetColor(value);
    }

    public WeightedSet GetFill()
    {
        return GetBorderDash();
    }

    public void SetFill(WeightedSet value)
    {
        base.SetBorderDash(value);
    }

    public AlignmentKind2 GetStroke()
    {
        return GetBorderStyleKind();
    }

    public void SetStroke(AlignmentKind2 value)
    {
        base.SetBorderStyleKind(value);
    }

    public double GetOpacity()
    {
        return GetBorderWidth();
    }

    public void SetOpacity(double value)
    {
        base.SetBorderWidth(value);
    }

    public ColorValue GetKind()
    {
        return dgi;
    }

    public void SetKind(ColorValue value)
    {
        this.SetSource(currentSource, value);
    }

    /// <summary>
    /// Returns the font size of the current measurer, not a geometric width.
    /// </summary>
    public double GetWidth()
    {
        return currentSource.FontSize();
    }

    public void SetWidth(double value)
    {
        // The size must be finite and at least 0. The font and current color are kept, and only
        // the measurer is rebuilt with the new size.
        NumericValue.ValidateFinite(value);
        if (value < 0.0)
        {
            throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), (object)value, (object)0 });
        }
        this.SetSource(new TextMeasurer(currentSource.Font(), value), this.GetKind());
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351755526));
        }
        // Font faces are compared by reference. The symbol face selects CMapType.M, the dingbat
        // face selects CMapType.m, and any other face gets no remapping.
        CMapType cMap = ((object)currentSource.Font().GetFontFace() == (object)FontMatch.SymbolFont.GetFontFace())
            ? CMapType.M()
            : (((object)currentSource.Font().GetFontFace() == (object)FontMatch.DingbatFont.GetFontFace()) ? CMapType.m() : null);
        char[] source;
        if (cMap != null)
        {
            source = value.Select(delegate (char c)
            {
                // Characters above 255 are replaced by the first byte the cmap encodes them to;
                // lower characters pass unchanged.
                if (c > 255)
                {
                    return (char)EncodingExtensions.GetBytes((ICodec)cMap, new string(c, 1))[0];
                }
                return c;
            }).ToArray();
        }
        else
        {
            source = value.ToCharArray();
        }
        // Every resulting character must have a glyph in the font face, or ArgumentException is
        // thrown and the label stays as before. The stored label is the original value; the mapped
        // characters serve only this check.
        if (source.Any((char c) => !currentSource.Font().GetFontFace().Z().Z((int)c)
            .HasValue))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351755535));
        }
        // Attach runs only after the glyph check has passed, and before the new label is stored.
        this.Attach();
        this.label = value;
    }
}
