using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

/// <summary>
/// Shapes a span of character codes into glyph clusters with the WPF text formatter. GetTypeface
/// turns a font key into a cached WPF Typeface. It finds the family by the key's URI, by a match in
/// a font list, or by writing the key's font stream to a temp file. ShapeText formats the span as
/// one unwrapped line through TextCharSource, GlyphRunProperties and ParagraphProperties. It then
/// walks the line's indexed glyph runs and emits one cf per character cluster, holding its glyphs,
/// codes and total advance. When the typeface has no character map, single glyphs and their widths
/// come from the key's own tables instead of WPF.
/// </summary>
internal sealed class GlyphRunFormatter : yf
{
    /// <summary>
    /// Typeface cache keyed by font key. Each value pairs the Typeface with whether its
    /// GlyphTypeface has a character-to-glyph map. Entries are only ever added, and the dictionary
    /// is used without locking.
    /// </summary>
    private readonly Dictionary<TypefaceKey, ValueTuple<Typeface, bool>> typefaces;

    /// <summary>
    /// Starts as WPF and changes only through SetRenderingMode; shaping does not read it.
    /// </summary>
    private RenderMode renderingMode;

    public GlyphRunFormatter()
    {
        this.typefaces = new Dictionary<TypefaceKey, ValueTuple<Typeface, bool>>();
        this.renderingMode = RenderMode.WPF;
    }

