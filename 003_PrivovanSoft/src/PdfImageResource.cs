/*
 * Wraps a font dictionary whose glyphs are content streams listed under CharProcs, and opens those
 * streams for drawing. Construction runs Initialize, which after base setup applies the Widths
 * array to existing code entries and indexes each CharProcs stream by its glyph name's hash code.
 * LoadEncodingDifferences stores that same hash code in each code's entry, linking a code to its
 * glyph stream. OpenImageStream renders a stream to a Canvas using the stream's own resources or
 * the caller's.
 */
using System;
using System.Linq;
using System.Collections.Generic;

internal sealed partial class PdfImageResource : SimpleFontBase {
    private PdfImageResource(ChainedHashMap i_dicr) : base(i_dicr, null) {
        // Must exist before Initialize, which fills it.
        imagesByObjectId = new Dictionary<int, ConfigSource>();
        Initialize();
    }

    /// <summary>
    /// Builds a rectangle from the BoundingBox array.
    /// </summary>
    public PdfRectangle GetColorProfile() {
        var ptr = (TokenArray)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.BoundingBox, ValueKind.Array);
        return PdfRectangle.FromArray(ptr);
    }

    /// <summary>
    /// Matrix is optional, and identity is used when it is missing or not an array.
    /// </summary>
    public MatrixTransform GetDecodeParameters() {
        var ptr = PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Matrix, true, ValueKind.Array) as TokenArray;
        return ptr != null ? MatrixTransform.FromArray(ptr) : MatrixTransform.Identity();
    }

    private protected sealed override EmbeddedFontProgram GetEmbeddedProgram() {
        return null;
    }

    /// <summary>
    /// A number sets the current code, and each name takes the current code and then advances it.
    /// For [10 /a /b 20 /c] the names land on codes 10, 11 and 20. Each entry stores the name's
    /// hash code and a width of 0, which LoadWidths may overwrite.
    /// </summary>
    private protected sealed override void LoadEncodingDifferences(TokenArray a) {
        var fullCode = 0;
        for (var i = 0; i < a.Count; ++i) {
            var value = TagHelpers.GetItem(a, i, ValueKind.Number, ValueKind.Name);
            if (value is AlignmentCode code) {
                fullCode = code.ToInt32();
            }
            else {
                codeMap[fullCode] = (null, Array.Empty<char>(), value.GetHashCode(), 0);
                ++fullCode;
            }
        }
    }

    private protected sealed override void LoadEncodingMap(PropertyKey a) {
    }

    /// <summary>
    /// Runs only when Widths, FirstChar and LastChar are all present. Widths entry i belongs to
    /// code FirstChar + i and is applied only if that code already has an entry. Each width is
    /// mapped through the matrix as the point (w, 0) and its x kept, so a matrix scaling x by 0.001
    /// turns 500 into 0.5.
    /// </summary>
    private protected sealed override void LoadWidths() {
        if (PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Widths, true, ValueKind.Array) is TokenArray encoding &&
            PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.FirstChar, true, ValueKind.Number) is AlignmentCode firstChar &&
            PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.LastChar, true, ValueKind.Number) is AlignmentCode lastChar) {
            var descriptor = GetDecodeParameters();
            var first = firstChar.ToInt32();
            for (var i = 0; i < encoding.Count; ++i) {
                var code = first + i;
                if (codeMap.TryGetValue(code, out var data)) {
                    var charInfo = new PathPoint(((NumberValue)TagHelpers.GetItem(encoding, i, ValueKind.Number)).ToDouble(), 0);
                    var fixedCharInfo = descriptor.Transform(charInfo);
                    codeMap[code] = (data.Item1, data.Item2, data.Item3, fixedCharInfo.GetX());
                }
            }
        }
    }

    /// <summary>
    /// An unknown id gives null. The graphics state is cloned before its matrix is reset to
    /// identity, so the caller's state is left unchanged.
    /// </summary>
    public Canvas OpenImageStream(int i_fontId, GraphicsState i_gsr, ResourceHandler i_dh) {
        if (imagesByObjectId.TryGetValue(i_fontId, out var ey) == false) {
            return null;
        }

        using (var inStream = ey.OpenStream(StreamMode.Read, StreamEncoding.Decoded)) {
            ResourceHandler dataHandler;
            if (PropertyLookup.Resolve(ey.GetDictionary(), PropertyKey.Resources, true, ValueKind.Dictionary) is ChainedHashMap des) {
                dataHandler = ResourceHandler.FromDictionary(des);
            }
            else {
                dataHandler = i_dh;
            }

            i_gsr = i_gsr.Clone();
            i_gsr.Matrix = MatrixTransform.Identity();

            return Canvas.Create(GetOwnerDocument(), inStream, i_gsr, dataHandler);
        }
    }

    internal override void Initialize() {
        base.Initialize();
        // LoadWidths only updates codes already in codeMap, so it runs after base initialization.
        LoadWidths();

        if (PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.CharProcs, true, ValueKind.Dictionary) is ChainedHashMap blackList) {
            foreach (var ptr in System.Linq.Enumerable.OfType<PropertyKey>(blackList.GetKeys())) {
                if (PropertyLookup.Resolve(blackList, ptr, true, ValueKind.Stream) is ConfigSource stream) {
                    imagesByObjectId[ptr.GetHashCode()] = stream;
                }
            }
        }
    }
}
