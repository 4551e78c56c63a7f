/*
 * Defines the nested types that the page converter uses to model table grids and hierarchical text
 * blocks. CTableRow owns a fixed-width list of CTableCell objects that hold border, fill and width
 * data. CTextBlock keeps its children in the inherited list and can record the horizontal empty
 * spans between them. VCompatibilityWith compares the recorded spans of two horizontally ordered
 * blocks. HCompatibilityWith checks that the children of two vertically ordered blocks pair up at
 * most one-to-one. CTextLine derives line metrics from its CChunk children in ComputeStats, and
 * these feed the baseline sort and the InnerBottom overlap tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using PrivovanSoft.Common;
using PrivovanSoft.Document.Drawing;
using Org.BouncyCastle.Utilities;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// One grid cell. The constructor sets only the fill to Color.Empty and fillorder to 0, so
        /// the borders and region start null and width starts at 0 until the caller assigns them.
        /// </summary>
        protected class CTableCell
        {
            public PdfPageConverter.CCellBorder brdleft; // border settings
            public PdfPageConverter.CCellBorder brdtop;
            public PdfPageConverter.CCellBorder brdright;
            public PdfPageConverter.CCellBorder brdbottom;
            public Color fillcolor;
            public uint fillorder;
            public float width;
            public PdfPageConverter.CMergedRegion region;
            public CTableCell()
            {
                fillcolor  = Color.Empty;
                fillorder = 0;
            }
        }
        /// <summary>
        /// The number of cells is fixed when the row is built, one fresh CTableCell per column, and
        /// RemoveCol is the only way to change it.
        /// </summary>
        protected class CTableRow
        {
            List<PdfPageConverter.CTableCell> _cells;
            public float height;
            public CTableRow(int cols)
            {
                _cells = new List<PdfPageConverter.CTableCell>();
                for (int i = 0; i < cols; i++)
                    _cells.Add(new PdfPageConverter.CTableCell());
            }
            public int ColCount
            {
                get { return _cells.Count; }
            }
            /// <summary>
            /// Cells after index move down one slot, so any column index held outside the row that
            /// is greater than index refers to a different cell afterwards.
            /// </summary>
            public void RemoveCol(int index)
            {
                _cells.RemoveAt(index);
            }
            public PdfPageConverter.CTableCell this[int index]
            {
                get { return _cells[index]; }
            }
        }

        // single table = single rectangle
        protected partial class CTable : PdfPageConverter.CFrame // rectangular frame
        {
            public PdfPageConverter.CBlock MergedRegions
            {
                get { return svd; }
            }
            public PdfPageConverter.CBlock NestedTables
            {
                get { return svb; }
            }
        }

        protected enum EBlockType
        {
            Unknown,
            WordArt,
            Page,
            Partition,
            Column,
            Paragraph,
            Line,
            WhiteSpace
        }
        
        protected enum EOrder
        {
            None,
            Horizontal,
            Vertical
        }

        /// <summary>
        /// Text layout block whose children are kept in the inherited list. gaps stays null until
        /// ComputeGaps runs, and baseline stays NaN until a subclass or caller sets it.
        /// </summary>
        protected class CTextBlock : PdfPageConverter.CBlock
        {
            private float[,] gaps;
            public float baseline;

            public CTextBlock(PdfPageConverter.CBlock p, PdfPageConverter.EBlockType et)
                : base(p, et)
            {
                gaps = null;
                baseline = float.NaN;
            }

            public CTextBlock()
                : this(null, PdfPageConverter.EBlockType.Unknown)
            {
            }

            /// <summary>
            /// Sorts chunks by their Baseline property and text blocks by their baseline field, in
            /// ascending order. A mixed pair, or any other frame type, compares equal. A NaN
            /// baseline sorts before every number under float.CompareTo.
            /// </summary>
            private static int CompareByBaseline(PdfPageConverter.CFrame a, PdfPageConverter.CFrame b)
            {
                if (a is PdfPageConverter.CChunk && b is PdfPageConverter.CChunk)
                    return ((PdfPageConverter.CChunk)a).Baseline.CompareTo(((PdfPageConverter.CChunk)b).Baseline);
                else if (a is PdfPageConverter.CTextBlock && b is PdfPageConverter.CTextBlock)
                {
                    float astb = ((PdfPageConverter.CTextBlock)a).baseline;
                    float bstb = ((PdfPageConverter.CTextBlock)b).baseline;
                    return astb.CompareTo(bstb);
                }

                return 0;
            }

            /// <summary>
            /// The arguments are swapped so that lines with more non-space characters sort first.
            /// Any pair that is not two CTextLine objects compares equal.
            /// </summary>
            private static int CompareByCharNumber(PdfPageConverter.CFrame a, PdfPageConverter.CFrame b)
            {
                return (a is PdfPageConverter.CTextLine && b is PdfPageConverter.CTextLine)
                     ? ((PdfPageConverter.CTextLine)b).CharNumber.CompareTo(((PdfPageConverter.CTextLine)a).CharNumber)
                     : 0;
            }

            /// <summary>
            /// Returns length of overlap (if any).
            /// Sets tileIndex to -1 if target rectangle does not overlap any gap in this line.
            /// </summary>
            private float GetLineGapIntersection(float from, float to, out int tileIndex)
            {
                // With no gaps recorded, the result is the larger part of [from,to] lying outside
                // this block. For example, with Left=10, Right=50, from=0 and to=20: extraLeft=10
                // and extraRight=20-50=-30, so 10 is returned. The result is negative when the
                // span lies inside the block.
                if (gaps == null)
                {
                    tileIndex = -1;
                    float extraLeft = Math.Min(Left, to) - from;
                    float extraRight = to - Math.Max(Right, from);
                    return Math.Max(extraLeft, extraRight);
                }
                else
                {
                    // Only the first gap that overlaps the span counts. Its index is returned
                    // through tileIndex, and the width of the intersection is the result.
                    int n = gaps.GetLength(0);
                    for (int i = 0; i < n; ++i)
                    {
                        if (from < gaps[i, 1] && to > gaps[i, 0])
                        {
                            tileIndex = i;
                            return Math.Min(to, gaps[i, 1]) - Math.Max(from, gaps[i, 0]);
                        }
                    }
                }
                tileIndex = -1;
                return 0;
            }

            /// <summary>
            /// Builds n+1 spans for n children. Span 0 runs from the parent's left edge (or this
            /// block's own edge when there is no parent) to the first child, the inner spans lie
            /// between neighbours, and span n reaches the right edge. For example, children [10,20]
            /// and [30,40] inside a parent [0,100] give (0,10), (20,30) and (40,100). The list must
            /// be non-empty and ordered left to right.
            /// </summary>
            public void ComputeGaps()
            {
                gaps = new float[list.Count + 1, 2];
                gaps[0, 0] = parent != null ? parent.Left : Left;
                gaps[list.Count, 1] = parent != null ? parent.Right : Right;
                gaps[0, 1] = list[0].Left;
                gaps[list.Count, 0] = list[list.Count - 1].Right;
                for (int i = 0; i < list.Count - 1; ++i)
                {
                    gaps[i + 1, 0] = list[i].Right;
                    gaps[i + 1, 1] = list[i + 1].Left;
                }
            }

            /// <summary>
            /// ComputeGaps must already have run on this block, and also on another when its order
            /// is Horizontal. Only inner gaps are tested, and each must overlap a gap of the other
            /// block by at least maxfontsize. For example, the gap (20,30) is only 10 wide, so with
            /// maxfontsize=12 the method returns false.
            /// </summary>
            public bool VCompatibilityWith(PdfPageConverter.CTextBlock another, float maxfontsize, float ldelta)
            {
                if (this.order != PdfPageConverter.EOrder.Horizontal || another.order == PdfPageConverter.EOrder.Vertical)
                    return false;

                int tileIndex;
                bool us_in_them = true;
                for (int i = 1; i < gaps.GetLength(0) - 1; ++i)
                {
                    if (another.GetLineGapIntersection(gaps[i, 0], gaps[i, 1], out tileIndex) < maxfontsize)
                        return false;
                    // us_in_them stays true only while every gap matches the gap of the same index
                    // in the other block; a tileIndex of -1 never matches.
                    us_in_them &= tileIndex == i;
                }
                if (another.order == PdfPageConverter.EOrder.Horizontal)
                {
                    for (int i = 1; i < another.gaps.GetLength(0) - 1; ++i)
                    {
                        if (this.GetLineGapIntersection(another.gaps[i, 0], another.gaps[i, 1], out tileIndex) < maxfontsize)
                            return false;
                        us_in_them &= tileIndex == i;
                    }
                }
                else
                    us_in_them = false;
                // When the gap layouts do not line up index for index, the blocks are still
                // compatible if ldelta is no more than vmergenotexactdist.
                if (!us_in_them && ldelta > vmergenotexactdist)
                    return false;
                return true;
            }

            /// <summary>
            /// Needs this block to be vertically ordered and both blocks to share a parent. Two
            /// children are related when their vertical ranges, measured from Top down to
            /// InnerBottom, intersect. Every child may have at most one related child in the other
            /// block, and such a pair must be two CTextLine objects. A child with no related child
            /// is allowed.
            /// </summary>
            public bool HCompatibilityWith(PdfPageConverter.CTextBlock another)
            {
                if (order != PdfPageConverter.EOrder.Vertical || parent != another.parent)
                    return false;
                // check that any block from one line has at most one related block from another line
                foreach (PdfPageConverter.CFrame b1 in list)
                {
                    PdfPageConverter.CFrame neighbour = null;
                    foreach (PdfPageConverter.CFrame b2 in another.list)
                        if (b2.Top >= b1.InnerBottom && b2.InnerBottom <= b1.Top)
                        {
                            if (neighbour != null || !(b2 is PdfPageConverter.CTextLine && b1 is PdfPageConverter.CTextLine))
                                return false;
                            neighbour = b2;
                        }
                }

                // The same check in the reverse direction, so that two lines of this block
                // matching one line of another are also rejected.
                foreach (PdfPageConverter.CFrame b2 in another.list)
                {
                    PdfPageConverter.CFrame neighbour = null;
                    foreach (PdfPageConverter.CFrame b1 in list)
                        if (b2.Top >= b1.InnerBottom && b2.InnerBottom <= b1.Top)
                        {
                            if (neighbour != null || !(b2 is PdfPageConverter.CTextLine && b1 is PdfPageConverter.CTextLine))
                                return false;
                            neighbour = b1;
                        }
                }
                
                return true;
            }

            /// <summary>
            /// List.Sort is not stable, so children that compare equal under CompareByBaseline may
            /// change their relative order.
            /// </summary>
            public void SortByBaseline()
            {
                list.Sort(CompareByBaseline);
            }

            public void SortByCharNumber()
            {
                list.Sort(CompareByCharNumber);
            }
        }

        /// <summary>
        /// A line of CChunk children. Its metrics are zero until ComputeStats fills them from the
        /// current children.
        /// </summary>
        protected class CTextLine : PdfPageConverter.CTextBlock
        {
            // baseline for lower-case letters (?w): ymax - height
            public float AscenderLine;

            // baseline for memu letters (MW): ymin
            public float LowerBaseline;

            public float Linespacing;

            // total number of non-space characters
            public int CharNumber;

            public float ExtraSpace; // extra space characters in the end of line (= Width - xadv)

            public float ExtraWidth; // extra space between left and right border of the block


            PdfPageConverter.CChunk tc;

            public CTextLine(PdfPageConverter.CTextBlock p)
                : base(p, PdfPageConverter.EBlockType.Line)
            {
                CharNumber = 0;
                ExtraSpace = 0;
                ExtraWidth = 0;
                LowerBaseline = 0;
                AscenderLine = 0;
                Linespacing = 0;
                tc = null;
            }

            /// <summary>
            /// The result is cached in tc on the first call, so chunks added later are not
            /// considered. A chunk replaces the current pick if either its font size or its line
            /// spacing is larger.
            /// </summary>
            public PdfPageConverter.CChunk GetTallestChar()
            {
                if (tc != null)
                    return tc;
                foreach (PdfPageConverter.CChunk c in list)
                    if (tc == null || c.FontSize > tc.FontSize || c.Linespacing > tc.Linespacing)
                        tc = c;
                return tc;
            }

            public PdfPageConverter.CChunk LastChar
            {
                get { return LastChild as PdfPageConverter.CChunk; }
            }

            public PdfPageConverter.CChunk FirstChar
            {
                get { return FirstChild as PdfPageConverter.CChunk; }
            }

            /// <summary>
            /// Measures from the first chunk's left edge to the end of the first word. If the line
            /// starts with a filled space, the width is 0. For example, chunks [100,106] and
            /// [106,112] in one word, followed by a wide gap, give 112-100=12. Every child is
            /// expected to be a CChunk.
            /// </summary>
            public float GetFirstWordWidth()
            {
                if (FirstChar.IsFilledSpace)
                    return 0;
                float lastx = FirstChar.Right;
                for (int i = 0; i < list.Count; ++i)
                {
                    PdfPageConverter.CChunk ci = list[i] as PdfPageConverter.CChunk;
                    // A hyphen ends the word before lastx is moved, so the hyphen's own width is
                    // excluded. A leading hyphen still yields the first chunk's width, because
                    // lastx starts at its right edge.
                    if (CharUtils.IsHypen((char)ci.chunk))
                        break;
                    lastx = ci.Right;
                    if (i < list.Count - 1)
                    {
                        // next char
                        PdfPageConverter.CChunk ci2 = list[i + 1] as PdfPageConverter.CChunk;
                        float spacewidth = ci.PdfFont.GetPdfSpaceWidth(ci.FontSize);
                        // A gap narrower than the scaled space width keeps the word going, unless
                        // the next chunk is a space or a word-boundary flag is set. A wider gap
                        // ends the word at the current chunk.
                        if (ci2.Left - ci.Right < spacewidth * spacefactor)
                        {
                            if (ci2.IsFilledSpace)
                            {
                                lastx = ci2.Left;
                                break;
                            }
                            else if (ci.LastInWord || ci2.FirstInWord)
                                break;
                        }
                        else
                            break;
                    }
                }
                return lastx - FirstChar.Left;
            }

            /// <summary>
            /// Overlap tests such as the one in HCompatibilityWith use the lowest baseline of the
            /// line here, not the bottom of its box.
            /// </summary>
            public override float InnerBottom
            {
                get
                {
                    return LowerBaseline;
                }
            }

            /// <summary>
            /// AscenderLine takes the highest chunk ascender, and LowerBaseline takes the lowest
            /// chunk baseline. CharNumber counts the chunks that are not filled spaces. For an
            /// empty list, AscenderLine stays at float.MinValue, LowerBaseline stays at
            /// float.MaxValue, and baseline is left unchanged.
            /// </summary>
            public void ComputeStats()
            {
                CharNumber = 0;
                AscenderLine = float.MinValue;
                LowerBaseline = float.MaxValue;
                PdfPageConverter.CChunk symb_dim = null;
                foreach (PdfPageConverter.CChunk c in list)
                {
                    AscenderLine = Math.Max(AscenderLine, c.AscenderLine);
                    LowerBaseline = Math.Min(LowerBaseline, c.Baseline);
                    if (symb_dim == null || c.Height > symb_dim.Height)
                        symb_dim = c;
                    if (!c.IsFilledSpace)
                        ++CharNumber;
                }
                // The line baseline comes from the tallest chunk by Height, and the first such
                // chunk wins a tie.
                if (symb_dim != null)
                    baseline = symb_dim.Baseline;
            }
        }


        /// <summary>
        /// Vertical text block with no parent. perpendicular starts at 0.
        /// </summary>
        protected class CWordArt : PdfPageConverter.CTextBlock // vertical text
        {
            public int perpendicular;

            public CWordArt()
                : base(null, PdfPageConverter.EBlockType.WordArt)
            {
                perpendicular = 0;
            }
        }
    }
}
