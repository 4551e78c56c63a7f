internal partial class TextEncodingMap : FontBase
{
    static TextEncodingMap()
    {
        // Fourteen entries map font names to FontMatch values. FromNode lowercases the name before
        // looking it up here.
        KnownEncodings = new global::System.Collections.Generic.Dictionary<string, FontMatch>();
        KnownEncodings[EmbeddedStrings.GetString(-1351752536)] = FontMatch.Helvetica;
        KnownEncodings[EmbeddedStrings.GetString(-1351752490)] = FontMatch.HelveticaBold;
        KnownEncodings[EmbeddedStrings.GetString(-1351752505)] = FontMatch.HelveticaItalic;
        KnownEncodings[EmbeddedStrings.GetString(-1351752462)] = FontMatch.HelveticaBoldItalic;
        KnownEncodings[EmbeddedStrings.GetString(-1351751907)] = FontMatch.TimesRoman;
        KnownEncodings[EmbeddedStrings.GetString(-1351751921)] = FontMatch.TimesBold;
        KnownEncodings[EmbeddedStrings.GetString(-1351751878)] = FontMatch.TimesItalic;
        KnownEncodings[EmbeddedStrings.GetString(-1351751900)] = FontMatch.TimesBoldItalic;
        KnownEncodings[EmbeddedStrings.GetString(-1351751862)] = FontMatch.Courier;
        KnownEncodings[EmbeddedStrings.GetString(-1351751814)] = FontMatch.CourierBold;
        KnownEncodings[EmbeddedStrings.GetString(-1351751833)] = FontMatch.CourierItalic;
        KnownEncodings[EmbeddedStrings.GetString(-1351751793)] = FontMatch.CourierBoldItalic;
        KnownEncodings[EmbeddedStrings.GetString(-1351951653)] = FontMatch.Symbol;
        KnownEncodings[EmbeddedStrings.GetString(-1351751757)] = FontMatch.DingbatFont;
    }

    private TextEncodingMap(HashDictionary node, FontSubsetter source)
          : base(node, source)
    {
    }

    /// <summary>
    /// Builds a glyph-name-to-code table from the descriptor's Cn stream if there is one, otherwise
    /// from the effective face's map. It then walks the differences array: a number sets the
    /// current code, and each name updates that code and advances it. For [32, name1, name2], code
    /// 32 gets name1's character and 33 gets name2's.
    /// </summary>
    private protected override void LoadCharMap(NodeList2 differences)
    {
        global::System.Collections.Generic.IDictionary<string, int> glyphCodes;
        PdfStreamObject streamObject = null;
        if (((StyleBase)this).GetDescriptor() != null)
        {
            streamObject = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)((StyleBase)this).GetDescriptor()), Symbol.Cn, true, new ValueKind[]
            {
                ValueKind.Stream,
            }) as PdfStreamObject;
        }

        if (streamObject != null)
        {
            global::System.IO.Stream stream;
            try
            {
                // The finally block disposes the stream even when FontMapReader fails. The
                // surrounding catch covers both opening and reading.
                stream = streamObject.OpenStream((StreamMode)0, (StreamAccess)0);
                try
                {
                    FontMapReader reader = new FontMapReader(stream);
                    glyphCodes = new global::System.Collections.ObjectModel.ReadOnlyDictionary<string, int>(reader.nbo());
                }
                finally
                {
                    if (stream != null)
                    {
                        ((global::System.IDisposable)stream).Dispose();
                    }
                }
            }
            catch
            {
                // Any failure while reading the stream falls back to the effective face's font
                // map.
                glyphCodes = GetEffective().GetFontMap();
            }
        }
        else
        {
            glyphCodes = GetEffective().GetFontMap();
        }

        int code = 0;
        for (int i = 0; i < differences.Count; i++)
        {
            VisitableNode item = ValueHelpers.C(differences, i, new ValueKind[] { ValueKind.Number, ValueKind.Name });
            IntegerValue number = item as IntegerValue;
            if (number != null)
            {
                code = number.GetEmpty();
            }
            else
            {
                string text = ((Symbol)item).GetEmpty();
                global::System.ValueTuple<int ?, char[], int, double> valueTuple;
                // Only codes already present in gqg are changed, and only their character array
                // (Item2); the other tuple items are kept.
                if (gqg.TryGetValue(code, out valueTuple))
                {
                    int charCode;
                    // A zero from NameCodeTable means no match, so the lookup falls through to the
                    // glyphCodes table.
                    if ((charCode = NameCodeTable.GetCode(text)) != 0)
                    {
                        gqg[code] = new global::System.ValueTuple<int ?, char[], int, double>(valueTuple.Item1, new char[]
                        {
                            (char)charCode,
                        }, valueTuple.Item3, valueTuple.Item4);
                    }
                    else if (glyphCodes != null && glyphCodes.TryGetValue(text, out charCode))
                    {
                        gqg[code] = new global::System.ValueTuple<int ?, char[], int, double>(valueTuple.Item1, new char[]
                        {
                            (char)charCode,
                        }, valueTuple.Item3, valueTuple.Item4);
                    }
                }
                // The code advances for every name, even when nothing was updated, so later names
                // stay aligned with their positions.
                code++;
            }
        }
    }

    internal override void Initialize()
    {
        // Base initialization runs first, then Cached, then ApplyWidths, which
        // FixedTextEncodingMap overrides to write its face's widths before calling the base.
        base.Initialize();
        this.Cached();
        this.ApplyWidths();
    }

    internal override StringValue Parse(params char[] chars)
    {
        string text = new string(chars);
        ICodec codec;
        // The codec depends on whether the effective face has a feature table; the text is then
        // encoded with that codec.
        if (!this.GetEffective().HasFeatureTable())
        {
            codec = (ICodec)CMapType.y();
        }
        else
        {
            codec = (ICodec)CMapType.u();
        }
        return StringValue.Z(text, codec, (StringFormat)1);
    }

    public static TextEncodingMap FromNode(HashDictionary node)
    {
        return ElementExtensions2.GetOrCreate<TextEncodingMap>((TreeNodeBase)node, () =>
        {
            FontMatch match;
            // Reads the yh name, defaulting to Hg, and lowercases it. A known name yields a
            // FixedTextEncodingMap with that match's font face; any other name yields a plain map
            // with a null source. Initialize runs only after construction, so the fixed subclass's
            // mapSource is already set.
            TextEncodingMap map = TextEncodingMap.KnownEncodings.TryGetValue(DictionaryChain.GetValueOrDefault<Symbol>(node, Symbol.yh, Symbol.Hg).GetEmpty().ToLower(), out match) ? new TextEncodingMap.FixedTextEncodingMap(node, match.GetFontFace()) : new TextEncodingMap(node, null);
            ((StyleBase)map).Initialize();
            return map;
        });
    }

    public static TextEncodingMap CreateFromSource(FontSubsetter source)
    {
        // Builds a new font dictionary entirely from the subsetter's metrics rather than from an
        // existing node.
        HashDictionary dictionary = HashDictionary.CreateDefault();
        dictionary.GetFrameOrDefault();
        dictionary[Symbol.IU] = Symbol.aT;
        dictionary[Symbol.bw] = Symbol.xU;
        dictionary[Symbol.yh] = Symbol.FromText(source.GetMetrics().Z());
        dictionary[Symbol.GT] = IntegerValue.Create(0);
        dictionary[Symbol.y0] = IntegerValue.Create(0);
        // The dd entry is an empty list marked read-only.
        dictionary[Symbol.dd] = NodeList2.GetEmpty().WithReadOnly(true);
        // QB is written only when the metrics' C() returns false.
        if (!source.GetMetrics().C())
        {
            dictionary[Symbol.QB] = Symbol.vd;
        }
        dictionary[Symbol.BT] = ElementExtensions2.AsYhElement((DeferredBase)source.GetMetrics()).WithReadOnly(true);
        TextEncodingMap map = new TextEncodingMap(dictionary, source);
        ((StyleBase)map).Initialize();
        return map;
    }

    private sealed partial class FixedTextEncodingMap : TextEncodingMap
    {
        /// <summary>
        /// The base constructor receives a null source, and the face is kept in mapSource.
        /// GetFallback, GetEffective and ComputeValue all return that face.
        /// </summary>
        public FixedTextEncodingMap(HashDictionary node, FontFace face)
              : base(node, null)
        {
            this.mapSource = face;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal override FontFace GetFallback()
        {
            return this.mapSource;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal override FontFace GetEffective()
        {
            return this.mapSource;
        }

        private protected override FontFace ComputeValue()
        {
            return this.mapSource;
        }

        private protected override void ApplyWidths()
        {
            // Copies each width from the face into Item4 of matching gqg entries. Codes missing
            // from gqg are skipped, and the base ApplyWidths runs afterwards.
            foreach (global::System.Collections.Generic.KeyValuePair<int, double> keyValuePair in ((ResourceWrappers)this.mapSource).Z())
            {
                global::System.ValueTuple<int ?, char[], int, double> valueTuple;
                if (gqg.TryGetValue(keyValuePair.Key, out valueTuple))
                {
                    gqg[keyValuePair.Key] = new global::System.ValueTuple<int ?, char[], int, double>(valueTuple.Item1, valueTuple.Item2, valueTuple.Item3, keyValuePair.Value);
                }
            }
            base.ApplyWidths();
        }
    }
}
