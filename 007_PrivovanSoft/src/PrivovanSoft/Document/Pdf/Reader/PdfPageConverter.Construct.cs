/*
 * Turns the layout frames recovered from a PDF page (paragraphs of text lines and chunks, tables,
 * word art, pictures and polygons) into document-model blocks, inlines and shapes.
 * FillColumnText(BlockCollection, ...) walks a block's frames from top to bottom. It turns
 * vertical gaps into empty paragraphs or SpaceBefore, and hands each CParagraph to FillParagraph
 * and each CTable to CreateTable. CreateTable calls FillColumnText again for the text of each
 * merged region, so nested content goes through the same path. The other FillColumnText overload
 * groups loose chunks into CTextLines first, and the word-art Shape overload reuses FillParagraph
 * for its single line. All members share the converter's _document, _options and _shapeItems, and
 * the shape code also uses cropBox, pageRotation and pageSize.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Common;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Fonts;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.I.Ns;
using SkiaSharp;
using Color = PrivovanSoft.Document.Color;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Purpose: Converts 'pdf' page content to 'DocumentCore'.
    /// </summary>
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// Writes the frame's indents, alignment and line spacing into the paragraph's direct
        /// format, then feeds every chunk of every CTextLine to an afx instance built over
        /// textParag.Inlines, and finally sets the paragraph-mark character format. Left and right
        /// indents are measured against parentFrame. softwrap only has an effect for Left and
        /// Justified alignment, where it enables the stc overload that takes the tabs dictionary.
        /// FillColumnText passes true, and the word-art Shape overload passes false.
        /// </summary>
        protected void FillParagraph(Paragraph textParag, CFrame parentFrame, CParagraph frame, bool softwrap)
        {
            // The working data is edited locally and written back in one step by SetDirectData
            // after the line-spacing choice.
            ParagraphFormatData data = textParag.ParagraphFormat.GetDirectData().Clone();
            // Special indentation is cleared first, so only the Left and Justified branch can give
            // the first line its own indent.
            data.SpecialIndentation = 0;
            data.WidowControl = false;

            bool bJustLineEdges = false;
            switch (frame.Align)
            {
                case CParagraph.Alignment.Left:
                case CParagraph.Alignment.Justified:
                    // The first-line indent is stored relative to the left indent. For example,
                    // FirstLineIndent 90 and LeftIndent 72 give a difference of 18, which is then
                    // rounded with factor 20. The left indent itself is measured from
                    // parentFrame.Left.
                    data.SpecialIndentation = NumericUtils.Round(20, frame.FirstLineIndent - frame.LeftIndent);
                    bJustLineEdges = softwrap;
                    data.LeftIndentation = NumericUtils.Round(20, frame.LeftIndent - parentFrame.Left);
                    // A one-line paragraph gets RightIndentation -1 and keeps whatever Alignment
                    // the cloned data already had.
                    if (frame.list.Count == 1)
                    {
                        data.RightIndentation = -1;
                    }
                    else if (frame.Align == CParagraph.Alignment.Left)
                    {
                        data.RightIndentation = NumericUtils.Round(20, parentFrame.Right - frame.RightIndent);
                        data.Alignment = HorizontalAlignment.Left;
                    }
                    else // CParagraph.Alignment.Justified
                    {
                        // Justified keeps one unit less right indent than Left. With
                        // parentFrame.Right 500 and frame.RightIndent 450, Left rounds 50 and
                        // Justified rounds 49.
                        data.RightIndentation = NumericUtils.Round(20, parentFrame.Right - frame.RightIndent - 1);
                        data.Alignment = HorizontalAlignment.Justify;
                    }
                    break;
                case CParagraph.Alignment.Right:
                    data.LeftIndentation = NumericUtils.Round(20, frame.LeftIndent - parentFrame.Left);
                    data.RightIndentation = NumericUtils.Round(20, parentFrame.Right - frame.RightIndent);
                    data.Alignment = HorizontalAlignment.Right;
                    break;
                case CParagraph.Alignment.Centered:
                    data.LeftIndentation = NumericUtils.Round(20, frame.LeftIndent - parentFrame.Left);
                    data.RightIndentation = NumericUtils.Round(20, parentFrame.Right - frame.RightIndent);
                    data.Alignment = HorizontalAlignment.Center;
                    break;
            }
            // A positive Linespacing is a multiple of single spacing, scaled by 240 as the note
            // says. Zero or a negative value means an exact height taken as the absolute value,
            // and the word-art Shape overload relies on this by storing minus the line height.
            if (frame.Linespacing > 0)
            {
                data.LineSpacingRule = LineSpacingRule.Multiple;
                data.LineSpacing = NumericUtils.Round(240, frame.Linespacing); //240 = 12pt * 20
            }
            else
            {
                data.LineSpacingRule = LineSpacingRule.Exactly;
                data.LineSpacing = NumericUtils.Round(20, Math.Abs(frame.Linespacing));
            }
            textParag.ParagraphFormat.SetDirectData(data);

            // One CharacterFormatData instance is overwritten field by field for each chunk,
            // partly reset for gaps and extra space, and at the end becomes the source of the
            // paragraph-mark format.
            CharacterFormatData chardata = new CharacterFormatData();
            TrueTypeFont lastfont = null;

            afx texts = new afx(_document, textParag.Inlines, _options.KeepCharScaleAndSpacing);

            // The tabs dictionary exists only when bJustLineEdges is set, and only the longer stc
            // overload receives it.
            Dictionary<TabStop, double> tabs = null;
            if (bJustLineEdges)
            {
                tabs = new Dictionary<TabStop, double>();
            }
            for (int lnum = 0; lnum < frame.list.Count; lnum++)
            {
                // Every item of frame.list is treated as a CTextLine.
                CTextLine textLine = frame.list[lnum] as CTextLine;

                // cumulsum is passed by ref to every rounding call for this line, so the running
                // value is shared only within one line and starts again at zero for the next.
                double cumulsum = 0;
                lastfont = null;

                for (int i = 0; i < textLine.list.Count; i++)
                {
                    CChunk mupCharText = textLine[i] as CChunk;
                    // A chunk with a Uri starts a run that SeriesOfElements consumes, advancing i
                    // and updating lastfont and chardata by ref. The i-- cancels the loop's own
                    // increment, so processing resumes at the index SeriesOfElements left in i.
                    if (mupCharText.Uri != null)
                    {
                        Inline inline = SeriesOfElements(textLine, ref i, ref lastfont, ref chardata);
                        texts.stp(inline);
                        i--;
                        continue;
                    }
                    lastfont = mupCharText.PdfFont.DocumentFont;
                    // For forced bold, an installed face of the same family with bold set and the
                    // same italic flag is looked up. If none is found, the chunk's own font is
                    // kept.
                    if (mupCharText.ForceBold)
                    {
                        TrueTypeFont dbf = DocumentCore.InstalledFonts.FindOrDefault(lastfont.FullFontFamily, true, lastfont.IsItalic);
                        lastfont = dbf == null ? lastfont : dbf;
                    }
                    chardata.FontNameASCII = lastfont.FullFontFamily;
                    chardata.FontNameComplexScript = lastfont.FullFontFamily;
                    chardata.FontNameEastAsian = lastfont.FullFontFamily;
                    chardata.FontNameHighANSI = lastfont.FullFontFamily;
                    // A font size below 1 is raised to 1.
                    chardata.Size = Math.Max(1, mupCharText.FontSize);
                    chardata.Bold = lastfont.IsBold;
                    chardata.Italic = lastfont.IsItalic;
                    chardata.UnderlineStyle = mupCharText.Underline;
                    chardata.Strikethrough = mupCharText.Strikeout;
                    chardata.FontColor = mupCharText.ForeColor;
                    chardata.Outline = mupCharText.Outline;
                    // Position is the chunk's baseline offset from the line baseline, so a raised
                    // or lowered chunk keeps its offset within the line.
                    chardata.Position = NumericUtils.Round(2, mupCharText.Baseline - textLine.baseline);
                    // Scaling and spacing start neutral for each chunk and are changed below only
                    // when KeepCharScaleAndSpacing applies.
                    chardata.Scaling = 100;
                    chardata.Spacing = 0;

                    // spacewidth decides whether a gap after a filled-space run is absorbed into
                    // the run. dbcspacewidth times spacefactor is the threshold that turns a gap
                    // between ordinary characters into a separate gap.
                    float spacewidth = mupCharText.PdfFont.GetSpaceWidth(mupCharText.FontSize);
                    float dbcspacewidth = mupCharText.PdfFont.GetPdfSpaceWidth(mupCharText.FontSize);
                    // tabmin and tabmax mark a horizontal gap. If they differ after the branches
                    // below, that gap is emitted separately at the end of this iteration.
                    float tabmin = 0, tabmax = 0;
                    // Consecutive filled-space chunks with the same font, size, underline,
                    // strikeout, color and baseline are merged into one span from mupCharText.Left
                    // to dbright. The scan stops at the first chunk that starts right of dbright.
                    // For example, with dbright 100 and spacewidth 4, a next chunk at 103 extends
                    // the span to 103, while a next chunk at 120 records a gap from 100 to 120.
                    if (mupCharText.IsFilledSpace)
                    {
                        i++;
                        float dbright = mupCharText.Right;
                        for (; i < textLine.list.Count; i++)
                        {
                            var mupNext = textLine.list[i] as CChunk;
                            if (mupNext.Left > dbright)
                            {
                                if (mupNext.Left - dbright <= spacewidth)
                                {
                                    dbright = mupNext.Left;
                                    break;
                                }
                                tabmin = dbright;
                                tabmax = mupNext.Left;
                                break;
                            }
                            else if (mupNext.IsFilledSpace && mupNext.PdfFont == mupCharText.PdfFont && mupNext.FontSize == mupCharText.FontSize && mupNext.Underline == mupCharText.Underline
                                && mupNext.Strikeout == mupCharText.Strikeout && mupNext.ForeColor == mupCharText.ForeColor && mupNext.Baseline == mupCharText.Baseline)
                            {
                                dbright = mupNext.Right; continue;
                            }
                            // Any overlapping chunk that is not a matching filled space ends the
                            // run without consuming it.
                            break;
                        }
                        // The merged span goes to stc. With bJustLineEdges, the call also gets the
                        // paragraph format, frames, tabs and whether this is the first line (lnum
                        // == 0); otherwise it gets only the width.
                        if (bJustLineEdges)
                        {
                            stc(texts, textParag.ParagraphFormat, lastfont, chardata, parentFrame, frame, textLine, tabs, spacewidth, mupCharText.Left, dbright, lnum == 0, ref cumulsum);
                        }
                        else
                        {
                            stc(texts, lastfont, chardata, spacewidth, dbright - mupCharText.Left, ref cumulsum);
                        }
                        // The scan left i on the first chunk outside the run, or on Count. The i--
                        // keeps the outer increment from skipping that chunk.
                        i--;
                    }
                    else
                    {
                        // A positive gap to the next chunk is recorded as a separate gap if it
                        // reaches the threshold, or if it falls on a word boundary and the next
                        // chunk is not a filled space. A smaller gap, or an overlap, instead
                        // becomes letter spacing on this character when KeepCharScaleAndSpacing is
                        // set.
                        if (i < textLine.ItemsCount - 1)
                        {
                            CChunk mupNext = (CChunk)textLine[i + 1];
                            float dbspaceand = mupNext.Left - mupCharText.Right;
                            if (dbspaceand > 0 && (dbspaceand >= dbcspacewidth * spacefactor || (mupNext.FirstInWord || mupCharText.LastInWord) && !mupNext.IsFilledSpace))
                            {
                                tabmin = mupCharText.Right;
                                tabmax = mupNext.Left;
                            }
                            else
                            {
                                if (_options.KeepCharScaleAndSpacing)
                                {
                                    chardata.Spacing = NumericUtils.Round(20, dbspaceand, ref cumulsum);
                                }
                            }
                        }
                        // The predicted width is the font's character width, cut to three
                        // decimals, times FontSize and ScaleX. If the real width is within 20
                        // percent of it, Scaling absorbs the ratio and spacing takes the
                        // remainder. For example, a real width of 6.3 against a predicted 6.0
                        // gives a ratio of 105, scaling 105 and a remainder of 0. At 7.8 against
                        // 6.0, the ratio of 130 is out of range, so Scaling stays 100 and the
                        // whole 1.8 becomes spacing.
                        double dbcharspacing = 0;
                        if (_options.KeepCharScaleAndSpacing)
                        {
                            double origcharwidth = mupCharText.Width;
                            var predictwidth = (int)(lastfont.GetCharWidth(mupCharText.chunk) * 1000) / 1000d * mupCharText.FontSize * mupCharText.ScaleX;
                            // A predicted width of zero skips the adjustment, so dbcharspacing
                            // stays 0.
                            if (predictwidth != 0)
                            {
                                var dbxratio = origcharwidth / predictwidth * 100;
                                if (Math.Abs(100 - dbxratio) < 20)
                                {
                                    int scaling = (int)Math.Round(dbxratio);
                                    // Scaling includes the chunk's ScaleX, while the remainder
                                    // below uses only the rounded ratio held in scaling.
                                    chardata.Scaling = (int)Math.Round(mupCharText.ScaleX * dbxratio);
                                    dbcharspacing = NumericUtils.Round(20, origcharwidth - predictwidth * scaling / 100, ref cumulsum);
                                }
                                else
                                {
                                    dbcharspacing = NumericUtils.Round(20, origcharwidth - predictwidth, ref cumulsum);
                                }
                            }
                        }
                        // A chunk code that needs two UTF-16 units is split, and both halves are
                        // sent with the same format and spacing.
                        if (mupCharText.IsSurrogatePair)
                        {
                            char[] sp = CharUtils.UnicodeToSurrogatePair(mupCharText.chunk);
                            texts.stp(sp[0], chardata, dbcharspacing);
                            texts.stp(sp[1], chardata, dbcharspacing);
                        }
                        else
                        {
                            texts.stp((char)mupCharText.chunk, chardata, dbcharspacing);
                        }
                    }

                    // A recorded gap is sent without underline, bold, italic, outline, spacing or
                    // scaling. The font, size, color and strikethrough of the preceding chunk are
                    // kept, and the next chunk sets all these fields again.
                    if (tabmin != tabmax)
                    {
                        chardata.UnderlineStyle = UnderlineType.None;
                        chardata.Italic = false;
                        chardata.Bold = false;
                        chardata.Outline = false;
                        chardata.Spacing = 0;
                        chardata.Scaling = 100;
                        if (bJustLineEdges)
                        {
                            stc(texts, textParag.ParagraphFormat, lastfont, chardata, parentFrame, frame, textLine, tabs, spacewidth, tabmin, tabmax, lnum == 0, ref cumulsum);
                        }
                        else
                        {
                            stc(texts, lastfont, chardata, spacewidth, tabmax - tabmin, ref cumulsum);
                        }
                    }
                }
                // Positive ExtraSpace appends one more plainly formatted item with texts.stp(1,
                // chardata). Its spacing carries ExtraWidth only for non-justified paragraphs when
                // KeepCharScaleAndSpacing is set.
                if (textLine.ExtraSpace > 0)
                {
                    chardata.Italic = chardata.Bold = false;
                    chardata.UnderlineStyle = UnderlineType.None;
                    chardata.Strikethrough = false;
                    chardata.Scaling = 100;

                    chardata.Spacing = 0;
                    if (frame.Align != CParagraph.Alignment.Justified && _options.KeepCharScaleAndSpacing)
                    {
                        chardata.Spacing = NumericUtils.Round(20, textLine.ExtraWidth, ref cumulsum);
                    }

                    // When no font is known for this line, or the font has no metrics for
                    // character code 32, a face of the installed default family is chosen from the
                    // bold and italic flags.
                    if (lastfont == null || lastfont.GetMetrics(32) == null)
                    {
                        if (chardata.Bold == true && chardata.Italic == true && DocumentCore.InstalledFonts.DefaultFamily.BoldItalic != null)
                        {
                            lastfont = DocumentCore.InstalledFonts.DefaultFamily.BoldItalic;
                        }
                        else if (chardata.Bold == true && DocumentCore.InstalledFonts.DefaultFamily.Bold != null)
                        {
                            lastfont = DocumentCore.InstalledFonts.DefaultFamily.Bold;
                        }
                        else if (chardata.Italic == true && DocumentCore.InstalledFonts.DefaultFamily.Italic != null)
                        {
                            lastfont = DocumentCore.InstalledFonts.DefaultFamily.Italic;
                        }
                        else
                        {
                            lastfont = DocumentCore.InstalledFonts.DefaultFamily.Regular;
                        }
                        // The font names are changed on a clone, so the instance passed earlier to
                        // texts.stp is left unchanged.
                        chardata = chardata.Clone();
                        chardata.FontNameASCII = lastfont.FontFamily;
                        chardata.FontNameComplexScript = lastfont.FontFamily;
                        chardata.FontNameEastAsian = lastfont.FontFamily;
                        chardata.FontNameHighANSI = lastfont.FontFamily;
                    }
                    texts.stp(1, chardata);
                }
            }
            // After all lines, texts.stq runs, and stp without arguments runs only when
            // KeepCharScaleAndSpacing is set.
            texts.stq();
            if (_options.KeepCharScaleAndSpacing)
                texts.stp();
            if (chardata != null)
            {
                // The paragraph mark keeps the last font only if it is a system font. Otherwise a
                // default-family face matching the last bold and italic flags replaces it.
                if (lastfont == null || !lastfont.IsSystem)
                {
                    if (chardata.Bold == true && chardata.Italic == true && DocumentCore.InstalledFonts.DefaultFamily.BoldItalic != null)
                    {
                        lastfont = DocumentCore.InstalledFonts.DefaultFamily.BoldItalic;
                    }
                    else if (chardata.Bold == true && DocumentCore.InstalledFonts.DefaultFamily.Bold != null)
                    {
                        lastfont = DocumentCore.InstalledFonts.DefaultFamily.Bold;
                    }
                    else if (chardata.Italic == true && DocumentCore.InstalledFonts.DefaultFamily.Italic != null)
                    {
                        lastfont = DocumentCore.InstalledFonts.DefaultFamily.Italic;
                    }
                    else
                    {
                        lastfont = DocumentCore.InstalledFonts.DefaultFamily.Regular;
                    }
                    chardata.FontNameASCII = lastfont.FontFamily;
                    chardata.FontNameComplexScript = lastfont.FontFamily;
                    chardata.FontNameEastAsian = lastfont.FontFamily;
                    chardata.FontNameHighANSI = lastfont.FontFamily;
                }
                // The mark drops underline, strikethrough, scaling and spacing, and gets its own
                // clone of the format.
                chardata.UnderlineStyle = UnderlineType.None;
                chardata.Strikethrough = false;
                chardata.Scaling = 100;
                chardata.Spacing = 0;
                textParag.CharacterFormatForParagraphMark.SetDirectData(chardata.Clone());
            }
        }

        /// <summary>
        /// Builds CTextLines from the loose chunks of source and merges lines that share a vertical
        /// band. Lines that form a band, with any chunks accepted into them, are appended to
        /// target. Lines touching more than one band, and chunks that do not fit their band, are
        /// collected into the returned block, with their chunks sorted left to right.
        /// </summary>
        protected virtual CTextBlock FillColumnText(CTextBlock target, CTextBlock source, int depth)
        {
            CTextBlock target_items = new CTextBlock();
            // After sorting by baseline, chunks with exactly equal baselines form one run. Each
            // run is sorted horizontally and cut wherever the font size changes. For example,
            // sizes 12, 12, 9, 12 on one baseline give three CTextLines: [12, 12], [9] and [12].
            source.SortByBaseline();
            
            //to create 'CTextLine' objects.
            int i = 0;
            while (i < source.list.Count)
            {
                // cur_line_items only holds one baseline run so it can be sorted; it is not kept.
                CTextBlock cur_line_items = new CTextBlock(null, EBlockType.Unknown);

                float baseline = (source[i] as CChunk).Baseline;
                do
                {
                    cur_line_items.list.Add(source[i]);
                    i++;
                } while (i < source.list.Count && (source[i] as CChunk).Baseline == baseline);
                cur_line_items.SortByHorizontally(true);
                //---------------------------------------
                CChunk last_ti = null;
                CTextLine textline = null;
                foreach (CChunk ti in cur_line_items.list)
                {
                    if (textline == null || ti.FontSize != last_ti.FontSize)
                    {
                        textline = new CTextLine(null);
                        target_items.list.Add(textline);
                        // Each new CTextLine takes the baseline of its first chunk.
                        textline.baseline = ti.Baseline;
                    }
                    last_ti = ti;
                    textline.list.Add(last_ti);
                }
            }
            //---------------------------------------------------
            foreach (CTextLine i2 in target_items.list)
            {
                // Bounds and stats must be computed before the band test, which reads Top and
                // LowerBaseline.
                i2.ComputeBounds();
                i2.ComputeStats();
            }
            CTextBlock target2 = new CTextBlock();
            List<CFrame> horlines = new List<CFrame>();

            // Lines are visited in the order set by SortByCharNumber, so earlier lines claim bands
            // first.
            target_items.SortByCharNumber();

            List<CFrame> insline = new List<CFrame>();
            List<CFrame> notinsline = new List<CFrame>();

            // This loop runs once with vert_correction equal to 1. Two lines count as sharing a
            // band only if they overlap vertically by more than that margin, with Top above
            // LowerBaseline in these coordinates.
            for (float vert_correction = 1; vert_correction > 0; vert_correction--)
            {
                for (i = 0; i < target_items.list.Count; i++)
                {
                    CTextLine curline = (CTextLine)target_items.list[i];
                    CTextLine horline = null;
                    bool overlines = false;
                    // The number of bands curline overlaps decides its fate. With none, it becomes
                    // a new band. With exactly one, its chunks are split between that band and a
                    // new line. With two or more, it moves whole into target2 and its parent is
                    // cleared.
                    for (int ii = 0; ii < horlines.Count; ii++)
                    {
                        CTextLine hline = (CTextLine)(horlines[ii]);
                        if (curline.Top - vert_correction > hline.LowerBaseline && curline.LowerBaseline < hline.Top - vert_correction)
                        {
                            if (horline == null)
                            {
                                horline = hline;
                            }
                            else  // (horline != null)
                            {
                                overlines = true;
                                break;
                            }
                        }
                    }
                    if (overlines)
                    {
                        curline.parent = null;
                        target2.AddItem(curline);
                    }
                    else if (horline == null)
                    {
                        horlines.Add(curline);
                    }
                    else
                    {
                        for (int ii = 0; ii < curline.list.Count; ii++)
                        {
                            CChunk curchunk = (CChunk)(curline.list[ii]);
                            // stc decides per chunk whether it joins horline. Accepted chunks
                            // extend that band, whose bounds and stats are recomputed; the rest
                            // form a new CTextLine in target2. The two lists are cleared so they
                            // can be reused for the next line.
                            if (stc(horline, curchunk))
                            {
                                insline.Add(curchunk);
                            }
                            else
                            {
                                notinsline.Add(curchunk);
                            }
                        }
                        if (insline.Count > 0)
                        {
                            horline.list.AddRange(insline);
                            horline.ComputeBounds();
                            horline.ComputeStats();
                        }
                        if (notinsline.Count > 0)
                        {
                            CTextLine notline = new CTextLine(null);
                            notline.list.AddRange(notinsline);
                            notline.ComputeBounds();
                            notline.ComputeStats();
                            target2.AddItem(notline);
                        }
                        insline.Clear();
                        notinsline.Clear();
                    }
                }
            }
            //formation of the final state:
            foreach (CTextLine i2 in horlines)
            {
                // In the final state, bands and leftover lines are each sorted left to right. Only
                // the bands go into target.
                i2.SortByHorizontally(true);

            }
            target.list.AddRange(horlines);
            foreach (CTextLine i2 in target2.list)
            {
                i2.SortByHorizontally(true);
            }
            return target2;
        }

        /// <summary>
        /// Converts each frame of the block in order into blocks appended to target. Vertical gaps
        /// become empty paragraphs and SpaceBefore. When newcolumn is set, a single ColumnBreak
        /// goes into the first block created, and the flag is then cleared.
        /// </summary>
        protected void FillColumnText(BlockCollection target, CTextBlock frames, bool newcolumn)
        {
            // textparent is true only when the block's parent is a Partition. It controls how
            // empty paragraphs are created and whether shapes are anchored into paragraphs.
            bool textparent = frames.parent != null && frames.parent.type == EBlockType.Partition;

            List<CFrame> citems = new List<CFrame>();

            for (int i = 0; i < frames.ItemsCount; i++)
            {
                CFrame curframe = frames[i];
                // The gap is measured from the previous frame's bottom, or from the block's top
                // for the first frame. Coordinates grow upward, so a previous bottom of 600 and a
                // current top of 580 give a gap of 20.
                float prevbottom = (i > 0 ? frames[i - 1].Bottom : frames.Top);
                double dbdif = prevbottom - curframe.Top;
                int emptypara = 0;

                if (dbdif >= 0.05) //create empty paragraphs:
                {
                    if (!textparent)
                    {
                        // CreateEmptyParagraphs consumes part of dbdif by ref and returns how many
                        // paragraphs it appended to target.
                        emptypara = CreateEmptyParagraphs(target, ref dbdif, 12, 6, !(curframe is CParagraph));
                    }
                    else
                    {
                        emptypara = CreateEmptyParagraphs(target, ref dbdif, 12, 6, newcolumn || !(curframe is CParagraph));
                        if (newcolumn && emptypara > 0)
                        {
                            // The column break goes into the first of the empty paragraphs just
                            // added, at index Count - emptypara, and the flag is cleared so no
                            // second break is inserted.
                            Paragraph parag = (Paragraph)target[target.Count - emptypara];
                            SpecialCharacter brkcol = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                            parag.Inlines.Add(brkcol);
                            newcolumn = false;
                        }
                    }
                }
                // A gap below 0.05, including a negative overlap, becomes zero spacing, and all of
                // it is carried as leftover. A larger gap is rounded with factor 20, and the
                // rounding remainder goes to leftover. The leftover then shifts this frame's Top
                // and Bottom.
                double leftover = 0;
                if (dbdif < 0.05)
                {
                    leftover = dbdif;
                    dbdif = 0;
                }
                else
                {
                    dbdif = (float)NumericUtils.Round(20, dbdif, ref leftover);
                }
                curframe.Top += (float)leftover;
                curframe.Bottom += (float)leftover;
                if (curframe is CParagraph)
                {
                    Paragraph textParag = new Paragraph(_document);
                    target.Add(textParag);
                    textParag.ParagraphFormat.SpaceBefore = dbdif;
                    textParag.ParagraphFormat.SpaceAfter = 0;

                    if (newcolumn)
                    {
                        SpecialCharacter brkcol = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                        textParag.Inlines.Add(brkcol);
                        newcolumn = false;
                    }
                    // Anchoring is skipped for the first frame unless empty paragraphs were
                    // inserted before it. The search rectangle spans the block's width, from the
                    // frame top plus the gap down to the frame's bottom. It is extended to the
                    // block's bottom for the last frame, or to the top of a following
                    // non-paragraph frame.
                    if (_options.ShapeAnchoring & textparent)
                    {
                        if (i > 0 || emptypara > 0)
                        {
                            CParagraph prev = (CParagraph)curframe;
                            float dbextra = 0;
                            if (i == frames.ItemsCount - 1)
                            {
                                dbextra = prev.Bottom - frames.Bottom; //(after last paragraph)
                            }
                            else if (!(frames[i + 1] is CParagraph))
                            {
                                dbextra = prev.Bottom - frames[i + 1].Top;
                            }
                            SKRect rect = new SKRect(frames.Left, prev.Top + (float)dbdif, frames.Left + frames.Width, prev.Top - prev.Height - dbextra);
                            // Shapes found in the rectangle are removed from _shapeItems, so no
                            // later paragraph picks them up again. They are added as anchored
                            // inlines before FillParagraph writes the text, and citems is cleared
                            // so it can be reused.
                            if (_shapeItems.FindItems(citems, rect, false) > 0)
                            {
                                _shapeItems.RemoveItems(citems);
                                foreach (Inline element in CreateAnchoredShapeInlines(citems, rect, _options.ShapeGrouping))
                                    textParag.Inlines.Add(element);
                                citems.Clear();
                            }
                        }
                    }
                    // FillParagraph measures the paragraph's indents against this whole block.
                    FillParagraph(textParag, frames, (CParagraph)curframe, true);
                }
                else if (curframe is CTable)
                {
                    // A table in a new column gets its break in a separate paragraph placed before
                    // it. That paragraph has exact spacing 1 and no space before or after.
                    if (newcolumn)
                    {
                        Paragraph textparag2 = new Paragraph(_document);
                        target.Add(textparag2);
                        textparag2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
                        textparag2.ParagraphFormat.LineSpacing = 1;
                        textparag2.ParagraphFormat.SpaceBefore = 0;
                        textparag2.ParagraphFormat.SpaceAfter = 0;

                        SpecialCharacter brkcol = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                        textparag2.Inlines.Add(brkcol);
                        newcolumn = false;
                    }
                    // A paragraph takes the rounded gap as SpaceBefore. A table instead has its
                    // frame shifted by the gap before CreateTable, on top of the leftover already
                    // applied.
                    curframe.Top += (float)dbdif;
                    curframe.Bottom += (float)dbdif;
                    CreateTable(target, frames, curframe as CTable);
                }
            }
        }

        /// <summary>
        /// A border that is null or has an empty color is skipped. A double line maps to
        /// DoubleSolid and any other line to Single, with the width rounded with factor 20.
        /// </summary>
        void SetBorder(CCellBorder cb, MultipleBorderTypes mbt, MultipleBorders borders)
        {
            if (cb == null || cb.color == Color.Empty) return;
            BorderStyle style = cb.doubleline ? BorderStyle.DoubleSolid : BorderStyle.Single;
            borders.SetBorders(mbt, style, cb.color, NumericUtils.Round(20, cb.width_pt));
        }

        /// <summary>
        /// Appends a fixed-layout table, indented from the parent's left edge and with zero
        /// padding, and builds one row of exact height per CTableRow. Columns are walked in steps
        /// of region.mc, so a merged run of columns becomes a single cell with a ColumnSpan.
        /// </summary>
        protected void CreateTable(BlockCollection target, CFrame parent, CTable child)
        {
            PrivovanSoft.Document.Tables.Table newtable = new Document.Tables.Table(_document);
            target.Add(newtable);
            newtable.TableFormat.IndentFromLeft = NumericUtils.Round(20, child.Left - parent.Left);
            newtable.TableFormat.Alignment = HorizontalAlignment.Left;
            newtable.TableFormat.AutomaticallyResizeToFitContents = false;
            newtable.TableFormat.DefaultCellPadding = new Padding() { Left = 0, Right = 0, Top = 0, Bottom = 0 };
            for (int i = 0; i < child.RowCount; i++)
            {
                CTableRow crow = child.GetRow(i);
                TableRow newrow = new TableRow(_document);
                newtable.Rows.Add(newrow);
                newrow.RowFormat.Height = new TableRowHeight(NumericUtils.Round(20, crow.height), HeightRule.Exact);
                newrow.RowFormat.RepeatOnEachPage = false;
                newrow.RowFormat.AllowBreakAcrossPages = false;
                int colnum = 0;
                while (colnum < crow.ColCount)
                {
                    CMergedRegion region = crow[colnum].region;
                    TableCell newcell = new TableCell(_document);
                    newrow.Cells.Add(newcell);
                    newcell.CellFormat.PreferredWidth = new TableWidth(NumericUtils.Round(20, region.Width), TableWidthUnit.Point);
                    if (!(crow[colnum].fillcolor.IsEmpty))
                    {
                        newcell.CellFormat.BackgroundColor = crow[colnum].fillcolor;
                    }
                    newcell.CellFormat.TextDirection = region.textflow;
                    newcell.CellFormat.Padding = new Padding() { Left = 0, Right = 0, Top = 0, Bottom = 0 };

                    SetBorder(region.brdleft, MultipleBorderTypes.Left, newcell.CellFormat.Borders);
                    SetBorder(region.brdright, MultipleBorderTypes.Right, newcell.CellFormat.Borders);

                    // For a region starting at row sr with mr rows, only row sr gets the RowSpan,
                    // the top border and the text, which is filled recursively by FillColumnText.
                    // The later rows get cells carrying only ColumnSpan and the side borders. For
                    // example, sr 2 and mr 3 cover rows 2 to 4.
                    if (region.sr == i)
                    {
                        newcell.RowSpan = region.mr;
                        newcell.ColumnSpan = region.mc;
                        SetBorder(region.brdtop, MultipleBorderTypes.Top, newcell.CellFormat.Borders);
                        if (region.text != null)
                        {
                            FillColumnText(newcell.Blocks, region.text, false);
                        }
                    }
                    else
                    {
                        newcell.ColumnSpan = region.mc;
                    }
                    // The bottom border goes only on the region's last row, sr + mr - 1. In the
                    // example of sr 2 and mr 3, that is row 4.
                    if ((region.sr + region.mr - 1) == i)
                    {
                        SetBorder(region.brdbottom, MultipleBorderTypes.Bottom, newcell.CellFormat.Borders);
                    }

                    colnum += region.mc;
                }
            }
        }

        /// <summary>
        /// Places word art as a floating text shape around the page-rotated center of its bounds.
        /// The chunks are regrouped into a single paragraph with one line, which FillParagraph then
        /// writes into the shape's text box.
        /// </summary>
        ShapeBase Shape(CWordArt src, CFrame parent)
        {
            SKPoint wordart = new SKPoint((src.Left + src.Right) / 2 - cropBox.Left, (src.Bottom + src.Top) / 2 - cropBox.Top);
            // The center is first made relative to cropBox and then mapped for the page rotation.
            // For 90, a point (x, y) becomes (y, page height - x), so (100, 50) on a page 800 high
            // becomes (50, 700).
            switch (pageRotation)
            {
                case 90:
                    wordart = new SKPoint(wordart.Y, pageSize.Height - wordart.X);
                    break;
                case 180:
                    wordart = new SKPoint(pageSize.Width - wordart.X, pageSize.Height - wordart.Y);
                    break;
                case 270:
                    wordart = new SKPoint(pageSize.Width - wordart.Y, wordart.X);
                    break;
            }
            
            // src's items move under a new CParagraph and CTextLine, and src then holds only that
            // paragraph.
            CParagraph posparag = new CParagraph(src);
            CTextLine posline = new CTextLine(posparag);
            posparag.AddItem(posline);
            posline.AddItems(src);
            src.Clear();
            src.AddItem(posparag);
            posline.ComputeBounds();

            posline.baseline = 0;
            // A negative Linespacing makes FillParagraph choose exact spacing equal to the line
            // height. The indents equal the paragraph's own bounds, and the paragraph is passed as
            // both parent and frame, so FillParagraph computes zero left, first-line and right
            // indents.
            posparag.Linespacing = -Math.Abs(posline.Height);
            posparag.ComputeBounds();
            posparag.FirstLineIndent = posparag.Left;
            posparag.LeftIndent = posparag.Left;
            posparag.RightIndent = posparag.Right;

            src.Bounds = new SKRect(wordart.X - posline.Width / 2, wordart.Y + posline.Height / 2, posline.Width + wordart.X - posline.Width / 2,
                -posline.Height + wordart.Y + posline.Height / 2);

            // The position is relative to the parent, with x taken as src.Left - parent.Left and y
            // as parent.Top - src.Top, so y grows downward. Word art uses the negated angle, while
            // the picture and polygon shapes use src.Angle as is.
            Shape shape = new Shape(_document, new GroupLayout(new Document.Drawing.Point(src.Left - parent.Left, parent.Top - src.Top), new Document.Drawing.Size(src.Width, src.Height)));
            shape.Outline.Fill.SetEmpty();
            ShapeText textbox = shape.Text;
            textbox.AutoFit = ShapeAutoFit.FitShapeToText;
            textbox.Margins = new Padding() { Left = 0, Right = 0, Top = 0, Bottom = 0 };
            shape.Rotation = -src.Angle;
            Paragraph textParag = new Paragraph(_document);
            textbox.Blocks.Add(textParag);
            textParag.ParagraphFormat.SpaceBefore = 0;
            textParag.ParagraphFormat.SpaceAfter = 0;
            FillParagraph(textParag, posparag, posparag, false);
            return shape;
        }

        /// <summary>
        /// An image without a Uri becomes a floating PNG picture at the parent-relative offset,
        /// with no outline and with the source's rotation and transparency flag. An image with a
        /// Uri is wrapped in a hyperlink as an inline picture inside a borderless, unfilled shape
        /// of the same size, whose text rotates with the shape.
        /// </summary>
        ShapeBase Shape(CPicture src, CFrame parent)
        {
            //------    raster image   -------
            if (src.Uri == null)
            {
                return new Picture(_document, new GroupLayout(new Document.Drawing.Point(src.Left - parent.Left, parent.Top - src.Top), new Document.Drawing.Size(src.Width, src.Height)), 
                    src.Picture, PictureFormat.Png){ImageData = {HasTransparentPixels = src.HasTransparentPixels}, Outline = { Width = 0 }, Rotation = src.Angle};
            }

            //---------   hyperlink image    -------
            Shape shape = new Shape(_document, new GroupLayout(new Document.Drawing.Point(src.Left - parent.Left, parent.Top - src.Top),
                new Document.Drawing.Size(src.Width, src.Height)));
            shape.Outline.Width = 0;
            shape.Outline.Fill.SetEmpty();
            shape.Fill.SetEmpty();
            shape.Rotation = src.Angle;

            Paragraph parag = new Paragraph(_document);

            Picture image = new Picture(_document, new InlineLayout(new Document.Drawing.Size(src.Width, src.Height)), src.Picture, PictureFormat.Png)
            {
                ImageData = { HasTransparentPixels = src.HasTransparentPixels }
            };

            parag.Inlines.Add(new Hyperlink(_document, src.Uri.URIOrAnchor, new Inline[] { image }));
            shape.Text.Margins = new Padding() { Left = 0, Right = 0, Top = 0, Bottom = 0 };
            shape.Text.RotateWithShape = true;
            shape.Text.Blocks.Add(parag);
            return shape;
        }

        /// <summary>
        /// Builds a custom-geometry shape from the polygon points. src.points must hold at least
        /// one point, since the first point is read unconditionally. Each point is made local by
        /// subtracting Left from x and taking Top minus y. The path is closed only when there are
        /// at least two points and the first equals the last.
        /// </summary>
        ShapeBase Shape(CPolygon src, CFrame parent)
        {
            Shape shape = new Shape(_document, new InlineLayout(new Document.Drawing.Size(src.Width, src.Height)));
            shape.Outline.Fill.SetEmpty();

            //polygon
            CustomPath path = shape.Geometry.SetCustom().AddPath(new Document.Drawing.Size(src.Width, src.Height));
            path.MoveTo(new Document.Drawing.Point(src.points[0].X - src.Left, src.Top - src.points[0].Y));
            for (int i = 1; i < src.points.Length; i++)
            {
                path.AddLine(new Document.Drawing.Point(src.points[i].X - src.Left, src.Top - src.points[i].Y));
            }
            //closepath
            if (src.points.Length > 1 && src.points[0] == src.points[src.points.Length - 1])
            {
                path.ClosePath();
            }
            //fill\stroke
            if (src.stroke)
            {
                // A stroked polygon gets its color and width on the outline. linecap 1 maps to
                // round caps, 2 to square and any other value to flat. linejoin 1 maps to round
                // joins, 2 to bevel and any other value to miter. Dashing is simply on or off. An
                // unstroked polygon is filled solid instead, and its outline stays empty.
                Pen pen = shape.Outline;
                pen.Fill.SetSolid(src.color);
                pen.Width = src.linewidth;
                switch (src.linecap)
                {
                    case 1: pen.CapStyle = LineCapStyle.Round; break;
                    case 2: pen.CapStyle = LineCapStyle.Square; break;
                    default: pen.CapStyle = LineCapStyle.Flat; break;
                }
                pen.DashStyle = src.linedashing ? LineDashStyle.Dash : LineDashStyle.None;
                switch (src.linejoin)
                {
                    case 1: pen.JoinStyle = LineJoinStyle.Round; break;
                    case 2: pen.JoinStyle = LineJoinStyle.Bevel; break;
                    default: pen.JoinStyle = LineJoinStyle.Miter; break;
                }
            }
            else
                shape.Fill.SetSolid(src.color);

            // Without a Uri, the inline layout is swapped for a floating layout at the
            // parent-relative offset.
            if (src.Uri == null) //shape
            {
                shape.Layout = new GroupLayout(new Document.Drawing.Point(src.Left - parent.Left, parent.Top - src.Top),
                    new Document.Drawing.Size(src.Width, src.Height));
                return shape;
            }

            //---------   hyperlink + shape    -------
            Shape backShape = new Shape(_document, new GroupLayout(new Document.Drawing.Point(src.Left - parent.Left, parent.Top - src.Top),
                new Document.Drawing.Size(src.Width, src.Height)));
            backShape.Outline.Width = 0;
            backShape.Outline.Fill.SetEmpty();
            backShape.Fill.SetEmpty();
            Paragraph parag = new Paragraph(_document);
            parag.Inlines.Add(new Hyperlink(_document, src.Uri.URIOrAnchor, new Inline[] { shape }));
            backShape.Text.Margins = new Padding() { Left = 0, Right = 0, Top = 0, Bottom = 0 };
            backShape.Text.RotateWithShape = true;
            backShape.Text.Blocks.Add(parag);
            return backShape;
        }
    }
}
