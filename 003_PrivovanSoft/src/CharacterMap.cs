/*
 * Implements a SimpleFontBase over a ChainedHashMap. The static constructor fills the mqy table,
 * which maps message strings to ehb values. CreateFromSource fills a new dictionary from an ala
 * source, wraps it, and runs initialization: the base step, then BuildGlyphMappings, then
 * LoadWidths. LoadCharacterMap then rewrites ttq entries from a code/name array, using glyph codes
 * read from the embedded font stream when one is present.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal partial class CharacterMap : SimpleFontBase
{
    private CharacterMap(ChainedHashMap source, ala fontSource) : base(source, fontSource)
    {
    }

    static CharacterMap()
    {
        mqy = new Dictionary<string, ehb>
        {
            [Messages.qrh(-835466848)] = ehb.agce,
            [Messages.qrh(-835466798)] = ehb.agcf,
            [Messages.qrh(-835466811)] = ehb.agcg,
            [Messages.qrh(-835466762)] = ehb.agch,
            [Messages.qrh(-835466769)] = ehb.agci,
            [Messages.qrh(-835467235)] = ehb.agcj,
            [Messages.qrh(-835467250)] = ehb.agck,
            [Messages.qrh(-835467228)] = ehb.agcl,
            [Messages.qrh(-835467170)] = ehb.agcm,
            [Messages.qrh(-835467186)] = ehb.agcn,
            [Messages.qrh(-835467163)] = ehb.agco,
            [Messages.qrh(-835467107)] = ehb.agcp,
            [Messages.qrh(-835475230)] = ehb.agcq,
            [Messages.qrh(-835467079)] = ehb.agcr
        };
    }

    private protected override void LoadCharacterMap(TokenArray codes)
    {
        // Glyph codes come from the igk stream of the font descriptor when it exists, read through
        // bjv into a read-only dictionary; otherwise they come from ResolveStyle().amjk(). The
        // stream is disposed once reading ends.
        IDictionary<string, int> glyphCodes = GetFontDescriptor() != null &&
            PropertyLookup.acds(PropertyAccess.mfh((ChartNode)GetFontDescriptor()), PropertyKey.igk, true, ValueKind.Stream)
            is ConfigSource fontFile ? ((Func<IDictionary<string, int>>)(() => { using (var stream = fontFile.afrg()) { bjv reader = new bjv(stream); return new ReadOnlyDictionary<string, int>(reader.alcw()); } }))() : ResolveStyle().amjk();
        int code = 0;
        for (int index = 0; index < codes.Count; index++)
        {
            // Entries for which mht yields no DataValue are skipped and do not move the running
            // code.
            if (TagHelpers.mht(codes, index, ValueKind.Number, ValueKind.Name) is DataValue entry)
            {
                if (entry is AlignmentCode number)
                {
                    // A number resets the code that the following names are assigned to.
                    code = number.pmw();
                }
                else
                {
                    var glyphName = ((PropertyKey)entry).jhc();
                    // Only codes already present in ttq are rewritten. Other names still advance
                    // the code.
                    if (ttq.TryGetValue(code, out var mapping))
                    {
                        int unicode;
                        // dcz.aain takes priority. glyphCodes is consulted only when aain returns
                        // 0, and a name found in neither leaves the mapping unchanged.
                        if ((unicode = dcz.aain(glyphName)) != 0)
                        {
                            ttq[code] = (mapping.Item1, new[] { (char)unicode }, mapping.Item3, mapping.Item4);
                        }
                        else if (glyphCodes != null && glyphCodes.TryGetValue(glyphName, out unicode))
                        {
                            ttq[code] = (mapping.Item1, new[] { (char)unicode }, mapping.Item3, mapping.Item4);
                        }
                    }
                    // Each name takes the next code. For example, the array [32, n1, n2, 40, n3]
                    // assigns n1 to 32, n2 to 33 and n3 to 40.
                    code++;
                }
            }
        }
    }

    internal override void __nff3701561fac5f1a7bbaf64a()
    {
        base.__nff3701561fac5f1a7bbaf64a();
        BuildGlyphMappings();
        LoadWidths();
    }

    internal override StringValue CreateStringValue(params char[] chars)
    {
        // The encoding depends on the __na7f77d68dc21ec7e34c83077 flag of the resolved style: khz
        // when the flag is set, kib otherwise.
        return StringValue.pjm(new string(chars), ResolveStyle().__na7f77d68dc21ec7e34c83077() ? EncodingProvider.khz() : EncodingProvider.kib(), (NameFlags)1);
    }

    public static CharacterMap CreateFromSource(ala source)
    {
        var dictionary = ChainedHashMap.CreateEmpty();
        dictionary.__n1018aae38f822837bed0cb59();
        dictionary[PropertyKey.izt] = PropertyKey.igd;
        dictionary[PropertyKey.ixk] = PropertyKey.izv;
        // The hwr entry takes its name from source.akft().joo().
        dictionary[PropertyKey.hwr] = PropertyKey.jhc(source.akft().joo());
        dictionary[PropertyKey.ifl] = AlignmentCode.pmw(0);
        dictionary[PropertyKey.ikj] = AlignmentCode.pmw(0);
        dictionary[PropertyKey.jbt] = TokenArray.CreateEmpty().__nf4d0480e335075e9089aa0a7(true);
        if (!source.akft().joq())
        {
            // idw is written only when akft().joq() is false.
            dictionary[PropertyKey.idw] = PropertyKey.jbw;
        }
        dictionary[PropertyKey.igf] = PropertyAccess.mfh(source.akft()).__nf4d0480e335075e9089aa0a7(true);
        var map = new CharacterMap(dictionary, source);
        // Initialization must follow construction so that BuildGlyphMappings and LoadWidths see
        // the entries just written.
        map.__nff3701561fac5f1a7bbaf64a();
        return map;
    }

    private sealed partial class DerivedCharacterMap : CharacterMap
    {
        /// <summary>
        /// There is no font source here. The given layout is stored in mra instead.
        /// </summary>
        public DerivedCharacterMap(ChainedHashMap source, dps layout) : base(source, null)
        {
            mra = layout;
        }
    }
}
