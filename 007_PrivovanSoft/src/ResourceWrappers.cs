/*
 * Builds a font face from a text metrics stream and a bundled font resource. LoadStandardFont
 * reads header lines into descriptor entries and style flag bits until a start marker. It then
 * reads one line per character into name-to-code and code-to-width maps until an end marker. The
 * family name, slant and weight choose an embedded resource, and the result wraps that font, a
 * locked descriptor and read-only views of both maps. The style and metric properties forward to
 * that descriptor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;

internal sealed class ResourceWrappers : FontFace
{
    /// <summary>
    /// Maps character code to advance width in units of 1/1000, e.g. a width of 500 is stored as
    /// 0.5.
    /// </summary>
    private readonly IDictionary<int, double> widths;

    private ResourceWrappers(FontReader font, FontDescriptor descriptor, IDictionary<string, int> codes, IDictionary<int, double> widths)
        : base(font, descriptor, codes)
    {
        this.widths = widths;
    }

    public IDictionary<int, double> GetFontSource()
    {
        return widths;
    }

    public override string GetFamilyName => descriptor.FontFamily();

    public override string FamilyName => descriptor.FontFamily();

    public override string PostScriptName => descriptor.FontName();

    public override string FullName => descriptor.FontName();

    public override FontStretch Stretch => descriptor.Stretch();

    public override FontWeight Weight => descriptor.Weight();

    public override bool IsCollection => true;

    public override bool IsBuiltIn => true;

    /// <summary>
    /// Bold when the base says so or when bit 262144 is set in the descriptor's VT flags, which
    /// LoadStandardFont sets for the bold weight name. A missing VT entry counts as zero.
    /// </summary>
    public override bool IsBold =>
        base.IsBold || (DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(descriptor), Symbol.VT, IntegerValue.Zero2).GetEmpty() & 262144) != 0;

    public override FontSlant Slant => descriptor.Style();

    public override bool IsFixedPitch => descriptor.IsFixedPitch();

    public override bool HasFeatureTable => descriptor.IsSymbolic();

    public override double StemHorizontal => descriptor.StemHorizontal();

    public override FontCategory Category => FontCategory.Standard;

    /// <summary>
    /// Throws IOException if either marker is missing or the family is unknown, and returns null
    /// when FontReader.Load returns null.
    /// </summary>
    public static FontFace LoadStandardFont(Stream stream)
    {
        using (StreamReader reader = new StreamReader(stream))
        {
            bool metricsStarted = false;
            // Collects descriptor values keyed by Symbol, with one fixed pair set before parsing.
            HashDictionary entries = HashDictionary.CreateDefault();
            entries[Symbol.IU] = Symbol.BT;
            // Flag bits build up across header lines and are stored under VT only after the header
            // ends.
            int flags = 0;
            FontSlant slant = FontSlant.Normal;
            FontWeight weight = FontWeight.Normal;
            string familyName = null;
            string line;

            // Header phase: the first token is the key and the rest are read on demand. Blank
            // lines and unknown keys are skipped.
            while (!metricsStarted && (line = reader.ReadLine()) != null)
            {
                StringTokenizer tokens = new StringTokenizer(line, EmbeddedStrings.GetString(-1351746614));
                if (!tokens.HasMoreTokens())
                {
                    continue;
                }

                string key = tokens.NextToken();
                if (key == null)
                {
                    continue;
                }

                if (key == EmbeddedStrings.GetString(-1351746561))
                {
                    // The family name is kept both as an entry and for choosing the resource at
                    // the end.
                    familyName = tokens.NextToken();
                    entries[Symbol.lT] = StringValue.Z(familyName);
                }
                else if (key == EmbeddedStrings.GetString(-1351746580))
                {
                    string fontName = tokens.NextToken();
                    // Lowercased and tested for two substrings in order. The first sets Italic and
                    // flag bit 64, and the second sets only Italic, so a name containing both
                    // takes the first branch.
                    if (fontName.ToLower().Contains(EmbeddedStrings.GetString(-1352014695)))
                    {
                        slant = FontSlant.Italic;
                        flags |= 64;
                    }
                    else if (fontName.ToLower().Contains(EmbeddedStrings.GetString(-1352014710)))
                    {
                        slant = FontSlant.Italic;
                    }
                    entries[Symbol.Un] = Symbol.FromText(fontName);
                }
                else if (key == EmbeddedStrings.GetString(-1351747071))
                {
                    string weightName = tokens.NextToken();
                    // Case-insensitive: one name gives weight 700, Bold and flag bit 262144.
                    // Another gives 500 but leaves weight Normal, and any other name sets nothing.
                    if (weightName.Equals(EmbeddedStrings.GetString(-1351746849), StringComparison.InvariantCultureIgnoreCase))
                    {
                        entries[Symbol.bn] = IntegerValue.Create(700);
                        weight = FontWeight.Bold;
                        flags |= 262144;
                    }
                    else if (weightName.Equals(EmbeddedStrings.GetString(-1351746862), StringComparison.InvariantCultureIgnoreCase))
                    {
                        entries[Symbol.bn] = IntegerValue.Create(500);
                    }
                }
                else if (key == EmbeddedStrings.GetString(-1351747041))
                {
                    // Four numbers in the order left, bottom, right, top, each truncated by
                    // ParseInteger, e.g. "-25.6" becomes -25.
                    int left = ParseInteger(tokens);
                    int bottom = ParseInteger(tokens);
                    int right = ParseInteger(tokens);
                    int top = ParseInteger(tokens);
                    entries[Symbol.zT] = NodeList2.FromArray<NumericValue>(new NumericValue[]
                    {
                        NumericValue.FromDouble(left),
                        NumericValue.FromDouble(bottom),
                        NumericValue.FromDouble(right),
                        NumericValue.FromDouble(top)
                    });
                }
                else if (key == EmbeddedStrings.GetString(-1351747022))
                {
                    entries[Symbol.Wx] = NumericValue.FromDouble(double.Parse(tokens.NextToken(), CultureInfo.InvariantCulture));
                }
                else if (key == EmbeddedStrings.GetString(-1351747040))
                {
                    if (tokens.NextToken().Equals(EmbeddedStrings.GetString(-1352035337)))
                    {
                        flags |= 1;
                    }
                }
                else if (key == EmbeddedStrings.GetString(-1351746993))
                {
                    // Exactly one of bits 4 or 32 is added whenever this key appears, depending on
                    // whether the value matches.
                    flags |= tokens.NextToken().Equals(EmbeddedStrings.GetString(-1351746873)) ? 4 : 32;
                }
                else if (key == EmbeddedStrings.GetString(-1351747058))
                {
                    entries[Symbol.FA] = IntegerValue.Create(ParseInteger(tokens));
                }
                else if (key == EmbeddedStrings.GetString(-1351746950))
                {
                    entries[Symbol.Jg] = IntegerValue.Create(ParseInteger(tokens));
                }
                else if (key == EmbeddedStrings.GetString(-1351746966))
                {
                    entries[Symbol.zh] = IntegerValue.Create(ParseInteger(tokens));
                }
                else if (key == EmbeddedStrings.GetString(-1351746918))
                {
                    entries[Symbol.Td] = IntegerValue.Create(ParseInteger(tokens));
                }
                else if (key == EmbeddedStrings.GetString(-1351746932))
                {
                    entries[Symbol.jC] = IntegerValue.Create(ParseInteger(tokens));
                }
                else if (key == EmbeddedStrings.GetString(-1351746944))
                {
                    entries[Symbol.iC] = IntegerValue.Create(ParseInteger(tokens));
                }
                else if (key == EmbeddedStrings.GetString(-1351746892))
                {
                    // The start marker ends the header loop, and the next line read belongs to the
                    // character phase.
                    metricsStarted = true;
                }
            }

            entries[Symbol.VT] = IntegerValue.Create(flags);
            Dictionary<string, int> codes = new Dictionary<string, int>();
            Dictionary<int, double> widths = new Dictionary<int, double>();
            // Reaching end of stream without the start marker is reported as IOException.
            if (!metricsStarted)
            {
                throw new IOException(EmbeddedStrings.GetString(-1351746823));
            }

            // Character phase: only the end marker clears metricsStarted, so a stream that ends
            // early keeps it true and fails below.
            while ((line = reader.ReadLine()) != null)
            {
                StringTokenizer tokens = new StringTokenizer(line);
                if (!tokens.HasMoreTokens())
                {
                    continue;
                }

                if (tokens.NextToken().Equals(EmbeddedStrings.GetString(-1351746847)))
                {
                    metricsStarted = false;
                    break;
                }

                // Each line is split into fields by a separator, and each field into a key and a
                // value. Width defaults to 250 when absent.
                int code = -1;
                int width = 250;
                string name = string.Empty;
                tokens = new StringTokenizer(line, EmbeddedStrings.GetString(-1352013802));
                while (tokens.HasMoreTokens())
                {
                    StringTokenizer part = new StringTokenizer(tokens.NextToken());
                    if (!part.HasMoreTokens())
                    {
                        continue;
                    }

                    string key = part.NextToken();
                    if (key.Equals(EmbeddedStrings.GetString(-1351974123)))
                    {
                        code = int.Parse(part.NextToken());
                    }
                    else if (key.Equals(EmbeddedStrings.GetString(-1351752438)))
                    {
                        // Width is parsed as a float and truncated, e.g. "333.7" becomes 333.
                        width = (int)float.Parse(part.NextToken(), NumberFormatInfo.InvariantInfo);
                    }
                    else if (key.Equals(EmbeddedStrings.GetString(-1351923103)))
                    {
                        name = part.NextToken();
                    }
                }

                // Only codes of 0 or more are kept, so lines with code -1 or no code field are
                // skipped. A repeated name or code overwrites the earlier entry, and unnamed
                // characters share the empty-string name.
                if (code > -1)
                {
                    codes[name] = code;
                    widths[code] = width / 1000d;
                }
            }

            if (metricsStarted)
            {
                throw new IOException(EmbeddedStrings.GetString(-1351746823));
            }

            // When the first name is missing but a second is present, the first is added with the
            // second's code.
            if (!codes.ContainsKey(EmbeddedStrings.GetString(-1351752445)) && codes.TryGetValue(EmbeddedStrings.GetString(-1352008713), out int alias))
            {
                codes[EmbeddedStrings.GetString(-1351752445)] = alias;
            }

            string resourceName;
            // Three families choose among four style variants, and two map to a single resource.
            // Any other family, including none read, throws IOException.
            if (familyName == EmbeddedStrings.GetString(-1351905917))
            {
                resourceName = SelectStyledResource(slant, weight, -1351752406, -1351752370, -1351752330, -1351752352);
            }
            else if (familyName == EmbeddedStrings.GetString(-1351905885))
            {
                resourceName = SelectStyledResource(slant, weight, -1351752303, -1351752265, -1351752287, -1351752243);
            }
            else if (familyName == EmbeddedStrings.GetString(-1351905833))
            {
                resourceName = SelectStyledResource(slant, weight, -1351752196, -1351752673, -1351752702, -1351752662);
            }
            else if (familyName == EmbeddedStrings.GetString(-1351906285))
            {
                resourceName = EmbeddedStrings.GetString(-1351752615);
            }
            else if (familyName == EmbeddedStrings.GetString(-1351905849))
            {
                resourceName = EmbeddedStrings.GetString(-1351752631);
            }
            else
            {
                throw new IOException(EmbeddedStrings.GetString(-1351746823));
            }

            // A null font makes this method return null instead of throwing.
            FontReader font = FontReader.Load(PrivovanSoft.Common.ResourceUtils.GetLazyResourceStream(resourceName), null, false);
            if (font == null)
            {
                return null;
            }

            ((ClonableNode)entries).SetLocked(true);
            // Entries are locked before the descriptor is built, and both maps are exposed only
            // through read-only wrappers.
            return new ResourceWrappers(font, FontDescriptor.Create(entries), new ReadOnlyDictionary<string, int>(codes), new ReadOnlyDictionary<int, double>(widths));
        }
    }

    /// <summary>
    /// Parsed as a double with the invariant culture and truncated toward zero, so "12.9" gives 12
    /// and "-3.9" gives -3.
    /// </summary>
    private static int ParseInteger(StringTokenizer tokens)
    {
        return (int)double.Parse(tokens.NextToken(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Bold-italic is checked first. For example, Italic with Normal weight picks italicId, and a
    /// 500 weight still counts as Normal here.
    /// </summary>
    private static string SelectStyledResource(FontSlant slant, FontWeight weight, int boldItalicId, int italicId, int boldId, int regularId)
    {
        int id;
        if (slant == FontSlant.Italic && weight == FontWeight.Bold)
        {
            id = boldItalicId;
        }
        else if (slant == FontSlant.Italic)
        {
            id = italicId;
        }
        else if (weight == FontWeight.Bold)
        {
            id = boldId;
        }
        else
        {
            id = regularId;
        }
        return EmbeddedStrings.GetString(id);
    }
}
