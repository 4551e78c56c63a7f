/*
 * Turns PDF layout objects (CParagraph, CTextLine, CChunk, CTable, CWordArt, CPicture) into
 * document blocks, inlines and shapes. FillColumnText walks a text block's frames in order,
 * turning the vertical gaps between them into empty paragraphs, SpaceBefore or small shifts. It
 * sends paragraphs to FillParagraph and tables to CreateTable, which calls FillColumnText again
 * for each merged cell's text. FillParagraph sets indents, alignment and line spacing, then writes
 * each chunk through pvj calls on a yo instance. Runs of chunks that share a Uri go to
 * createHyperlink, and horizontal gaps become space runs or left tab stops through the two
 * createTextRun overloads. A lastposix value is passed by reference to every rounding of spacing;
 * it is reset to 0 at the start of each line and after each tab. createWordArt and createPicture
 * build floating shapes.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System.IO;
using System.Drawing;
using Color = PrivovanSoft.Document.Color;
using PrivovanSoft.Document.Pdf.Reader;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// Writes blank space worth dist, measured in widths of spacefactor, by calling in_x.pvj
        /// with a count and the format f. With KeepCharScaleAndSpacing, more than three spaces are
        /// written as a block with zero spacing, and only the remainder carries a spacing value.
        /// Without that option, the whole gap becomes a whole number of spaces, at least one. When
        /// dist is zero or negative, nothing is written in either mode.
        /// </summary>
        void createTextRun(yo in_x, DocumentFont font, CharacterFormatData f, float spacefactor, float dist, ref double lastposix)
        {
            // Если не найден шрифт или не читаются метрики, то устанавливаем шрифт по умолчанию
            if (font == null || font.GetMetrics((char)0x20) == null)
            {
                // Index into DefaultFonts: 2 for bold plus 1 for italic, so bold italic picks
                // entry 3 and plain text picks entry 0.
                int i = 0;
                if (f.Bold == true) i += 2;
                if (f.Italic == true) i += 1;

                font = DocumentCore.InstalledFonts.DefaultFonts[i];
                // The format is cloned so the font name changes below stay local to this call.
                // When no fallback happens, the Spacing writes below do change the caller's
                // object.
                f = f.Clone();
                f.FontNameASCII = font.FontFamily;
                f.FontNameComplexScript = font.FontFamily;
                f.FontNameEastAsian = font.FontFamily;
                f.FontNameHighANSI = font.FontFamily;
                // Space width is the default font's space glyph width per 1000 units, times the
                // font size; a null Size counts as 1.
                spacefactor = font.GetWidth((char)0x20) / 1000f * (float)(f.Size ?? 1);
            }

            // Whole spaces that fit in the gap. For example, dist 20 with spacefactor 4.5 gives
            // cnt 4, which takes the block path below.
            int cnt = (int)(dist / spacefactor);
            if (_options.KeepCharScaleAndSpacing)
            {
                if (cnt > 3)
                {
                    f.Spacing = 0;
                    in_x.pvj(cnt, f);

                    // Keeps only the part shorter than one space, for example 20 % 4.5 = 2.
                    dist %= spacefactor;
                }

                if (dist > 0)
                {
                    // The leftover becomes one space whose spacing is dist minus a space width, so
                    // 2 against 4.5 gives -2.5 before rounding. When cnt was three or fewer, the
                    // whole gap takes this path: 10 against 4.5 gives one space with spacing 5.5.
                    f.Spacing = NumericUtils.Round(20, dist - spacefactor, ref lastposix);
                    in_x.pvj(1, f);
                }
            }
            else
            {
                if (dist > 0)
                {
                    // Spacing is not adjusted here, so a gap narrower than one space still yields
                    // one space, and longer gaps are truncated to whole spaces.
                    if (cnt > 0)
                        in_x.pvj(cnt, f);
                    else
                        in_x.pvj(1, f);
                }
            }
        }

        /// <summary>
        /// Fills the gap from left to right with a left-aligned tab stop, sharing stops across
        /// lines through the tabs map, which stores the smallest start offset seen for each stop.
        /// Small gaps go to the space-only overload instead: those not wider than
        /// vmergenotexactdist, or holding at most three space widths. So do gaps whose end misses
        /// the next stop by more than 1. After a tab is written, lastposix is reset to 0.
        /// </summary>
        void createTextRun(yo in_x, ParagraphFormat paraFormat, DocumentFont font, CharacterFormatData currentChrFormat, CFrame block, CParagraph par, CTextLine line, Dictionary<TabStop, double> tabs, float spacefactor, float left, float right, bool firstLineInCell, ref double lastposix)
        {
            // Only a paragraph's first line in a cell uses left as given. Every other line adds
            // the distance from par.LeftIndent to line.Left.
            if (!firstLineInCell)
                left += line.Left - par.LeftIndent;

            float dist;
            // Runs at most two passes. After a tab to LeftIndent, left is moved to LeftIndent and
            // the remaining gap is checked again, and that second pass either returns or breaks.
            while (true)
            {
                dist = right - left;
                if (!(dist > vmergenotexactdist) || (int)(dist / spacefactor) <= 3)
                {
                    createTextRun(in_x, font, currentChrFormat, spacefactor, dist, ref lastposix);
                    return;
                }

                // On the first line, a gap that crosses par.LeftIndent is split: a tab covers the
                // part up to the indent.
                if (firstLineInCell &&
                    left < par.LeftIndent && right >= par.LeftIndent)
                {
                    in_x.pvj(SpecialCharacterType.Tab, currentChrFormat);
                    left = par.LeftIndent;
                }
                else
                    break;
            }

            // Stop positions are offsets from block.Left, rounded with NumericUtils.Round(20, …),
            // the same rounding FillParagraph uses for LeftIndentation.
            double pos1 = NumericUtils.Round(20, left - block.Left);
            double pos2 = NumericUtils.Round(20, right - block.Left);

            // Only the first custom stop at or after the gap's start is considered. Every path
            // inside the loop returns, so the tab collection is never enumerated further after a
            // stop is added.
            foreach (TabStop tab in paraFormat.Tabs.GetCustomTabs())
            {
                if (tab.Position >= pos1)
                {
                    // Every custom stop reached here must have an entry in tabs. The entry holds
                    // the earliest start offset of a gap that ended at that stop.
                    double nextpos = tabs[tab];
                    // The gap ends before the earliest text that used this stop, so a new stop is
                    // added at pos2 and keyed with pos1. For example, with a stop recorded from
                    // 200, a gap from 120 to 180 adds a stop at 180.
                    if (pos2 < nextpos)
                    {
                        TabStop tabx = new TabStop(pos2, TabStopAlignment.Left);
                        paraFormat.Tabs.Add(tabx);
                        tabs[tabx] = pos1;
                    }
                    else if (Math.Abs(pos2 - tab.Position) > 1)
                    {
                        createTextRun(in_x, font, currentChrFormat, spacefactor, dist, ref lastposix);
                        return;
                    }
                    else
                        tabs[tab] = Math.Min(nextpos, pos1);

                    in_x.pvj(SpecialCharacterType.Tab, currentChrFormat);
                    lastposix = 0;

                    return;
                }
            }

            // No custom stop lies at or after pos1, so a new left stop is created at the gap's
            // end.
            TabStop tabStop = new TabStop(pos2, TabStopAlignment.Left);
            paraFormat.Tabs.Add(tabStop);
            tabs[tabStop] = pos1;

            in_x.pvj(SpecialCharacterType.Tab, currentChrFormat);
            lastposix = 0;
        }

        /// <summary>
        /// Collects the consecutive chunks of line, starting at from, whose Uri compares equal to
        /// the first one. It renders them into a new Hyperlink's DisplayInlines with the same
        /// per-chunk logic as FillParagraph. On return, from points to the first chunk outside the
        /// link, or to ItemsCount. font and currentChrFormat hold the last values used, and the
        /// caller keeps them for the line end and the paragraph mark.
        /// </summary>
        Hyperlink createHyperlink(CTextLine line, ref int from, ref DocumentFont font, ref CharacterFormatData currentChrFormat)
        {
            CChunk ch, ch2;
            yo x;

            URIAction uri = (line[from] as CChunk).Uri;
            Hyperlink hyperlink = new Hyperlink(_document, uri.URIOrAnchor);
            hyperlink.IsBookmarkLink = uri.IsAnchor;
            x = new yo(_document, hyperlink.DisplayInlines, _options.KeepCharScaleAndSpacing);

            float strooff, endroff;
            double lastposix = 0;
            while (from < line.ItemsCount &&
                (line[from] as CChunk).Uri == uri)
            {
                ch = line[from] as CChunk;
                font = ch.PdfFont.DocumentFont;
                if (ch.ForceBold)
                {
                    // A chunk marked ForceBold gets the bold face of the same family and italic
                    // style when one is found; otherwise the original font stays.
                    DocumentFont bold = DocumentCore.InstalledFonts.FindOrDefault(font.FontFamily, true, font.IsItalic, false, false, null, null);
                    font = bold == null ? font : bold;
                }

                // Every field of the format is reset from the chunk here, so values that the
                // spacer code below clears don't carry over into the next chunk.
                currentChrFormat.FontNameASCII = font.FontFamily;
                currentChrFormat.FontNameComplexScript = font.FontFamily;
                currentChrFormat.FontNameEastAsian = font.FontFamily;
                currentChrFormat.FontNameHighANSI = font.FontFamily;
                currentChrFormat.Size = Math.Max(1, ch.FontSize);
                currentChrFormat.Bold = font.IsBold;
                currentChrFormat.Italic = font.IsItalic;
                currentChrFormat.UnderlineStyle = ch.Underline;
                currentChrFormat.Strikethrough = ch.Strikeout;
                currentChrFormat.FontColor = new Color(ch.ForeColor.ToArgb());
                currentChrFormat.Outline = ch.Outline;
                // Position is the chunk baseline's offset from the line baseline, rounded with
                // factor 2.
                currentChrFormat.Position = NumericUtils.Round(2, ch.Baseline - line.baseline);
                currentChrFormat.Scaling = 100;
                currentChrFormat.Spacing = 0;

                // spacewidth is the space glyph's width at this size. pdfspacefactor, multiplied
                // by the spacefactor field, sets the smallest gap that counts as a word space.
                float spacewidth = ch.PdfFont.GetSpaceWidth(ch.FontSize);
                float pdfspacefactor = ch.PdfFont.GetPdfSpaceWidth(ch.FontSize);

                strooff = endroff = 0;

                // A filled space starts a run. Following filled spaces with the same font, size,
                // underline, strikeout, colour and baseline are merged, and the whole span becomes
                // space output.
                if (ch.IsFilledSpace)
                {
                    from++;

                    endroff = ch.Right;
                    while (from < line.ItemsCount)
                    {
                        ch2 = line[from] as CChunk;

                        // When there is a gap after the run, a gap of up to one space width is
                        // absorbed into it. A wider gap is recorded in strooff and endroff for the
                        // spacer step below.
                        if (ch2.Left > endroff)
                        {
                            if (ch2.Left - endroff <= spacewidth)
                                endroff = ch2.Left;
                            else
                            {
                                strooff = endroff;
                                endroff = ch2.Left;
                            }
                            break;
                        }

                        if (ch2.IsFilledSpace && ch2.PdfFont == ch.PdfFont && ch2.FontSize == ch.FontSize &&
                            ch2.Underline == ch.Underline && ch2.Strikeout == ch.Strikeout && ch2.ForeColor == ch.ForeColor &&
                            ch2.Baseline == ch.Baseline)
                        {
                            endroff = ch2.Right;

                            from++;
                        }
                        else
                            break;
                    }

                    createTextRun(x, font, currentChrFormat, spacewidth, endroff - ch.Left, ref lastposix);
                    // Steps back one, because from is incremented at the end of the loop body and
                    // the scan has already moved past the run.
                    from--;
                }
                else
                {
                    // Gap to the next chunk. A spacer is written after the character when the gap
                    // is at least pdfspacefactor times spacefactor, or when any positive gap sits
                    // at a word boundary before a chunk that is not a filled space. Other gaps,
                    // including overlaps, become character spacing only with
                    // KeepCharScaleAndSpacing.
                    if (from < line.ItemsCount - 1)
                    {
                        ch2 = (CChunk)line[from + 1];
                        float dist = ch2.Left - ch.Right;
                        if (dist > 0 && ((dist >= pdfspacefactor * spacefactor) ||
                            ((ch2.FirstInWord || ch.LastInWord) && !ch2.IsFilledSpace)))
                        {
                            strooff = ch.Right;
                            endroff = ch2.Left;
                        }
                        else if (_options.KeepCharScaleAndSpacing)
                            currentChrFormat.Spacing = NumericUtils.Round(20, dist, ref lastposix);
                    }

                    double spacingX = 0;

                    if (_options.KeepCharScaleAndSpacing)
                    {
                        // Horizontal scaling is the drawn width over the font's nominal width, in
                        // percent. Within 20 of 100 it becomes Scaling and the rest goes to
                        // spacing: width 5.5 against 5 gives 110 and residual 5.5 - 5 × 110 / 100
                        // = 0. At 7 against 5 (140), scaling stays 100 and spacing takes the whole
                        // 2.
                        double width = ch.Width;
                        double defwidth = font.GetWidth(ch.chunk) / 1000.0 * ch.FontSize;

                        // A zero nominal width would divide by zero, so scaling and spacing are
                        // left unchanged.
                        if (defwidth != 0)
                        {
                            double scaleX = (double)width / (double)defwidth * 100;

                            if (Math.Abs(100 - scaleX) < 20)
                            {
                                int scaleXasInt = (int)Math.Round(scaleX);
                                currentChrFormat.Scaling = scaleXasInt;

                                spacingX = NumericUtils.Round(20, width - defwidth * scaleXasInt / 100, ref lastposix);
                            }
                            else
                                spacingX = NumericUtils.Round(20, width - defwidth, ref lastposix);
                        }
                    }

                    // A surrogate pair is split into its two UTF-16 code units, and both are
                    // written with the same format and spacing.
                    if (ch.IsSurrogatePair)
                    {
                        char[] chars = CharUtils.Surrogate2Chars(ch.chunk);

                        x.pvj(chars[0], currentChrFormat, spacingX);
                        x.pvj(chars[1], currentChrFormat, spacingX);
                    }
                    else
                        x.pvj((char)ch.chunk, currentChrFormat, spacingX);
                }

                // The recorded gap is written as a plain spacer. Underline, bold, italic, outline,
                // spacing and scaling are cleared, while colour, size and strikethrough stay.
                if (strooff != endroff)
                {
                    currentChrFormat.UnderlineStyle = UnderlineType.None;
                    currentChrFormat.Italic = false;
                    currentChrFormat.Bold = false;
                    currentChrFormat.Outline = false;
                    currentChrFormat.Spacing = 0;
                    currentChrFormat.Scaling = 100;
                    createTextRun(x, font, currentChrFormat, spacewidth, endroff - strooff, ref lastposix);
                }

                from++;
            }

            // Called once after all chunks, followed by pvj with no arguments when
            // KeepCharScaleAndSpacing is set. FillParagraph ends its inlines in the same order.
            x.pvk();
            if (_options.KeepCharScaleAndSpacing)
                x.pvj();

            return hyperlink;
        }

        /// <summary>
        /// Writes one CParagraph into paragraph. First it sets the direct format from the layout
        /// geometry relative to block, then it writes every line's chunks as inlines, then it sets
        /// the paragraph mark's character format. firstLineInCell enables tab stops for
        /// left-aligned or justified paragraphs; FillColumnText passes true and createWordArt
        /// passes false.
        /// </summary>
        protected void FillParagraph(Paragraph paragraph, CFrame block, CParagraph par, bool firstLineInCell)
        {
            CharacterFormatData cnf = new CharacterFormatData();
            CChunk ch, ch2;
            DocumentFont font = null;
            bool useTabs = false;
            // The direct format is cloned, edited, and set back as a whole once alignment and line
            // spacing are decided.
            ParagraphFormatData pfd = paragraph.ParagraphFormat.GetDirectData().Clone();
            pfd.SpecialIndentation = 0;
            pfd.WidowControl = false;
            switch (par.Align)
            {
                case CParagraph.Alignment.Left:
                case CParagraph.Alignment.Justified:
                    // SpecialIndentation is the first line's offset from the left indent, negative
                    // for a hanging first line. For example, FirstLineIndent 60 and LeftIndent 72
                    // give -12 before rounding.
                    pfd.SpecialIndentation = NumericUtils.Round(20, par.FirstLineIndent - par.LeftIndent);
                    useTabs = firstLineInCell;
                    pfd.LeftIndentation = NumericUtils.Round(20, par.LeftIndent - block.Left);
                    // A single-line paragraph gets RightIndentation -1 and keeps the alignment
                    // from the cloned format.
                    if (par.list.Count == 1)
                        pfd.RightIndentation = -1;
                    else if (par.Align == CParagraph.Alignment.Left)
                    {
                        pfd.RightIndentation = NumericUtils.Round(20, block.Right - par.RightIndent);
                        pfd.Alignment = HorizontalAlignment.Left;
                    }
                    else
                    {
                        // Justified paragraphs get one extra unit of right indent compared with
                        // left-aligned ones.
                        pfd.RightIndentation = NumericUtils.Round(20, block.Right - par.RightIndent - 1);
                        pfd.Alignment = HorizontalAlignment.Justify;
                    }
                    break;
                case CParagraph.Alignment.Right:
                    pfd.LeftIndentation = NumericUtils.Round(20, par.LeftIndent - block.Left);
                    pfd.RightIndentation = NumericUtils.Round(20, block.Right - par.RightIndent);
                    pfd.Alignment = HorizontalAlignment.Right;
                    break;
                case CParagraph.Alignment.Centered:
                    pfd.LeftIndentation = NumericUtils.Round(20, par.LeftIndent - block.Left);
                    pfd.RightIndentation = NumericUtils.Round(20, block.Right - par.RightIndent);
                    pfd.Alignment = HorizontalAlignment.Center;
                    break;
            }
            // A positive Linespacing is a multiple, rounded with factor 240. Zero or negative
            // means an exact height of its absolute value, which is how createWordArt gets exact
            // spacing.
            if (par.Linespacing > 0)
            {
                pfd.LineSpacingRule = LineSpacingRule.Multiple;
                pfd.LineSpacing = NumericUtils.Round(240, par.Linespacing);
            }
            else
            {
                pfd.LineSpacingRule = LineSpacingRule.Exactly;
                pfd.LineSpacing = NumericUtils.Round(20, Math.Abs(par.Linespacing));
            }
            paragraph.ParagraphFormat.SetDirectData(pfd);

            yo x = new yo(_document, paragraph.Inlines, _options.KeepCharScaleAndSpacing);

            // The map exists only when useTabs is true, and the tab overload of createTextRun is
            // called only in that case.
            Dictionary<TabStop, double> tabs = null;
            if (useTabs)
                tabs = new Dictionary<TabStop, double>();

            for (int k = 0; k < par.list.Count; k++)
            {
                CTextLine line = par.list[k] as CTextLine;
                float strooff, endroff;

                // lastposix and font are reset for each line, so rounding carries over only within
                // a line, and the line-end fallback below sees that line's last font.
                double lastposix = 0;
                font = null;

                for (int i = 0; i < line.list.Count; i++)
                {
                    ch = line[i] as CChunk;
                    // A chunk with a Uri hands the whole link run to createHyperlink, which moves
                    // i past it. The i-- offsets the loop's i++, so the first chunk after the link
                    // is not skipped.
                    if (ch.Uri != null)
                    {
                        x.pvj(createHyperlink(line, ref i, ref font, ref cnf));
                        i--;
                        continue;
                    }

                    font = ch.PdfFont.DocumentFont;
                    if (ch.ForceBold)
                    {
                        DocumentFont bold = DocumentCore.InstalledFonts.FindOrDefault(font.FontFamily, true, font.IsItalic, false, false, null, null);
                        font = bold == null ? font : bold;
                    }

                    cnf.FontNameASCII = font.FontFamily;
                    cnf.FontNameComplexScript = font.FontFamily;
                    cnf.FontNameEastAsian = font.FontFamily;
                    cnf.FontNameHighANSI = font.FontFamily;
                    cnf.Size = Math.Max(1, ch.FontSize);
                    cnf.Bold = font.IsBold;
                    cnf.Italic = font.IsItalic;
                    cnf.UnderlineStyle = ch.Underline;
                    cnf.Strikethrough = ch.Strikeout;
                    cnf.FontColor = new Color(ch.ForeColor.ToArgb());
                    cnf.Outline = ch.Outline;
                    cnf.Position = NumericUtils.Round(2, ch.Baseline - line.baseline);
                    cnf.Scaling = 100;
                    cnf.Spacing = 0;

                    float spacewidth = ch.PdfFont.GetSpaceWidth(ch.FontSize);

                    float pdfspacefactor = ch.PdfFont.GetPdfSpaceWidth(ch.FontSize);

                    strooff = endroff = 0;

                    if (ch.IsFilledSpace)
                    {
                        i++;

                        endroff = ch.Right;
                        while (i < line.list.Count)
                        {
                            ch2 = line.list[i] as CChunk;

                            if (ch2.Left > endroff)
                            {
                                if (ch2.Left - endroff <= spacewidth)
                                    endroff = ch2.Left;
                                else
                                {
                                    strooff = endroff;
                                    endroff = ch2.Left;
                                }
                                break;
                            }

                            if (ch2.IsFilledSpace && ch2.PdfFont == ch.PdfFont && ch2.FontSize == ch.FontSize &&
                                ch2.Underline == ch.Underline && ch2.Strikeout == ch.Strikeout && ch2.ForeColor == ch.ForeColor &&
                                ch2.Baseline == ch.Baseline)
                            {
                                endroff = ch2.Right;

                                i++;
                            }
                            else
                                break;
                        }

                        // In tab mode the filled span, from ch.Left to endroff, becomes a tab stop
                        // or spaces; k == 0 marks the paragraph's first line.
                        if (useTabs)
                            createTextRun(x, paragraph.ParagraphFormat, font, cnf, block, par, line, tabs, spacewidth, ch.Left, endroff, k == 0, ref lastposix);
                        else
                            createTextRun(x, font, cnf, spacewidth, endroff - ch.Left, ref lastposix);

                        // Offsets the for-loop's increment, because the merge scan left i on the
                        // first chunk that was not merged.
                        i--;
                    }
                    else
                    {
                        if (i < line.ItemsCount - 1)
                        {
                            ch2 = (CChunk)line[i + 1];
                            float dist = ch2.Left - ch.Right;
                            if (dist > 0 && ((dist >= pdfspacefactor * spacefactor) ||
                                ((ch2.FirstInWord || ch.LastInWord) && !ch2.IsFilledSpace)))
                            {
                                strooff = ch.Right;
                                endroff = ch2.Left;
                            }
                            else if (_options.KeepCharScaleAndSpacing)
                                cnf.Spacing = NumericUtils.Round(20, dist, ref lastposix);
                        }

                        double spacingX = 0;

                        if (_options.KeepCharScaleAndSpacing)
                        {
                            double width = ch.Width;
                            // Unlike createHyperlink, the nominal width here includes ch.ScaleX,
                            // and the stored Scaling multiplies ch.ScaleX back in.
                            double defwidth = font.GetWidth(ch.chunk) / 1000.0 * ch.FontSize * ch.ScaleX;

                            if (defwidth != 0)
                            {
                                double scaleX = (double)width / (double)defwidth * 100;

                                if (Math.Abs(100 - scaleX) < 20)
                                {
                                    int scaleXasInt = (int)Math.Round(scaleX);

                                    cnf.Scaling = (int)Math.Round(ch.ScaleX * scaleX);
                                    spacingX = NumericUtils.Round(20, width - defwidth * scaleXasInt / 100, ref lastposix);
                                }
                                else
                                    spacingX = NumericUtils.Round(20, width - defwidth, ref lastposix);
                            }
                        }

                        if (ch.IsSurrogatePair)
                        {
                            char[] chars = CharUtils.Surrogate2Chars(ch.chunk);

                            x.pvj(chars[0], cnf, spacingX);
                            x.pvj(chars[1], cnf, spacingX);
                        }
                        else
                            x.pvj((char)ch.chunk, cnf, spacingX);
                    }

                    if (strooff != endroff)
                    {
                        cnf.UnderlineStyle = UnderlineType.None;
                        cnf.Italic = false;
                        cnf.Bold = false;
                        cnf.Outline = false;
                        cnf.Spacing = 0;
                        cnf.Scaling = 100;

                        if (useTabs)
                            createTextRun(x, paragraph.ParagraphFormat, font, cnf, block, par, line, tabs, spacewidth, strooff, endroff, k == 0, ref lastposix);
                        else
                            createTextRun(x, font, cnf, spacewidth, endroff - strooff, ref lastposix);
                    }
                }

                // Leftover width at the line end becomes one plain space. Its spacing carries
                // ExtraWidth only when the paragraph is not justified and KeepCharScaleAndSpacing
                // is set.
                if (line.ExtraSpace > 0)
                {
                    cnf.Italic = cnf.Bold = false;
                    cnf.UnderlineStyle = UnderlineType.None;
                    cnf.Strikethrough = false;
                    cnf.Scaling = 100;
                    cnf.Spacing = 0;

                    if (par.Align != CParagraph.Alignment.Justified && _options.KeepCharScaleAndSpacing)
                        cnf.Spacing = NumericUtils.Round(20, line.ExtraWidth, ref lastposix);

                    // Bold and Italic were cleared just above, so this fallback always takes
                    // DefaultFonts[0]. cnf is cloned before renaming, so the object already passed
                    // to pvj keeps its font names.
                    if (font == null || font.GetMetrics((char)0x20) == null)
                    {
                        int i = 0;
                        if (cnf.Bold == true) i += 2;
                        if (cnf.Italic == true) i += 1;

                        font = DocumentCore.InstalledFonts.DefaultFonts[i];
                        cnf = cnf.Clone();
                        cnf.FontNameASCII = font.FontFamily;
                        cnf.FontNameComplexScript = font.FontFamily;
                        cnf.FontNameEastAsian = font.FontFamily;
                        cnf.FontNameHighANSI = font.FontFamily;
                    }

                    x.pvj(1, cnf);
                }
            }

            x.pvk();
            if (_options.KeepCharScaleAndSpacing)
                x.pvj();

            // The paragraph mark takes the last character format. It gets a default font when the
            // last font has no FontUri, and underline, strikethrough, scaling and spacing are
            // cleared. A clone is stored, so later edits to cnf don't reach it.
            if (cnf != null)
            {
                if ((font == null || font.FontUri == null))
                {
                    // Same index into DefaultFonts as in createTextRun: 2 for bold plus 1 for
                    // italic.
                    int i = 0;
                    if (cnf.Bold == true) i += 2;
                    if (cnf.Italic == true) i += 1;

                    font = DocumentCore.InstalledFonts.DefaultFonts[i];
                    cnf.FontNameASCII = font.FontFamily;
                    cnf.FontNameComplexScript = font.FontFamily;
                    cnf.FontNameEastAsian = font.FontFamily;
                    cnf.FontNameHighANSI = font.FontFamily;
                }

                cnf.UnderlineStyle = UnderlineType.None;
                cnf.Strikethrough = false;
                cnf.Scaling = 100;
                cnf.Spacing = 0;
                paragraph.CharacterFormatForParagraphMark.SetDirectData(cnf.Clone());
            }
        }

        /// <summary>
        /// Converts the frames of cblock, in order, into blocks, turning the vertical distance
        /// above each frame into empty paragraphs, SpaceBefore or a small shift of the frame. A set
        /// columnBreak is placed on the first paragraph that can take it and then cleared, so it
        /// appears once. Inside a partition, paragraphs may also collect floating shapes that lie
        /// in their area.
        /// </summary>
        protected void FillColumnText(BlockCollection blocks, CTextBlock cblock, bool columnBreak)
        {
            // A parent of type Partition changes how gaps are filled and enables shape anchoring.
            bool inPartition = cblock.parent != null && cblock.parent.type == EBlockType.Partition;

            CFrame item;
            double cv;
            int i;
            Paragraph p, pp;
            int cnt;

            List<CFrame> catchedFrames = new List<CFrame>();

            for (i = 0; i < cblock.ItemsCount; i++)
            {
                item = cblock[i];
                // Gap above the frame: the previous frame's Bottom minus this Top, or the block's
                // Top minus this Top for the first frame. A positive value is empty space between
                // them.
                cv = i > 0 ? cblock[i - 1].Bottom - item.Top : cblock.Top - item.Top;
                cnt = 0;
                // Gaps of at least 0.05 go first to CreateEmptyParagraphs, which takes cv by
                // reference and returns how many paragraphs it added.
                if (cv >= 0.05)
                {
                    if (!inPartition)
                        cnt = CreateEmptyParagraphs(blocks, ref cv, 12, 6, item as CParagraph == null);
                    else
                    {
                        //v поместим в конец пустого абзаца конец колонки
                        cnt = CreateEmptyParagraphs(blocks, ref cv, 12, 6, columnBreak || item as CParagraph == null);
                        // A pending column break goes into the first of the new empty paragraphs,
                        // found cnt positions from the end of blocks.
                        if (columnBreak && cnt > 0)
                        {
                            Paragraph pp2 = (Paragraph)blocks[blocks.Count - cnt];
                            SpecialCharacter sc = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                            pp2.Inlines.Add(sc);

                            columnBreak = false;
                        }
                    }
                }

                double delta = 0;
                // A gap under 0.05 is not kept as spacing; the frame is moved by that amount
                // instead. Larger gaps are rounded, and the rounding remainder in delta moves the
                // frame. The next frame's gap is then measured from the adjusted Bottom.
                if (cv < 0.05)
                {
                    delta = cv;
                    cv = 0;
                }
                else
                    cv = (float)NumericUtils.Round(20, cv, ref delta);

                item.Top = item.Top + (float)delta;
                item.Bottom = item.Bottom + (float)delta;

                if (item as CParagraph != null)
                {
                    p = new Paragraph(_document);
                    blocks.Add(p);
                    p.ParagraphFormat.SpaceBefore = (float)cv;
                    p.ParagraphFormat.SpaceAfter = 0;

                    if (columnBreak)
                    {
                        SpecialCharacter sc = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                        p.Inlines.Add(sc);

                        columnBreak = false;
                    }

                    // With ShapeAnchoring inside a partition, a paragraph collects floating shapes
                    // in its band unless it is the first frame with no empty paragraphs before it.
                    if (_options.ShapeAnchoring && inPartition)
                    {
                        if (i > 0 || cnt > 0)
                        {
                            CParagraph par = (CParagraph)item; RectangleF recandidate;
                            float expand = 0;
                            // The band is extended down to the block's bottom for the last frame,
                            // or to the top of a following non-paragraph frame; otherwise it ends
                            // at the paragraph's bottom.
                            if (i == cblock.ItemsCount - 1)
                                expand = par.Bottom - cblock.Bottom;
                            else if (cblock[i + 1] as CParagraph == null)
                                expand = par.Bottom - cblock[i + 1].Top;

                            // The band spans the block's full width from cv above the paragraph's
                            // top, with a negative height, as for other frames here.
                            recandidate = new RectangleF(cblock.Left, par.Top + (float)cv, cblock.Width, -par.Height - (float)cv - expand);

                            //collect shapes
                            if (_shapeItems.FindItems(catchedFrames, recandidate, false) > 0)
                            {
                                // Caught shapes are removed from _shapeItems so no later band
                                // picks them up again, and they are added as inlines before the
                                // paragraph's text.
                                _shapeItems.RemoveItems(catchedFrames);

                                foreach (Inline item2 in CreateAnchoredShapeInlines(catchedFrames, recandidate, _options.ShapeGrouping))
                                    p.Inlines.Add(item2);

                                catchedFrames.Clear();
                            }
                        }
                    }

                    // Column paragraphs are filled as first lines in a cell, which enables tab
                    // stops for left-aligned and justified text.
                    FillParagraph(p, cblock, (CParagraph)item, true);
                }
                else if (item as CTable != null)
                {
                    // A pending column break goes into its own paragraph before the table, with
                    // exact line spacing of 1 and no space before or after.
                    if (columnBreak)
                    {
                        pp = new Paragraph(_document);
                        blocks.Add(pp);
                        pp.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
                        pp.ParagraphFormat.LineSpacing = 1;

                        pp.ParagraphFormat.SpaceBefore = 0;
                        pp.ParagraphFormat.SpaceAfter = 0;

                        SpecialCharacter sc = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                        pp.Inlines.Add(sc);
                        columnBreak = false;
                    }

                    // The table frame is shifted by the rounded gap cv before CreateTable
                    // positions it.
                    item.Top = item.Top + (float)cv;
                    item.Bottom = item.Bottom + (float)cv;
                    CreateTable(blocks, cblock, item as CTable);
                }
            }
        }

        /// <summary>
        /// Sets one side of a cell border from a layout border. A null border, or one whose colour
        /// is Color.Empty, sets nothing; the point width is rounded with factor 20.
        /// </summary>
        void createTableBorder(CCellBorder brd, MultipleBorderTypes multipleBorderTypes, MultipleBorders multipleBorders)
        {
            if (brd == null || brd.color == System.Drawing.Color.Empty)
                return;

            BorderStyle borderstyle = (BorderStyle)(brd.doubleline ? BorderStyle.Double : BorderStyle.Single);
            multipleBorders.SetBorders(multipleBorderTypes, borderstyle, new Document.Color(brd.color.ToArgb()), NumericUtils.Round(20, brd.width_pt));
        }

        /// <summary>
        /// Builds a fixed-layout table at the frame's left offset from block, with zero padding and
        /// exact, unbreakable row heights, one row per layout row. Merged regions yield one cell in
        /// each row they cover. Only the region's first row gets the row span, top border and text,
        /// which FillColumnText fills. The other covered rows get a cell with the same column span
        /// and no text.
        /// </summary>
        protected void CreateTable(BlockCollection blocks, CFrame block, CTable table)
        {
            CMergedRegion region;
            Document.Tables.Table tb = new Document.Tables.Table(_document);
            blocks.Add(tb);

            tb.TableFormat.IndentFromLeft = NumericUtils.Round(20, table.Left - block.Left);
            tb.TableFormat.Alignment = HorizontalAlignment.Left;
            tb.TableFormat.AutomaticallyResizeToFitContents = false;
            tb.TableFormat.DefaultCellPadding = new Padding(0);

            for (int i = 0; i < table.RowCount; i++)
            {
                CTableRow row = table.GetRow(i);
                Document.Tables.TableRow tbr = new Document.Tables.TableRow(_document);
                tb.Rows.Add(tbr);

                tbr.RowFormat.Height = new TableRowHeight(NumericUtils.Round(20, row.height), HeightRule.Exact);
                tbr.RowFormat.RepeatOnEachPage = false;
                tbr.RowFormat.AllowBreakAcrossPages = false;

                // j jumps by the region's column count, so region.mc must be at least 1 for the
                // loop to move on.
                for (int j = 0; j < row.ColCount; j += region.mc)
                {
                    region = row[j].region;
                    Document.Tables.TableCell tc = new Document.Tables.TableCell(_document);
                    tbr.Cells.Add(tc);

                    tc.CellFormat.PreferredWidth = new TableWidth(NumericUtils.Round(20, region.Width), TableWidthUnit.Point);

                    // The background comes from the cell at column j itself, not from the region.
                    if (row[j].fillcolor.IsEmpty == false)
                    {
                        tc.CellFormat.BackgroundColor = new Document.Color(row[j].fillcolor.ToArgb());
                    }

                    tc.CellFormat.TextDirection = region.textflow;
                    tc.CellFormat.Padding = new Padding(0);
                    // Left and right borders are set on every row the region covers.
                    createTableBorder(region.brdleft, MultipleBorderTypes.Left, tc.CellFormat.Borders);
                    createTableBorder(region.brdright, MultipleBorderTypes.Right, tc.CellFormat.Borders);

                    if (region.sr == i)
                    {
                        tc.RowSpan = region.mr;
                        tc.ColumnSpan = region.mc;
                        createTableBorder(region.brdtop, MultipleBorderTypes.Top, tc.CellFormat.Borders);

                        if (region.text != null)
                            FillColumnText(tc.Blocks, region.text, false);
                    }
                    else
                        tc.ColumnSpan = region.mc;

                    // The bottom border goes only on the region's last row: sr 2 with mr 3 puts it
                    // on row 4.
                    if ((region.sr + region.mr - 1) == i)
                        createTableBorder(region.brdbottom, MultipleBorderTypes.Bottom, tc.CellFormat.Borders);
                }
            }
        }

        /// <summary>
        /// Turns a rotated text line into a floating shape. Its chunks move into a new one-line
        /// CParagraph, which becomes line's only item, and the line's bounds are re-centred on its
        /// original centre. The shape holds one paragraph, filled by FillParagraph with that
        /// CParagraph serving as its own block.
        /// </summary>
        ShapeBase createWordArt(CWordArt line, CFrame block)
        {
            PointF center;
            CParagraph par;
            CTextLine wordartLine;
            Paragraph pp;
            ShapeText st;

            // The centre is taken relative to the crop box, then mapped into the rotated page. For
            // example, at 90 degrees a centre (100, 50) on a page of height 800 becomes (50, 700).
            center = new PointF((line.Left + line.Right) / 2f - cropBox.X, (line.Bottom + line.Top) / 2f - cropBox.Y);
            switch (pageRotation)
            {
                case 90:
                    center = new PointF(center.Y, pageSize.Height - center.X);
                    break;
                case 180:
                    center = new PointF(pageSize.Width - center.X, pageSize.Height - center.Y);
                    break;
                case 270:
                    center = new PointF(pageSize.Width - center.Y, center.X);
                    break;
            }

            par = new CParagraph(line);
            wordartLine = new CTextLine(par);
            par.AddItem(wordartLine);
            wordartLine.AddItems(line);
            // The chunks now belong to wordartLine, and line holds only par, so they are not
            // listed in both places.
            line.Clear();
            line.AddItem(par);
            wordartLine.ComputeBounds();
            // A baseline of 0 and a negative line spacing make FillParagraph use exact spacing
            // equal to the line height, with chunk positions measured from 0.
            wordartLine.baseline = 0;
            par.Linespacing = -Math.Abs(wordartLine.Height);
            par.ComputeBounds();
            // The indents equal par's own edges, so with par as the block, FillParagraph computes
            // a left indentation of zero.
            par.FirstLineIndent = par.Left;
            par.LeftIndent = par.Left;
            par.RightIndent = par.Right;
            // The bounds keep the measured size but are centred on the computed centre, with a
            // negative height.
            line.Bounds = new RectangleF(center.X - wordartLine.Width / 2, center.Y + wordartLine.Height / 2,
                wordartLine.Width, -wordartLine.Height);

            // The shape offset is measured from block's left and top, with the vertical difference
            // reversed so it grows downward from block.Top.
            Shape s = new Shape(_document, new Drawing.GroupLayout(
                new Drawing.Point(line.Left - block.Left, block.Top - line.Top),
                new Drawing.Size(line.Width, line.Height)));
            s.Outline.Fill.SetEmpty();
            st = s.Text;
            st.AutoFit = ShapeAutoFit.FitShapeToText;
            st.Margins = new Padding(0);
            s.Rotation = -line.Angle;

            pp = new Paragraph(_document);
            st.Blocks.Add(pp);
            pp.ParagraphFormat.SpaceBefore = 0;
            pp.ParagraphFormat.SpaceAfter = 0;
            // firstLineInCell false keeps tab stops off for this text.
            FillParagraph(pp, par, par, false);

            return s;
        }

        /// <summary>
        /// Encodes the picture as PNG into a memory stream and disposes the source image, so
        /// rect.Picture can't be used after this call. Without a Uri the result is a floating
        /// picture. With a Uri it is a shape with no outline or fill, whose text holds an inline
        /// picture wrapped in a hyperlink.
        /// </summary>
        ShapeBase createPicture(CPicture rect, CFrame block)
        {
            ShapeBase shape;
            using (MemoryStream ms = new MemoryStream())
            {
                rect.Picture.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                rect.Picture.Dispose();
                if (rect.Uri == null)
                    shape = new Document.Drawing.Picture(_document, new Drawing.GroupLayout(
                        new Document.Drawing.Point(rect.Left - block.Left, block.Top - rect.Top),
                        new Document.Drawing.Size(rect.Width, rect.Height)), ms, PictureFormat.Png)
                    {
                        ImageData = { HasTransparentPixels = rect.HasTransparentPixels },
                        Outline = { Width = 0 },
                        Rotation = rect.Angle
                    };
                else
                {
                    // The linked picture's shape has no outline or fill, zero text margins, and
                    // text that rotates with the shape by rect.Angle.
                    Shape s = new Document.Drawing.Shape(_document, new Drawing.GroupLayout(
                        new Document.Drawing.Point(rect.Left - block.Left, block.Top - rect.Top),
                        new Document.Drawing.Size(rect.Width, rect.Height)));
                    s.Outline.Width = 0;
                    s.Outline.Fill.SetEmpty();
                    s.Fill.SetEmpty();
                    s.Rotation = rect.Angle;

                    Paragraph pp = new Paragraph(_document);

                    Document.Drawing.Picture p = new Document.Drawing.Picture(_document,
                        new Drawing.InlineLayout(new Drawing.Size(rect.Width, rect.Height)), ms, PictureFormat.Png);
                    p.ImageData.HasTransparentPixels = rect.HasTransparentPixels;
                    pp.Inlines.Add(new Hyperlink(_document, rect.Uri.URIOrAnchor, new Inline[] { p }));

                    s.Text.Margins = new Padding(0);
                    s.Text.RotateWithShape = true;
                    s.Text.Blocks.Add(pp);
                    shape = s;
                }
            }

            return shape;
        }
    }
}
