/*
 * Shapes complex-script text with HarfBuzz and measures text widths. Shape2 builds one buffer per
 * run, sets its language, script and direction, and shapes it with a font from a per-instance
 * cache. It then groups the output glyphs by cluster and stores each group on the matching run
 * element. The cache holds each font together with a pinned copy of its bytes, so Dispose must run
 * once the shaper is no longer used, to release both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using SkiaSharp;
using HarfBuzzSharp;

/// <summary>
/// Shaper for complex-script text runs; owns its cached fonts until disposed.
/// </summary>
internal sealed partial class TextShaper : IDisposable
{
    private bool isDisposed;
    private readonly UnicodeFunctions unicodeFunctions;
    /// <summary>
    /// Each font's blob reads straight from the pinned array stored beside it, so the handle must
    /// stay allocated for as long as the font is in use.
    /// </summary>
    private readonly Dictionary<FontReader, (GCHandle Pinned, Font Font)> fontCache;

    public TextShaper()
    {
        unicodeFunctions = UnicodeFunctions.Default;
        fontCache = new Dictionary<FontReader, (GCHandle, Font)>();
    }

    // Script values for scripts HarfBuzz has shaping logic for.
    private static readonly HashSet<uint> complexScripts = new HashSet<uint>
    {
        (uint)Script.Arabic,    // 'Arab'
        (uint)Script.Hebrew,    // 'Hebr'
        (uint)Script.Devanagari,  // 'Deva'
        (uint)Script.Gurmukhi,  // 'Guru'
        (uint)Script.Gujarati,  // 'Gujr'
        (uint)Script.Oriya,     // 'Orya'
        (uint)Script.Bengali,   // 'Beng'
        (uint)Script.Tamil,     // 'Taml'
        (uint)Script.Telugu,    // 'Telu'
        (uint)Script.Malayalam, // 'Mlym'
        (uint)Script.Sinhala,   // 'Sinh'
        (uint)Script.Khmer,     // 'Khmr'
        (uint)Script.Lao,       // 'Laoo'
        (uint)Script.Mongolian, // 'Mong'
        (uint)Script.Tibetan,   // 'Tibt'
        (uint)Script.Thai,      // 'Thai'
        (uint)Script.Cham,      // 'Cham'
        (uint)Script.Chakma,    // 'Cakm'
        (uint)Script.Hangul,    // 'Hang'
    };

    // -------- font cache --------
    private Font GetOrCreateFont(FontReader cfg)
    {
        // Fonts are keyed by their FontReader, so a reader that compares equal to a cached one
        // reuses that cached font.
        if (!fontCache.TryGetValue(cfg, out var entry))
        {
            using var s = cfg.BuildStream();
            using var ms = new MemoryStream(); s.CopyTo(ms);
            var bytes = ms.ToArray();

            var pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            using var blob = new Blob(pinned.AddrOfPinnedObject(), bytes.Length, MemoryMode.ReadOnly);
            using var face = new Face(blob, 0);
            face.Index = 0;
            face.UnitsPerEm = cfg.UnitsPerEm();
            var font = new Font(face);
            // Positions come out in a 1000-unit space, which Shape2 rescales with its spacing
            // divided by 1000.
            font.SetScale(1000, 1000);
            font.SetFunctionsOpenType();

            entry = (pinned, font);
            fontCache.Add(cfg, entry);
        }
        return entry.Font;
    }

    // -------- script ----------
    // HB_SCRIPT_UNKNOWN for codepoints the tables don't cover → simple path.
    public Script GetScript(int codepoint) => unicodeFunctions.GetScript(codepoint);

    /// <summary>
    /// Scripts outside the set, including unknown ones, return false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsComplexScript(Script script) => complexScripts.Contains((uint)script);

    // -------- main entry: in-place glyph run rewrite --------
    // Shape the run's codepoints and store the resulting glyph placements per cluster.
    // One Font/Buffer per run/script change — never per glyph.
    public void Shape2(TextRun4 el, Script script)
    {
        using var buf = new HarfBuzzSharp.Buffer();
        var request = el.GetVisualModel();
        var layout = ((LayoutItem2)el).GetLayout();
        // Codepoints are taken from the leaf TextRun4 elements through GetPreviousSiblingInOwner,
        // in leaf order. Their indices are the cluster values that HarfBuzz reports back.
        int[] codepoints = el.GetLeaves(true).OfType<TextRun4>().Select(g => g.GetPreviousSiblingInOwner()).ToArray();

        buf.AddUtf32(new ReadOnlySpan<int>(codepoints));

        System.Globalization.CultureInfo culture;
        // Locale is tried first, then Variant, then Region. Any lookup failure, such as an
        // unrecognized name, falls back to the invariant culture instead of aborting the shaping.
        try
        {
            if (!string.IsNullOrEmpty(request.Locale))
                culture = System.Globalization.CultureInfo.GetCultureInfo(request.Locale);
            else if (!string.IsNullOrEmpty(request.Variant))
                culture = System.Globalization.CultureInfo.GetCultureInfo(request.Variant);
            else if (!string.IsNullOrEmpty(request.Region))
                culture = System.Globalization.CultureInfo.GetCultureInfo(request.Region);
            else
                culture = System.Globalization.CultureInfo.InvariantCulture;
        }
        catch
        {
            culture = System.Globalization.CultureInfo.InvariantCulture;
        }

        buf.Language = new Language(culture);
        buf.Script = script;
        // Only the lowest bit of the GetBounds value selects right-to-left.
        bool rtl = (((LayoutItem2)el).GetBounds() & 1) != 0;
        buf.Direction = rtl ? Direction.RightToLeft : Direction.LeftToRight;

        var shaper = GetOrCreateFont(layout.GetSource());
        shaper.Shape(buf);

        // RTL element: clusters decrease toward logical start → visual order out.
        if (rtl) buf.Reverse();

        int n = buf.Length;
        var glyphPositions = buf.GlyphPositions;
        var glyphInfos = buf.GlyphInfos;

        var outputCur = new List<GlyphPlacement>(5);

        // Example: an XAdvance of 500 with a top spacing of 12 gives 500 × 12 / 1000 = 6.
        double scaleX = ((LayoutItem2)el).GetLayout().GetTopSpacing() / 1000.0;
        double scaleY = ((LayoutItem2)el).GetLayout().GetBottomSpacing() / 1000.0;

        int i = 0;

        while (i < n)
        {
            outputCur.Clear();
            outputCur.Add(new GlyphPlacement(
                (int)glyphInfos[i].Codepoint,
                glyphPositions[i].XAdvance * scaleX,
                glyphPositions[i].XOffset * scaleX,
                glyphPositions[i].YOffset * scaleY));

            int cluster = (int)glyphInfos[i].Cluster;
            // For the last cluster, this default covers every remaining codepoint up to the end of
            // the run.
            int glyphsInCluster = codepoints.Length - cluster;

            // Following glyphs join the current group until a higher cluster value appears.
            // Example with clusters 0,0,2,3 over four codepoints: glyphs 0 and 1 form a group
            // spanning codepoints 0–1, then glyph 2 spans one codepoint, and glyph 3 takes the
            // remaining 4 − 3 = 1.
            while (++i < n)
            {
                if ((long)glyphInfos[i].Cluster > cluster)
                {
                    glyphsInCluster = (int)glyphInfos[i].Cluster - cluster;
                    break;
                }
                outputCur.Add(new GlyphPlacement(
                    (int)glyphInfos[i].Codepoint,
                    glyphPositions[i].XAdvance * scaleX,
                    glyphPositions[i].XOffset * scaleX,
                    glyphPositions[i].YOffset * scaleY));
            }

            // The whole group is stored on the element of the cluster's first codepoint.
            el.SetSegments(outputCur.ToArray());

            // The loop steps el forward one leaf TextRun4 per codepoint the cluster covers, so the
            // next group lands on the right element.
            for (; glyphsInCluster > 0; glyphsInCluster--)
            {
                el = el.GetLeaves(false).OfType<TextRun4>().FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// Measures the total advance width of the text laid out with the given request.
    /// </summary>
    public double MeasureText(string text, PageRequest request)
    {
        double total = 0d;
        foreach (TextRun2 run in this.Layout(text, request))
        {
            total += run.Runs().Sum(g => g.GetAdvance());
        }
        return total;
    }

    /// <summary>
    /// Measures the total width of the text runs among the given elements.
    /// </summary>
    public double MeasureElements(LinkCollection elements)
    {
        // Only TextRun5 nodes count toward the width; every other node is skipped.
        return elements.Where(node => node is TextRun5).Cast<TextRun5>().Sum(run => this.MeasureRun(run));
    }

    public void Dispose()
    {
        // Repeated calls return here, so the handles are never freed twice.
        if (isDisposed)
        {
            return;
        }
        unicodeFunctions.Dispose();
        foreach (var entry in fontCache.Values)
        {
            // Each font is disposed before its pinned bytes are released, since the font's blob
            // reads from that memory.
            entry.Font.Dispose();
            GCHandle handle = entry.Pinned;
            handle.Free();
        }
        isDisposed = true;
        GC.SuppressFinalize(this);
    }

    private double MeasureRun(TextRun5 run)
    {
        // The text comes from Context2, and the request is built by casting the style's
        // ClearBinding result.
        return MeasureText(run.Context2(), (PageRequest)(object)((BoundNode)run.Style()).ClearBinding());
    }
}
