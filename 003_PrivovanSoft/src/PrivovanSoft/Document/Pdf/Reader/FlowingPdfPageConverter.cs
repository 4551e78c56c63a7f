/*
 * Converts a PDF page into flowing content: tables, paragraphs and multi-column partitions go into
 * the text flow, and anything that cannot flow becomes a shape. CreatePage collects the page
 * items. It can detect tables, sending nested and overlapping tables to the shape list and adding
 * the rest to horizontal text as frames. Rotated text becomes shape text, and horizontal text is
 * partitioned, laid out and split into paragraphs. FillPageText walks the frames from top to
 * bottom. It turns vertical gaps into empty paragraphs or spacing and opens a continuous section
 * whenever the column layout changes. _shapeItems collects everything left out of the flow and is
 * turned into shape inlines at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using SD = System.Drawing;
using SW = System.Windows;
using SM = System.Windows.Media;

namespace PrivovanSoft.Document.Pdf.Reader
{
    #region FlowingPdfPageConverter Class

    internal class FlowingPdfPageConverter : PdfPageConverter
    {
        // Extracts tables those merged regions lie onto another shapes.
        private CBlock ExtractOverlapedTables(CBlock tables)
        {
            // A table is moved out when FindFirstItem finds any shape item inside its bounds with
            // a z-order from the table's MZorder up to uint.MaxValue.
            CBlock etables = new CBlock();
            foreach (CTable table in tables.list)
            {
                if (_shapeItems.FindFirstItem(table.MZorder, uint.MaxValue, table.Bounds, true) != null)
                    etables.AddItem(table);

            }
            // Removal waits until the loop has ended, because removing from tables.list inside the
            // foreach would break the enumeration.
            tables.RemoveItems(etables.list);
            return etables;
        }

        // Extracts tables those are nested into others.
        private CBlock ExtractNestedTables(CBlock tables)
        {
            // Each table is checked against every later table it intersects, and j is not advanced
            // after a removal because the next item shifts into slot j. Example: for [A, B, C]
            // where B and C both intersect A, i=0 removes B at j=1, then C (now at 1). The result
            // is [B, C], and tables keeps [A].
            CBlock etables = new CBlock();
            for (int i = 0; i < tables.ItemsCount; i++)
                for (int j = i + 1; j < tables.ItemsCount; )
                    if (tables[i].IntersectWith(tables[j].Bounds, 0))
                    {
                        etables.AddItem(tables[j]);
                        tables.RemoveItem(j);
                    }
                    else j++;
            return etables;
        }

        // Fills Document with the content of the specified page.
        private void FillPageText(CTextBlock page)
        {
            // buffer for overlaid shapes
            List<CFrame> shapebuf = new List<CFrame>();
            // FillPageText starts by appending to the document's last section and replaces
            // lastsection each time it opens a new one.
            Section lastsection = _document.Sections.LastOrDefault();

            // iterate the content of the page
            for (int i = 0; i < page.ItemsCount; ++i)
            {
                CFrame frame = page[i];

                // get gap before the block in points
                double gap = (i <= 0) ? page.Top - frame.Top : page[i - 1].Bottom - frame.Top;
                
                // process conventions
                if (frame is CTextBlock && (frame as CTextBlock).type == EBlockType.Partition)
                {
                    CTextBlock partition = frame as CTextBlock;

                    double bottomgap = 0;
                    // Gaps under 0.05 points count as no gap.
                    if (gap >= 0.05)
                    {
                        // if previous section is columned, then close it and add the new one
                        if (lastsection.PageSetup.TextColumns.Count > 1)
                        {
                            // A columned section cannot take the vertical space, so a
                            // single-column continuous section is opened first to hold the empty
                            // paragraphs for the gap.
                            lastsection = new Section(_document);
                            _document.Sections.Add(lastsection);
                            lastsection.PageSetup = _defaultPageSetup.Clone();
                            lastsection.PageSetup.TextColumns = new TextColumnCollection(1);
                            lastsection.PageSetup.SectionStart = SectionStart.Continuous;
                            CreateEmptyParagraphs(lastsection.Blocks, ref gap, 12, 6, true);
                        }
                        else
                        {
                            Paragraph lastpr = lastsection.Blocks.LastOrDefault() as Paragraph;
                            // gap is passed by ref, so the count returned and the gap left after
                            // CreateEmptyParagraphs decide what happens next. When no paragraph
                            // was created and the last block is a paragraph, the gap goes into its
                            // SpaceAfter after NumericUtils.Round at a factor of 20. The leftover
                            // reported through residue becomes the new gap.
                            if (CreateEmptyParagraphs(lastsection.Blocks, ref gap, 12, 6, lastpr == null) == 0 && lastpr != null)
                            {
                                double residue = 0;
                                lastpr.ParagraphFormat.SpaceAfter += NumericUtils.Round(20.0, gap, ref residue);
                                gap = residue;
                            }
                        }

                        // Whatever gap is still left becomes bottomgap and shifts the partition.
                        // The partition then always gets its own continuous section.
                        bottomgap = gap;
                        lastsection = new Section(_document);
                        _document.Sections.Add(lastsection);
                        lastsection.PageSetup = _defaultPageSetup.Clone();
                        lastsection.PageSetup.SectionStart = SectionStart.Continuous;
                    }
                    else
                    {
                        // For a small gap, the first frame of the page reuses the current section,
                        // whose column settings are overwritten below. Any later frame opens a new
                        // continuous section.
                        bottomgap = gap;
                        if (i > 0)
                        {
                            lastsection = new Section(_document);
                            _document.Sections.Add(lastsection);
                            lastsection.PageSetup = _defaultPageSetup.Clone();
                            lastsection.PageSetup.SectionStart = SectionStart.Continuous;
                        }
                    }
                    gap = 0;

                    // Raising the partition by the leftover gap keeps that remainder in its
                    // position instead of losing it. The columns copy this Top, so the first gap
                    // FillColumnText measures starts from it.
                    partition.Top += (float)bottomgap;
                    partition.Bottom += (float)bottomgap;
                    // Each child of the partition becomes one text column. Widths are set one by
                    // one, so EvenlySpaced is switched off.
                    lastsection.PageSetup.TextColumns = new TextColumnCollection(partition.list.Count);
                    lastsection.PageSetup.TextColumns.EvenlySpaced = false;
                    TextColumnCollection tc = lastsection.PageSetup.TextColumns;
                    for (int j = 0; j < partition.list.Count; j++)
                    {
                        CTextBlock column = partition.list[j] as CTextBlock;
                        column.Top = partition.Top;
                        column.Bottom = partition.Bottom;
                        // Width and the space after each column are rounded at a factor of 20.
                        // Example: a column ending at 300 with the next one starting at 318 gets
                        // SpaceAfter Round(20, 18). The last column gets 0.
                        tc[j].Width = NumericUtils.Round(20.0, column.Width);
                        if (j < partition.list.Count - 1)
                            tc[j].SpaceAfter = NumericUtils.Round(20.0, partition.list[j + 1].Left - column.Right);
                        else tc[j].SpaceAfter = 0;
                        FillColumnText(lastsection.Blocks, column, j > 0);
                        // partition.Bottom moves down to the lowest last item of any column.
                        // Because page[i-1] is this partition on the next pass, the next frame's
                        // gap is measured from the deepest column.
                        if (column.ItemsCount > 0) partition.Bottom = Math.Min(partition.Bottom, column[column.ItemsCount - 1].Bottom);
                    }
                }
                else
                {
                    // A frame that is not a partition, coming after a columned section, gets a new
                    // single-column continuous section.
                    if (lastsection.PageSetup.TextColumns.Count > 1)
                    {
                        lastsection = new Section(_document);
                        _document.Sections.Add(lastsection);
                        lastsection.PageSetup = _defaultPageSetup.Clone();
                        lastsection.PageSetup.TextColumns = new TextColumnCollection(1);
                        lastsection.PageSetup.SectionStart = SectionStart.Continuous;
                    }

                    if (gap >= 0.05)  // Ignores negligible whitespace between blocks
                        CreateEmptyParagraphs(lastsection.Blocks, ref gap, 12, 6, frame is CParagraph ? false : true);

                    // Moves starting point of the block content to the top of section or to the bottom of previous block.
                    double residue = 0;
                    // A gap under 0.05 is kept whole as residue rather than dropped. A larger gap
                    // is rounded, and its rounding leftover becomes the residue. Example: 0.03
                    // gives residue 0.03 and gap 0, and the frame is raised by 0.03 below.
                    if (gap < 0.05) { residue = gap; gap = 0; } // Accumulates, but ignores negligible whitespace.
                    else gap = (float)NumericUtils.Round(20.0, gap, ref residue);
                                        
                    frame.Top += (float)residue;
                    frame.Bottom += (float)residue;

                    // Convert blocks
                    if (frame is CParagraph)
                    {
                        // Whatever rounded gap is left becomes the paragraph's SpaceBefore.
                        Paragraph pr = new Paragraph(_document);
                        pr.ParagraphFormat.SpaceBefore = gap;
                        pr.ParagraphFormat.SpaceAfter = 0;
                        lastsection.Blocks.Add(pr); // Void paragraph is needed in order to put anchored shape

                        // Obtain shape items which will be used to form the inline shape collection
                        // that will be anchored to the beginning of the current paragraph
                        if (_options.ShapeAnchoring)
                        {
                            CParagraph cfr = frame as CParagraph;
                            float bgap = 0;
                            // bgap extends the anchor area downward to the next frame's top when
                            // that frame is not a paragraph, or to the page bottom for the last
                            // frame. Shapes in that space are therefore anchored to this
                            // paragraph.
                            if (i == page.ItemsCount - 1)
                                bgap = cfr.Bottom - page.Bottom;
                            else if (!(page[i + 1] is CParagraph))
                                bgap = cfr.Bottom - page[i + 1].Top;
                            // The rectangle spans the full page width, from the paragraph top
                            // raised by its SpaceBefore down through its height and bgap; the
                            // height is negative because y points up.
                            RectangleF br = new RectangleF(page.Left, cfr.Top + (float)gap,
                                page.Width, -cfr.Height - (float)gap - bgap);
                            // FindItems fills shapebuf with the matching items and returns how
                            // many it found.
                            if (_shapeItems.FindItems(shapebuf, br, true) > 0)
                            {
                                // Remove buffered items from the shape list in order to prevent them
                                // from the conversion into shape inlines for the second time.
                                _shapeItems.RemoveItems(shapebuf);
                                // Convert buffered shape items into inlines.
                                foreach (Inline inline in CreateAnchoredShapeInlines(shapebuf, br, _options.ShapeGrouping))
                                    pr.Inlines.Add(inline);
                                // The buffer is emptied so the next paragraph starts with no
                                // shapes.
                                shapebuf.Clear();
                            }
                        }
                        // Apply inlines of the converted block.
                        FillParagraph(pr, page, frame as CParagraph, true);
                    }
                    else if (frame is CTable)
                    {
                        // A table gets no SpaceBefore. Instead the rounded gap is added to its
                        // frame position, and CreateTable receives the shifted frame.
                        frame.Top += (float)gap;
                        frame.Bottom += (float)gap;
                        CreateTable(lastsection.Blocks, page, frame as CTable);
                    }
                }
            }
        }

        // Creates text lines and paragraphs from the underlying characters of the cell.
        protected override void FillCellText(CMergedRegion region)
        {
            // The cell's characters move to templines and region.text is emptied, so the lines can
            // be rebuilt into it. base.MakeTextLines is called directly to skip this class's
            // override, which pulls tables out of the input.
            CTextBlock templines = new CTextBlock();
            templines.list = region.text.list;
            region.text.list = new List<CFrame>();
            base.MakeTextLines(region.text, templines, region.TextAngle);
            region.text.SortByVertically(false);
            MakeParagraphs(region.text);
        }

        // Respects tables which can overlay others.
        protected override void MakeTextLines(CTextBlock textlines, CTextBlock chars, int angle)
        {
            // Tables among the characters are taken out before lines are built. Each one goes back
            // into textlines only if no text line falls within the table's vertical band across
            // the bounds of chars. Otherwise it becomes a shape item.
            List<CFrame> tables = new List<CFrame>();
            for (int i = 0; i < chars.ItemsCount; )
            {
                CFrame cfr = chars[i];
                if (cfr is CTable) 
                {
                    tables.Add(cfr);
                    chars.RemoveItem(i);
                }
                else i++;
            }

            // The bounds of chars are captured before the base call and used for the width of
            // every band tested below.
            RectangleF templatebounds = chars.Bounds;
            base.MakeTextLines(textlines, chars, angle);

            // Receive overlapping tables back into the list
            foreach (CFrame cfr in tables)
            {
                RectangleF br = new RectangleF(templatebounds.Left, cfr.Top, templatebounds.Width, -cfr.Height);
                // A null buffer makes FindItems only count the matches.
                if (textlines.FindItems(null, br, true) == 0)
                    textlines.list.Add(cfr);
                else if (cfr is CTable) _shapeItems.AddItem(cfr); // Adds overlapping table to the shape items
            }
            tables.Clear();
        }

        public override void CreatePage()
        {
            // Pictures and wordarts join the shape list before table detection. Polygons are added
            // only after it.
            base.CreatePage();
            _shapeItems.AddItems(pictures);
            _shapeItems.AddItems(wordarts);
            UnderlinesDetection(polygons, false);
            AppplyURIActions();

            if (_options.DetectTables)
            {
                CBlock cells = TablesDetection(polygons);
                // A null result means no table cells were found, and all text is laid out without
                // table frames.
                if (cells != null)
                {
                    CBlock nestedtables = ExtractNestedTables(cells);
                    CBlock overlapedtables = ExtractOverlapedTables(cells);
                    _shapeItems.AddItems(nestedtables);
                    _shapeItems.AddItems(overlapedtables);
                    // Remaining tables are added to text0 as frames, so layout orders them among
                    // the paragraphs.
                    foreach (CTable cell in cells.list)
                        text0.AddItem(cell);
                }
            }

            // Actualize shape items list with detected polygons
            // (in the case of tables the list will be empty and contains 1D lines only)
            _shapeItems.AddItems(polygons);

            // Rough partitioning by rectangles in order to separate lines with their different backgrounds.
            text90 = MakeRoughPartition(text90, 0, 6, false);
            CTextBlock blocks90 = MakePageLayout(text90, false, 90);
            MakeSingleLineParagraphs(blocks90);
            blocks90.ComputeBounds();
            CreateShapeTextItems(blocks90, 90, float.MinValue);

            text270 = MakeRoughPartition(text270, 0, 6, false);
            CTextBlock blocks270 = MakePageLayout(text270, false, 270);
            MakeSingleLineParagraphs(blocks270);
            blocks270.ComputeBounds();
            CreateShapeTextItems(blocks270, 270, float.MinValue);

            // Horizontal text is laid out last, after table frames have been added to text0, and
            // with different partition arguments from rotated text.
            CTextBlock blocks0 = MakeRoughPartition(text0, 1, 7, true);
            CTextBlock page = MakePageLayout(blocks0, true, 0);
            MakeParagraphs(page);
            page.ComputeBounds();
            UpdatePageMargins(page);
            CorrectPartitionsBounds(page);
            ShapeGrouping();

            // lastsection is captured before FillPageText, so the later loops cover exactly the
            // sections this page filled or added.
            Section lastsection = _document.Sections.LastOrDefault();
            FillPageText(page);

            // Correct the bottom section margin by space after last inline
            if (page.ItemsCount > 0)
            {
                // A bottomgap above 0.05 is subtracted from the bottom margin of each of those
                // sections and the result is rounded at a factor of 20.
                float bottomgap = page.Bottom - page[page.ItemsCount - 1].Bottom;
                if (bottomgap > 0.05)
                    for (int i = _document.Sections.IndexOf(lastsection); i < _document.Sections.Count; i++)
                    {
                        PageMargins pm = _document.Sections[i].PageSetup.PageMargins;
                        pm.Bottom = NumericUtils.Round(20.0, pm.Bottom - bottomgap);
                    }
            }

            // Convert shape items into inlines (shapes in drawing collections)
            List<Inline> sh = CreateShapeInlines(_shapeItems, _options.ShapeGrouping);
            if (sh.Count > 0)
            {
                Paragraph vp = null;
                // The for-step assigns vp from section i before i++, so the first section checked
                // is lastsection. The loop stops at the first section that yields a paragraph.
                for (int i = _document.Sections.IndexOf(lastsection); i < _document.Sections.Count && vp == null;
                     vp = _document.Sections[i].Blocks.GetElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph, i++) ;
                // If none of those sections has a paragraph, a new one is added to lastsection to
                // hold the shape inlines.
                if (vp == null)
                {
                    vp = new Paragraph(_document);
                    lastsection.Blocks.Add(vp);
                }
                foreach (Inline inline in sh)
                    vp.Inlines.Add(inline);
            }

            // Every section from lastsection on, except the document's final one, gets one empty
            // paragraph appended.
            for (int i = _document.Sections.IndexOf(lastsection); i < _document.Sections.Count - 1; i++)
                _document.Sections[i].Blocks.Add(new Paragraph(_document));
        }

        public FlowingPdfPageConverter(DocumentCore document, PdfLoadOptions options)
            : base(document, options)
        {
        }
    }

    #endregion
}
