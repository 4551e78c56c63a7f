/*
 * Stores a rotation and two optional colors in a sub-dictionary of the element's dictionary, and
 * builds an appearance string from a color, a font and a size. Getters pass create=false, so
 * reading never adds entries. Setters validate their input before they get or create the
 * sub-dictionary. Color arrays of one, three or four numbers become a color with that many
 * components, and any other length reads as no color. SetSource registers the font under a free
 * name and writes the appearance string only when it differs from the inherited or document-level
 * value.
 */
using System;
using System.Linq;
using System.Text;

internal abstract partial class RotatableElement : AnnotationBase
{
    /// <summary>
    /// The last TextMeasurer passed to SetSource. It is not loaded from the dictionary, so it stays
    /// null until SetSource runs on this instance.
    /// </summary>
    private protected TextMeasurer currentSource;

    private protected RotatableElement(ClonedObject source)
        : base(source)
    {
    }

    /// <summary>
    /// Reads back what Rotation writes under the ER key. Returns 0 when no sub-dictionary exists,
    /// and falls back to IntegerValue.Zero2 when the entry is absent.
    /// </summary>
    public int GetStore()
    {
        var store = GetOrCreateSubDictionary(false);
        if (store == null)
        {
            return 0;
        }

        return DictionaryChain.GetValueOrDefault(store, Symbol.ER, IntegerValue.Zero2).GetEmpty();
    }

    public void Rotation(int value)
    {
        // Accepts any multiple of 90, including negatives and values past 360. For example, -90
        // and 450 pass but 45 throws. C# % keeps the sign, so -90 % 90 is 0.
        if (value % 90 != 0)
        {
            throw ExceptionFactory.ArgumentFormattedAlt(new object[] { EmbeddedStrings.GetString(-1352025634) });
        }

        GetOrCreateSubDictionary(true)[Symbol.ER] = IntegerValue.Create(value);
    }

    /// <summary>
    /// With create=false a missing entry yields null. With create=true a new default dictionary is
    /// stored under x2 and returned.
    /// </summary>
    private protected HashDictionary GetOrCreateSubDictionary(bool create)
    {
        var store = (HashDictionary)DictionaryChain.GetResolvedValue(GetDictionary(), Symbol.x2, true, new[] { ValueKind.Dictionary });
        if (store == null && create)
        {
            store = HashDictionary.CreateDefault();
            GetDictionary()[Symbol.x2] = store;
        }

        return store;
    }

    private protected override ColorValue? GetColorBase()
    {
        var store = GetOrCreateSubDictionary(false);
        if (store is null)
        {
            return null;
        }

        if (DictionaryChain.GetResolvedValue(store, Symbol.Oh, true, new[] { ValueKind.Array }) is not NodeList2 values)
        {
            return null;
        }

        // A count other than 1, 3 or 4, such as 0, 2 or 5, returns null rather than throwing.
        return values.Count switch
        {
            1 => ColorValue.Z(ValueHelpers.Z(values, 0, NumericValue.Zero).GetEmpty()),
            3 => ColorValue.Z(ValueHelpers.Z(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 2, NumericValue.Zero).GetEmpty()),
            4 => ColorValue.Z(ValueHelpers.Z(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 2, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 3, NumericValue.Zero).GetEmpty()),
            _ => null
        };
    }

    private protected override void SetColorBase(ColorValue? color)
    {
        // Validation runs before any dictionary is touched, so a rejected color space leaves the
        // element unchanged. Only gray, device RGB and CMYK spaces are accepted.
        if (color.HasValue && color.Value.Z() is not (GrayColorSpace or DeviceRgbColorSpace or CmykColorSpace))
        {
            throw ExceptionFactory.ArgumentDefault();
        }

        // Clearing with null does not create the sub-dictionary. If none exists there is nothing
        // to remove, so the method returns early and skips Attach.
        var store = GetOrCreateSubDictionary(color.HasValue);
        if (store == null)
        {
            return;
        }

        Attach();
        // The Rh entry is removed on every change to this color, whether setting or clearing.
        _ = GetDictionary().Remove(Symbol.Rh);
        if (!color.HasValue)
        {
            _ = store.Remove(Symbol.Oh);
            return;
        }

        // Each component yielded by ksg becomes one numeric item of the stored array.
        store[Symbol.Oh] = NodeList2.FromItems(color.Value.ksg().Select(static v => NumericValue.FromDouble(v)));
    }

    /// <summary>
    /// Reads the ph entry the same way GetColorBase reads Oh.
    /// </summary>
    private protected override ColorValue? GetColor()
    {
        var store = GetOrCreateSubDictionary(false);
        if (store is null)
        {
            return null;
        }

        if (DictionaryChain.GetResolvedValue(store, Symbol.ph, true, new[] { ValueKind.Array }) is not NodeList2 values)
        {
            return null;
        }

        return values.Count switch
        {
            1 => ColorValue.Z(ValueHelpers.Z(values, 0, NumericValue.Zero).GetEmpty()),
            3 => ColorValue.Z(ValueHelpers.Z(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 2, NumericValue.Zero).GetEmpty()),
            4 => ColorValue.Z(ValueHelpers.Z(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 2, NumericValue.Zero).GetEmpty(), ValueHelpers.Z(values, 3, NumericValue.Zero).GetEmpty()),
            _ => null
        };
    }

