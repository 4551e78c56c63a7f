/*
 * Turns the positioned text chunks of a PDF page into text lines, paragraphs and free-standing
 * text shapes, and turns thin horizontal strokes into underline or strikeout marks on that text.
 * MakeTextLines groups the chunks of a block by exact baseline and font size, keeps lines that do
 * not collide and merges or detaches the ones that do; detached lines pass through
 * MakeSingleLineParagraphs and CreateShapeTextItems to become shapes in _shapeItems.
 * MakeParagraphs needs text lines already in place: it first derives each line's spacing from the
 * next item, then groups runs of similar spacing, splits them by alignment tests and bisects a
 * common spacing per paragraph. UnderlinesDetection reads and extends the shared chunk list text0,
 * moving consumed strokes out of the drawing block. Coordinates grow upward, so a Top is above its
 * Bottom and rectangles are built as Top minus Height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using SkiaSharp;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// Rebuilds a's item list in place. Pass one stores a spacing and trailing space on each
        /// text line, pass two removes runs of lines and rebuilds them as CParagraph objects, and
        /// pass three settles each paragraph's spacing. The paragraphs return to a at the end,
        /// sorted vertically. Partition blocks are handled by recursion.
        /// </summary>
        protected void MakeParagraphs(CTextBlock a)
        {
            CParagraph paragraph;
            CTextLine line0;
            CTextLine line;
            CTextLine line2;
            CFrame aItem;
            CChunk tc;
            CTextBlock block0;
            List<CFrame> list0 = new List<CFrame>();
            // While grouping, ls holds the smallest spacing in the current run and currLinespacing
            // the largest. In pass three the same two variables are the lower and upper bounds of
            // the bisection.
            float currLinespacing;
            List<CTextLine> bucket;
            float ls;
            float left, right, width, xCenter, leftw, rightw;
            float ea1;
            // Counts the lines of the current paragraph, its first line included, that passed the
            // right-edge test. A failed test is never retried, so the count stops at the first
            // line that breaks right alignment.
            int j, k, v_aligncount;
            // q, q1 and q2 say whether the justified/left, centered and right hypotheses have held
            // for every line added so far. p1, p2 and p3 hold the same tests for the candidate
            // line alone.
            bool q, q1, q2;
            float blockBottom;
            float rightMost, minLeft, maxLeft, minRightw, fl_indent;
            bool p1, p2, p3;
            // Spacing is the gap from this line's bottom to the next item's top, plus the tallest
            // char's height, divided by that char's own Linespacing. Example: Bottom 700, next Top
            // 686, height 10, char Linespacing 12 gives (14+10)/12 = 2.0.
            for (j = 0; j < a.list.Count; j++)
            {
                aItem = a.list[j];
                if (aItem is CTextLine)
                {
                    line = aItem as CTextLine;
                    tc = line.GetTallestChar();
                    // The last item measures against 0 in a page-level block and against the
                    // block's own Bottom otherwise.
                    if (j < a.list.Count - 1)
                        blockBottom = a.list[j + 1].Top;
                    else
                    if (a.type == EBlockType.Page)
                        blockBottom = 0;
                    else
                        blockBottom = a.Bottom;
                    line.Linespacing = (line.Bottom - blockBottom + tc.Height) / tc.Linespacing;
                    // Below MinLinespacing the raw distance blockBottom minus line.Top is stored
                    // instead. With the next item lower down this is negative, and pass two sends
                    // negative values to their own branch.
                    if (line.Linespacing < MinLinespacing)
                        line.Linespacing = blockBottom - line.Top;
                    // A line ending in a real character other than a hyphen gets one space width
                    // in its last char's font and size. The wrap tests below use it as the room a
                    // joining space would take. Other lines keep their ExtraSpace unchanged.
                    tc = line.LastChar;
                    if (tc.IsFilledSpace == false && tc.chunk != '-')
                        line.ExtraSpace = tc.PdfFont.GetSpaceWidth(tc.FontSize);
                }
            }

            // j advances only past items that are not grouped here. Grouped text lines are removed
            // from a.list, so a.list[j] is already the next item. New paragraphs wait in list0
            // until the loop ends, so this loop never meets them.
            for (j = 0; j < a.ItemsCount; )
            {
                aItem = a.list[j];

                // A partition gets its Bottom from the next item's Top, or 0 when it is last. Each
                // child block is then processed and bounded before the partition's own bounds are
                // recomputed.
                if (aItem is CTextBlock && (aItem as CTextBlock).type == EBlockType.Partition)
                {
                    block0 = (aItem as CTextBlock);
                    block0.Bottom = j < (a.list.Count - 1) ? a.list[j + 1].Top : 0;
                    foreach (CTextBlock b in block0.list)
                    {
                        this.MakeParagraphs(b);
                        b.ComputeBounds();
                    }
                    block0.ComputeBounds();
                }
                else
                if (aItem is CTextLine)
                {
                    // group lines by their line spacing and set indents
                    bucket = new List<CTextLine>();
                    line0 = aItem as CTextLine;
                    ls = line0.Linespacing;
                    currLinespacing = ls;
                    // A line whose chunks are all marked InTable with TableCount 2 forms a group
                    // of its own, with spacing above 1.5 reduced to 1. All returns true for an
                    // empty chunk list.
                    if (line0.list.All(c => c.InTable == true && c.TableCount == 2))
                    {
                        if (ls > 1.5f)
                            line0.Linespacing = ls = 1;

                        bucket.Add(line0);
                        a.list.RemoveAt(j);
                    }
                    else
                    if (ls < 0)
                    {
                        // Negative spacing takes the following text lines whose negative spacing
                        // is within 0.1 of ls. A line with positive spacing whose height is within
                        // 0.1 of -ls joins as the group's last line. Example: ls -12 accepts
                        // -12.05, and a line of height 12.08 closes the group.
                        bucket.Add(line0);
                        a.RemoveItem(j);
                        for (; j < a.ItemsCount && a[j] is CTextLine; )
                        {
                            line = a[j] as CTextLine;
                            if (line.Linespacing < 0
                                && Math.Abs(ls - line.Linespacing) <= 0.1f)
                            {
                                bucket.Add(line);
                                a.RemoveItem(j);
                                continue;
                            }
                            else
                            if (line.Linespacing > 0
                                && Math.Abs(line.Height + ls) <= 0.1f)
                            {
                                bucket.Add(line);
                                a.RemoveItem(j);
                                break;
                            }
                            break;
                        }
                    }
                    else
                    if (ls <= 1.5f)
                    {
                        // The first iteration sees line0 itself, equal to ls, so it always joins.
                        // After that, consecutive text lines join while their spacing stays close
                        // to the run's minimum and maximum.
                        do
                        {
                            line = a.list[j] as CTextLine;
                            // A smaller spacing leaves the line for the next group when it is
                            // under MinLinespacing or more than MultLinespacingDiff below the
                            // current maximum. Otherwise it becomes the new minimum.
                            if (line.Linespacing < ls)
                            {
                                if (line.Linespacing < MinLinespacing || currLinespacing - line.Linespacing > MultLinespacingDiff)
                                    break;
                                ls = line.Linespacing;
                            }
                            else
                            if (line.Linespacing > currLinespacing)
                            {
                                // A larger spacing that exceeds the minimum by more than
                                // MultLinespacingDiff still joins, but as the last line, and its
                                // spacing is overwritten. Example: maximum 1.2 and minimum 1.1
                                // give 1.15.
                                if (line.Linespacing - ls > MultLinespacingDiff)
                                {
                                    line.Linespacing = (currLinespacing + ls) / 2;
                                    bucket.Add(line);
                                    a.list.RemoveAt(j);
                                    break;
                                }
                                currLinespacing = line.Linespacing;
                            }
                            bucket.Add(line);
                            a.list.RemoveAt(j);
                            // The run also ends at the end of the list, or, through the while
                            // condition, at the first item that is not a text line.
                            if (j >= a.list.Count)
                                break;
                        }
                        while (a.list[j] is CTextLine);
                    }
                    else
                    {
                        // Spacing above 1.5 makes the line a group of its own with spacing forced
                        // to 1.
                        line0.Linespacing = ls = 1;
                        bucket.Add(line0);
                        a.list.RemoveAt(j);
                    }

                    // apply line spacing to all paragraphs in list, and all lines in paragraphs
                    // also counts indent on every line in paragraph
                    for (k = 0; k < bucket.Count;)
                    {
                        paragraph = new CParagraph(a);
                        paragraph.Linespacing = ls;
                        list0.Add(paragraph);
                        line = bucket[k++];
                        paragraph.FirstLineIndent = line.Left;
                        paragraph.list.Add(line);
                        q = true;
                        q1 = true;
                        q2 = true;
                        minLeft = float.MaxValue;
                        leftw = line.Left;
                        rightw = line.Right;
                        minRightw = float.MaxValue;
                        width = line.Width;
                        xCenter = line.Left + line.Width / 2;
                        maxLeft = float.MinValue;
                        left = line.Left;
                        right = line.Right;
                        ea1 = line.ExtraSpace;
                        v_aligncount = 1;
                        // A first line ending in a filled space stays alone. Any candidate that
                        // starts or ends with a filled space closes the paragraph before it.
                        if (line.LastChar.IsFilledSpace == false)
                        for (; k < bucket.Count; k++)
                        {
                            line2 = bucket[k];
                            if (line2.FirstChar.IsFilledSpace || line2.LastChar.IsFilledSpace)
                                break;

                            p1 = false;
                            p2 = false;
                            p3 = false;
                            // The width the previous line would have if it also held a space and
                            // line2's first word. If that still fits the paragraph, the break was
                            // not a wrap and the tests reject line2. Example: width 300, space 3
                            // and word 40 give 343.
                            line.ExtraWidth = line.Width + line.ExtraSpace + line2.GetFirstWordWidth();
                            ea1 = Math.Max(ea1, line2.ExtraSpace);
                            if (q) // justified
                            {
                                p1 = true;
                                // check if new line falls on this paragraph
                                rightMost = Math.Min(minLeft, leftw + line.ExtraWidth);
                                // On the second line leftw moves to line2's left, which lets the
                                // first line carry its own indent. Later lines must start within
                                // 1.5 of it, and their right edge is measured from leftw.
                                if (paragraph.ItemsCount == 1)
                                {
                                    float newRight = Math.Max(line2.Right, rightw);
                                    if (newRight < rightMost)
                                    {
                                        leftw = line2.Left;
                                        rightw = newRight;
                                        minLeft = rightMost;
                                    }
                                    else
                                        p1 = false;
                                }
                                else
                                if (Math.Abs(leftw - line2.Left) > 1.5f)
                                    p1 = false;
                                else
                                {
                                    float newRight = Math.Max(leftw + line2.Width, rightw);
                                    if (newRight < rightMost)
                                    {
                                        rightw = newRight;
                                        minLeft = rightMost;
                                    }
                                    else
                                        p1 = false;
                                }
                            }

                            if (q1) // centered
                            {
                                p2 = true;
                                // Centered: midpoints must be within 1.5, and line2 must be
                                // narrower than every earlier extended width. width keeps the
                                // widest line for the centered indents.
                                if (Math.Abs(xCenter - (line2.Left + line2.Width / 2)) > 1.5f)
                                    p2 = false;
                                else
                                {
                                    float maxWidth = Math.Min(minRightw, line.ExtraWidth);
                                    if (line2.Width < maxWidth)
                                    {
                                        width = Math.Max(width, line2.Width);
                                        minRightw = maxWidth;
                                    }
                                    else
                                        p2 = false;
                                }
                            }

                            if (q2) // right
                            {
                                p3 = true;
                                // Right: right edges must be within 1.5 of the first line's. left
                                // tracks the leftmost start and maxLeft the largest
                                // right-minus-extended-width, and each new start must lie right of
                                // that limit, so the earlier line could not have held the next
                                // word.
                                if (Math.Abs(right - line2.Right) > 1.5f)
                                    p3 = false;
                                else
                                {
                                    rightMost = Math.Max(maxLeft, right - line.ExtraWidth);
                                    var leftdash = Math.Min(right - line2.Width, left);
                                    if (leftdash > rightMost)
                                    {
                                        left = leftdash;
                                        maxLeft = rightMost;
                                        v_aligncount++;
                                    }
                                    else
                                        p3 = false;
                                }
                            }

                            // Stops at the first line failing all three tests. Otherwise
                            // hypotheses that failed on this line stay off for the rest of the
                            // paragraph.
                            if (p1 == false && p2 == false && p3 == false)
                                break;

                            q = p1;
                            q1 = p2;
                            q2 = p3;
                            paragraph.list.Add(line2);
                            line = line2;
                        }

                        if (paragraph.ItemsCount > 1)
                        {
                            // Justified needs the left test throughout plus right alignment on
                            // three or more lines while the right test holds, or on all but the
                            // last line once it failed. Example: four lines, last one short, gives
                            // v_aligncount 3 >= 4-1.
                            if (q && ((q2 && v_aligncount > 2) || 
                                (!q2 && v_aligncount > 1 && v_aligncount >= paragraph.ItemsCount - 1)))
                            {
                                paragraph.LeftIndent = leftw;
                                paragraph.RightIndent = rightw;
                                paragraph.Align = CParagraph.Alignment.Justified;
                            }
                            else
                            if (q2)
                            {
                                // Right: LeftIndent is the leftmost start less the widest
                                // ExtraSpace. Each line's ExtraWidth becomes the distance from
                                // LeftIndent - 3 to the point where its extended form would start,
                                // or 0 when that point lies further left.
                                paragraph.Align = CParagraph.Alignment.Right;
                                paragraph.LeftIndent = left - ea1;
                                paragraph.RightIndent = right;
                                foreach (CTextLine lineel in paragraph.list)
                                {
                                    if (paragraph.LeftIndent - 3 < right - lineel.ExtraWidth)
                                        lineel.ExtraWidth = right - lineel.ExtraWidth - (paragraph.LeftIndent - 3);
                                    else
                                        lineel.ExtraWidth = 0;
                                }
                            }

                            else
                            {
                                // A two-line paragraph that passed the left test is Left even if
                                // it also passed the centered test. Longer ones try Centered
                                // before falling back to Left.
                                if (q && paragraph.ItemsCount < 3)
                                {
                                    paragraph.Align = CParagraph.Alignment.Left;
                                    paragraph.LeftIndent = leftw;
                                    paragraph.RightIndent = rightw + ea1;
                                }
                                else
                                if (q1)
                                {
                                    // The indents are the shared center plus or minus half the
                                    // widest line, and the first line gets no indent of its own.
                                    paragraph.Align = CParagraph.Alignment.Centered;
                                    float halfwidth = width / 2;
                                    paragraph.LeftIndent = xCenter - halfwidth;
                                    paragraph.FirstLineIndent = paragraph.LeftIndent;
                                    paragraph.RightIndent = xCenter + halfwidth + ea1;
                                }
                                else
                                {
                                    paragraph.Align = CParagraph.Alignment.Left;
                                    paragraph.LeftIndent = leftw;
                                    paragraph.RightIndent = rightw + ea1;
                                }
                                    
                                // ExtraWidth becomes the room left between the end of a line's
                                // extended form and RightIndent + 3, measured from FirstLineIndent
                                // on the first line and from LeftIndent after it. Example: 403 -
                                // (50 + 343) = 10, and 0 when it would overrun.
                                fl_indent = paragraph.FirstLineIndent; ;
                                foreach (CTextLine lineel in paragraph.list)
                                {
                                    if (fl_indent + lineel.ExtraWidth < paragraph.RightIndent + 3)
                                        lineel.ExtraWidth = paragraph.RightIndent + 3 - (fl_indent + lineel.ExtraWidth);
                                    else
                                        lineel.ExtraWidth = 0;
                                    fl_indent = paragraph.LeftIndent;
                                }
                            }
                            
                        }
                        else
                        {
                            // One-line paragraph: it spans to the block's right edge, and spacing
                            // above 1 is reduced to 1 on both paragraph and line.
                            paragraph.LeftIndent = leftw;
                            paragraph.RightIndent = a.Right;
                            if (paragraph.Linespacing > 1.0f)
                            {
                                paragraph.Linespacing = 1.0f;
                                (paragraph.FirstChild as CTextLine).Linespacing = 1.0f;
                            }
                        }
                    }
                    // Every bucketed line has been removed from a.list, so the loop continues at
                    // the same j.
                    bucket.Clear();
                    continue;
                }
                j++;
            }
                        
            // Pass three: a multi-line paragraph with positive spacing bisects between its
            // smallest and largest line spacing. The aim is to keep the last line's Top where it
            // was before relayout.
            foreach (CParagraph p in list0)
            {
                if (p.Linespacing > 0)
                {
                    if (p.ItemsCount > 1)
                    {
                        ls = float.MaxValue;
                        currLinespacing = float.MinValue;
                        foreach (CTextLine l in p.list)
                        {
                            ls = Math.Min(ls, l.Linespacing);
                            currLinespacing = Math.Max(currLinespacing, l.Linespacing);
                        }
                        // Each step sets the midpoint and recomputes bounds. A lower last line
                        // becomes the upper bound, a higher one the lower bound, and an exact
                        // match stops. Once the range is under MultLinespacingLimit the minimum is
                        // taken. Example: 1.0 to 1.4 tries 1.2 first.
                        blockBottom = p.LastLine.Top;
                        for (; ; )
                        {
                            if (currLinespacing - ls < MultLinespacingLimit)
                            {
                                p.Linespacing = ls;
                                p.ComputeBounds();
                                break;
                            }
                            p.Linespacing = (ls + currLinespacing) / 2;
                            p.ComputeBounds();
                            if (p.LastLine.Top < blockBottom)
                                currLinespacing = p.Linespacing;
                            else
                            if (p.LastLine.Top > blockBottom)
                                ls = p.Linespacing;
                            else
                                break;

                        }
                    }
                    else
                    {
                        // A single line supplies its own spacing. A paragraph with negative
                        // spacing keeps it and only has its bounds recomputed.
                        p.Linespacing = p.FirstLine.Linespacing;
                        p.ComputeBounds();
                    }
                }
                else
                    p.ComputeBounds();

                // Each paragraph was created with its starting line, so lastEl exists. A last line
                // has no following word, so its extra widths are cleared.
                var lastEl = p.list.LastOrDefault() as CTextLine;
                lastEl.ExtraSpace = 0;
                lastEl.ExtraWidth = 0;
            }
            a.list.AddRange(list0);
            list0.Clear();
            a.SortByVertically(false);
        }

        /// <summary>
        /// Wraps every text line of a, and of nested partition blocks, in a paragraph of its own
        /// with indents at the line's edges. Spacing is set to minus the line height, for example
        /// -12 for a 12-high line. The paragraphs then replace the lines and are sorted vertically.
        /// </summary>
        protected void MakeSingleLineParagraphs(CTextBlock a)
        {
            CParagraph block;
            CTextLine line;
            int j;
            CFrame aItem;
            List<CFrame> list0 = new List<CFrame>();

            for (j = 0; j < a.ItemsCount; )
            {
                aItem = a[j];
                if (aItem is CTextBlock && (aItem as CTextBlock).type == EBlockType.Partition)
                {
                    foreach (CTextBlock b in (aItem as CTextBlock).list)
                        this.MakeSingleLineParagraphs(b);
                }
                else
                if (aItem is CTextLine)
                {
                    line = aItem as CTextLine;
                    block = new CParagraph(a);
                    block.Linespacing = line.Linespacing = -line.Height;
                    block.FirstLineIndent = line.Left;
                    block.LeftIndent = line.Left;
                    block.RightIndent = line.Right;

                    block.list.Add(line);
                    block.ComputeBounds();
                    list0.Add(block);
                    a.list.RemoveAt(j);
                    continue;
                }
                j++;
            }

            a.list.AddRange(list0);
            list0.Clear();
            a.SortByVertically(false);
        }

        /// <summary>
        /// Returns false when b covers c, when b lies strictly inside c, or when their partial
        /// overlap exceeds charoverlap_linerule of either width. Example: b 10 to 20 and c 15 to 30
        /// overlap by 5, which is 0.5 of b and about 0.33 of c. Chunks that only touch do not
        /// overlap.
        /// </summary>
        private bool isChunkInLineRule(CTextLine a, CChunk b)
        {
            // check if inserting chunk into text line does not break text line
            foreach (CChunk c in a.list)
            {
                if (b.Left < c.Right && b.Right > c.Left) // x overlap
                {
                    if ((b.Left <= c.Left && b.Right >= c.Right) ||
                        (b.Left > c.Left && b.Right < c.Right))
                        return false;

                    float ov = b.Left < c.Left ? b.Right - c.Left : c.Right - b.Left;
                    if (ov / b.Width > charoverlap_linerule ||
                        ov / c.Width > charoverlap_linerule)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds text lines from b's chunks and appends those that do not collide to a. Colliding
        /// lines either merge into an earlier line or end up as shape text at shapeTextAngle.
        /// </summary>
        protected virtual void MakeTextLines(CTextBlock a, CTextBlock b, int shapeTextAngle)
        {
            int i;
            CTextLine datline, templine;
            CTextBlock datblock, baselineBlock, templockxx = new CTextBlock();

            b.SortByBaseline();
            i = 0;

            while (i < b.list.Count)
            {
                // make temporary text lines (all characters in line have the same baseline)
                baselineBlock = new CTextBlock(null, EBlockType.Unknown);
                // Chunks are grouped by exact float equality of Baseline after sorting by
                // baseline, so a baseline that differs by any amount starts a new group.
                float pos = (b[i] as CChunk).Baseline;
                do
                {
                    baselineBlock.list.Add(b[i]);
                    ++i;
                }
                while (i < b.list.Count && ((b[i] as CChunk).Baseline == pos));
                baselineBlock.SortByHorizontally(true);

                CChunk prevchunk = null;
                datline = null;

                // split the line by font size
                foreach (CChunk c in baselineBlock.list)
                {
                    // A change of font size between neighbours starts a new line. Example: sizes
                    // 10, 12 and 10 on one baseline give three lines.
                    if (datline == null || (c.FontSize != prevchunk.FontSize))
                    {
                        datline = new CTextLine(null);
                        templockxx.list.Add(datline);
                        datline.baseline = c.Baseline;
                    }
                    prevchunk = c;
                    datline.list.Add(prevchunk);
                }
            }

            // compute text lines bounds, and sort characters inside a line
            foreach (CTextLine tl in templockxx.list)
            {
                tl.ComputeBounds();
                tl.ComputeStats();
            }

            datblock = new CTextBlock();

            List<CFrame> rightLines = new List<CFrame>();
            List<CFrame> mergeChunks = new List<CFrame>(), detachChunks = new List<CFrame>();

            // detect words
            templockxx.SortByCharNumber();

            bool isStrange;
            foreach(CTextLine line in templockxx.list)
            {
                isStrange = false;
                datline = null;
                // A line whose first chunk's font family contains this name, in any case, is
                // detached outright. So is a line that overlaps more than one kept line.
                if (line.FirstChar.PdfFont.FontFamily.IndexOf("Arimo", StringComparison.InvariantCultureIgnoreCase) > -1) isStrange = true;
                // Two lines collide when their LowerBaseline-to-AscenderLine bands overlap
                // strictly.
                foreach (CTextLine intLine in rightLines)
                    if (line.AscenderLine > intLine.LowerBaseline && line.LowerBaseline < intLine.AscenderLine)
                    {
                        if (datline != null)
                        {
                            isStrange = true;
                            break;
                        }
                        datline = intLine;
                    }

                if (isStrange)
                {
                    // The parent is cleared before the line moves into datblock.
                    line.parent = null;
                    datblock.AddItem(line);

                }
                else
                if (datline == null)
                    rightLines.Add(line);
                else
                {
                    // try to insert chunks into text line
                    foreach (CChunk chunk in line.list)
                    {
                        // Each chunk is tested only against datline's existing chunks. Chunks
                        // merged from this same line are added after the loop, so they are never
                        // compared with each other.
                        if (isChunkInLineRule(datline, chunk))
                            mergeChunks.Add(chunk);
                        else
                            detachChunks.Add(chunk);
                    }

                    if (mergeChunks.Count > 0)
                    {
                        // chunks fit into the existing line, merge them
                        datline.list.AddRange(mergeChunks);
                        datline.ComputeBounds();
                        datline.ComputeStats();

                    }

                    if (detachChunks.Count > 0)
                    {
                        // chunks overlap the existing line, make new line
                        templine = new CTextLine(null);
                        templine.list.AddRange(detachChunks);
                        templine.ComputeBounds();
                        templine.ComputeStats();
                        datblock.AddItem(templine);

                    }

                    // Both lists are reused for every colliding line.
                    mergeChunks.Clear();
                    detachChunks.Clear();
                }

            }

            // Only kept lines go to a, each sorted left to right. Detached lines reach the page
            // only through the shape path below.
            foreach (CTextLine line in rightLines)
                line.SortByHorizontally(true);
            a.list.AddRange(rightLines);

            // fix shape groups
            if (datblock.ItemsCount > 0)
            {
                foreach (CTextLine line in datblock.list)
                {
                    line.SortByHorizontally(true);
                }

                // Passing float.MinValue as the gap threshold means any finite gap opens a new
                // column, so every detached line becomes a shape of its own.
                MakeSingleLineParagraphs(datblock);
                CreateShapeTextItems(datblock, shapeTextAngle, float.MinValue);
            }
        }

        /// <summary>
        /// Creates a container with a's bounds and passes it to stc together with 1, the angle, a,
        /// EOrder.None and both default indents.
        /// </summary>
        protected CBlock MakeRecursivePartition(CTextBlock a, int angle, float defIndentCols, float defIndentRows)
        {
            CBlock maincontainer = new CBlock();
            a.ComputeBounds();
            maincontainer.Bounds = a.Bounds;
            stc(maincontainer, 1, angle, a, EOrder.None, defIndentCols, defIndentRows);
            return maincontainer;
        }

        protected CBlock MakeRecursivePartition(CTextBlock a, int angle, float div, float defIndentCols, float defIndentRows)
        {
            CBlock maincontainer = new CBlock();
            a.ComputeBounds();
            maincontainer.Bounds = a.Bounds;
            CBlock colcontainer, rowcontainer;
            // When this stc overload returns true, a's items are iterated as CTextBlock, and each
            // gets its own child CBlock handled as in the first overload. Otherwise a single child
            // CBlock takes the whole of a. The foreach cast requires every item to be a
            // CTextBlock.
            if (stc(a, div, true))
            {
                foreach (CTextBlock cb in a.list)
                {
                    colcontainer = new CBlock();
                    maincontainer.AddItem(colcontainer);
                    stc(colcontainer, 1, angle, cb, EOrder.None, defIndentCols, defIndentRows);
                }
            }
            else
            {
                rowcontainer = new CBlock();
                maincontainer.AddItem(rowcontainer);
                stc(rowcontainer, 1, angle, a, EOrder.None, defIndentCols, defIndentRows);
            }
            return maincontainer;
        }

        protected virtual void FillCellText(CMergedRegion a)
        {
        }

        /// <summary>
        /// Groups the paragraphs of tb into column blocks by vertical gap and makes one rotated
        /// text shape for each group. Partition blocks are grouped separately by recursion.
        /// </summary>
        protected void CreateShapeTextItems(CTextBlock tb, int shapeTextAngle, float defIndentCols)
        {
            CBlock tempBlock = new CBlock();
            CParagraph prevBlock = null;
            CTextBlock ctb = null;

            foreach (CFrame item in tb.list)
            {
                // A partition or any non-paragraph item clears prevBlock, so the next paragraph
                // always opens a new column.
                if (item is CTextBlock && (item as CTextBlock).type == EBlockType.Partition)
                {
                    foreach (CTextBlock b1 in (item as CTextBlock).list)
                        CreateShapeTextItems(b1, shapeTextAngle, defIndentCols);
                    prevBlock = null;
                    continue;
                }

                if (item is CParagraph)
                {
                    var limitingBlock = item as CParagraph;
                    // A new column opens when the gap prev.Bottom minus Top exceeds defIndentCols.
                    // Example: 500 - 490 = 10 stays in one column with threshold 12 and splits
                    // with threshold 8.
                    if (prevBlock == null || prevBlock.Bottom - limitingBlock.Top > defIndentCols)
                    {
                        ctb = new CTextBlock(tb, EBlockType.Column);
                        tempBlock.AddItem(ctb);
                    }
                    ctb.list.Add(limitingBlock);
                    prevBlock = limitingBlock;
                }
                else
                    prevBlock = null;
            }

            //create new shape for each CTextBlock in temp block
            CShapeText el;
            PrivovanSoft.Document.Drawing.ShapeText st;
            // Each column becomes a group shape at the origin with zero size and an empty outline
            // fill. It is wrapped in a CShapeText in _shapeItems with the column's ZOrder and the
            // angle, uses FitShapeToText and zero margins, and is filled by FillColumnText.
            foreach (CTextBlock gruppy_bloki in tempBlock.list)
            {
                gruppy_bloki.ComputeBounds();
                var shapeGroup = new Shape(_document, new GroupLayout(new Point(0, 0), new Size(0, 0)));
                shapeGroup.Outline.Fill.SetEmpty();

                el = new CShapeText(shapeGroup);
                _shapeItems.AddItem(el);
                el.ZOrder = gruppy_bloki.ZOrder;
                el.Angle = shapeTextAngle;
                st = shapeGroup.Text;
                st.AutoFit = ShapeAutoFit.FitShapeToText;
                st.Margins = new Padding(0);
                
                FillColumnText(st.Blocks, gruppy_bloki, false);

                // position should be set after all texts are added !
                switch (shapeTextAngle)
                {
                    // SKRect takes left, top, right, bottom, with bottom below top. At 90 the x
                    // position comes from page width minus the block's Top, and the block's height
                    // and width trade roles. 270 mirrors this using page height. Width gets 1%
                    // slack, so 200 becomes 202.
                    case 90:
                        st.TextDirection = TextDirection.BottomToTop;
                        el.Bounds = new SKRect(
                            pageSize.Width - gruppy_bloki.Top, gruppy_bloki.Right,
                            pageSize.Width - gruppy_bloki.Top + gruppy_bloki.Height,
                            gruppy_bloki.Right - gruppy_bloki.Width * 1.01f);
                        break;
                    case 270:
                        st.TextDirection = TextDirection.TopToBottom;
                        el.Bounds = new SKRect(
                            gruppy_bloki.Bottom, pageSize.Height - gruppy_bloki.Left,
                            gruppy_bloki.Bottom + gruppy_bloki.Height,
                            pageSize.Height - gruppy_bloki.Left - gruppy_bloki.Width * 1.01f);
                        break;
                    default:
                        st.TextDirection = TextDirection.LeftToRight;
                        el.Bounds = new SKRect(
                            gruppy_bloki.Left, gruppy_bloki.Top,
                            gruppy_bloki.Left + gruppy_bloki.Width * 1.01f,
                            gruppy_bloki.Top - gruppy_bloki.Height);
                        break;
                }
            }
        }

        /// <summary>
        /// Covers w0 units from x0 with copies of a, each w wide and carrying u, s and fc, with the
        /// last copy taking the remainder. Example: w 4 and w0 10 give 0 to 4 and 4 to 10, and w0 3
        /// gives one copy 3 wide. A w of 0 or less would never shrink w0, so it returns first.
        /// </summary>
        private void AddLineChunks(List<CFrame> list, CChunk a, float x0, float w, float w0,
            UnderlineType u, bool s, Color fc)
        {
            CChunk c;
            if (w <= 0)
                return;

            for (; w0 > 0;)
            {
                c = new CChunk(a);
                list.Add(c);
                c.Underline = u;
                c.Strikeout = s;
                c.ForeColor = fc;
                w0 -= w;
                if (w0 < w)
                {
                    w += w0;
                    w0 = 0;
                }
                c.Left = x0;
                c.Right = c.Left + w;
                x0 += w;
            }
        }

        /// <summary>
        /// detect and remove underlines 
        /// </summary>
        /// <param name="a">input</param>
        /// <param name="b">skip lines that do not cross any text</param>
        protected void UnderlinesDetection(CBlock a, bool b)
        {
            // The foreach below casts every item of a to CPolygon. Solid horizontal lines thinner
            // than 3 are taken out of a, and the ones not consumed are put back at the end.
            CChunk c, c1;
            CBlock intr = new CBlock();

            // select solid horizontal lines
            foreach (CPolygon p in a.list)
                if (p.IsSolidHLine && p.linewidth < 3)
                    intr.list.Add(p);

            if (intr.ItemsCount == 0)
                return;

            a.RemoveItems(intr.list);
            intr.SortByVertically(false);

            int i;
            float w, cur, w0;
            float spaceWidth;
            List<CFrame> uncols = new List<CFrame>(), rem = new List<CFrame>();
            UnderlineType u;
            float testBaseline;
            bool fs, strike;

            foreach (CPolygon o in intr.list)
            {
                uncols.Clear();
                CBlock letters = new CBlock();
                // search char intersection
                c1 = null;
                c = null;
                // A chunk qualifies when the line's Top lies above its Bottom and no higher than
                // its XLine, and the colours match. Chunks overlapping the line horizontally are
                // letters. The nearest chunk ending under 5 left of it becomes c1, and the nearest
                // starting under 5 right of it becomes c.
                foreach (CChunk ch in text0.list)
                {
                    if (ch.XLine >= o.Top && ch.Bottom < o.Top && IsSameColor(ch.ForeColor, o.color))
                    {
                        if (ch.Left < o.Right && ch.Right > o.Left)
                            letters.list.Add(ch);
                        else
                        {
                            if (ch.Right < o.Left && o.Left - ch.Right < 5)
                            {
                                if (c1 == null || ch.Right > c1.Right)
                                {
                                    c1 = ch;
                                    continue;
                                }
                            }
                            if (ch.Left > o.Right && ch.Left - o.Right < 5)
                                if (c == null || ch.Left < c.Left)
                                    c = ch;
                        }
                    }
                }

                fs = false;
                if (letters.list.Count > 0)
                {
                    // underline between chars
                    if (o.IntersectWith(a.list, 0) == true)
                        continue; // is table elements

                    letters.ComputeBounds();
                    // The count differs when any chunk besides the letters lies within the line's
                    // width and the letters' height.
                    if (text0.FindItems(null, new SkiaSharp.SKRect(o.Left, letters.Top, o.Left + o.Width, letters.Top - letters.Height), false, true) != letters.list.Count)
                        continue; // other text lies in the line area

                    fs = true;
                    letters.SortByHorizontally(true);
                    for (i = 0; i < letters.list.Count; i++)
                    {
                        c = letters.list[i] as CChunk;
                        // The line is an underline when its Top is below the baseline plus a
                        // quarter of XLine minus Baseline, and a strikeout otherwise. Example:
                        // Baseline 100 and XLine 108 give 102, so 101 underlines and 104 strikes.
                        // A chunk that is already underlined becomes Double.
                        testBaseline = c.XLine - c.Baseline;
                        if (o.Top < c.Baseline + testBaseline / 4f)
                        {
                            if (c.Underline != UnderlineType.None)
                                c.Underline = UnderlineType.Double;
                            else
                                c.Underline = UnderlineType.Single;
                        }
                        else
                            c.Strikeout = true;

                        if (i < letters.list.Count - 1)
                        {
                            c1 = letters.list[i + 1] as CChunk;
                            w = c1.Left - c.Right;
                            spaceWidth = c.PdfFont.GetSpaceWidth(c.FontSize);
                            // A gap narrower than spaceWidth times spacefactor is left open inside
                            // a word or before a filled space. Otherwise it is filled with
                            // space-wide chunks that copy c's marks and take the line's colour.
                            if (w < spaceWidth * spacefactor && (!(c1.FirstInWord || c.LastInWord) || c1.IsFilledSpace))
                                continue;
                            AddLineChunks(uncols, c, c.Right, spaceWidth, w, c.Underline, c.Strikeout, o.color);
                        }
                    }

                    // c and c1 now become the first and last letters, so the sections below extend
                    // the marks past them. The stroke is marked as consumed.
                    c = letters.list[0] as CChunk;
                    c1 = letters.list.Last() as CChunk;
                    rem.Add(o);
                }
                else
                {
                    // With b true, a stroke that crosses no text stays a drawing.
                    if (b == true)
                        continue;
                }
                    
                if (c1 != null)
                {
                    // there is underline after last char in line
                    cur = Math.Max(o.Left, c1.Right);
                    w = o.Right - cur;
                    spaceWidth = c1.PdfFont.GetSpaceWidth(c1.FontSize) * spacefactor;

                    // check distance from right
                    u = UnderlineType.None;
                    strike = false;
                    testBaseline = c1.XLine - c1.Baseline;
                    if (o.Top < c1.Baseline + testBaseline / 4f)
                        u = UnderlineType.Single;
                    else
                        strike = true;
                    if (fs)
                    {
                        if (w >= spaceWidth)
                            AddLineChunks(uncols, c1, cur, spaceWidth, w, u, strike, o.color);
                    }
                    else
                    {
                        // check if underline doesn't intersect other chars and if don't has extra chars - transform to "underline"
                        if (o.IntersectWith(a.list, 0) == true)
                            continue; // is table elements

                        SkiaSharp.SKRect bor = new SkiaSharp.SKRect(cur, c1.Top, cur + w, c1.Top - c1.Height);
                        if (w >= spaceWidth && u == UnderlineType.Single && text0.FindItems(null, bor, true) == 0)
                        {
                            AddLineChunks(uncols, c1, cur, spaceWidth, w, u, false, o.color);
                            rem.Add(o);
                            c = null;
                        }
                        else
                            continue;
                    }
                }

                if (c != null)
                {
                    // there is underline before first char in line
                    cur = o.Left;
                    // The leading part runs from the stroke's left to the earlier of its right and
                    // c's left. Example: left 40, right 200 and c.Left 60 give 20.
                    w0 = Math.Min(o.Right, c.Left) - cur;
                    spaceWidth = c.PdfFont.GetSpaceWidth(c.FontSize) * spacefactor;

                    // check distance from left
                    u = UnderlineType.None;
                    strike = false;
                    testBaseline = c.XLine - c.Baseline;
                    if (o.Top < c.Baseline + testBaseline / 4f)
                        u = UnderlineType.Single;
                    else
                        strike = true;
                    if (fs)
                    {
                        if (w0 >= spaceWidth)
                            AddLineChunks(uncols, c, cur, spaceWidth, w0, u, strike, o.color);
                    }
                    else
                    {
                        // check if underline doesn't intersect other chars and if don't has extra chars - transform to "underline"
                        if (o.IntersectWith(a.list, 0) == true)
                            continue; // is table elements

                        SkiaSharp.SKRect bor = new SkiaSharp.SKRect(cur, c.Top, cur + w0, c.Top - c.Height);
                        if (w0 >= spaceWidth && u == UnderlineType.Single && text0.FindItems(null, bor, true) == 0)
                        {
                            AddLineChunks(uncols, c, cur, spaceWidth, w0, u, false, o.color);
                            rem.Add(o);
                        }
                        else
                            continue;
                    }
                }
                // Filler chunks join the page text. Only consumed strokes are removed from intr
                // before the rest return to a.
                text0.list.AddRange(uncols);
            }

            intr.RemoveItems(rem);
            a.AddItems(intr);
        }

        // util

        private static int CompareByMinPos(COrthoLine a, COrthoLine b)
        {
            return a.minpos.CompareTo(b.minpos);
        }

        /// <summary>
        /// Comparison delegate ordering lines by descending maxpos, done by negating the ascending
        /// comparison.
        /// </summary>
        private static int CompareByMaxPosDescending(COrthoLine a, COrthoLine b)
        {
            return -a.maxpos.CompareTo(b.maxpos);
        }
       
    }
}
