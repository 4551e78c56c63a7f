/*
 * Shaping engine backed by HarfBuzzSharp that turns each FontFace into a HarfBuzz font once and
 * caches it for later calls. The font bytes are copied into a managed array and pinned, so
 * HarfBuzz reads them in place. The pin and the font stay in the cache until OnDispose releases
 * them. GlyphClusterComparer counts two glyph infos as equal when they share a cluster.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class HarfBuzzShaper : DisposableBase
{
    private readonly HarfBuzzSharp.UnicodeFunctions unicodeFunctions;

    /// <summary>
    /// Maps each face to its pinned byte handle and the font built over that memory; both have to
    /// be released together.
    /// </summary>
    private readonly Dictionary<FontFace, (GCHandle, HarfBuzzSharp.Font)> fontCache;

    public HarfBuzzShaper()
    {
        this.unicodeFunctions = HarfBuzzSharp.UnicodeFunctions.Default;
        this.fontCache = new Dictionary<FontFace, (GCHandle, HarfBuzzSharp.Font)>();
    }

    public override Ps GetEngine()
    {
        return Ps.HarfBuzz;
    }

    private HarfBuzzSharp.Font GetOrCreateFont(FontFace fontFace)
    {
        if (!fontCache.TryGetValue(fontFace, out var value))
        {
            using Stream stream = fontFace.GetFontSource().kaa();
            using MemoryStream memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            byte[] array = memoryStream.ToArray();
            // Pinned so the array cannot move while the blob, face and font use its address. The
            // handle is freed only in OnDispose.
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            using HarfBuzzSharp.Blob blob = new HarfBuzzSharp.Blob(handle.AddrOfPinnedObject(), array.Length, HarfBuzzSharp.MemoryMode.ReadOnly);
            using HarfBuzzSharp.Face face = new HarfBuzzSharp.Face(blob, 0);
            face.Index = 0;
            face.UnitsPerEm = fontFace.GetFontSource().jzs();
            HarfBuzzSharp.Font item = new HarfBuzzSharp.Font(face);
            // With a 1000 by 1000 scale, shaping positions come out in thousandths of an em,
            // whatever the font's own units per em.
            item.SetScale(1000, 1000);
            item.SetFunctionsOpenType();
            value = (handle, item);
            fontCache.Add(fontFace, value);
        }
        return value.Item2;
    }

    protected override void OnDispose()
    {
        this.unicodeFunctions?.Dispose();
        foreach (var (handle, font) in this.fontCache.Values)
        {
            // Each font is disposed before its handle is freed, so the memory it reads stays
            // pinned until the font is gone.
            font.Dispose();
            handle.Free();
        }
    }

    private sealed class GlyphClusterComparer : IEqualityComparer<HarfBuzzSharp.GlyphInfo>
    {
        public GlyphClusterComparer()
        {
        }

        public bool Equals(HarfBuzzSharp.GlyphInfo first, HarfBuzzSharp.GlyphInfo second)
        {
            // Only the cluster is compared: two infos with cluster 3 are equal even if their
            // codepoints differ.
            return first.Cluster == second.Cluster;
        }

        public int GetHashCode(HarfBuzzSharp.GlyphInfo info)
        {
            return info.Cluster.GetHashCode();
        }
    }
}
