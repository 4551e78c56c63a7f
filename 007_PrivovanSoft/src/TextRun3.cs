/*
 * Holds a flat array of glyphs, each a character plus the TextRun it came from, or no run for
 * inserted separators. Views of the array are kept as an offset and length into it. Create walks
 * layout chains and blocks to build the full view; Slice, FindText and FindMatches derive narrower
 * views whose positions stay absolute in the same array. UpdateLayout rewrites each font's content
 * so that tokens covered by the view's runs are dropped and the remaining tokens keep their
 * horizontal positions. A font node with nothing left is removed outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class TextRun3
{
    private readonly ChartLayout owner;

    /// <summary>
    /// This array is shared by every slice cut from the same Create call; slices differ only in
    /// offset and length.
    /// </summary>
    private readonly Glyph[] elements;

    private readonly int offset;

    private readonly int length;

    private readonly Rectangle bounds;

    private TextRun3(ChartLayout owner, Glyph[] elements, int offset, int length)
    {
        this.owner = owner;
        this.elements = elements;
        this.offset = offset;
        this.length = length;
        // The bounds cover only glyphs whose run has a font. When GraphTraversal.Z yields no
        // value, the default Rectangle is stored.
        bounds = GraphTraversal.Z(from glyph in GetGlyphs()
            where glyph.GetRun() != null && !glyph.GetRun().HasNoFont()
            select GetGlyphBounds(glyph)).GetValueOrDefault();
    }

    /// <summary>
    /// The empty view has no owner and no glyphs; Slice returns it for a zero count.
    /// </summary>
    internal static TextRun3 Empty()
    {
        return new TextRun3(null, Array.Empty<Glyph>(), 0, 0);
    }

    public Rectangle GetBounds()
    {
        return bounds;
    }

    public int GetLength()
    {
        return length;
    }

    /// <summary>
    /// Yields one font per font-backed glyph, so a run of five characters contributes its font five
    /// times; the result is not distinct.
    /// </summary>
    public IEnumerable<PathLengthTable> GetOwners()
    {
        return from glyph in GetGlyphs()
            where glyph.GetRun() != null && !glyph.GetRun().HasNoFont()
            select glyph.GetRun().GetFont();
    }

    /// <summary>
    /// Only case sensitivity is taken from comparison: the three IgnoreCase values turn on
    /// RegexOptions.IgnoreCase, and every other value searches case-sensitively. The text is
    /// escaped so that it matches literally between two fixed pattern fragments.
    /// </summary>
    public IEnumerable<TextRun3> FindText(string text, StringComparison comparison)
    {
        if (text == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747321));
        }
        bool flag = comparison == StringComparison.OrdinalIgnoreCase || comparison == StringComparison.InvariantCultureIgnoreCase || comparison == StringComparison.CurrentCultureIgnoreCase;
        string pattern = Regex.Escape(text);
        return FindMatches(new Regex(EmbeddedStrings.GetString(-1352013637) + pattern + EmbeddedStrings.GetString(-1352013645), flag ? RegexOptions.IgnoreCase : RegexOptions.None));
    }

    /// <summary>
    /// Runs lazily as the result is enumerated. Match.Index is relative to this view's string, so
    /// offset is added to make it absolute. For example, in a view at offset 40, a match at index 3
    /// with length 5 becomes Slice(43, 5). Empty matches are skipped.
    /// </summary>
    public IEnumerable<TextRun3> FindMatches(Regex regex)
    {
        Match match = regex.Match(ToString());
        while (match.Success)
        {
            TextRun3 found = Slice(offset + match.Index, match.Length);
            if (found.GetLength() != 0)
            {
                yield return found;
            }
            match = match.NextMatch();
        }
    }

    /// <summary>
    /// Works in two passes. In the first, each visible glyph whose font's last descendant is a
    /// Document3 keyed by a ShapeFeature has the LinkedShape with that key materialized, and
    /// ApplyStyle swaps any font it replaces. In the second, glyphs are grouped by font and each
    /// font's content is re-encoded without the tokens this view covers.
    /// </summary>
    public void UpdateLayout()
    {
        foreach (Document3 item in (from glyph in GetGlyphs()
            where IsVisibleGlyph(glyph)
            select ((LayoutNode3)glyph.GetRun().GetFont()).Descendants(false).LastOrDefault()).OfType<Document3>())
        {
            ShapeFeature feature = item.Key() as ShapeFeature;
            if ((object)feature != null)
            {
                LinkedShape shape = owner.Key().GetTreeEnumerator().OfType<LinkedShape>().FirstOrDefault((LinkedShape candidate) => (object)candidate.Key() == feature);
                if (shape != null)
                {
                    shape.Materialize(true, ApplyStyle);
                }
            }
        }
        List<(double, TextToken)> list = new List<(double, TextToken)>();
        List<byte> list2 = new List<byte>();
        foreach (IGrouping<PathLengthTable, TextRun> g in from glyph in GetGlyphs()
            where glyph.GetRun() != null && !glyph.GetRun().HasNoFont()
            group glyph.GetRun() by glyph.GetRun().GetFont())
        {
            PathLengthTable font = g.Key;
            double scale;
            StyleBase style = font.GetStyleAccessor().kkq().Z(out scale);
            if (style == null)
            {
                continue;
            }
            // Scale is floored at 1, so a style that reports 0.5 is treated as 1.
            scale = Math.Max(1.0, scale);
            // Builds one horizontal span per glyph: the start is the run's M(), and the end adds
            // the run's width times scale times lvm(). A run appears once for each character it
            // holds.
            double[][] ranges = (from run in g
                select new double[2]
                {
                    run.M(),
                    run.M() + (double)run.Z().Width() * scale * font.GetStyleAccessor().kkq().lvm()
                }).ToArray();
            VisitableNode jH = NodeFactory2.Z(font.Key());
            IEnumerable<VisitableNode> enumerable;
            // The font's content is either a single StringValue or a NodeList2; any other node
            // type fails the cast.
            if (!(jH is StringValue cr))
            {
                NodeList2 qH = (NodeList2)jH;
                enumerable = qH;
            }
            else
            {
                VisitableNode[] array = new VisitableNode[1] { cr };
                enumerable = array;
            }
            list.Clear();
            double position = 0.0;
            foreach (VisitableNode item2 in enumerable)
            {
                if (item2 is StringValue cr2)
                {
                    foreach (TextToken current in style.JsFgZ(cr2))
                    {
                        double width = (double)current.Width() * scale * font.GetStyleAccessor().kkq().lvm();
                        double end = position + width;
                        // A token is dropped only when some span covers at least 95% of its width.
                        // For example, a token from 100 to 110 and a span from 101 to 120 share 9
                        // units, which is 0.9 of the token, so the token is kept.
                        if (!ranges.Any((double[] range) => (Math.Min(range[1], end) - Math.Max(range[0], position)) / width >= 0.95))
                        {
                            list.Add((position, current));
                        }
                        double num7 = (current.IsSpaceRun() ? font.GetStyleAccessor().kkq().lvl() : 0.0);
                        // The pen advances by the same formula the rebuild loop below uses, so the
                        // positions of kept tokens can be compared there exactly.
                        position = position + ((double)current.Width() * scale + font.GetStyleAccessor().kkq().lvk() + num7) * font.GetStyleAccessor().kkq().lvm();
                    }
                }
                else if (item2 is NumericValue number)
                {
                    // A number n moves the pen by -n / 1000 times scale times lvm(), so a positive
                    // number moves it back.
                    position += (0.0 - number.GetEmpty()) / 1000.0 * scale * font.GetStyleAccessor().kkq().lvm();
                }
            }
            // When every token was covered, the font node is removed. Each parent left empty is
            // then removed from its own parent in turn, stopping at the first parent that still
            // has children.
            if (list.Count <= 0)
            {
                LayoutNode3 node = font;
                while (node != null && node.Content() != null)
                {
                    ElementList parent = node.Content();
                    parent.Remove(node);
                    if (parent.Count > 0)
                    {
                        break;
                    }
                    node = parent.GetOwner();
                }
                continue;
            }
            // Rebuild: consecutive kept tokens share one string chunk. Where a removed token left
            // a gap, the chunk is flushed and a number is added equal to (position - target) *
            // 1000 / scale / lvm(), the inverse of the numeric shift above. For example, with
            // scale 1 and lvm() 1, a kept token at 30 after the pen reached 10 gives -20000, which
            // moves the pen forward by 20.
            position = 0.0;
            list2.Clear();
            NodeList2 qH2 = NodeList2.GetEmpty();
            foreach ((double, TextToken) item3 in list)
            {
                var valueTuple = item3;
                if (valueTuple.Item1 != position)
                {
                    if (list2.Count > 0)
                    {
                        // The string format is 1 when the style is a FontBase and 0 otherwise.
                        qH2.Add(StringValue.Z(list2.ToArray(), (StringFormat)((style is FontBase) ? 1 : 0)));
                        list2.Clear();
                    }
                    qH2.Add(NumericValue.FromDouble((position - valueTuple.Item1) * 1000.0 / scale / font.GetStyleAccessor().kkq().lvm()));
                    position = valueTuple.Item1;
                }
                // Each token's code is written big-endian in Offset() bytes. For example, Offset 2
                // and Column 0x1234 give the bytes 0x12 and then 0x34.
                int num = valueTuple.Item2.Offset();
                while (num-- > 0)
                {
                    list2.Add((byte)(valueTuple.Item2.Column() >> 8 * num));
                }
                double num8 = (valueTuple.Item2.IsSpaceRun() ? font.GetStyleAccessor().kkq().lvl() : 0.0);
                position = position + ((double)valueTuple.Item2.Width() * scale + font.GetStyleAccessor().kkq().lvk() + num8) * font.GetStyleAccessor().kkq().lvm();
            }
            if (list2.Count > 0)
            {
                qH2.Add(StringValue.Z(list2.ToArray(), (StringFormat)((style is FontBase) ? 1 : 0)));
            }
            // Replaces the font's content with the rebuilt list.
            font.Z(GlyphRun.Z(qH2));
        }
    }

    public TextRun3 SliceFrom(int start)
    {
        // The start is absolute in the shared array, so the count runs to the end of this view.
        return Slice(start, offset + length - start);
    }

    /// <summary>
    /// start is absolute in the shared array, and the slice must lie inside this view. For example,
    /// with offset 10 and length 5, Slice(12, 3) covers 12 to 14, while Slice(12, 4) ends past 15
    /// and throws.
    /// </summary>
    public TextRun3 Slice(int start, int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351747270));
        }
        if (start < offset || start + count > offset + length)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351747279));
        }
        if (count != 0)
        {
            return new TextRun3(owner, elements, start, count);
        }
        return Empty();
    }

    public override string ToString()
    {
        return new string(GetGlyphs().Select((Glyph glyph) => glyph.GetChar()).ToArray());
    }

    private IEnumerable<Glyph> GetGlyphs()
    {
        for (int i = 0; i < length; i++)
        {
            yield return elements[offset + i];
        }
    }

    /// <summary>
    /// Maps the unit square through a transform built from the run. The steps are a translation
    /// from GetHyphenation(), a rotation by jjh() about the origin, a vertical shift of (O() - I()
    /// / 2) times the run scale, and scaling by M() horizontally and by the run scale times d()
    /// vertically.
    /// </summary>
    private static Rectangle GetGlyphBounds(Glyph glyph)
    {
        Matrix2D matrix = Matrix2D.Identity();
        matrix.Translate(glyph.GetRun().GetHyphenation().Z(), glyph.GetRun().GetHyphenation().u());
        matrix.Rotate(glyph.GetRun().jjh(), 0.0, 0.0);
        matrix.Translate(0.0, (glyph.GetRun().GetPaint().O() - glyph.GetRun().GetPaint().I() / 2.0) * glyph.GetRun().GetScale());
        matrix.ScaleAt(((LayoutItem)glyph.GetRun()).M(), glyph.GetRun().GetScale() * glyph.GetRun().GetPaint().d(), 0.0, 0.0);
        return matrix.TransformQuad(Rectangle.Z(0.0, 0.0, 1.0, 1.0));
    }

    /// <summary>
    /// Appends the glyphs of one chain and recurses into kind-4 chains. num2 tracks the y() of the
    /// last item or line handled, starting from area.kum(), and num remembers the last positive
    /// LargestWord height. When flags 1 and 2 are both set and a line separator exists, the gap
    /// before the next item is filled with whole separator runs. For example, a gap of 33 with c()
    /// of 1.5 and no height seen yet uses the fallback 11, giving (int)(33 / 16.5) = 2 runs.
    /// </summary>
    private static void CollectGlyphs(SegmentChain chain, List<Glyph> list, Rectangle area, SharedSettings settings, Func<FontReader, double> naturalSize)
    {
        double? num = null;
        double num2 = area.kum();
        foreach (LayoutItem item in chain.GetChildren())
        {
            if (item is SegmentChain kF2 && kF2.GetKind() == (ConfigKind)4)
            {
                if ((settings.GetDefaultStyle() & (Ts)1) == (Ts)1 && (settings.GetDefaultStyle() & (Ts)2) == (Ts)2 && !string.IsNullOrEmpty(settings.GetLineSeparator()))
                {
                    int num3 = (int)((num2 - ((LayoutItem)kF2).u()) / (settings.GetProfile().Z().Z().c() * (num ?? 11.0)));
                    while (num3-- > 0)
                    {
                        list.AddRange(from c in settings.GetLineSeparatorChars()
                            select new Glyph(null, c));
                    }
                }
                foreach (SegmentChain item2 in kF2.GetChildren())
                {
                    CollectGlyphs(item2, list, item2.jjf(), settings, naturalSize);
                }
            }
            else if (item is CumulativeSeries series)
            {
                for (int i = 0; i < series.GetChildren().Count; i++)
                {
                    TextLine line = (TextLine)series.GetChildren()[i];
                    if ((settings.GetDefaultStyle() & (Ts)1) == (Ts)1 && (settings.GetDefaultStyle() & (Ts)2) == (Ts)2 && !string.IsNullOrEmpty(settings.GetLineSeparator()) && line.LargestWord() != null && line.LargestWord().u() > 0.0)
                    {
                        num = line.LargestWord().u();
                        int num4 = (int)((num2 - ((LayoutItem)line).u()) / (settings.GetProfile().Z().Z().c() * line.LargestWord().u()));
                        while (num4-- > 0)
                        {
                            list.AddRange(from c in settings.GetLineSeparatorChars()
                                select new Glyph(null, c));
                        }
                    }
                    // With flag 4, fontless runs are kept too, except that a fontless run directly
                    // after another fontless run is skipped unless flag 1 is set. Without flag 4,
                    // only runs that have a font contribute.
                    if ((settings.GetDefaultStyle() & (Ts)4) == (Ts)4)
                    {
                        TextRun previous = null;
                        foreach (TextRun run in line.GetChildren().OfType<TextRun>())
                        {
                            if (run.HasNoFont() && !((settings.GetDefaultStyle() & (Ts)1) == (Ts)1) && previous != null && previous.HasNoFont())
                            {
                                previous = run;
                                continue;
                            }
                            list.AddRange(from c in run.Z().Chars()
                                select new Glyph(run, c));
                            previous = run;
                        }
                    }
                    else
                    {
                        foreach (TextRun run in from r in line.GetChildren().OfType<TextRun>()
                            where !r.HasNoFont()
                            select r)
                        {
                            list.AddRange(from c in run.Z().Chars()
                                select new Glyph(run, c));
                        }
                    }
                    num2 = ((LayoutItem)line).y();
                }
                // With flag 2, each series ends with one separator run.
                if ((settings.GetDefaultStyle() & (Ts)2) == (Ts)2)
                {
                    list.AddRange(from c in settings.GetLineSeparatorChars()
                        select new Glyph(null, c));
                }
            }
            num2 = item.y();
        }
    }

    internal static TextRun3 Create(ChartLayout owner, SharedSettings settings, LayoutNode5 blocks, Func<FontReader, double> naturalSize, SegmentChain[] chains)
    {
        List<Glyph> list = new List<Glyph>();
        SegmentChain[] array = chains;
        foreach (SegmentChain kF in array)
        {
            CollectGlyphs(kF, list, kF.jjf(), settings, naturalSize);
        }
        if (blocks != null)
        {
            IEnumerable<Block> enumerable = blocks.GetChildren().OfType<Block>();
            foreach (Block item in enumerable)
            {
                CollectGlyphs((SegmentChain)item, list, item.jjf(), settings, naturalSize);
            }
        }
        // Trailing glyphs that have no run, such as separators after the last line, are trimmed.
        while (list.Count > 0 && list[list.Count - 1].GetRun() == null)
        {
            list.RemoveAt(list.Count - 1);
        }
        // When the compatibility value is nonzero, a fixed character sequence is inserted at
        // random positions, once per hundred glyphs and at least once; for example, 250 glyphs
        // give 2 insertions. These glyphs have no run, so the bounds and UpdateLayout ignore them,
        // but ToString and searches see them.
        if (Document4.GetCompatibility() != 0)
        {
            Glyph[] array2 = (from c in EmbeddedStrings.GetString(-1351747292).ToCharArray()
                select new Glyph(null, c)).ToArray();
            int num = Math.Max(1, list.Count / 100);
            Random random = new Random();
            while (num-- > 0)
            {
                int index = random.Next(list.Count);
                list.InsertRange(index, array2);
            }
        }
        return new TextRun3(owner, list.ToArray(), 0, list.Count);
    }

    /// <summary>
    /// A glyph is visible when its run has a font and that font's descendants do not include this
    /// view's owner.
    /// </summary>
    private bool IsVisibleGlyph(Glyph glyph)
    {
        return glyph.GetRun() != null && !glyph.GetRun().HasNoFont() && !((LayoutNode3)glyph.GetRun().GetFont()).Descendants(false).Any(IsOwnedBy);
    }

    private bool IsOwnedBy(LayoutNode3 node)
    {
        return (object)node == owner;
    }

    /// <summary>
    /// Materialize callback: it scans the whole shared array, not only this view, and points every
    /// run that used oldFont at newFont. A run shared by several glyphs is updated once per glyph.
    /// </summary>
    private void ApplyStyle(PathLengthTable oldFont, PathLengthTable newFont)
    {
        Glyph[] array = elements;
        for (int i = 0; i < array.Length; i++)
        {
            Glyph glyph = array[i];
            if (glyph.GetRun() != null && (object)glyph.GetRun().GetFont() == oldFont)
            {
                glyph.GetRun().Z(newFont);
            }
        }
    }

    /// <summary>
    /// A character plus its source run; run is null for separator glyphs and for the inserted
    /// fixed-sequence glyphs.
    /// </summary>
    private readonly struct Glyph
    {
        private readonly TextRun run;

        private readonly char character;

        public Glyph(TextRun run, char character)
        {
            this.run = run;
            this.character = character;
        }

        public TextRun GetRun()
        {
            return run;
        }

        public char GetChar()
        {
            return character;
        }

        public override string ToString()
        {
            return EmbeddedStrings.GetString(-1351881717) + GetChar() + EmbeddedStrings.GetString(-1351747314) + (int)GetChar();
        }
    }
}
