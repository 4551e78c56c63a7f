/*
 * Builds a table for a single-byte font that maps byte codes to a tuple of optional source code,
 * Unicode chars, glyph id and width. BuildCharacterInfos then turns each text byte into a
 * CharacterInfo from that table. Initialize fills the table from the font's Encoding, either a
 * name or a dictionary with a base encoding and Differences, and then lets a ToUnicode stream
 * replace the chars. ApplyWidths and ApplyGlyphDifferences change only codes already in the table,
 * so the entries they update must come from the encoding step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Linq;

internal abstract partial class SimpleFont : FontBase
{
    private protected SimpleFont(HashMap dictionary, FontContext context)
        : base(dictionary, context)
    {
    }

    internal override FontDescriptor Descriptor
    {
        get
        {
            // Returns null when the font dictionary has no FontDescriptor dictionary. Each read
            // calls FontDescriptor.Create again.
            HashMap d = ObjectResolver.Resolve(ResourceLookup.GetDictionary(this), HashKey.FontDescriptor, true, ObjectKind.Dictionary) as HashMap;
            if (d is null) return null;
            else return FontDescriptor.Create(d);
        }
    }

    internal override string BaseFontName
    {
        get
        {
            // Falls back to the name of HashKey.Unknown when BaseFont is absent.
            return ObjectResolver.GetValueOrDefault<HashKey>(ResourceLookup.GetDictionary(this), HashKey.BaseFont, HashKey.Unknown)
                .GetName();
        }
    }

    private protected virtual void ApplyNamedEncoding(HashKey encodingName)
    {
        char[] codeChars;
        // Decodes bytes 0 to 255 through the named single-byte encoding, giving one char per code.
        // An unrecognized name uses Standard, unless the descriptor, or the font program when
        // there is no descriptor, reports the font as symbolic.
        if (HashKey.WinAnsiEncoding.Equals(encodingName))
            codeChars = EncodingConverter.Decode(SingleByteEncoding.WinAnsi(), Enumerable.Range(0, 256)
                .Select(code => (byte)code).ToArray()).ToCharArray();
        else if (HashKey.MacRomanEncoding.Equals(encodingName))
            codeChars = EncodingConverter.Decode(SingleByteEncoding.MacRoman(), Enumerable.Range(0, 256)
                .Select(code => (byte)code).ToArray()).ToCharArray();
        else if (HashKey.MacExpertEncoding.Equals(encodingName))
            codeChars = EncodingConverter.Decode(SingleByteEncoding.MacExpert(), Enumerable.Range(0, 256)
                .Select(code => (byte)code).ToArray()).ToCharArray();
        else if ((Descriptor is null ? GetFontProgram().IsSymbolic() : Descriptor.IsSymbolic()))
            codeChars = null;
        else
            codeChars = EncodingConverter.Decode(SingleByteEncoding.Standard(), Enumerable.Range(0, 256)
                .Select(code => (byte)code).ToArray()).ToCharArray();

        // Symbolic fonts keep each code as its own source code and char: code 65 becomes (65,
        // 'A'). Encoded fonts get a null source code. Glyph and width start at zero either way.
        if (codeChars is null)
            for (int code = 0; code < 256; code++)
                glyphTable[code] = (code, new char[] { (char)code }, 0, 0);
        else
            for (int code = 0; code < 256; code++)
                glyphTable[code] = (null, new char[] { codeChars[code] }, 0, 0);
    }

    private protected virtual void ApplyWidths()
    {
        // Returns without changes if any of Widths, FirstChar or LastChar is missing.
        if (!(ObjectResolver.Resolve(ResourceLookup.GetDictionary(this), HashKey.Widths, true, ObjectKind.Array) is ArrayObject widths) ||
            !(ObjectResolver.Resolve(ResourceLookup.GetDictionary(this), HashKey.FirstChar, true, ObjectKind.Number) is NumberObject firstChar) ||
            !(ObjectResolver.Resolve(ResourceLookup.GetDictionary(this), HashKey.LastChar, true, ObjectKind.Number) is NumberObject lastChar))
            return;
        int first = firstChar.ToInt32();
        // Widths are in thousandths, and entry i belongs to code FirstChar+i. With FirstChar 32, a
        // width of 500 at index 1 sets code 33 to 0.5. Codes not in the table are skipped.
        for (int index = 0; index < widths.Count; index++)
        {
            int code = first + index;
            if (!glyphTable.TryGetValue(code, out var entry))
                continue;
            glyphTable[code] = (entry.Item1, entry.Item2, entry.Item3, ((NumericValue)ArrayResolver.Resolve(widths, index, ObjectKind.Number)).ToDouble() / 1000.0);
        }
    }

    private protected void ApplyGlyphDifferences()
    {
        FontProgram program = GetFontProgram();
        // Cmaps are tried in a fixed order: (3,0) keyed by source code, then a Unicode cmap
        // (3,10), (3,1) or (0,3) keyed by chars, then (1,0) keyed by Mac Roman bytes. Only the
        // first cmap found is used. A missing advance width falls back to the program default.
        CmapSubtable cmap = program.GetTables().FindCmap(3, 0);
        if (cmap != null)
        {
            for (int code = 0; code < 256; code++)
            {
                if (!glyphTable.TryGetValue(code, out var entry) ||
                    !entry.Item1.HasValue)
                    continue;
                // Entries with a null source code are left unchanged. A code not found in the cmap
                // gets glyph 0 and the default width.
                glyphTable[code] = cmap.TryGetGlyph(entry.Item1.Value, out var glyph) ?
                    (entry.Item1, entry.Item2, glyph, program.GetTables().GetAdvanceWidth(glyph) ?? program.GetDefaultWidth()) :
                    (entry.Item1, entry.Item2, 0, program.GetDefaultWidth());
            }
            return;
        }

        cmap = program.GetTables().FindCmap(3, 10) ?? program.GetTables().FindCmap(3, 1) ?? program.GetTables().FindCmap(0, 3);
        if (cmap != null)
        {
            for (int code = 0; code < 256; code++)
            {
                if (!glyphTable.TryGetValue(code, out var entry) ||
                    entry.Item2.Length == 0)
                    continue;
                // The first char is tried alone first. On failure the chars are combined into code
                // points, and a retry happens only when they form exactly one code point, such as
                // a surrogate pair. Unmatched entries keep their current glyph and width.
                if (!cmap.TryGetGlyph(entry.Item2[0], out var glyph))
                {
                    var codePoints = UnicodeHelper.GetCodePoints(entry.Item2, 0).ToArray();
                    if (codePoints.Length != 1 || !cmap.TryGetGlyph(codePoints[0], out glyph))
                        continue;
                }
                glyphTable[code] = (entry.Item1, entry.Item2, glyph, program.GetTables().GetAdvanceWidth(glyph) ?? program.GetDefaultWidth());
            }
            return;
        }

        cmap = program.GetTables().FindCmap(1, 0);
        if (cmap != null)
        {
            // Each code's first char, or '\0' when it has none, is re-encoded to Mac Roman, and
            // the resulting byte is the key into the (1,0) cmap.
            var firstChars = Enumerable.Range(0, 256).Select(GetFirstChar).ToArray();
            byte[] macCodes = EncodingConverter.Encode(SingleByteEncoding.MacRoman(), new string(firstChars));
            for (int code = 0; code < macCodes.Length; code++)
            {
                if (!glyphTable.TryGetValue(code, out var entry)) continue;
                glyphTable[code] = !cmap.TryGetGlyph(macCodes[code], out var glyph) ?
                    (entry.Item1, entry.Item2, 0, program.GetDefaultWidth()) :
                    (entry.Item1, entry.Item2, glyph, program.GetTables().GetAdvanceWidth(glyph) ?? program.GetDefaultWidth());
            }
        }
    }

    internal override void Initialize()
    {
        base.Initialize();
        // A new table is made on each call, so entries from an earlier call do not carry over.
        glyphTable = new Dictionary<int, (int?, char[], int, double)>();
        MapValue encoding = ObjectResolver.Resolve(ResourceLookup.GetDictionary(this), HashKey.Encoding, true, ObjectKind.Name, ObjectKind.Dictionary);
        if (encoding is HashMap encodingDictionary)
        {
            // BaseEncoding defaults to None, which ApplyNamedEncoding treats like any unrecognized
            // name. Differences are applied after the base encoding.
            ApplyNamedEncoding(ObjectResolver.GetValueOrDefault<HashKey>(encodingDictionary, HashKey.BaseEncoding, HashKey.None));
            if (ObjectResolver.Resolve(encodingDictionary, HashKey.Differences, true, ObjectKind.Array) is ArrayObject differences)
                ApplyDifferences(differences);
        }
        else
            ApplyNamedEncoding((HashKey)encoding);
        if (ObjectResolver.Resolve(ResourceLookup.GetDictionary(this), HashKey.ToUnicode, true, ObjectKind.Stream) is ContainerType toUnicode)
        {
            using (var stream = toUnicode.OpenStream(StreamFilterMode.Default, StreamReadMode.Default))
            {
                var fontName = FontNameParser.Parse(this.BaseFontName, out _, out _);
                ToUnicodeMap unicodeMap = new ToUnicodeMap(stream);
                SingleByteEncoding fontEncoding = null;
                // Symbol must match the parsed name exactly, ignoring case. ZapfDingbats only has
                // to appear somewhere in the name.
                if (String.Equals(fontName, StandardFont.Symbol.ToKey()
                    .GetName(), StringComparison.OrdinalIgnoreCase))
                    fontEncoding = SingleByteEncoding.Symbol();
                else if (fontName.IndexOf(StandardFont.ZapfDingbats.ToKey().GetName(),
                    StringComparison.OrdinalIgnoreCase) >= 0)
                    fontEncoding = SingleByteEncoding.ZapfDingbats();
                if (fontEncoding != null)
                {
                    // Only mappings whose Item2 is at most 4 are applied, and only to codes
                    // already in the table. Each entry's source code becomes the first byte of its
                    // chars re-encoded in the font's encoding. Glyph and width are kept. The
                    // method returns after this loop.
                    foreach (var (code, length, unicode) in unicodeMap.GetMappings()
                        .Where(mapping => mapping.Item2 <= 4))
                    {
                        var chars = UnicodeHelper.ToChars(unicode).ToArray();
                        if (glyphTable.TryGetValue(code, out var entry))
                            glyphTable[code] = ((int?)EncodingConverter.Encode(fontEncoding, new string(chars))[0], chars, entry.Item3,
                                entry.Item4);
                    }
                    return;
                }

                // For other fonts only the chars are replaced; the source code, glyph and width
                // are kept.
                foreach (var (code, length, unicode) in unicodeMap.GetMappings()
                    .Where(mapping => mapping.Item2 <= 4))
                {
                    if (glyphTable.TryGetValue(code, out var entry))
                        glyphTable[code] = (entry.Item1, UnicodeHelper.ToChars(unicode).ToArray(), entry.Item3, entry.Item4);
                }
            }
        }
    }

    internal override CharacterInfo[] BuildCharacterInfos(PdfString text)
    {
        var bytes = text.GetBytes();
        CharacterInfo[] infos = new CharacterInfo[bytes.Length];
        // Each byte yields one CharacterInfo of length 1. A byte with no entry gets glyph 0, no
        // chars and the font program's default width.
        for (int index = 0; index < bytes.Length; index++)
            infos[index] = glyphTable.TryGetValue(bytes[index], out var entry) ?
                new CharacterInfo(entry.Item3, bytes[index], 1, entry.Item1, entry.Item2, entry.Item4) :
                new CharacterInfo(0, bytes[index], 1, null, System.Array.Empty<char>(), GetFontProgram().GetDefaultWidth());
        return infos;
    }

    char GetFirstChar(int code)
    {
        // Returns '\0' when the code is not in the table or has no chars.
        return glyphTable.TryGetValue(code, out var entry) && entry.Item2.Length != 0 ?
            entry.Item2[0] : '\0';
    }
}