    /// <summary>
    /// Returns the cached Typeface and map flag for key, building and caching them on the first
    /// request. Style, weight and stretch are mapped from the key's values, each falling back to
    /// Normal when no case matches.
    /// </summary>
    private Typeface GetTypeface(TypefaceKey key, out bool hasGlyphMap)
    {
        FontWeightValue weightValue;
        FontWeight weight;
        FontStretch stretch;
        string tempPath;
        ValueTuple<Typeface, bool> entry;
        // A miss builds exactly one entry and adds it at the end. A repeated key therefore reuses
        // the first Typeface, including any temp font file behind it.
        if (!typefaces.TryGetValue(key, out entry))
        {
            System.Windows.Media.FontFamily family;
            // The key's own URI takes priority; the font-list search and the temp file are tried
            // only when there is no URI.
            if (key.Z().nnl() != (Uri)null)
            {
                family = new FontFamily(key.Z().nnl(), key.DsFgu());
            }
            else
            {
                // The search uses the key's name, a boolean flag and its style values. On a match,
                // the family is built from the matched entry's URI and name rather than the key's.
                kf match = wF.Z((IEnumerable<kf>)xf.ojl(), key.DsFgu(), new bool?(key.DsFgy()), key.DsFgZ(), key.DsFgZ(), key.DsFgZ(), true);
                if (match != null)
                {
                    family = new FontFamily(match.Z().Z().nnl(), match.Z().DsFgu());
                }
                else
                {
                    do
                    {
                        // Each attempt combines the temp directory, a new GUID and a fixed suffix,
                        // and it repeats while a file with that path already exists.
                        tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Concat(System.Guid.NewGuid().ToString(), StringDecoder.Z(-1320920189)));
                    }
                    while (System.IO.File.Exists(tempPath));

                    // CreateNew throws instead of overwriting if a file with this name appears
                    // after the existence check.
                    System.IO.FileStream output = new System.IO.FileStream(tempPath, FileMode.CreateNew, FileAccess.Write);

                    try
                    {
                        // The font stream is copied whole and disposed, and the file is closed,
                        // before WPF gets its URI, so the family reads a complete file.
                        Stream fontStream = key.Z().nnv();
                        try
                        {
                            fontStream.CopyTo((System.IO.Stream)output);
                        }
                        finally
                        {
                            if (fontStream != null)
                            {
                                ((System.IDisposable)fontStream).Dispose();
                            }
                        }
                    }
                    finally
                    {
                        ((System.IDisposable)output).Dispose();
                    }

                    // The exit handler is registered in finally, so the file is scheduled for
                    // deletion even when the FontFamily constructor throws.
                    try
                    {
                        family = new FontFamily(new System.Uri(tempPath), key.DsFgu());
                    }
                    finally
                    {
                        // The temp file is kept while WPF may still read it and is deleted when the
                        // process exits. Failure to delete is ignored so that font loading still succeeds.
                        string fontPath = tempPath;
                        // Each written file gets its own handler with its own captured path, and
                        // these handlers accumulate for the life of the process.
                        System.AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
                        {
                            try
                            {
                                System.IO.File.Delete(fontPath);
                            }
                            catch
                            {
                            }
                        };
                    }
                }
            }

            // Only Oblique and Italic change the style; every other slant stays Normal.
            FontStyle style = FontStyles.Normal;
            FontSlant slant = key.DsFgZ();
            if (slant != FontSlant.Oblique)
            {
                if (slant == FontSlant.Italic)
                {
                    style = FontStyles.Italic;
                }
            }
            else
            {
                style = FontStyles.Oblique;
            }

            // Weight values with no case here keep FontWeights.Normal. The width switch below
            // defaults to Normal stretch the same way.
            weight = FontWeights.Normal;
            weightValue = key.DsFgZ();
            switch (weightValue)
            {
            case FontWeightValue.Thin:
                weight = FontWeights.Thin;
                break;

            case FontWeightValue.ExtraLight:
                weight = FontWeights.ExtraLight;
                break;

            case FontWeightValue.Light:
                weight = FontWeights.Light;
                break;

            case FontWeightValue.Medium:
                weight = FontWeights.Medium;
                break;

            case FontWeightValue.SemiBold:
                weight = FontWeights.SemiBold;
                break;

            case FontWeightValue.Bold:
                weight = FontWeights.Bold;
                break;

            case FontWeightValue.ExtraBold:
                weight = FontWeights.ExtraBold;
                break;

            case FontWeightValue.Black:
                weight = FontWeights.Black;
                break;
            }

            stretch = FontStretches.Normal;
            FontWidth width = key.DsFgZ();
            switch (width)
            {
            case FontWidth.UltraCondensed:
                stretch = FontStretches.UltraCondensed;
                break;

            case FontWidth.ExtraCondensed:
                stretch = FontStretches.ExtraCondensed;
                break;

            case FontWidth.Condensed:
                stretch = FontStretches.Condensed;
                break;

            case FontWidth.SemiCondensed:
                stretch = FontStretches.SemiCondensed;
                break;

            case FontWidth.SemiExpanded:
                stretch = FontStretches.SemiExpanded;
                break;

            case FontWidth.Expanded:
                stretch = FontStretches.Expanded;
                break;

            case FontWidth.ExtraExpanded:
                stretch = FontStretches.ExtraExpanded;
                break;

            case FontWidth.UltraExpanded:
                stretch = FontStretches.UltraExpanded;
                break;
            }

            Typeface typeface = new Typeface(family, style, weight, stretch);
            GlyphTypeface glyphTypeface;
            bool hasMap;
            // If WPF cannot resolve a physical glyph face, the entry is still cached, with the map
            // flag set to false.
            if (typeface.TryGetGlyphTypeface(out glyphTypeface))
            {
                // A false flag makes ShapeText take glyph ids and widths for single characters
                // from the key's tables instead of the formatted run.
                hasMap = glyphTypeface.CharacterToGlyphMap != null;
            }
            else
            {
                hasMap = false;
            }

            entry = new ValueTuple<Typeface, bool>(typeface, hasMap);
            this.typefaces.Add(key, entry);
        }

