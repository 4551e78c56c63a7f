/*
 * Turns a string into a lazy sequence of TextRun2 values, each holding source code points,
 * positioned glyphs, a font and a right-to-left flag taken from an odd embedding level. Joiners,
 * soft hyphens and control characters come out alone with no glyphs. Other text is grouped into
 * runs, shaped with one reused HarfBuzz buffer and cut into clusters. The buffer is released only
 * when enumeration ends or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HarfBuzzSharp;
using Buffer = HarfBuzzSharp.Buffer;

// Splits text into runs of one script and direction and shapes each run into glyph clusters.
internal sealed partial class TextShaper : IDisposable
{
    public IEnumerable<TextRun2> Layout(string text, V8 options)
    {
        if (string.IsNullOrEmpty(text))
        {
            yield break;
        }

        // Each UTF-16 char becomes one entry, so codePoints and levels share indices.
        int[] codePoints = text.Select(c => (int)c).ToArray();
        byte[] levels = BlockEncoder.Encode(codePoints, 0, codePoints.Length, (byte)0);

        using (Buffer buffer = new Buffer())
        {
            List<int> run = new List<int>();
            // These lists are reused for every cluster, and ToArray copies them before each yield
            // so the next cluster can clear them.
            List<int> clusterChars = new List<int>(5);
            List<GlyphPlacement> glyphs = new List<GlyphPlacement>(5);

            int i = 0;
            while (i < codePoints.Length)
            {
                int codePoint = codePoints[i];
                byte level = levels[i];

                if (TextIterators.IsZeroWidthNonJoiner(codePoint) || TextIterators.IsZeroWidthJoiner(codePoint) || TextIterators.IsSoftHyphen(codePoint))
                {
                    yield return new TextRun2(new int[] { codePoint }, Array.Empty<GlyphPlacement>(), options.V8Fgu(), (level & 1) != 0);
                    i++;
                    continue;
                }

                if (codePoint < 32)
                {
                    yield return new TextRun2(new int[] { codePoint }, Array.Empty<GlyphPlacement>(), options.V8FgZ(), (level & 1) != 0);
                    i++;
                    continue;
                }

                run.Clear();
                Script script = GetScript(codePoint);
                run.Add(codePoint);
                // A run grows while each next code point has the same script or Inherited and the
                // same level. A letter followed by combining marks stays in one run, but a change
                // of script or direction starts a new run.
                while (++i < codePoints.Length)
                {
                    Script next = GetScript(codePoints[i]);
                    if ((next != Script.Inherited && next != script) || level != levels[i])
                    {
                        break;
                    }
                    run.Add(codePoints[i]);
                }

                // The font is chosen from the run's first code point only.
                BoxMetrics font;
                if (IsComplexScript(script))
                {
                    font = options.V8FgC();
                }
                else if (codePoint >= 128)
                {
                    font = !TextIterators.IsIdeographic(codePoint) ? options.V8Fgu() : options.V8Fgy();
                }
                else
                {
                    font = options.V8FgZ();
                }

                // If the chosen font's source has no entry for that first code point, options.Z
                // picks a replacement font.
                if (!font.GetSource().Z(codePoint).HasValue)
                {
                    font = options.Z(font, codePoint);
                }

                buffer.ClearContents();
                buffer.Reset();
                buffer.AddUtf32(new ReadOnlySpan<int>(run.ToArray(), 0, run.Count));

                CultureInfo culture;
                try
                {
                    culture = !string.IsNullOrEmpty(options.x)
                        ? CultureInfo.GetCultureInfo(options.x)
                        : CultureInfo.InvariantCulture;
                }
                catch
                {
                    culture = CultureInfo.InvariantCulture;
                }

                buffer.Language = new Language(culture);
                buffer.Script = script;
                bool rightToLeft = (level & 1) != 0;
                buffer.Direction = rightToLeft ? Direction.RightToLeft : Direction.LeftToRight;

                GetOrCreateFont(font.GetSource()).Shape(buffer, Array.Empty<Feature>());
                // HarfBuzz gives right-to-left output in visual order, and reversing restores
                // ascending cluster order, which the loop below needs to consume run from its
                // start.
                if (rightToLeft)
                {
                    buffer.Reverse();
                }

                int glyphCount = buffer.Length;
                GlyphPosition[] positions = buffer.GlyphPositions;
                GlyphInfo[] infos = buffer.GlyphInfos;
                // Shaper units are divided by 1000 and multiplied by the font's spacing values, so
                // a value of 12 gives a factor of 0.012.
                double xScale = font.GetTopSpacing() / 1000d;
                double yScale = font.GetBottomSpacing() / 1000d;

                int glyphIndex = 0;
                int consumed = 0;
                while (glyphIndex < glyphCount)
                {
                    glyphs.Clear();
                    glyphs.Add(new GlyphPlacement((int)infos[glyphIndex].Codepoint, positions[glyphIndex].XAdvance * xScale, positions[glyphIndex].XOffset * xScale, positions[glyphIndex].YOffset * yScale));
                    int cluster = (int)infos[glyphIndex].Cluster;
                    // Glyphs that share a cluster form one TextRun2, and its char count is the gap
                    // to the next cluster, or the rest of the run for the last one. With 3 chars
                    // and clusters 0,0,2, glyphs 0 and 1 take chars 0 and 1, then glyph 2 takes
                    // char 2.
                    int charCount = run.Count - cluster;

                    while (++glyphIndex < glyphCount)
                    {
                        if (infos[glyphIndex].Cluster > cluster)
                        {
                            charCount = (int)infos[glyphIndex].Cluster - cluster;
                            break;
                        }
                        glyphs.Add(new GlyphPlacement((int)infos[glyphIndex].Codepoint, positions[glyphIndex].XAdvance * xScale, positions[glyphIndex].XOffset * xScale, positions[glyphIndex].YOffset * yScale));
                    }

                    clusterChars.Clear();
                    for (; charCount > 0; charCount--)
                    {
                        clusterChars.Add(run[consumed++]);
                    }

                    yield return new TextRun2(clusterChars.ToArray(), glyphs.ToArray(), font, rightToLeft);
                }
            }
        }
    }
}
