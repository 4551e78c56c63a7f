/*
 * PropertySet.Enumerate flattens a tree of PropertySet nodes depth-first. CreateGlyphSequence
 * lazily rewrites text tokens into glyph tokens, trying a whole-token glyph first, then one glyph
 * per character, else passing the token through unchanged.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PropertySet : DeferredBase
{
    public IEnumerable<PropertySet> Enumerate(bool includeSelf)
    {
        if (includeSelf)
            yield return this;

        // Each child recursively yields itself and then its descendants, so the order is
        // pre-order: a parent always comes before its subtree.
        foreach (var node in GetChildItems().SelectMany(child => child.Enumerate(true)))
            yield return node;
    }
}
internal sealed class CanvasRenderer2 : IDrawingVisitor
{
    internal static IEnumerable<TextToken> CreateGlyphSequence(TextToken[] tokens, IntKeyHashMap glyphMap, I8 glyphSource)
    {
        for (int i = 0; i < tokens.Length; i++)
        {
            var info = tokens[i];

            // This whole-token path runs only when glyphSource.kas() is true, the token has a
            // Count, and that Count is a key in glyphMap.
            if (glyphSource.kas() && info.Count() is not null && glyphMap.TryGetValue(info.Count().Value, out var glyph))
            {
                var glyphWidth = glyphSource.kav(glyph).GetValueOrDefault(info.Width());
                // The last argument is the original width over the glyph width, for example 20 /
                // 10 = 2; a glyph width of 0 gives 1 instead of dividing by zero.
                yield return new TextToken(glyph, info.Column(), info.Offset(), info.Count(), info.Chars(), glyphWidth,
                glyphWidth != 0 ? info.Width() / glyphWidth : 1);
                continue;
            }

            if (info.Chars().Length == 0)
            {
                yield return info;
                continue;
            }

            var found = false;
            // Integer division gives each character an equal share, for example width 10 over 3
            // chars gives 3.
            var length = info.Width() / info.Chars().Length;
            foreach (var pair in info.Chars())
            {
                if (!glyphMap.TryGetValue(pair, out var id))
                    continue;

                var charWidth = glyphSource.kav(id).GetValueOrDefault(length);
                yield return new TextToken(id, info.Column(), info.Offset(), null, new[] { pair }, charWidth,
                charWidth != 0 ? length / charWidth : 1);

                found = true;
            }

            if (found)
                continue;

            // Reached only when no character had a glyph, so the token is kept as it was.
            yield return info;
        }
    }
}
