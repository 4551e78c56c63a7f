/*
 * Reads and writes the metric, flag and embedded-font entries of one font dictionary wrapped by
 * this descriptor. Most numeric entries are stored in thousandths and come back divided by 1000,
 * with a fixed default when the key is absent. The embedded font is loaded lazily from one of two
 * stream keys and cached in fontFace. LoadFontFile writes a reader's bytes into that stream and
 * refreshes the cache. Instances are obtained through Create, which asks
 * ElementExtensions2.GetOrCreate for the wrapper tied to a dictionary. CloneDescriptor also goes
 * through Create.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FontDescriptor : DeferredBase
{
    /// <summary>
    /// Cached face for the embedded font. GetFontFile fills it on first success and LoadFontFile
    /// replaces it. While it stays null, every GetFontFile call tries loading again.
    /// </summary>
    private FontFace fontFace;

    /// <summary>
    /// Private so that callers go through Create instead of building a second wrapper over the same
    /// dictionary.
    /// </summary>
    private FontDescriptor(HashDictionary dictionary) => hht = dictionary;

    [System.Runtime.CompilerServices.SpecialName]
    internal override TreeNodeBase GetOrCreateResult() => hht;

    /// <summary>
    /// When the entry is missing or is not a Symbol, the result comes from Symbol.Empty's
    /// GetEmpty().
    /// </summary>
    public string FontName() => DictionaryChain.GetValueOrDefault<Symbol>(hht, Symbol.Un, Symbol.Empty).GetEmpty();

    public void FontName(string name) => hht[Symbol.Un] = Symbol.FromText(name);

    public string FontFamily() => DictionaryChain.GetValueOrDefault<StringValue>(hht, Symbol.lT, StringValue.bth).ToString();

    public void FontFamily(string family) => hht[Symbol.lT] = StringValue.Z(family);

    /// <summary>
    /// Compares the stored name against eight symbols built from embedded strings, testing them in
    /// order from most condensed to most expanded. A missing entry, a value of another kind, or a
    /// name matching none of the eight gives Normal.
    /// </summary>
    public FontStretch Stretch()
    {
        var stretch = DictionaryChain.GetResolvedValue(hht, Symbol.Dn, true, ValueKind.Name) as Symbol;
        if (stretch != null)
        {
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747178)).Equals(stretch))
                return FontStretch.UltraCondensed;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747197)).Equals(stretch))
                return FontStretch.ExtraCondensed;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747156)).Equals(stretch))
                return FontStretch.Condensed;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747108)).Equals(stretch))
                return FontStretch.SemiCondensed;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747128)).Equals(stretch))
                return FontStretch.SemiExpanded;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747081)).Equals(stretch))
                return FontStretch.Expanded;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747098)).Equals(stretch))
                return FontStretch.ExtraExpanded;
            if (Symbol.FromText(EmbeddedStrings.GetString(-1351747566)).Equals(stretch))
                return FontStretch.UltraExpanded;
        }
        return FontStretch.Normal;
    }

    public FontWeight Weight()
    {
        // Only the exact values 100, 200, 300 and 500 through 900 map to a named weight. Any other
        // number, such as 400 or 450, and a missing or non-integer entry all give Normal.
        var weight = DictionaryChain.GetResolvedValue(hht, Symbol.bn, true, ValueKind.Number) as IntegerValue;
        if (weight != null)
            switch (weight.GetEmpty())
            {
                case 100:
                    return FontWeight.Thin;
                case 200:
                    return FontWeight.ExtraLight;
                case 300:
                    return FontWeight.Light;
                case 500:
                    return FontWeight.Medium;
                case 600:
                    return FontWeight.SemiBold;
                case 700:
                    return FontWeight.Bold;
                case 800:
                    return FontWeight.ExtraBold;
                case 900:
                    return FontWeight.Black;
                default:
                    break;
            }
        return FontWeight.Normal;
    }

    public FontSlant Style()
    {
        // The 64 bit of the flags entry is tested first, so a descriptor with flags 66 reports
        // Italic even when its italic angle is nonzero. Only when that bit is clear does a nonzero
        // ItalicAngle give Oblique. Absent flags count as zero.
        if ((DictionaryChain.GetValueOrDefault<IntegerValue>(hht, Symbol.VT, IntegerValue.Zero2).GetEmpty() & 64) != 0)
            return FontSlant.Italic;
        if (ItalicAngle() != 0.0)
            return FontSlant.Oblique;
        return FontSlant.Normal;
    }

    /// <summary>
    /// This and the next four methods each test one bit of the same flags integer: 1, 2, 4, 8, and
    /// 262144 (2^18). A missing flags entry reads as zero, so all of them return false.
    /// </summary>
    public bool IsFixedPitch() => (DictionaryChain.GetValueOrDefault<IntegerValue>(hht, Symbol.VT, IntegerValue.Zero2).GetEmpty() & 1) != 0;

    public bool IsSerif() => (DictionaryChain.GetValueOrDefault<IntegerValue>(hht, Symbol.VT, IntegerValue.Zero2).GetEmpty() & 2) != 0;

    public bool IsSymbolic() => (DictionaryChain.GetValueOrDefault<IntegerValue>(hht, Symbol.VT, IntegerValue.Zero2).GetEmpty() & 4) != 0;

    public bool IsScript() => (DictionaryChain.GetValueOrDefault<IntegerValue>(hht, Symbol.VT, IntegerValue.Zero2).GetEmpty() & 8) != 0;

    public bool IsForceBold() => (DictionaryChain.GetValueOrDefault<IntegerValue>(hht, Symbol.VT, IntegerValue.Zero2).GetEmpty() & 262144) != 0;

    public Rectangle BoundingBox()
    {
        // Expects an array of four numbers in the order left, bottom, right, top. If the entry is
        // not an array, the method returns default(Rectangle).
        var bounds = DictionaryChain.GetResolvedValue(hht, Symbol.zT, true, ValueKind.Array) as NodeList2;
        if (bounds != null)
        {
            // NumericValue.Zero is passed as the fallback for a missing position. Worked example:
            // [-100, -200, 900, 800] becomes left -0.1 and bottom -0.2, with width and height both
            // 1.0.
            var left = ValueHelpers.Z<NumericValue>(bounds, 0, NumericValue.Zero).GetEmpty() / 1000.0;
            var bottom = ValueHelpers.Z<NumericValue>(bounds, 1, NumericValue.Zero).GetEmpty() / 1000.0;
            var right = ValueHelpers.Z<NumericValue>(bounds, 2, NumericValue.Zero).GetEmpty() / 1000.0;
            var top = ValueHelpers.Z<NumericValue>(bounds, 3, NumericValue.Zero).GetEmpty() / 1000.0;
            return Rectangle.Z(left, bottom, right - left, top - bottom);
        }
        return default;
    }

    public double ItalicAngle() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.Wx, NumericValue.Zero).GetEmpty();

    /// <summary>
    /// Defaults differ per metric. A missing ascent gives 0.8 and a missing descent gives -0.2
    /// (from 800 and -200). The other metrics below default to 0.
    /// </summary>
    public double Ascent() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.FA, NumericValue.FromDouble(800.0)).GetEmpty() / 1000.0;

    public double Descent() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.Jg, NumericValue.FromDouble(-200.0)).GetEmpty() / 1000.0;

    public double Leading() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.k0, NumericValue.FromDouble(0.0)).GetEmpty() / 1000.0;

    public double CapHeight() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.zh, NumericValue.Zero).GetEmpty() / 1000.0;

    public double XHeight() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.Td, NumericValue.FromDouble(0.0)).GetEmpty() / 1000.0;

    public double StemVertical() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.jC, NumericValue.Zero).GetEmpty() / 1000.0;

    public double StemHorizontal() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.iC, NumericValue.Zero).GetEmpty() / 1000.0;

    public double AverageWidth() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.lA, NumericValue.FromDouble(0.0)).GetEmpty() / 1000.0;

    public double MaxWidth() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.y2, NumericValue.FromDouble(0.0)).GetEmpty() / 1000.0;

    public double MissingWidth() => DictionaryChain.GetValueOrDefault<NumericValue>(hht, Symbol.d2, NumericValue.FromDouble(0.0)).GetEmpty() / 1000.0;

    /// <summary>
    /// Returns the cached face when there is one. Otherwise it tries the stream under Symbol.un
    /// first. Only when that entry is not a stream does it try Symbol.Cn.
    /// </summary>
    public FontFace GetFontFile()
    {
        if (fontFace != null)
            return fontFace;
        var fontFile = DictionaryChain.GetTypedValue(hht, Symbol.un, true, ValueKind.Stream);
        // If this entry is a stream but FontReader.Load returns null, the Symbol.Cn entry is not
        // tried, and fontFace stays null.
        if (fontFile as PdfStreamObject != null)
        {
            // The provider holds the stream so that its OpenStream method can be passed to the
            // loader as a delegate, letting the loader open the stream itself.
            StreamProvider provider = new StreamProvider();
            provider.stream = (PdfStreamObject)fontFile;
            var reader = FontReader.Load(provider.OpenStream, null, true);
            if (reader != null)
                fontFace = new FontFace(reader, this);
        }
        else
        {
            fontFile = DictionaryChain.GetTypedValue(hht, Symbol.Cn, true, ValueKind.Stream);
            AltStreamProvider altProvider = new AltStreamProvider();
            altProvider.altStream = fontFile as PdfStreamObject;
            var altStream = altProvider.altStream;
            // The alternate stream is used only when its own dictionary's Symbol.bw entry equals
            // Symbol.GL. LoadFontFile sets that same marker when it writes to this key.
            if (altStream != null && Symbol.GL.Equals(DictionaryChain.GetValueOrDefault<Symbol>(altStream.GetDictionary(), Symbol.bw, Symbol.Empty)))
            {
                var reader = FontReader.Load(altProvider.OpenAltStream, null, true);
                if (reader != null)
                    fontFace = new FontFace(reader, this);
            }
        }
        return fontFace;
    }

    public void LoadFontFile(FontReader reader)
    {
        // The reader decides the target key: Symbol.Cn when IsUseTypoOverride() is true, otherwise
        // Symbol.un. These are the two keys GetFontFile reads.
        var key = reader.IsUseTypoOverride() ? Symbol.Cn : Symbol.un;
        var fontFile = DictionaryChain.GetResolvedValue(hht, key, true, ValueKind.Stream) as PdfStreamObject;
        if (fontFile == null)
        {
            // No stream exists yet, so a new empty one is created with filter type 5. What gets
            // stored under the key is the value returned by WithReadOnly(true).
            fontFile = PdfStreamObject.CreateEmpty();
            fontFile.GetFilters().Z((FilterType)5);
            hht[key] = fontFile.WithReadOnly(true);
        }
        // Tags an alternate-key stream so that GetFontFile's Symbol.GL check will accept it on a
        // later load.
        if (reader.IsUseTypoOverride())
            fontFile.GetDictionary()[Symbol.bw] = Symbol.GL;
        using (Stream stream = reader.BuildStream())
        {
            using (Stream stream2 = fontFile.OpenStream(StreamMode.B, StreamAccess.h))
            {
                // Rewinds the built stream so the copy starts at its first byte, wherever
                // BuildStream left the position.
                stream.Seek(0L, SeekOrigin.Begin);
                stream.CopyTo(stream2);
                // Records the source stream's total length under Symbol.I0 in the stream's
                // dictionary.
                fontFile.GetDictionary()[Symbol.I0] = NumericValue.FromDouble(stream.Length);
            }
        }
        // Replaces any cached face, so later GetFontFile calls return this reader's face without
        // reloading.
        fontFace = new FontFace(reader, this);
    }

    public FontDescriptor CloneDescriptor()
    {
        // The new dictionary receives every entry except those keyed Symbol.Zn, Symbol.un and
        // Symbol.Cn. The copy therefore never carries either font-file stream.
        var copy = HashDictionary.CreateDefault();
        copy.GetFrameOrDefault();
        using (IEnumerator<NamedValue3> enumerator = hht.GetEntryEnumerator())
        {
            while (enumerator.MoveNext())
            {
                NamedValue3 current = enumerator.Current;
                if (!Symbol.Zn.Equals(current.Key()) && !Symbol.un.Equals(current.Key()) && !Symbol.Cn.Equals(current.Key()))
                {
                    HashDictionary target = copy;
                    var key = current.Key();
                    var clonable = current.Value() as ClonableNode;
                    // Values that are ClonableNode are copied with Copy(false). All other values
                    // are shared with the source dictionary by reference.
                    target[key] = clonable != null ? clonable.Copy(false) : current.Value();
                }
            }
        }
        // The copy is a new dictionary, so Create gives it its own descriptor. The cached fontFace
        // is not carried over.
        return Create(copy);
    }

    public static FontDescriptor Create(HashDictionary dictionary)
    {
        FontDescriptorFactory factory = new FontDescriptorFactory();
        factory.dictionary = dictionary;
        // GetOrCreate receives the dictionary plus a factory delegate that builds a descriptor
        // over it.
        return ElementExtensions2.GetOrCreate<FontDescriptor>(factory.dictionary, factory.CreateDescriptor);
    }

    /// <summary>
    /// Captures the dictionary so that CreateDescriptor can serve as a parameterless factory
    /// delegate.
    /// </summary>
    private sealed class FontDescriptorFactory
    {
        public HashDictionary dictionary;

        internal FontDescriptor CreateDescriptor() => new FontDescriptor(dictionary);
    }

    /// <summary>
    /// Binds one stream to a parameterless opener. The loader receives OpenStream as a delegate.
    /// </summary>
    private sealed class StreamProvider
    {
        public PdfStreamObject stream;

        internal Stream OpenStream() => stream.OpenStream(StreamMode.y, StreamAccess.h);
    }

    /// <summary>
    /// Same pattern as StreamProvider, for the alternate-key stream.
    /// </summary>
    private sealed class AltStreamProvider
    {
        public PdfStreamObject altStream;

        internal Stream OpenAltStream() => altStream.OpenStream(StreamMode.y, StreamAccess.h);
    }
}