        hasGlyphMap = entry.Item2;
        return entry.Item1;
    }

    public override RenderMode RenderingMode
    {
        get
        {
            return this.renderingMode;
        }
    }

    /// <summary>
    /// Changes only what RenderingMode reports; shaping is unaffected.
    /// </summary>
    public void SetRenderingMode(RenderMode value)
    {
        this.renderingMode = value;
    }

    /// <summary>
    /// Formats codes[start] through codes[start + length - 1] as one line and returns one cf per
    /// cluster, in the order the line yields its glyph runs. Bit 0 of flags selects right-to-left,
    /// and flags is copied into every cf unchanged. The result is empty when no run has glyphs.
    /// </summary>
    private cf[] ShapeText(TextFormatter formatter, FI font, int[] codes, int start, int length, int flags)
    {
        List<cf> result = new List<cf>();
        // Scratch lists for the current cluster, cleared when each cluster starts. Each cf
        // receives copies made with ToArray, so clearing the lists later does not alter clusters
        // already emitted.
        List<int> clusterCodes = new List<int>(5);
        List<s1> clusterGlyphs = new List<s1>(5);
        bool hasGlyphMap;
        // The typeface lookup also yields hasGlyphMap, which decides below whether widths come
        // from WPF or from the key's tables.
        GlyphRunFormatter.GlyphRunProperties properties = new GlyphRunFormatter.GlyphRunProperties(this.GetTypeface(font.Z(), out hasGlyphMap), font.jqp(), font.jqr());
        GlyphRunFormatter.TextCharSource source = new GlyphRunFormatter.TextCharSource(properties, codes, start, length);
        // Example: flags 3 gives 3 & 1 = 1, right-to-left; flags 2 gives 0, left-to-right.
        bool rightToLeft = (flags & 1) != 0;
        GlyphRunFormatter.ParagraphProperties paragraph = new GlyphRunFormatter.ParagraphProperties(properties, rightToLeft);
        // Formatting starts at index 0 with a very large width and a paragraph that never wraps,
        // so the span comes back as a single TextLine.
        TextLine line = formatter.FormatLine((TextSource)source, 0, 3.579139E+06, (TextParagraphProperties)paragraph, (TextLineBreak)null);
        try
        {
            foreach (IndexedGlyphRun indexedRun in line.GetIndexedGlyphRuns())
            {
                GlyphRun run = indexedRun.GlyphRun;
                // A run with no glyph indices adds no clusters.
                if (run.GlyphIndices.Count == 0)
                {
                    continue;
                }

                // With no cluster map, each character is paired with the glyph, advance and offset
                // at the same index, giving one cf per character.
                if (run.ClusterMap == null || run.ClusterMap.Count == 0)
                {
                    for (int i = 0; i < run.Characters.Count; i++)
                    {
                        if (hasGlyphMap)
                        {
                            double offsetX = 0d, offsetY = 0d;
                            // Offsets stay zero when the run carries none.
                            if (run.GlyphOffsets != null)
                            {
                                Point offset = run.GlyphOffsets[i];
                                offsetX = offset.X;
                                offset = run.GlyphOffsets[i];
                                offsetY = offset.Y;
                            }

                            result.Add(new cf(new s1[]
                            {
                                new s1((ushort)run.GlyphIndices[i], run.AdvanceWidths[i], offsetX, offsetY)
                            }, new int[]
                            {
                                run.Characters[i]
                            }, font, flags, run.AdvanceWidths[i], 0d));
                        }
                        else
                        {
                            // Without a character map, the glyph id is looked up from the
                            // character code in the key's tables, and a missing id becomes 0. The
                            // advance is the table width times the em size: width 0.5 at size 12
                            // gives 6.
                            int glyphIndex = font.Z().Z().Z((int)run.Characters[i]).GetValueOrDefault();
                            double advance = font.Z().Z().noq(glyphIndex).GetValueOrDefault() * font.jqp();
                            result.Add(new cf(new s1[]
                            {
                                new s1((ushort)glyphIndex, advance, 0d, 0d)
                            }, new int[]
                            {
                                run.Characters[i]
                            }, font, flags, advance, 0d));
                        }
                    }
                }
                else
                {
                    // Each pass builds one cluster. Its characters are those from charIndex that
                    // share the same cluster-map entry. Its glyphs run from that entry up to one
                    // before the next character's entry, or to the run's last glyph when the
                    // cluster ends the run.
                    int charIndex = 0;
                    while (charIndex < run.Characters.Count)
                    {
                        clusterCodes.Clear();
                        clusterCodes.Add((int)run.Characters[charIndex]);
                        // Example: map [0,0,1,3] over 5 glyphs gives three clusters: chars 0 to 1
                        // with glyph 0, char 2 with glyphs 1 to 2, and char 3 with glyphs 3 to 4.
                        ushort glyph = run.ClusterMap[charIndex];
                        int lastGlyph = run.GlyphIndices.Count - 1;
                        // The pre-increment leaves charIndex on the first character of the next
                        // cluster when this loop stops, so the outer loop resumes there.
                        while (++charIndex < run.Characters.Count)
                        {
                            if (run.ClusterMap[charIndex] != glyph)
                            {
                                lastGlyph = run.ClusterMap[charIndex] - 1;
                                break;
                            }

                            clusterCodes.Add((int)run.Characters[charIndex]);
                        }

                        clusterGlyphs.Clear();
                        double clusterWidth = 0d;
                        // The key's tables replace WPF's output only for a one-character,
                        // one-glyph cluster when there is no character map. Every other cluster
                        // keeps WPF's glyphs and advances.
                        if (!hasGlyphMap && glyph == lastGlyph && clusterCodes.Count == 1)
                        {
                            int glyphIndex = font.Z().Z().Z(clusterCodes[0]).GetValueOrDefault();
                            clusterWidth = font.Z().Z().noq(glyphIndex).GetValueOrDefault() * font.jqp();
                            clusterGlyphs.Add(new s1((ushort)glyphIndex, clusterWidth, 0d, 0d));
                        }
                        else
                        {
                            while (glyph <= lastGlyph)
                            {
                                double offsetX;
                                double offsetY;
                                if (run.GlyphOffsets != null)
                                {
                                    Point offset = run.GlyphOffsets[glyph];
                                    // X offsets are negated on right-to-left lines; Y offsets
                                    // never are.
                                    offsetX = rightToLeft ? -offset.X : offset.X;
                                    offsetY = offset.Y;
                                }
                                else
                                {
                                    offsetY = 0d;
                                    offsetX = offsetY;
                                }

                                double advance = run.AdvanceWidths[glyph];
                                clusterGlyphs.Add(new s1(run.GlyphIndices[glyph], advance, offsetX, offsetY));
                                // The cluster's width is the sum of its glyph advances, e.g. 5.5 +
                                // 2.25 = 7.75.
                                clusterWidth = clusterWidth + advance;
                                glyph = (ushort)(glyph + 1);
                            }
                        }

                        result.Add(new cf(clusterGlyphs.ToArray(), clusterCodes.ToArray(), font, flags, clusterWidth, 0d));
                    }
                }
            }
        }
        finally
        {
            // The line is disposed after all its runs are read, and also when shaping throws.
            if (line != null)
            {
                ((System.IDisposable)line).Dispose();
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Text source over the buffered characters. Any index inside the buffer returns one
    /// TextCharacters run to the end, and any index past it returns an end-of-paragraph run.
    /// </summary>
    private sealed class TextCharSource : TextSource
    {
        private readonly GlyphRunProperties properties;

        private readonly char[] characters;

        public TextCharSource(GlyphRunProperties properties, int[] codes, int start, int length)
        {
            this.properties = properties;
            // The characters are copied into an array once; indices the formatter asks for refer
            // to this array, not to positions in codes.
            this.characters = System.Linq.Enumerable.ToArray<char>(T1.Z(codes, start, length));
            PixelsPerDip = 300d;
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            // Reports no preceding text, as an empty range of length 0, so nothing before the span
            // affects shaping.
            return new TextSpan<CultureSpecificCharacterBufferRange>(0, new CultureSpecificCharacterBufferRange((CultureInfo)null, System.Windows.Media.TextFormatting.CharacterBufferRange.Empty));
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            // Every source index maps to text-effect index 0.
            return 0;
        }

        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            // Example: with 4 characters, index 4 or more yields an end-of-paragraph run of length
            // 1, and index 1 yields characters 1 to 3.
            if (textSourceCharacterIndex >= this.characters.Length)
            {
                return new TextEndOfParagraph(1);
            }

            return new TextCharacters(this.characters, textSourceCharacterIndex, this.characters.Length - textSourceCharacterIndex, (TextRunProperties)this.properties);
        }
    }

    /// <summary>
    /// Run properties that use one em size for both rendering and hinting, with baseline alignment
    /// and the culture from the language object. Brushes, decorations, typography, effects and
    /// number substitution are all null.
    /// </summary>
    private sealed class GlyphRunProperties : TextRunProperties
    {
        private readonly Typeface typeface;

        private readonly double emSize;

        private readonly CultureInfo culture;

        public GlyphRunProperties(Typeface typeface, double emSize, LH language)
        {
            this.typeface = typeface;
            this.emSize = emSize;
            // The culture is read once, at construction.
            this.culture = language.Z();
        }

        public override Typeface Typeface
        {
            get
            {
                return this.typeface;
            }
        }

        public override double FontRenderingEmSize
        {
            get
            {
                return this.emSize;
            }
        }

        public override double FontHintingEmSize
        {
            get
            {
                return this.emSize;
            }
        }

        public override TextDecorationCollection TextDecorations
        {
            get
            {
                return null;
            }
        }

        public override System.Windows.Media.Brush ForegroundBrush
        {
            get
            {
                return null;
            }
        }

        public override System.Windows.Media.Brush BackgroundBrush
        {
            get
            {
                return null;
            }
        }

        public override BaselineAlignment BaselineAlignment
        {
            get
            {
                return BaselineAlignment.Baseline;
            }
        }

        public override CultureInfo CultureInfo
        {
            get
            {
                return this.culture;
            }
        }

        public override TextRunTypographyProperties TypographyProperties
        {
            get
            {
                return null;
            }
        }

        public override TextEffectCollection TextEffects
        {
            get
            {
                return null;
            }
        }

        public override System.Windows.Media.NumberSubstitution NumberSubstitution
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Paragraph settings for a single left-aligned line in the caller's flow direction. The line
    /// never wraps and has zero indents, line height 0 and no marker, and it is not marked as the
    /// first line.
    /// </summary>
    private sealed class ParagraphProperties : TextParagraphProperties
    {
        private readonly TextRunProperties runProperties;

        private readonly FlowDirection flowDirection;

        public ParagraphProperties(TextRunProperties runProperties, bool rightToLeft)
        {
            this.runProperties = runProperties;
            this.flowDirection = rightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public override FlowDirection FlowDirection
        {
            get
            {
                return this.flowDirection;
            }
        }

        public override System.Windows.TextAlignment TextAlignment
        {
            get
            {
                return System.Windows.TextAlignment.Left;
            }
        }

        public override bool FirstLineInParagraph
        {
            get
            {
                return false;
            }
        }

        public override bool AlwaysCollapsible
        {
            get
            {
                return false;
            }
        }

        public override TextRunProperties DefaultTextRunProperties
        {
            get
            {
                return this.runProperties;
            }
        }

        public override TextWrapping TextWrapping
        {
            get
            {
                return TextWrapping.NoWrap;
            }
        }

        public override double LineHeight
        {
            get
            {
                return 0d;
            }
        }

        public override double Indent
        {
            get
            {
                return 0d;
            }
        }

        public override TextMarkerProperties TextMarkerProperties
        {
            get
            {
                return null;
            }
        }

        public override double ParagraphIndent
        {
            get
            {
                return 0d;
            }
        }
    }
}
