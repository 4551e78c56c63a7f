/*
 * Fills and reads a per-byte-code map, charMap, for a simple font. Each entry is a tuple of code,
 * text chars, glyph index and width. LoadEncodingMap creates one entry for each code 0 to 255,
 * taken from a named, standard or symbolic encoding. LoadWidths and BuildGlyphMappings then update
 * only codes that already have entries, so the encoding map must be loaded first.
 * BuildGlyphMappings replaces widths for every code it maps. MeasureGlyphs turns each byte of a
 * string into a GlyphInfo from this map.
 */
using System.Linq;

internal abstract partial class SimpleFontBase : StyledElement
{
    private protected SimpleFontBase(ChainedHashMap dictionary, OwnerNode owner) : base(dictionary, owner) { }

    #region Facades

    /// <summary>
    /// The descriptor is optional, and its absence returns null rather than throwing.
    /// </summary>
    internal override FontDescriptor GetFontDescriptor()
    {
        var value = PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.FontDescriptor, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        return value is null ? null : FontDescriptor.FromDictionary(value);
    }

    #endregion // Facades

    /// <summary>
    /// The three named encodings decode bytes 0 to 255 into chars. Any other key falls back to the
    /// standard encoding, or to the symbolic identity mapping when the font is symbolic.
    /// </summary>
    private protected virtual void LoadEncodingMap(PropertyKey differencesKey)
    {
        char[] cArr;
        if (PropertyKey.WinAnsiEncoding.Equals(differencesKey))
        {
            cArr = TextEncoder.Transcode(EncodingProvider.GetWinAnsi(), Enumerable.Range(0, 256).Select(code => (byte)code).ToArray()).ToCharArray();
        }
        else if (PropertyKey.MacRomanEncoding.Equals(differencesKey))
        {
            cArr = TextEncoder.Transcode(EncodingProvider.GetMacRoman(), Enumerable.Range(0, 256).Select(code => (byte)code).ToArray()).ToCharArray();
        }
        else if (PropertyKey.MacExpertEncoding.Equals(differencesKey))
        {
            cArr = TextEncoder.Transcode(EncodingProvider.GetMacExpert(), Enumerable.Range(0, 256).Select(code => (byte)code).ToArray()).ToCharArray();
        }
        else
        {
            // The descriptor's symbolic flag decides when a descriptor exists. The resolved style
            // is consulted only when there is none.
            cArr = (GetFontDescriptor()?.IsSymbolic() ?? ResolveStyle().IsSymbolic()) ? null : TextEncoder.Transcode(EncodingProvider.GetStandard(), Enumerable.Range(0, 256).Select(code => (byte)code).ToArray()).ToCharArray();
        }
        if (cArr is null)
        {
            for (int index = 0; index < 256; index++)
            {
                // In a symbolic entry, Item1 holds the code itself, so 65 maps to 'A' with Item1
                // 65. BuildGlyphMappings looks for exactly this non-null Item1 in its first cmap
                // branch.
                charMap[index] = ((int?)index, new char[] { (char)index }, 0, 0d);
            }
            return;
        }
        for (int index = 0; index < 256; index++)
        {
            // Encoded entries leave Item1 null and the width at 0 until later steps fill them in.
            charMap[index] = (default(int?), new char[] { cArr[index] }, 0, 0d);
        }
    }
    private protected virtual void LoadWidths()
    {
        int count, widthIndex;
        // Widths are applied only when Widths, FirstChar and LastChar are all present.
        var widthsArr = (TokenArray)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Widths, true, new ValueKind[] { ValueKind.Array });
        var firstCharCode = (AlignmentCode)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.FirstChar, true, new ValueKind[] { ValueKind.Number });
        (int?, char[], int, double) charInfo;
        var lastCharCode = (AlignmentCode)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.LastChar, true, new ValueKind[] { ValueKind.Number });
        if (widthsArr is not null && firstCharCode is not null && lastCharCode is not null)
        {
            //Get width of each char from widthsArr. Index of widths in widthsArr = code of char from font encoding.
            var firstCode = firstCharCode.IntValue();


            for (count = 0; count < widthsArr.Count; count++)
            {
                // Widths are in thousandths. With FirstChar 32 and Widths [250 333], code 32 gets
                // 0.25 and code 33 gets 0.333. Codes without an entry are skipped.
                widthIndex = firstCode + count;
                if (charMap.TryGetValue(widthIndex, out charInfo))
                {
                    charMap[widthIndex] = (charInfo.Item1, charInfo.Item2, charInfo.Item3, ((NumberValue)TagHelpers.GetElement(widthsArr, count, new ValueKind[] { ValueKind.Number })).ToDouble() / 1000d);
                }
            }
        }
    }

    /// <summary>
    /// Sets the widths of each char in the font.
    /// </summary>
    private protected void BuildGlyphMappings()
    {
        var _miscdata = ResolveStyle();

        #region using CmapTable from font file
        // Cmap subtables are tried by platform and encoding pair in a fixed order, and the first
        // branch that finds one returns.
        var cmap = _miscdata.GetTables().FindCmap(3, 0);
        if (cmap is not null)
        {
            for (int code = 0; code < 256; code++)
            {
                // This branch remaps only symbolic entries and looks them up by code. A code with
                // no glyph gets glyph 0 and the style's missing width.
                if (charMap.TryGetValue(code, out var charInfo) && charInfo.Item1 is not null)
                {
                    var codeCharInfo = charInfo.Item1.Value;
                    charMap[code] = cmap.TryGetGlyph(codeCharInfo, out var glyphIndex)
                        ? ((int?)codeCharInfo, charInfo.Item2, glyphIndex, _miscdata.GetTables().GetGlyphWidth(glyphIndex) ?? _miscdata.GetMissingWidth())
                        : ((int?)codeCharInfo, charInfo.Item2, 0, _miscdata.GetMissingWidth());
                }
            }
            return;
        }
        // Unicode subtables are looked up by the entry's first char.
        cmap = _miscdata.GetTables().FindCmap(3, 10) ?? _miscdata.GetTables().FindCmap(3, 1) ?? _miscdata.GetTables().FindCmap(0, 3);
        if (cmap is not null)
        {
            for (int keyIndex = 0; keyIndex < 256; keyIndex++)
            {
                if (charMap.TryGetValue(keyIndex, out var charInfo) && charInfo.Item2.Length != 0)
                {
                    if (cmap.TryGetGlyph(charInfo.Item2[0], out var glyphIndex))
                    {
                        charMap[keyIndex] = (charInfo.Item1, charInfo.Item2, glyphIndex, _miscdata.GetTables().GetGlyphWidth(glyphIndex) ?? _miscdata.GetMissingWidth());
                        continue;
                    }

                    // If the first char has no glyph, the chars are converted to code points and
                    // tried again only when they form exactly one. Entries that still have no
                    // glyph keep their earlier values.
                    var fns = CodePointHelpers.Convert(charInfo.Item2, 0).ToArray();
                    if (fns.Length == 1 && cmap.TryGetGlyph(fns[0], out glyphIndex))
                    {
                        charMap[keyIndex] = (charInfo.Item1, charInfo.Item2, glyphIndex, _miscdata.GetTables().GetGlyphWidth(glyphIndex) ?? _miscdata.GetMissingWidth());
                    }
                }
            }
            return;
        }
        cmap = _miscdata.GetTables().FindCmap(1, 0);
        if (cmap is not null)
        {
            // The first char of each code, or '\0' when it has none, is re-encoded as Mac Roman
            // bytes. Those bytes are then looked up in the (1, 0) subtable. Misses get glyph 0 and
            // the missing width.
            var aa = Enumerable.Range(0, 256).Select(GetFirstChar).ToArray();
            var bb = new string(aa);
            var symbolCodes = TextEncoder.Transcode(EncodingProvider.GetMacRoman(), bb);
            for (int keyIndex = 0; keyIndex < symbolCodes.Length; keyIndex++)
            {
                if (charMap.TryGetValue(keyIndex, out var charInfo))
                {
                    charMap[keyIndex] = cmap.TryGetGlyph(symbolCodes[keyIndex], out var glyphIndex)
                        ? (charInfo.Item1, charInfo.Item2, glyphIndex, _miscdata.GetTables().GetGlyphWidth(glyphIndex) ?? _miscdata.GetMissingWidth())
                        : (charInfo.Item1, charInfo.Item2, 0, _miscdata.GetMissingWidth());
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Each byte yields one GlyphInfo of length 1. Bytes without an entry get glyph 0, no chars and
    /// the style's missing width.
    /// </summary>
    internal override GlyphInfo[] MeasureGlyphs(StringValue str)
    {
        var bytes = str.GetBytes();
        var res = new GlyphInfo[bytes.Length];
        for (int index = 0; index < bytes.Length; index++)
        {
            res[index] = charMap.TryGetValue(bytes[index], out var charInfo)
                ? new GlyphInfo(charInfo.Item3, bytes[index], 1, charInfo.Item1, charInfo.Item2, charInfo.Item4)
                : new GlyphInfo(0, bytes[index], 1, default(int?), System.Array.Empty<char>(), ResolveStyle().GetMissingWidth());
        }
        return res;
    }

    /// <summary>
    /// Returns '\0' for codes with no entry or no chars.
    /// </summary>
    private char GetFirstChar(int code)
    {
        if (!charMap.TryGetValue(code, out var charInfo) || charInfo.Item2.Length == 0)
        {
            return '\0';
        }
        return charInfo.Item2[0];
    }
}
