/*
 * Turns the frames of a parsed PDF page into document-model blocks: paragraphs with runs and
 * hyperlinks, tables, and floating shapes. FillColumnText walks a column's frames from top to
 * bottom. It turns each vertical gap into empty paragraphs or SpaceBefore, sends paragraphs to
 * FillParagraph and sends tables to CreateTable, which calls FillColumnText again for the text
 * inside each cell. FillParagraph maps each chunk, which holds one character code, to a character
 * format for an InlineBuilder and turns horizontal gaps into whitespace or tabs; runs of chunks
 * that share a Uri go to CreateHyperlink. CreateShape picks a polygon, picture, text, table or
 * word-art shape for a frame and places it relative to a region; the word-art path reuses
 * FillParagraph. Rounding remainders are passed by ref between NumericUtils.Round calls so that
 * small rounding errors carry into the next value.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System.Linq;

namespace PrivovanSoft.Document.Pdf.Reader
{
    partial class PdfPageConverter
    {
        #region CreateHyperlink
       /// <summary>
       /// Builds one Hyperlink from consecutive chunks starting at c_idx whose Uri equals the first
       /// chunk's Uri; that first chunk must have a non-null Uri, because its URI is read at once.
       /// On return c_idx points just past the link, or equals ItemsCount. This is why
       /// FillParagraph decrements it before continuing. Formatting mirrors FillParagraph, except
       /// that there are no tab stops and the width check ignores ScaleX.
       /// </summary>
       private Hyperlink CreateHyperlink(CTextLine textline, ref int c_idx)
        {
            URIAction linkaction = (textline[c_idx] as CChunk).Uri;
            Hyperlink hyperlink = new Hyperlink(_document, linkaction.URI);
            CharacterFormatData hyperlinkcharacterformat = new CharacterFormatData();
            InlineBuilder hyperlinkbuilder = new InlineBuilder(_document, hyperlink.DisplayInlines, _options.KeepCharScaleAndSpacing);
            // The remainder is local to the link, so spacing rounding inside the link does not
            // affect the surrounding line.
            double codereminder = 0.0;
            // Stops at the end of the line or at the first chunk whose Uri differs, which hands
            // control back to FillParagraph.
            while (c_idx < textline.ItemsCount && (textline[c_idx] as CChunk).Uri == linkaction)
            {
                CChunk chunk = textline[c_idx] as CChunk;

                // With ForceBold, an installed bold face of the same family is looked up, keeping
                // the italic flag. If none is found, the original font stays.
                DocumentFont docfont = chunk.PdfFont.DocumentFont;
                if (chunk.ForceBold)
                {
                    // Use bold styled font instead of original font
                    DocumentFont boldfont = DocumentCore.InstalledFonts.FindOrDefault(docfont.FontFamily, true, docfont.IsItalic, false);
                    if (boldfont != null)
                        docfont = boldfont;
                }
                hyperlinkcharacterformat.FontNameASCII = docfont.FontFamily;
                hyperlinkcharacterformat.FontNameComplexScript = docfont.FontFamily;
                hyperlinkcharacterformat.FontNameEastAsian = docfont.FontFamily;
                hyperlinkcharacterformat.FontNameHighANSI = docfont.FontFamily;
                // The size is clamped to at least 1, so a zero or negative font size from the page
                // still gives a usable size.
                hyperlinkcharacterformat.Size = Math.Max(1, chunk.FontSize);
                hyperlinkcharacterformat.Bold = docfont.IsBold;
                hyperlinkcharacterformat.Italic = docfont.IsItalic;
                hyperlinkcharacterformat.UnderlineStyle = chunk.Underline;
                hyperlinkcharacterformat.Strikethrough = chunk.Strikeout;
                hyperlinkcharacterformat.FontColor = new Color(chunk.ForeColor.ToArgb());
                hyperlinkcharacterformat.Outline = chunk.Outline;
                // Position is the chunk's baseline offset from the line baseline, so superscript-
                // or subscript-like chunks keep their vertical shift.
                hyperlinkcharacterformat.Position = NumericUtils.Round(2, chunk.Baseline - textline.baseline);
                // Scaling and Spacing are reset for every chunk because the format object is
                // reused, and the steps below overwrite both fields.
                hyperlinkcharacterformat.Scaling = 100;
                hyperlinkcharacterformat.Spacing = 0;

                // There are two widths. spaceWidth decides whether a small gap after filled spaces
                // is absorbed and is passed to CreateWhiteSpace. spaceWidthPdf times spacefactor
                // is the threshold above which a gap between glyphs counts as a separate space.
                float spaceWidth = chunk.PdfFont.GetSpaceWidth(chunk.FontSize);
                float spaceWidthPdf = chunk.PdfFont.GetPdfSpaceWidth(chunk.FontSize);

                float gapLeft = 0, gapRight = 0;

                //  image like space
                if (chunk.IsFilledSpace)
                {
                    // Consecutive filled-space chunks with the same font, size, underline,
                    // strikeout, color and baseline merge into one whitespace span. For example,
                    // chunks at [10,14] and [14,18] give newright 18. If the next chunk starts at
                    // 19 with spaceWidth 2, the gap of 1 is absorbed (newright 19). If it starts
                    // at 25, the gap of 7 is recorded as gapLeft 18 and gapRight 25 and emitted
                    // separately.
                    c_idx++;

                    float newright = chunk.Right;
                    for (; c_idx < textline.ItemsCount; c_idx++)
                    {
                        CChunk nextchunk = textline[c_idx] as CChunk;
                        if (nextchunk.Left > newright)
                        {
                            if (nextchunk.Left - newright <= spaceWidth)
                                newright = nextchunk.Left;
                            else
                            {
                                gapLeft = newright;
                                gapRight = nextchunk.Left;
                            }
                            break;
                        }
                        else if (!nextchunk.IsFilledSpace || nextchunk.PdfFont != chunk.PdfFont || nextchunk.FontSize != chunk.FontSize ||
                            nextchunk.Underline != chunk.Underline || nextchunk.Strikeout != chunk.Strikeout || nextchunk.ForeColor != chunk.ForeColor || nextchunk.Baseline != chunk.Baseline)
                            break;
                        else
                            newright = nextchunk.Right;
                    }
                    // The merged span is emitted as one whitespace run with width newright minus
                    // the first chunk's Left.
                    CreateWhiteSpace(hyperlinkbuilder, hyperlinkcharacterformat, spaceWidth, newright - chunk.Left, ref codereminder);
                    // The scan left c_idx on the first chunk it did not merge. Stepping back one
                    // lets the increment at the end of the loop land on that chunk.
                    c_idx--;
                }
                else
                {
                    // The last chunk of a line has no successor, so it gets no gap and no extra
                    // spacing.
                    if (c_idx < textline.ItemsCount - 1)
                    {
                        CChunk nextchunk = (CChunk)textline[c_idx + 1];
                        float delta = nextchunk.Left - chunk.Right;
                        // Because && binds tighter than ||, a positive gap becomes separate
                        // whitespace when it reaches the threshold, or when it falls on a word
                        // boundary and the next chunk is not a filled space (filled spaces emit
                        // their own width). Otherwise the gap, which may be negative, goes into
                        // character Spacing when KeepCharScaleAndSpacing is set.
                        if (delta > 0 && (delta >= spaceWidthPdf * spacefactor || (nextchunk.FirstInWord || chunk.LastInWord) && !nextchunk.IsFilledSpace))
                        {
                            gapLeft = chunk.Right;
                            gapRight = nextchunk.Left;
                        }
                        else if (_options.KeepCharScaleAndSpacing)
                            hyperlinkcharacterformat.Spacing = NumericUtils.Round(2 * 10, delta, ref codereminder);// More exact coordinates.
                    }

                    double charspacing = 0.0;
                    if (_options.KeepCharScaleAndSpacing)
                    {
                        double chunkwidth = chunk.Width;
                        // Glyph width comes in thousandths of the font size. For example, a width
                        // of 500 at 12 pt gives 6.
                        double docfontwidth = docfont.GetWidth(chunk.chunk) / 1000.0 * chunk.FontSize;
                        // A zero font width skips the ratio to avoid dividing by zero, and
                        // charspacing stays 0.
                        if (docfontwidth != 0)
                        {
                            // The drawn width is compared with the font width as a percentage.
                            // Within 20 percent of 100, the rounded ratio becomes Scaling and only
                            // the remainder goes to charspacing. For example, 6.6 against 6 gives
                            // scale 110 and a residual of 0. Outside that band, Scaling stays 100
                            // and the whole difference goes to charspacing.
                            double scale = chunkwidth / docfontwidth * 100.0;
                            if (Math.Abs(100.0 - scale) < 20.0)
                            {
                                int intscale = (int)Math.Round(scale);
                                hyperlinkcharacterformat.Scaling = intscale;
                                charspacing = NumericUtils.Round(2 * 10, chunkwidth - docfontwidth * intscale / 100, ref codereminder);
                            }
                            else
                                charspacing = NumericUtils.Round(2 * 10, chunkwidth - docfontwidth, ref codereminder);
                        }
                    }

                    // A code point above the Basic Multilingual Plane is emitted as its two UTF-16
                    // halves, both with the same format and spacing.
                    if (chunk.IsSurrogatePair)
                    {
                        char[] surrogates = CharUtils.Surrogate2Chars(chunk.chunk);
                        hyperlinkbuilder.AddChar(surrogates[0], hyperlinkcharacterformat, charspacing);
                        hyperlinkbuilder.AddChar(surrogates[1], hyperlinkcharacterformat, charspacing);
                    }
                    else
                        hyperlinkbuilder.AddChar((char)chunk.chunk, hyperlinkcharacterformat, charspacing);
                }

                // Before the gap is emitted, underline, bold, italic, outline, spacing and scaling
                // are cleared so the inserted whitespace carries no decoration. Font, size, color
                // and strikethrough stay from the chunk. The next iteration reassigns all of these
                // fields, so nothing leaks into later characters.
                if (gapLeft != gapRight)
                {
                    // Prepare line style description
                    hyperlinkcharacterformat.UnderlineStyle = UnderlineType.None;
                    hyperlinkcharacterformat.Italic = false;
                    hyperlinkcharacterformat.Bold = false;
                    hyperlinkcharacterformat.Outline = false;
                    hyperlinkcharacterformat.Spacing = 0;
                    hyperlinkcharacterformat.Scaling = 100;
                    // Insert white space
                    CreateWhiteSpace(hyperlinkbuilder, hyperlinkcharacterformat, spaceWidth, gapRight - gapLeft, ref codereminder);
                }

                c_idx++;
            }
            // Pending characters are flushed before ApplyAutoSpacing, so the spacing pass sees
            // every inline of the link.
            hyperlinkbuilder.Flush();
            if (_options.KeepCharScaleAndSpacing)
                hyperlinkbuilder.ApplyAutoSpacing();
            return hyperlink;
        }
        #endregion
        #region FillParagraph
        /// <summary>
        /// Copies a CParagraph's indents, alignment and line spacing, measured relative to region,
        /// into paragraph. It then emits each text line's characters, hyperlinks and gaps. useTabs
        /// is true from FillColumnText and false for word art; it only takes effect for left or
        /// justified alignment, where gaps become tab stops collected in one dictionary for the
        /// paragraph.
        /// </summary>
        protected void FillParagraph(Paragraph paragraph, CFrame region, CParagraph par, bool useTabs)
        {
            bool leftalign = false;

            // Edits go to a clone of the direct format and are applied in one SetDirectData call
            // after alignment and spacing are decided.
            ParagraphFormatData paragraphformat = paragraph.ParagraphFormat.GetDirectData().Clone();
            paragraphformat.SpecialIndentation = 0;
            paragraphformat.WidowControl = false;
            switch (par.Align)
            {
                case CParagraph.Alignment.Left:
                case CParagraph.Alignment.Justified:
                    // A hanging first line gives a negative special indent. For example,
                    // FirstLineIndent 80 and LeftIndent 72 give 8; the reverse gives -8.
                    paragraphformat.SpecialIndentation = NumericUtils.Round(2 * 10, par.FirstLineIndent - par.LeftIndent);
                    leftalign = useTabs;
                    paragraphformat.LeftIndentation = NumericUtils.Round(2 * 10, par.LeftIndent - region.Left);
                    // A single-line paragraph gets RightIndentation -1 and keeps whatever
                    // Alignment the cloned format already had. A justified paragraph with more
                    // lines gets a right indent 1 less than a left-aligned one.
                    if (par.list.Count == 1)
                        paragraphformat.RightIndentation = -1;
                    else if (par.Align == CParagraph.Alignment.Left)
                    {
                        paragraphformat.RightIndentation = NumericUtils.Round(2 * 10, region.Right - par.RightIndent);
                        paragraphformat.Alignment = HorizontalAlignment.Left;
                    }
                    else
                    {
                        paragraphformat.RightIndentation = NumericUtils.Round(2 * 10, region.Right - par.RightIndent - 1);
                        paragraphformat.Alignment = HorizontalAlignment.Justify;
                    }
                    break;
                case CParagraph.Alignment.Right:
                    paragraphformat.LeftIndentation = NumericUtils.Round(2 * 10, par.LeftIndent - region.Left);
                    paragraphformat.RightIndentation = NumericUtils.Round(2 * 10, region.Right - par.RightIndent);
                    paragraphformat.Alignment = HorizontalAlignment.Right;
                    break;
                case CParagraph.Alignment.Centered:
                    paragraphformat.LeftIndentation = NumericUtils.Round(2 * 10, par.LeftIndent - region.Left);
                    paragraphformat.RightIndentation = NumericUtils.Round(2 * 10, region.Right - par.RightIndent);
                    paragraphformat.Alignment = HorizontalAlignment.Center;
                    break;
            }
            // A positive Linespacing is a multiple, for example 1.15. Zero or a negative value is
            // an exact height taken as its absolute value, for example -14 becomes exactly 14.
            // Word art relies on this by storing its line height negated.
            if (par.Linespacing > 0)
            {
                paragraphformat.LineSpacingRule = LineSpacingRule.Multiple;
                paragraphformat.LineSpacing = NumericUtils.Round(12 * 20, par.Linespacing);
            }
            else
            {
                paragraphformat.LineSpacingRule = LineSpacingRule.Exactly;
                paragraphformat.LineSpacing = NumericUtils.Round(2 * 10, Math.Abs(par.Linespacing));
            }
            paragraph.ParagraphFormat.SetDirectData(paragraphformat);

            CharacterFormatData characterformat = new CharacterFormatData();
            InlineBuilder builder = new InlineBuilder(_document, paragraph.Inlines, _options.KeepCharScaleAndSpacing);
            // The tab dictionary exists only in tab mode and is shared by every CreateTabsSpace
            // call for this paragraph.
            Dictionary<TabStop, double> tabs = null;
            if (leftalign)
                tabs = new Dictionary<TabStop, double>();
            for (int line_idx = 0; line_idx < par.list.Count; line_idx++)
            {
                CTextLine textline = par.list[line_idx] as CTextLine;
                // The rounding remainder restarts on each line, so errors do not carry from one
                // line's end to the next line's start.
                double codereminder = 0.0;
                for (int c_idx = 0; c_idx < textline.list.Count; c_idx++)
                {
                    CChunk chunk = textline[c_idx] as CChunk;
                    if (chunk.Uri != null) //  Hyperlink
                    {
                        // CreateHyperlink consumes every chunk of the link and leaves c_idx past
                        // them. The decrement offsets the loop's own increment.
                        builder.AddInline(CreateHyperlink(textline, ref c_idx));
                        c_idx--;
                        continue;
                    }

                    DocumentFont docfont = chunk.PdfFont.DocumentFont;
                    if (chunk.ForceBold)
                    {
                        // Use bold styled font instead of original font
                        DocumentFont boldfont = DocumentCore.InstalledFonts.FindOrDefault(docfont.FontFamily, true, docfont.IsItalic, false);
                        if (boldfont != null)
                            docfont = boldfont;
                    }
                    characterformat.FontNameASCII = docfont.FontFamily;
                    characterformat.FontNameComplexScript = docfont.FontFamily;
                    characterformat.FontNameEastAsian = docfont.FontFamily;
                    characterformat.FontNameHighANSI = docfont.FontFamily;
                    characterformat.Size = Math.Max(1, chunk.FontSize);
                    characterformat.Bold = docfont.IsBold;
                    characterformat.Italic = docfont.IsItalic;
                    characterformat.UnderlineStyle = chunk.Underline;
                    characterformat.Strikethrough = chunk.Strikeout;
                    characterformat.FontColor = new Color(chunk.ForeColor.ToArgb());
                    characterformat.Outline = chunk.Outline;
                    characterformat.Position = NumericUtils.Round(2, chunk.Baseline - textline.baseline);
                    characterformat.Scaling = 100;
                    characterformat.Spacing = 0;

                    float spaceWidth = chunk.PdfFont.GetSpaceWidth(chunk.FontSize);
                    float spaceWidthPdf = chunk.PdfFont.GetPdfSpaceWidth(chunk.FontSize);

                    float gapLeft = 0, gapRight = 0;

                    //  image like space
                    if (chunk.IsFilledSpace)
                    {
                        c_idx++;

                        float newright = chunk.Right;
                        for (; c_idx < textline.ItemsCount; c_idx++)
                        {
                            CChunk nextchunk = textline[c_idx] as CChunk;
                            if (nextchunk.Left > newright)
                            {
                                if (nextchunk.Left - newright <= spaceWidth)
                                    newright = nextchunk.Left;
                                else
                                {
                                    gapLeft = newright;
                                    gapRight = nextchunk.Left;
                                }
                                break;
                            }
                            else if (!nextchunk.IsFilledSpace || nextchunk.PdfFont != chunk.PdfFont || nextchunk.FontSize != chunk.FontSize ||
                                nextchunk.Underline != chunk.Underline || nextchunk.Strikeout != chunk.Strikeout || nextchunk.ForeColor != chunk.ForeColor || nextchunk.Baseline != chunk.Baseline)
                                break;
                            else
                                newright = nextchunk.Right;
                        }
                        if (leftalign)
                            CreateTabsSpace(builder, paragraph.ParagraphFormat, characterformat, region, par, textline, tabs, spaceWidth, chunk.Left, newright, line_idx == 0, ref codereminder);
                        else
                            CreateWhiteSpace(builder, characterformat, spaceWidth, newright - chunk.Left, ref codereminder);
                        c_idx--;
                    }
                    else
                    {
                        if (c_idx < textline.ItemsCount - 1)
                        {
                            CChunk nextchunk = (CChunk)textline[c_idx + 1];
                            float delta = nextchunk.Left - chunk.Right;
                            if (delta > 0 && (delta >= spaceWidthPdf * spacefactor || (nextchunk.FirstInWord || chunk.LastInWord) && !nextchunk.IsFilledSpace))
                            {
                                gapLeft = chunk.Right;
                                gapRight = nextchunk.Left;
                            }
                            else if (_options.KeepCharScaleAndSpacing)
                                characterformat.Spacing = NumericUtils.Round(2 * 10, delta, ref codereminder);// More exact coordinates.
                        }

                        double charspacing = 0.0;
                        if (_options.KeepCharScaleAndSpacing)
                        {
                            double chunkwidth = chunk.Width;
                            // Unlike the hyperlink path, the glyph width here includes the chunk's
                            // horizontal scale. That scale is multiplied back into Scaling below,
                            // while the residual spacing uses the rounded ratio.
                            double docfontwidth = docfont.GetWidth(chunk.chunk) / 1000.0 * chunk.FontSize * chunk.ScaleX;
                            if (docfontwidth != 0)
                            {
                                double scale = chunkwidth / docfontwidth * 100.0;
                                if (Math.Abs(100.0 - scale) < 20.0)
                                {
                                    int intscale = (int)Math.Round(scale);
                                    characterformat.Scaling = (int)(chunk.ScaleX * scale);
                                    charspacing = NumericUtils.Round(2 * 10, chunkwidth - docfontwidth * intscale / 100, ref codereminder);
                                }
                                else
                                    charspacing = NumericUtils.Round(2 * 10, chunkwidth - docfontwidth, ref codereminder);
                            }
                        }

                        if (chunk.IsSurrogatePair)
                        {
                            char[] surrogates = CharUtils.Surrogate2Chars(chunk.chunk);
                            builder.AddChar(surrogates[0], characterformat, charspacing);
                            builder.AddChar(surrogates[1], characterformat, charspacing);
                        }
                        else
                            builder.AddChar((char)chunk.chunk, characterformat, charspacing);
                    }

                    if (gapLeft != gapRight)
                    {
                        // Prepare line style description
                        characterformat.UnderlineStyle = UnderlineType.None;
                        characterformat.Italic = false;
                        characterformat.Bold = false;
                        characterformat.Outline = false;
                        characterformat.Spacing = 0;
                        characterformat.Scaling = 100;
                        // Insert white space
                        if (leftalign)
                            CreateTabsSpace(builder, paragraph.ParagraphFormat, characterformat, region, par, textline, tabs, spaceWidth, gapLeft, gapRight, line_idx == 0, ref codereminder);
                        else
                            CreateWhiteSpace(builder, characterformat, spaceWidth, gapRight - gapLeft, ref codereminder);
                    }
                }
                // A line with extra space gets one trailing whitespace character with bold,
                // italic, underline, strikethrough and scaling cleared. In non-justified
                // paragraphs with KeepCharScaleAndSpacing, its spacing carries the line's
                // ExtraWidth; justified paragraphs leave it at 0.
                if (textline.ExtraSpace > 0)
                {
                    // Prepare space description
                    characterformat.Bold = characterformat.Italic = false; characterformat.UnderlineStyle = UnderlineType.None; characterformat.Strikethrough = false; characterformat.Scaling = 100;
                    characterformat.Spacing = 0;
                    if (par.Align != CParagraph.Alignment.Justified)
                        if (_options.KeepCharScaleAndSpacing)
                            characterformat.Spacing = NumericUtils.Round(2 * 10, textline.ExtraWidth, ref codereminder);
                    builder.AddWhitespace(1, characterformat);
                }
            }
            builder.Flush();
            if (_options.KeepCharScaleAndSpacing)
                builder.ApplyAutoSpacing();
            // Transfer character format from last inline
            Inline inline = paragraph.Inlines.LastOrDefault();
            if (inline is Run)
                paragraph.CharacterFormatForParagraphMark = (inline as Run).CharacterFormat.Clone();
            else if (inline is SpecialCharacter)
                paragraph.CharacterFormatForParagraphMark = (inline as SpecialCharacter).CharacterFormat.Clone();
            else if (inline is Field)
                paragraph.CharacterFormatForParagraphMark = (inline as Field).CharacterFormat.Clone();
        }
        #endregion
        #region FillColumnText
        /// <summary>
        /// Emits the frames of a text column into bc in order. startNewColumn puts a column break
        /// into the first paragraph created and is then cleared. Partition columns also get empty
        /// spacer paragraphs and, with ShapeAnchoring, shapes anchored to paragraphs.
        /// </summary>
        protected void FillColumnText(BlockCollection bc, CTextBlock column, bool startNewColumn)
        {
            bool partition = column.parent != null && column.parent.type == EBlockType.Partition;
            // Collects the shapes found for one paragraph's band; it is cleared after they are
            // turned into inlines.
            List<CFrame> shapeItems = new List<CFrame>();
            for (int blk_idx = 0; blk_idx < column.ItemsCount; blk_idx++)
            {
                CFrame item = column[blk_idx];
                // Top values are larger than Bottom values, so the gap is the previous frame's
                // Bottom, or the column Top for the first frame, minus this frame's Top. For
                // example, 700 - 688 gives 12.
                double bottom = blk_idx > 0 ? column[blk_idx - 1].Bottom - item.Top : column.Top - item.Top;
                int parcount = 0;
                if (bottom >= 0.05) //  for tables: real dimensions of columns can be different (below 0.05)
                {
                    if (partition)
                    {
                        // CreateEmptyParagraphs receives the gap by ref and returns how many
                        // paragraphs it added. The last argument is true when a column break is
                        // pending or the frame is not a paragraph.
                        parcount = CreateEmptyParagraphs(bc, ref bottom, 12, 6, startNewColumn || !(item is CParagraph));
                        if (startNewColumn && parcount > 0)
                        {
                            // The column break goes into the first of the empty paragraphs just
                            // appended, which sits parcount places from the end.
                            Paragraph emptypar = (Paragraph)bc[bc.Count - parcount];
                            SpecialCharacter columnbreak = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                            emptypar.Inlines.Add(columnbreak);
                            startNewColumn = false;
                        }
                    }
                    else
                        parcount = CreateEmptyParagraphs(bc, ref bottom, 12, 6, !(item is CParagraph));
                }
                double reminder = 0.0;
                // Skip minimal gaps
                if (bottom < 0.05) //  for tables: real dimensions of columns can be different (below 0.05)
                {
                    // A gap under 0.05 is dropped, and its whole size becomes the remainder.
                    // Larger gaps are rounded, and the rounding error becomes the remainder.
                    reminder = bottom;
                    bottom = 0;
                }
                else
                    bottom = (float)NumericUtils.Round(2 * 10, bottom, ref reminder); //  Round + keep a reminder.

                // Shifting the frame by the remainder makes the next frame's gap, measured from
                // this Bottom, absorb the error. For example, a dropped 0.03 moves the frame by
                // 0.03.
                item.Top += (float)reminder;
                item.Bottom += (float)reminder;
                if (item is CParagraph)
                {
                    //  Create common paragraph.
                    Paragraph paragraph = new Paragraph(_document);
                    bc.Add(paragraph);
                    // The rounded gap left after any empty paragraphs becomes the paragraph's
                    // space before.
                    paragraph.ParagraphFormat.SpaceBefore = bottom;
                    paragraph.ParagraphFormat.SpaceAfter = 0;
                    if (startNewColumn)
                    {
                        SpecialCharacter columnbreak = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                        paragraph.Inlines.Add(columnbreak);
                        startNewColumn = false;
                    }

                    if (_options.ShapeAnchoring && partition)
                    {
                        // Anchoring is skipped for the first frame of a column unless empty
                        // paragraphs were inserted before it.
                        if (blk_idx > 0 || parcount > 0)
                        {
                            CParagraph par = (CParagraph)item;
                            float regionbottom = 0;
                            if (blk_idx == column.ItemsCount - 1)
                                regionbottom = par.Bottom - column.Bottom;
                            else if (!(column[blk_idx + 1] is CParagraph))
                                regionbottom = par.Bottom - column[blk_idx + 1].Top;
                            // The band starts at the paragraph top raised by the gap. It reaches
                            // down to the column bottom for the last frame, to the next frame's
                            // top when that frame is not a paragraph, or else to the paragraph
                            // bottom. The height is negative because y grows upward.
                            System.Drawing.RectangleF region = new System.Drawing.RectangleF(column.Left, par.Top + (float)bottom, column.Width, -par.Height - (float)bottom - regionbottom);
                            if (_shapeItems.FindItems(shapeItems, region, false) > 0)
                            {
                                // Found shapes are removed from the shared pool before being
                                // added, so the same shape is not anchored to a second paragraph.
                                _shapeItems.RemoveItems(shapeItems);
                                foreach (Inline inline in CreateAnchoredShapeInlines(shapeItems, region, _options.ShapeGrouping))
                                    paragraph.Inlines.Add(inline);
                                shapeItems.Clear();
                            }
                        }
                    }
                    // The paragraph is filled after the column break and the shape inlines, so
                    // those inlines come before its text.
                    FillParagraph(paragraph, column, (CParagraph)item, true);
                }
                else if (item is CTable)
                {
                    // Create empty paragraph for column break character
                    if (startNewColumn)
                    {
                        // A table cannot hold a column break, so the break gets its own paragraph,
                        // with an exact line spacing of 1 and no spacing around it to keep it
                        // small.
                        Paragraph paragraph = new Paragraph(_document);
                        bc.Add(paragraph);
                        paragraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Exactly;
                        paragraph.ParagraphFormat.LineSpacing = 1;
                        paragraph.ParagraphFormat.SpaceBefore = 0;
                        paragraph.ParagraphFormat.SpaceAfter = 0;
                        SpecialCharacter columnbreak = new SpecialCharacter(_document, SpecialCharacterType.ColumnBreak);
                        paragraph.Inlines.Add(columnbreak);
                        startNewColumn = false;
                    }

                    // A table gets no space-before, but its frame is moved by the rounded gap, so
                    // the next frame's gap is measured from the moved Bottom.
                    item.Top += (float)bottom;
                    item.Bottom += (float)bottom;
                    CreateTable(bc, column, item as CTable);
                }
            }
        }
        #endregion
        #region FillCellBorder
        private void FillCellBorder(CCellBorder brd, MultipleBorderTypes borderType, MultipleBorders borders)
        {
            // A missing border, or one whose color is Color.Empty, sets nothing on that side.
            if (brd == null || brd.color == System.Drawing.Color.Empty)
                return;
            BorderStyle style = (brd.doubleline ? BorderStyle.Double : BorderStyle.Single);
            borders.SetBorders(borderType, style, new Color(brd.color.ToArgb()), NumericUtils.Round(2 * 10, brd.width_pt));
        }
        #endregion
        #region CreateTable
        /// <summary>
        /// Appends a table to bc with zero padding, no auto-fit, and a left indent equal to the
        /// table's offset from region's left edge. Rows have exact heights and cannot break across
        /// pages. Each merged region produces one cell per row it spans.
        /// </summary>
        protected void CreateTable(BlockCollection bc, CFrame region, CTable tbl)
        {
            Tables.Table table = new Tables.Table(_document);
            bc.Add(table);
            table.TableFormat.IndentFromLeft = NumericUtils.Round(2 * 10, tbl.Left - region.Left);
            table.TableFormat.Alignment = HorizontalAlignment.Left;
            table.TableFormat.AutomaticallyResizeToFitContents = false;
            table.TableFormat.DefaultCellPadding = new Padding(0);

            for (int row_idx = 0; row_idx < tbl.RowCount; row_idx++)
            {
                CTableRow row = tbl.GetRow(row_idx);
                Tables.TableRow tablerow = new Tables.TableRow(_document);
                table.Rows.Add(tablerow);
                tablerow.RowFormat.Height = new TableRowHeight(NumericUtils.Round(2 * 10, row.height), HeightRule.Exact);
                tablerow.RowFormat.RepeatOnEachPage = false;
                tablerow.RowFormat.AllowBreakAcrossPages = false;
                for (int col_idx = 0; col_idx < row.ColCount; )
                {
                    // The column index jumps by the region's column count, so a merged area yields
                    // one cell per row and not one per grid column.
                    CMergedRegion area = row[col_idx].region;
                    TableCell cell = new TableCell(_document);
                    tablerow.Cells.Add(cell);
                    // Every cell of the area gets the full width of the merged region, plus its
                    // left and right borders.
                    cell.CellFormat.PreferredWidth = new TableWidth(NumericUtils.Round(2 * 10, area.Width), TableWidthUnit.Point);

                    // Fill background color
                    if (!row[col_idx].fillcolor.IsEmpty)
                        cell.CellFormat.BackgroundColor = new Color(row[col_idx].fillcolor.ToArgb());
                    // Set text flow direction.
                    cell.CellFormat.TextDirection = area.textflow;
                    // Set padding to zero
                    cell.CellFormat.Padding = new Padding(0);
                    // Fill borders
                    FillCellBorder(area.brdleft, MultipleBorderTypes.Left, cell.CellFormat.Borders);
                    FillCellBorder(area.brdright, MultipleBorderTypes.Right, cell.CellFormat.Borders);
                    // For first cell of merged area.
                    if (area.sr == row_idx)
                    {
                        // Only the area's first row gets the row span, the top border and the text
                        // content. For example, sr=1, mr=2, mc=3 gives a cell in row 1 with
                        // RowSpan 2 and ColumnSpan 3, and a continuation cell in row 2 with
                        // ColumnSpan 3.
                        cell.RowSpan = area.mr;
                        cell.ColumnSpan = area.mc;
                        FillCellBorder(area.brdtop, MultipleBorderTypes.Top, cell.CellFormat.Borders);
                        if (area.text != null)
                            FillColumnText(cell.Blocks, area.text, false);
                    }
                    else // Merge cell
                        cell.ColumnSpan = area.mc;
                    // For last cell of merged area.
                    if (area.sr + area.mr - 1 == row_idx)
                        FillCellBorder(area.brdbottom, MultipleBorderTypes.Bottom, cell.CellFormat.Borders);
                    col_idx += area.mc;
                }
            }

        }
        #endregion
        #region CreateWordArtShape
        /// <summary>
        /// Builds a text shape for word art. Its centre is moved into the page's rotated
        /// coordinates, and its characters are wrapped into one paragraph holding one line, which
        /// replaces the word art's own items.
        /// </summary>
        private ShapeBase CreateWordArtShape(CWordArt wordart, CFrame region)
        {
            // The centre is taken relative to the crop box. At 90 degrees a point (x, y) becomes
            // (y, height - x); rotations other than 90, 180 and 270 leave it unchanged.
            System.Drawing.PointF point = new System.Drawing.PointF((wordart.Left + wordart.Right) / 2 - cropBox.X, (wordart.Bottom + wordart.Top) / 2 - cropBox.Y);
            switch (pageRotation)
            {
                case 90:
                    point = new System.Drawing.PointF(point.Y, pageSize.Height - point.X);
                    break;
                case 180:
                    point = new System.Drawing.PointF(pageSize.Width - point.X, pageSize.Height - point.Y);
                    break;
                case 270:
                    point = new System.Drawing.PointF(pageSize.Width - point.Y, (point.X));
                    break;
            }
            // Paragraph
            CParagraph paragraph = new CParagraph(wordart);
            //  Single textline
            CTextLine textline = new CTextLine(paragraph);
            paragraph.AddItem(textline);
            // The word art's chunks move into the new line, and the word art is cleared and left
            // with that paragraph as its only item.
            textline.AddItems(wordart);
            wordart.Clear();
            wordart.AddItem(paragraph);
            textline.ComputeBounds();
            textline.baseline = 0;
            // A negative Linespacing makes FillParagraph use an exact line height equal to the
            // text height.
            paragraph.Linespacing = -Math.Abs(textline.Height);
            paragraph.ComputeBounds();
            // The indents equal the paragraph's own edges. Because the paragraph also serves as
            // the region below, the left indentation comes out as 0.
            paragraph.FirstLineIndent = paragraph.Left;
            paragraph.LeftIndent = paragraph.Left;
            paragraph.RightIndent = paragraph.Right;
            // The bounds are re-centred on the rotated point; the height is negative because Top
            // lies above Bottom.
            wordart.Bounds = new System.Drawing.RectangleF(point.X - textline.Width / 2, point.Y + textline.Height / 2, textline.Width, -textline.Height);

            Drawing.Shape shape = new Drawing.Shape(_document, new GroupLayout(new Point(wordart.Left - region.Left, region.Top - wordart.Top), new Size(wordart.Width, wordart.Height)));
            shape.Outline.Fill.SetEmpty();
            ShapeText text = shape.Text;
            text.AutoFit = ShapeAutoFit.FitShapeToText;
            text.Margins = new Padding(0);

            // The shape rotation is the negated word-art angle, while pictures use their angle as
            // is.
            shape.Rotation = -wordart.Angle;

            Paragraph shapepar = new Paragraph(_document);
            text.Blocks.Add(shapepar);
            shapepar.ParagraphFormat.SpaceBefore = 0;
            shapepar.ParagraphFormat.SpaceAfter = 0;

            // Tabs are off, so gaps inside word art become plain whitespace.
            FillParagraph(shapepar, paragraph, paragraph, false);

            return shape;
        }
        #endregion
        #region CreatePictureShape
        private ShapeBase CreatePictureShape(CPicture picture, CFrame region)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // The image is encoded as PNG into memory, and the source image is disposed
                // afterwards. The CPicture's image therefore cannot be used once this returns.
                picture.Picture.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                picture.Picture.Dispose();
                // As with the other shapes, the position is the offset from region's top-left
                // corner with y flipped to point down.
                return new Drawing.Picture(_document, new GroupLayout(new Point(picture.Left - region.Left, region.Top - picture.Top), new Size(picture.Width, picture.Height)), ms, Drawing.PictureFormat.Png)
                {
                    ImageData = { IsOriginalJpeg = picture.IsOriginalJpeg },
                    Outline = { Width = 0 },
                    Rotation = picture.Angle
                };
            }
        }
        #endregion
        #region CreateGraphicShape
        private ShapeBase CreateGraphicShape(CPolygon polygon, CFrame region)
        {
            // The polygon's outline is empty unless the stroke branch below sets a pen.
            // Non-stroked polygons get a fill instead.
            Drawing.Shape shape = new Drawing.Shape(_document, new GroupLayout(new Point(polygon.Left - region.Left, region.Top - polygon.Top), new Size(polygon.Width, polygon.Height)));
            shape.Outline.Fill.SetEmpty();
            CustomPath path = shape.Geometry.SetCustom().AddPath(new Size(polygon.Width, polygon.Height));
            // Path points are taken relative to the polygon's top-left with y flipped; points[0]
            // must exist.
            path.MoveTo(new Point((polygon.points[0].X - polygon.Left), (polygon.Top - polygon.points[0].Y)));
            for (int i = 1; i < polygon.points.Length; i++)
                path.AddLine(new Point((polygon.points[i].X - polygon.Left), (polygon.Top - polygon.points[i].Y)));
            // The path closes only when it has more than one point and its last point equals its
            // first.
            if (polygon.points.Length > 1 && polygon.points[0] == polygon.points[polygon.points.Length - 1])
                path.ClosePath();
            // Stroke style
            if (polygon.stroke)
            {
                Pen pen = shape.Outline;
                pen.Fill.SetSolid(new Color(polygon.color.ToArgb()));
                pen.Width = polygon.linewidth;
                // The cap and join codes follow the PDF numbering: cap 1 is round and 2 is square,
                // join 1 is round and 2 is bevel. Any other value falls to flat or miter.
                switch (polygon.linecap)
                {
                    case 1:
                        pen.CapStyle = LineCapStyle.Round; break;
                    case 2:
                        pen.CapStyle = LineCapStyle.Square; break;
                    default:
                        pen.CapStyle = LineCapStyle.Flat; break;
                }
                // Dashing only switches the style to Custom; no dash pattern is set here.
                pen.DashStyle = polygon.linedashing ? LineDashStyle.Custom : LineDashStyle.Solid;
                switch (polygon.linejoin)
                {
                    case 1:
                        pen.JoinStyle = LineJoinStyle.Round; break;
                    case 2:
                        pen.JoinStyle = LineJoinStyle.Bevel; break;
                    default:
                        pen.JoinStyle = LineJoinStyle.Miter; break;
                }
            }
            else // Fill style for open paths
                shape.Fill.SetSolid(new Color(polygon.color.ToArgb()));

            return shape;
        }
        #endregion
        #region CreateTableShape
        private ShapeBase CreateTableShape(CTable table, CFrame region)
        {
            Drawing.Shape shape = new Drawing.Shape(_document, new GroupLayout(new Point(table.Left - region.Left, region.Top - table.Top), new Size(table.Width, table.Height)));
            shape.Outline.Fill.SetEmpty();
            ShapeText text = shape.Text;
            text.AutoFit = ShapeAutoFit.FitTextToShape;
            text.Margins = new Padding(0);
            // The table is both region and source, so its left indent inside the shape is 0.
            CreateTable(text.Blocks, table, table);
            return shape;
        }
        #endregion
        #region CreateShape
        /// <summary>
        /// Checks types in the listed order and returns null for any other frame. A CShapeText
        /// returns its existing Shape instance with only its Layout replaced.
        /// </summary>
        private ShapeBase CreateShape(CFrame item, CFrame region)
        {
            if (item is CPolygon)
                return CreateGraphicShape((CPolygon)item, region);
            else if (item is CPicture)
                return CreatePictureShape((CPicture)item, region);
            else if (item is CShapeText)
            {
                CShapeText sht = (CShapeText)item;
                Drawing.Shape shape = sht.Shape;
                shape.Layout = new GroupLayout(new Point(sht.Left - region.Left, region.Top - sht.Top), new Size(sht.Width, sht.Height));
                return shape;
            }
            else if (item is CTable)
                return CreateTableShape((CTable)item, region);
            else if (item is CWordArt)
                return CreateWordArtShape((CWordArt)item, region);
            return null;
        }


        #endregion
    }
}