    /// <summary>
    /// Follows the same steps as SetColorBase but on the ph entry; both setters remove Rh.
    /// </summary>
    private protected override void SetColor(ColorValue? color)
    {
        if (color.HasValue && color.Value.Z() is not (GrayColorSpace or DeviceRgbColorSpace or CmykColorSpace))
        {
            throw ExceptionFactory.ArgumentDefault();
        }

        var store = GetOrCreateSubDictionary(color.HasValue);
        if (store == null)
        {
            return;
        }

        Attach();
        _ = GetDictionary().Remove(Symbol.Rh);
        if (!color.HasValue)
        {
            _ = store.Remove(Symbol.ph);
            return;
        }

        store[Symbol.ph] = NodeList2.FromItems(color.Value.ksg().Select(static v => NumericValue.FromDouble(v)));
    }

    /// <summary>
    /// Takes the first mg string found along the dictionary chain, or else the document-level
    /// default. It parses that string into a new properties object, or returns
    /// ElementProperties.gzk when neither string exists.
    /// </summary>
    private protected ElementProperties GetLabelText()
    {
        var document = ((ClonableNode)GetDictionary()).ValidateWritable();

        var text = DictionaryChain.WalkParents(GetDictionary(), true)
            .Select(static d => DictionaryChain.GetResolvedValue(d, Symbol.mg, true, new[] { ValueKind.String }))
            .OfType<StringValue>()
            .FirstOrDefault();
        if (text is null)
        {
            text = document?.GetAnnotations().mvs();
        }

        if (text is not null)
        {
            var properties = new ElementProperties();
            // When no document is available, Registry.Instance is used as the registry.
            Document3.FromResource(((ClonableNode)GetDictionary()).ValidateWritable(), text.ToString(), properties, document?.GetAnnotations().mvt(false) ?? Registry.Instance);
            return properties;
        }

        return ElementProperties.gzk;
    }

    internal TextMeasurer GetCurrentSource()
    {
        return currentSource;
    }

    private protected void SetSource(TextMeasurer source, ColorValue color)
    {
        Attach();
        var document = ((ClonableNode)GetDictionary()).ValidateWritable();
        var registry = document.GetAnnotations().mvt(true);

        var builder = new StringBuilder();
        // A color equal to PresetVectors.Z adds no prefix. Gray writes one component and CMYK
        // writes four. Any other color writes three only if u succeeds, and otherwise adds
        // nothing.
        if (!PresetVectors.Z.Equals(color))
        {
            if (color.Z() is GrayColorSpace)
            {
                _ = builder.Append(FormattableString.Invariant($"{color[0]}{EmbeddedStrings.GetString(-1351756431)}"));
            }
            else if (color.Z() is CmykColorSpace)
            {
                _ = builder.Append(FormattableString.Invariant($"{color[0]}{EmbeddedStrings.GetString(-1352011435)}{color[1]}{EmbeddedStrings.GetString(-1352011435)}{color[2]}{EmbeddedStrings.GetString(-1352011435)}{color[3]}{EmbeddedStrings.GetString(-1351756441)}"));
            }
            else if (color.u(out var red, out var green, out var blue))
            {
                _ = builder.Append(FormattableString.Invariant($"{red}{EmbeddedStrings.GetString(-1352011435)}{green}{EmbeddedStrings.GetString(-1352011435)}{blue}{EmbeddedStrings.GetString(-1351756387)}"));
            }
        }

        currentColor = color;
        var style = ((ClonableNode)GetDictionary()).ValidateWritable().GetResources().Z(source.Font().Z(), true, false).nyb();

        // Reuses an existing name when the registry already maps one to this exact style object,
        // compared by reference.
        var fontName = registry.GetFontState()
            .Where(pair => ReferenceEquals(pair.Value, style))
            .Select(static pair => pair.Key)
            .FirstOrDefault();
        if (fontName == null)
        {
            var index = 0;
            var name = source.Font().Z().QsFgC().Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
            // Tries the bare name first, then the name with 1, 2 and so on appended until one is
            // free. For example, if F and F1 are taken, F2 is chosen.
            do
            {
                fontName = index == 0 ? Symbol.FromText(name) : Symbol.FromText($"{name}{index}");
                index++;
            } while (registry.GetFontState().y(fontName));

            style.Release();
            registry.GetFontState()[fontName] = style;
        }

        currentSource = source;
        _ = builder.Append(FormattableString.Invariant($"{fontName}{EmbeddedStrings.GetString(-1352011435)}{source.FontSize()}{EmbeddedStrings.GetString(-1351756400)}"));
        var appearance = StringValue.Z(builder.ToString());
        // If the new string equals the value found along the dictionary chain or the document
        // default, the local mg entry is removed so the inherited value applies. Otherwise the
        // string is stored locally.
        if (appearance.Equals(
                DictionaryChain.WalkParents(GetDictionary(), false)
                    .Select(static d => DictionaryChain.GetResolvedValue(d, Symbol.mg, true, new[] { ValueKind.String }))
                    .OfType<StringValue>()
                    .FirstOrDefault()) ||
            appearance.Equals(document.GetAnnotations().mvs()))
        {
            _ = GetDictionary().Remove(Symbol.mg);
            return;
        }

        GetDictionary()[Symbol.mg] = appearance;
    }
}
