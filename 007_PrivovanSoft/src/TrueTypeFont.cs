/*
 * Wraps a composite font dictionary and its first descendant CID font, and turns string bytes into
 * glyph tokens. Initialize, run by the constructor, builds the lookups the other members read:
 * codes to CIDs, CIDs to glyphs, widths by CID, and per-code-length Unicode tables. The Unicode
 * tables come from a predefined resource map, the ToUnicode stream, or the font program's cmap.
 * ReadCodes splits bytes into codes with the learned code lengths, and GetGlyphs maps each code
 * through these lookups. Parse and CreateFromRequest produce the two-byte Identity-H form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TrueTypeFont : StyleBase
{
    /// <summary>
    /// Null when no code map was loaded; ReadCodes then treats each fixed-width code as its own
    /// CID.
    /// </summary>
    private IntKeyHashMap codeToCid;

    /// <summary>
    /// Null unless CIDToGIDMap is a stream; while null, the CID is used as the glyph index.
    /// </summary>
    private IntKeyHashMap cidToGid;

    /// <summary>
    /// Shortest code length in bytes seen in the code map; starts at 2, so it never exceeds 2.
    /// </summary>
    private int minCodeLength;

    /// <summary>
    /// Longest code length in bytes; starts at 2, so it is never below 2, and it sets the fixed
    /// width when there is no code map.
    /// </summary>
    private int maxCodeLength;

    /// <summary>
    /// Keyed by CID, with values already divided by 1000; CIDs not found here fall back to
    /// defaultWidth.
    /// </summary>
    private Dictionary<int, double> widths;

    private double defaultWidth;

    /// <summary>
    /// Indexed by code length in bytes, 0 to 4. Each table maps a code to its characters and, for
    /// symbol fonts, an optional single-byte code.
    /// </summary>
    private Dictionary<int, (int? Unicode, char[] Characters)>[] unicodeByLength;

    // Private constructor delegate to base constructor.
    private TrueTypeFont(HashDictionary dictionary, FontSubsetter request) : base(dictionary, request)
    {
        // Every lookup field is filled here, so each member that reads them relies on this call.
        this.Initialize();
    }

    /// <inheritdoc />
    internal override FontDescriptor Descriptor
    {
        get
        {
            // Read from the descendant font, not from the outer dictionary; a missing descriptor
            // gives null rather than an exception.
            var descriptor = DictionaryChain.GetResolvedValue(this.GetRoot(), Symbol.FontDescriptor, true,
                ValueKind.Dictionary) as HashDictionary;

            if (descriptor == null) return null;

            return FontDescriptor.Create(descriptor);
        }
    }

    /// <inheritdoc />
    internal override string BaseFontName
        => DictionaryChain.GetValueOrDefault<Symbol>(this.GetRoot(),
            Symbol.BaseFont, Symbol.Unknown).GetEmpty();

    /// <summary>
    ///   Gets the descendant font dictionary.
    /// </summary>
    internal new HashDictionary GetRoot()
    {
        // Takes element 0 of the outer dictionary's DescendantFonts array. Because this method is
        // declared new, calls to base.GetRoot() in this class reach the hidden base member
        // instead, which provides the font program.
        return (HashDictionary) ValueHelpers.GetItem((NodeList2)DictionaryChain.GetResolvedRequiredValue(
                ElementExtensions2.AsYhElement(this), Symbol.DescendantFonts, ValueKind.Array), 0,
            ValueKind.Dictionary);
    }

    /// <summary>
    ///   Loads the code map, the glyph map, the widths and the Unicode
    ///   mapping of the font.
    /// </summary>
    internal override void Initialize()
    {
        base.Initialize();

        // With the defaults of 2, codes are two bytes wide whenever a map adds no other lengths.
        minCodeLength = maxCodeLength = 2;
        widths = new Dictionary<int, double>();
        // Five tables cover code lengths 0 to 4; the ToUnicode loops drop entries longer than 4 to
        // stay in range.
        unicodeByLength = new Dictionary<int, (int? Unicode, char[] Characters)>[5]
        {
            new Dictionary<int, (int? Unicode, char[] Characters)>(),
            new Dictionary<int, (int? Unicode, char[] Characters)>(),
            new Dictionary<int, (int? Unicode, char[] Characters)>(),
            new Dictionary<int, (int? Unicode, char[] Characters)>(),
            new Dictionary<int, (int? Unicode, char[] Characters)>()
        };
        // Reset so that a repeated call doesn't keep a code map from an earlier run.
        codeToCid = null;

        var encoding = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Encoding, true,
            ValueKind.Name, ValueKind.Stream);

        // Predefined code map from the resources.
        if (encoding is Symbol encodingName)
        {
            // Identity encodings load no map, so codeToCid stays null and codes are read directly
            // as CIDs.
            if (!Symbol.IdentityH.Equals(encodingName) && !Symbol.IdentityV.Equals(encodingName))
            {
                try
                {
                    var name = encodingName.GetEmpty();
                    // The resource name is the encoding name with a fixed suffix appended.
                    using var resource = PrivovanSoft.Common.ResourceUtils.ReadCompressedResource(
                        name + EmbeddedStrings.GetString(-1352080190));
                    {
                        this.codeToCid = new IntKeyHashMap();
                        var reader = new ElementReader2(resource);

                        var mappedLength = 0;

                        // Substrings of the encoding name choose which Unicode table, by byte
                        // length, receives each code as its own code point; 0 records none.
                        if (name.IndexOf(EmbeddedStrings.GetString(-1351752589), StringComparison.OrdinalIgnoreCase) >= 0)
                            mappedLength = 1;
                        else if (name.IndexOf(EmbeddedStrings.GetString(-1351752602), StringComparison.OrdinalIgnoreCase) >= 0 ||
                            name.IndexOf(EmbeddedStrings.GetString(-1351752550), StringComparison.OrdinalIgnoreCase) >= 0)
                            mappedLength = 2;
                        else if (name.IndexOf(EmbeddedStrings.GetString(-1351752559), StringComparison.OrdinalIgnoreCase) >= 0)
                            mappedLength = 4;

                        // Each entry gives the code, its length in bytes and its CID.
                        foreach (var (code, length, cid) in reader.CurrentKind())
                        {
                            // Add to our dictionary.
                            this.codeToCid[code] = (int)cid;
                            minCodeLength = Math.Min(minCodeLength, length);
                            maxCodeLength = Math.Max(maxCodeLength, length);

                            if (mappedLength > 0)
                            {
                                // The code itself is taken as the code point; the order of the
                                // name tests decides the length when several substrings match.
                                this.unicodeByLength[mappedLength][code] = (
                                    Unicode: null,
                                    Characters: TextIterators.CodePointToChars(code).ToArray());
                            }
                        }
                    }
                }
                catch
                {
                    // Fall back to the data of the document.
                }// try-catch
            }
        }
        // Embedded code map.
        else if (encoding is PdfStreamObject encodingStream)
        {
            // An embedded code map fills only codeToCid and the code lengths; it adds no Unicode
            // entries.
            using var embedded = encodingStream.OpenStream(StreamMode.Decoded, StreamAccess.Default);
            {
                this.codeToCid = new IntKeyHashMap();
                var reader = new ElementReader2(embedded);

                foreach (var (code, length, cid) in reader.CurrentKind())
                {
                    // Add to our dictionary.
                    this.codeToCid[code] = (int)cid;
                    minCodeLength = Math.Min(minCodeLength, length);
                    maxCodeLength = Math.Max(maxCodeLength, length);
                }
            }
        }

        // CID to glyph map.
        this.cidToGid = null;
        // Only a stream is read; a name here leaves cidToGid null, so glyph equals CID.
        if (DictionaryChain.GetResolvedValue(this.GetRoot(), Symbol.CIDToGIDMap, true,
                ValueKind.Name, ValueKind.Stream) is PdfStreamObject glyphMap)
        {
            using var glyphStream = glyphMap.OpenStream(StreamMode.Decoded, StreamAccess.Default);
            this.cidToGid = new IntKeyHashMap();
            var cidIndex = 0;
            var pair = new byte[2];
            // Each two-byte big-endian pair is the glyph for the next CID; for example, bytes 0x01
            // 0x2C in the fourth pair give cidToGid[3] = 300. A trailing odd byte is ignored.
            while (glyphStream.Read(pair, 0, 2) == 2)
            {
                this.cidToGid[cidIndex++] = (pair[0] << 8) + pair[1];
            }
        }

        // Widths.
        var descendant = this.GetRoot();
        // Without DW, the default of 1000 divided by 1000 gives 1.0.
        this.defaultWidth = DictionaryChain.GetValueOrDefault<NumericValue>(descendant, Symbol.DW,
            NumericValue.FromDouble(1000d)).GetEmpty() / 1000d;
        // W holds runs of either "first [w1 w2 ...]" or "first last w". For example, [10 [500 600]
        // 20 25 750] sets CID 10 to 0.5, CID 11 to 0.6 and CIDs 20 to 25 to 0.75.
        if (DictionaryChain.GetResolvedValue(descendant, Symbol.W, true, ValueKind.Array) is NodeList2 widthArray)
        {
            for (var i = 0; i < widthArray.Count; i++)
            {
                var first = ((IntegerValue)ValueHelpers.GetItem(widthArray, i, ValueKind.Number)).GetEmpty();
                // The index is advanced here, so the loop's own increment moves past the run's
                // last consumed element.
                var next = ValueHelpers.GetItem(widthArray, ++i, ValueKind.Array, ValueKind.Number);
                if (next is NodeList2 widthList)
                {
                    for (var j = 0; j < widthList.Count; j++)
                    {
                        this.widths[first] = ((NumericValue)ValueHelpers.GetItem(widthList, j, ValueKind.Number)).GetEmpty() / 1000d;
                        first++;
                    }
                }
                else
                {
                    // CIDs range from 0 to 65535.
                    var last = Math.Min(((IntegerValue)next).GetEmpty(), (int)ushort.MaxValue);
                    // A third element is consumed only in the range form.
                    var width = ((NumericValue)ValueHelpers.GetItem(widthArray, ++i, ValueKind.Number)).GetEmpty() / 1000d;
                    // The range is clamped to 0 through 65535, so a negative first CID starts at
                    // 0.
                    for (first = Math.Max(first, 0); first <= last; first++)
                    {
                        this.widths[first] = width;
                    }
                }
            }
        }

        // Unicode mapping of the document.
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.ToUnicode, true,
                ValueKind.Stream, ValueKind.Name) is PdfStreamObject toUnicode)
        {
            // When a ToUnicode stream exists, it is the only Unicode source, and the method
            // returns before the font program fallback.
            using var unicodeStream = toUnicode.OpenStream(StreamMode.Decoded, StreamAccess.Default);
            var reader = new ElementReader2(unicodeStream);
            CMapType symbolEncoding = null;
            // Only the face name matters; the style parts are discarded.
            var faceName = FontFaceParser.ParseFaceName(this.BaseFontName, out _, out _);

            // For the symbol, dingbat and one further face, an encoding is chosen so that each
            // entry also records its single-byte code.
            if (string.Equals(faceName, FontMatch.SymbolFont.GetFamily().GetName(), StringComparison.OrdinalIgnoreCase))
                symbolEncoding = CMapType.SymbolEncoding();
            else if (faceName.IndexOf(FontMatch.DingbatFont.GetFamily().GetName(), StringComparison.OrdinalIgnoreCase) >= 0)
                symbolEncoding = CMapType.DingbatsEncoding();
            else if (faceName.IndexOf(EmbeddedStrings.GetString(-1351905806), StringComparison.OrdinalIgnoreCase) >= 0)
                symbolEncoding = CMapType.ExtraSymbolEncoding();

            if (symbolEncoding != null)
            {
                // Lengths above 4 are skipped because they would fall outside the five tables.
                foreach (var (code, length, unicode) in reader.CurrentKind().Where(x => x.Item2 <= 4))
                {
                    var characters = TextIterators.CodePointToChars(unicode).ToArray();
                    // The first byte of the characters, encoded with the symbol encoding, becomes
                    // the single-byte code; 0 is stored as null.
                    var symbolCode = EncodingExtensions.GetBytes((ICodec)symbolEncoding, new string(characters))[0];
                    this.unicodeByLength[length][code] = (symbolCode == 0 ? (int?)null : symbolCode, characters);
                }
                return;
            }

            // For other fonts, only the characters are kept.
            foreach (var (code, length, unicode) in reader.CurrentKind().Where(x => x.Item2 <= 4))
            {
                this.unicodeByLength[length][code] = (
                    Unicode: null,
                    Characters: TextIterators.CodePointToChars(unicode).ToArray());
            }
            return;
        }

        // Without code maps the mapping is taken from the font program.
        if (this.codeToCid == null && this.cidToGid == null)
        {
            IntKeyHashMap cmap = null;
            var isSymbolic = false;

            // The embedded font program is tried first. The (3,0) symbol cmap marks the font
            // symbolic; otherwise (3,10), (3,1) and (0,3) are tried in that order.
            if (base.GetRoot() != null)
            {
                // Microsoft symbol encoding.
                cmap = base.GetRoot().GetFontSource().FindCmap(3, 0);
                if (cmap != null)
                {
                    isSymbolic = true;
                }
                else
                {
                    cmap = base.GetRoot().GetFontSource().FindCmap(3, 10) ??
                        base.GetRoot().GetFontSource().FindCmap(3, 1) ??
                        base.GetRoot().GetFontSource().FindCmap(0, 3);
                }
            }

            // If the embedded program has no cmap, the same search runs on the cached substitute
            // face.
            if (cmap == null)
            {
                cmap = this.Cached().GetFontSource().FindCmap(3, 0);
                if (cmap != null)
                {
                    isSymbolic = true;
                }
                else
                {
                    cmap = this.Cached().GetFontSource().FindCmap(3, 10) ??
                        this.Cached().GetFontSource().FindCmap(3, 1) ??
                        this.Cached().GetFontSource().FindCmap(0, 3);
                }
            }

            if (cmap != null)
            {
                if (isSymbolic)
                {
                    foreach (var entry in cmap.GetEntries())
                    {
                        // Keyed by the cmap value in the 2-byte table, which ReadCodes uses when
                        // no code map exists. The cmap key becomes the character and is kept as
                        // the single-byte code only when it is 255 or less.
                        this.unicodeByLength[2][entry.value] = (entry.key > 255 ? (int?)null : entry.key,
                            new[] { (char)entry.key });
                    }
                    return;
                }

                // Non-symbolic cmaps give characters only.
                foreach (var entry in cmap.GetEntries())
                {
                    this.unicodeByLength[2][entry.value] = (
                        Unicode: null,
                        Characters: new[] { (char)entry.key });
                }
            }
        }
    }

    /// <summary>
    ///   Splits the bytes of a string into character codes.
    /// </summary>
    private IEnumerable<(int Offset, int Code, int Length, int Cid)> ReadCodes(byte[] bytes)
    {
        var offset = 0;

        // Every length from maxCodeLength down to minCodeLength is tried, and each match
        // overwrites the last, so the shortest matching length wins. For example, with min 1, max
        // 2 and a map holding 0x81 and 0x8140, bytes 81 40 yield code 0x81 of length 1.
        if (this.codeToCid != null)
        {
            while (offset < bytes.Length)
            {
                var code = 0;
                var codeLength = 0;
                for (var length = maxCodeLength; length >= minCodeLength; length--)
                {
                    var candidate = 0;
                    // Near the end of the input, a candidate may hold fewer bytes than length, yet
                    // a match still advances offset by the full length, which ends the loop.
                    for (var i = 0; i < length && offset + i < bytes.Length; i++)
                    {
                        candidate <<= 8;
                        candidate += bytes[offset + i] & 0xff;
                    }

                    if (this.codeToCid.ContainsKey(candidate))
                    {
                        code = candidate;
                        codeLength = length;
                    }
                }

                var start = offset;
                int cid;
                if (codeLength > 0)
                {
                    cid = this.codeToCid[code];
                    offset += codeLength;
                }
                else
                {
                    // With no match, minCodeLength bytes are read as the code, and the CID stored
                    // for code 0 is used.
                    for (var i = 0; i < minCodeLength && offset < bytes.Length; i++)
                    {
                        code <<= 8;
                        code += bytes[offset] & 0xff;
                        offset++;
                    }
                    cid = this.codeToCid[0];
                    codeLength = minCodeLength;
                }

                yield return (Offset: start, Code: code, Length: codeLength, Cid: cid);
            }
            yield break;
        }

        // Without a code map, codes have a fixed width of maxCodeLength bytes, and CID equals
        // code. For example, bytes 00 41 00 42 with width 2 give codes 0x41 and 0x42; a short
        // trailing chunk still reports the full width.
        while (offset < bytes.Length)
        {
            var code = 0;
            var start = offset;
            for (var i = 0; i < maxCodeLength && offset < bytes.Length; i++)
            {
                code <<= 8;
                code += bytes[offset] & 0xff;
                offset++;
            }

            yield return (Offset: start, Code: code, Length: maxCodeLength, Cid: code);
        }
    }

    /// <inheritdoc />
    internal override TextToken[] GetGlyphs(StringValue text)
    {
        var bytes = text.GetBytes();

        // The font program of the document is used.
        if (base.GetRoot() != null)
        {
            // The embedded program path maps CID to glyph through cidToGid when present, and looks
            // up width by CID.
            return this.ReadCodes(bytes).Select(x =>
            {
                // The code is rebuilt from the raw bytes at the token's offset and length,
                // big-endian.
                var code = bytes.Skip(x.Offset).Take(x.Length).Aggregate(0, (value, b) => (value << 8) + b);
                var glyph = this.cidToGid != null ? this.cidToGid[x.Cid] : x.Cid;
                var width = this.widths.TryGetValue(x.Cid, out var found) ? found : this.defaultWidth;

                // The Unicode table is chosen by code length; lengths outside 0 to 4, or unmapped
                // codes, get no characters.
                return x.Length >= 0 && x.Length < this.unicodeByLength.Length &&
                    this.unicodeByLength[x.Length].TryGetValue(x.Code, out var mapping)
                    ? new TextToken(glyph, code, x.Length, mapping.Unicode, mapping.Characters, width, 1d)
                    : new TextToken(glyph, code, x.Length, null, Array.Empty<char>(), width, 1d);
            }).ToArray();
        }

        // The substitute font is used.
        var face = this.Cached();
        // For the substitute face, the symbol cmap (3,0) is tried last, unlike the search in
        // Initialize.
        var cmap = face.GetFontSource().FindCmap(3, 10) ?? face.GetFontSource().FindCmap(3, 1) ??
            face.GetFontSource().FindCmap(0, 3) ?? face.GetFontSource().FindCmap(3, 0);

        return this.ReadCodes(bytes).Select(x =>
        {
            var code = bytes.Skip(x.Offset).Take(x.Length).Aggregate(0, (value, b) => (value << 8) + b);
            var width = this.widths.TryGetValue(x.Cid, out var found) ? found : this.defaultWidth;

            if (x.Length >= 0 && x.Length < this.unicodeByLength.Length &&
                this.unicodeByLength[x.Length].TryGetValue(x.Code, out var mapping))
            {
                // A glyph is found only when the mapped characters form exactly one code point and
                // a cmap exists; otherwise it stays 0.
                var glyph = 0;
                if (cmap != null)
                {
                    var codePoints = TextIterators.EnumerateCodePoints(mapping.Characters, 0).ToArray();
                    if (codePoints.Length == 1)
                        glyph = cmap[codePoints[0]];
                }
                return new TextToken(glyph, code, x.Length, mapping.Unicode, mapping.Characters, width, 1d);
            }

            // A code without a Unicode mapping uses its CID as the glyph.
            return new TextToken(x.Cid, code, x.Length, null, Array.Empty<char>(), width, 1d);
        }).ToArray();
    }


    /// <summary>
    /// Each UTF-16 unit becomes two big-endian bytes; for example, 'A' (0x0041) becomes 00 41. This
    /// matches the two-byte Identity-H codes that CreateFromRequest sets up.
    /// </summary>
    internal override StringValue Parse(params char[] characters)
    {
        var bytes = new byte[characters.Length << 1];
        for (int index = 0; index < characters.Length; index++)
        {
            bytes[index << 1] = (byte)(characters[index] >> 8);
            bytes[(index << 1) + 1] = (byte)characters[index];
        }
        return StringValue.Create(bytes, StringFormat.Literal);
    }

    /// <summary>
    /// Builds a code point to glyph map from all Unicode tables, scanning lengths 0 to 4 in order.
    /// The first mapping found for a code point wins, while multi-code-point entries and glyph 0
    /// are skipped. Each code goes through codeToCid, then cidToGid, when those maps exist.
    /// </summary>
    public IntKeyHashMap BuildGlyphMap()
    {
        var glyphMap = new IntKeyHashMap();

        foreach (var mapping in this.unicodeByLength.SelectMany(x => x))
        {
            var codePoints = TextIterators.EnumerateCodePoints(mapping.Value.Characters, 0).ToArray();

            if (codePoints.Length != 1) continue;

            var codePoint = codePoints[0];
            if (glyphMap.ContainsKey(codePoint)) continue;

            var cid = this.codeToCid != null ? this.codeToCid[mapping.Key] : mapping.Key;
            var glyph = this.cidToGid != null
                ? this.cidToGid[cid]
                : cid;

            if (glyph == 0) continue;

            glyphMap[codePoint] = glyph;
        }

        return glyphMap;
    }

    /// <summary>
    ///   Static factory method creates TrueTypeFont object from dictionary.
    /// </summary>
    /// <param name="dictionary">
    ///   PDF dictionary that should be wrapped in TrueTypeFont object.
    /// </param>
    public static TrueTypeFont FromNode(HashDictionary dictionary)
        => ElementExtensions2.GetOrCreate(dictionary, () => new TrueTypeFont(dictionary, null));

    /// <summary>
    ///   Static factory method creates TrueTypeFont object from FontSubsetter.
    /// </summary>
    /// <param name="request">
    ///   A FontSubsetter object that should be wrapped in TrueTypeFont object.
    /// </param>
    public static TrueTypeFont CreateFromRequest(FontSubsetter request)
    {
        // The descendant is CIDFontType0 for CFF outlines and CIDFontType2 otherwise. DW is
        // written only when the scale differs from 1; for example, a scale of 0.5 gives DW 500.
        HashDictionary descendant = HashDictionary.CreateDefault();
        descendant[Symbol.Type] = Symbol.Font;
        descendant[Symbol.Subtype] = request.GetFont().GetFontSource().IsCff()
            ? Symbol.CIDFontType0 : Symbol.CIDFontType2;
        descendant[Symbol.BaseFont] = Symbol.FromText(request.GetFont().GetPostScriptName());
        descendant[Symbol.FontDescriptor] = ElementExtensions2.AsYhElement(request.GetMetrics()).WithReadOnly(true);
        if (request.GetFont().GetScale() != 1)
            descendant[Symbol.DW] = NumericValue.FromDouble(request.GetFont().GetScale() * 1000);

        HashDictionary systemInfo = HashDictionary.CreateDefault();
        systemInfo[Symbol.Registry] = StringValue.Create(EmbeddedStrings.GetString(-1351752571));
        systemInfo[Symbol.Ordering] = StringValue.Create(EmbeddedStrings.GetString(-1351752519));
        // The registry and ordering strings are fixed, and the supplement is always 0.
        systemInfo[Symbol.Supplement] = IntegerValue.Create(0);
        descendant[Symbol.CIDSystemInfo] = systemInfo;

        HashDictionary font = HashDictionary.CreateDefault();
        font.GetFrameOrDefault();
        font[Symbol.Type] = Symbol.Font;
        font[Symbol.Subtype] = Symbol.Type0;
        font[Symbol.BaseFont] = Symbol.FromText(request.GetFont().GetPostScriptName());
        // Identity-H leaves codeToCid null in Initialize, so ReadCodes reads fixed two-byte codes
        // as CIDs.
        font[Symbol.Encoding] = Symbol.IdentityH;
        font[Symbol.DescendantFonts] = NodeList2.FromArray<ClonableNode>(descendant.WithReadOnly(true));
        // The constructor runs Initialize on the new dictionaries, and the request stays with the
        // base class.
        return new TrueTypeFont(font, request);
    }
}
