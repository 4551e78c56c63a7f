/*
 * Works out a page's printable area and the scale for drawing a worksheet, and builds header and
 * footer paragraphs into a document's item list. ComputeContentSize turns paper size, orientation
 * and margins into a content size, and ComputeScale compares that size with the sheet's row and
 * column extents under the chosen print mode. RenderHeaderFooter stores the spec's field entries
 * in the static list, then passes each non-empty header or footer text to RenderSlot. RenderSlot
 * cuts the text into alignment sections, and RenderParagraph turns each section into runs, fields,
 * line breaks and an optional positioned picture. RenderParagraph reads the static list, so it
 * depends on RenderHeaderFooter having set it first.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class HeaderFooterRenderer
{
    /// <summary>
    /// Set from the spec at the start of each RenderHeaderFooter call and read only by
    /// RenderParagraph when a section holds the picture marker, so it reflects the spec passed most
    /// recently.
    /// </summary>
    private static List<FieldEntry> fieldEntries;

    /// <summary>
    /// Looks up the paper's dimensions in millimetres, chooses which edge runs across by
    /// orientation, converts that edge to points, subtracts the margins and converts the result to
    /// the requested unit.
    /// </summary>
    public static SizeD ComputeContentSize(PageSetup2 pageSetup, UnitKind unit)
    {
        double width = 0.0;
        double height = 0.0;
        switch (pageSetup.GetStyle())
        {
            case PaperSize.A0:
                width = 841.0;
                height = 1189.0;
                break;
            case PaperSize.A1:
                width = 594.0;
                height = 841.0;
                break;
            case PaperSize.A2:
                width = 420.0;
                height = 594.0;
                break;
            case PaperSize.A3:
                width = 297.0;
                height = 420.0;
                break;
            case PaperSize.A4:
                width = 210.0;
                height = 297.0;
                break;
            case PaperSize.A5:
                width = 148.0;
                height = 210.0;
                break;
            case PaperSize.A6:
                width = 105.0;
                height = 148.0;
                break;
            case PaperSize.A7:
                width = 74.0;
                height = 105.0;
                break;
            case PaperSize.B0:
                width = 1000.0;
                height = 1414.0;
                break;
            case PaperSize.B1:
                width = 707.0;
                height = 1000.0;
                break;
            case PaperSize.B2:
                width = 500.0;
                height = 707.0;
                break;
            case PaperSize.B3:
                width = 353.0;
                height = 500.0;
                break;
            case PaperSize.B4:
                width = 250.0;
                height = 353.0;
                break;
            case PaperSize.B5:
                width = 176.0;
                height = 250.0;
                break;
            case PaperSize.B6:
                width = 125.0;
                height = 176.0;
                break;
            case PaperSize.B7:
                width = 88.0;
                height = 125.0;
                break;
            case PaperSize.C0:
                width = 917.0;
                height = 1297.0;
                break;
            case PaperSize.C1:
                width = 648.0;
                height = 917.0;
                break;
            case PaperSize.C2:
                width = 458.0;
                height = 648.0;
                break;
            case PaperSize.C3:
                width = 324.0;
                height = 458.0;
                break;
            case PaperSize.C4:
                width = 229.0;
                height = 324.0;
                break;
            case PaperSize.C5:
                width = 162.0;
                height = 229.0;
                break;
            case PaperSize.C6:
                width = 114.0;
                height = 162.0;
                break;
            case PaperSize.C7:
                width = 81.0;
                height = 114.0;
                break;
            case PaperSize.EnvelopeC5:
                width = 162.0;
                height = 229.0;
                break;
            case PaperSize.EnvelopeC6:
                width = 114.0;
                height = 162.0;
                break;
            case PaperSize.EnvelopeDL:
                width = 110.0;
                height = 220.0;
                break;
            case PaperSize.Executive:
                width = 190.0;
                height = 254.0;
                break;
            case PaperSize.Tabloid:
                width = 279.0;
                height = 432.0;
                break;
            case PaperSize.Legal:
                width = 216.0;
                height = 356.0;
                break;
            case PaperSize.Letter:
                width = 216.0;
                height = 279.0;
                break;
            case PaperSize.Ledger:
                width = 279.0;
                height = 432.0;
                break;
            // Custom paper takes its dimensions from GetScale and GetOffsetX, which are read as
            // points and turned into millimetres here so they can share the common conversion
            // below.
            case PaperSize.Custom:
                width = UnitConverter2.ConvertUnits(pageSetup.GetScale(), UnitKind.Point, UnitKind.Millimeter);
                height = UnitConverter2.ConvertUnits(pageSetup.GetOffsetX(), UnitKind.Point, UnitKind.Millimeter);
                break;
        }

        // Only custom paper is swapped here, and a paper size missing from the switch leaves both
        // dimensions at 0. The named sizes are listed with the table's width first and are handled
        // by the orientation choice below.
        if (pageSetup.GetStyle() == PaperSize.Custom && pageSetup.GetLayout() == CqFlag.Landscape)
        {
            double swap = width;
            width = height;
            height = swap;
        }
        // Any layout other than Portrait takes the table's height across, so Letter in landscape
        // starts from 279 mm across and 216 mm down. Three margin values are subtracted from the
        // width and four from the height, all in points, before the final conversion to unit.
        double contentWidth = UnitConverter2.ConvertUnits(UnitConverter2.ConvertUnits((pageSetup.GetLayout() == CqFlag.Portrait) ? width : height, UnitKind.Millimeter, UnitKind.Point) - pageSetup.GetMargins().U() - pageSetup.GetMargins().b() - pageSetup.GetMargins().C(), UnitKind.Point, unit);
        double pageHeightinUnits = UnitConverter2.ConvertUnits(UnitConverter2.ConvertUnits((pageSetup.GetLayout() == CqFlag.Portrait) ? height : width, UnitKind.Millimeter, UnitKind.Point) - pageSetup.GetMargins().D() - pageSetup.GetMargins().Z() - pageSetup.GetMargins().y() - pageSetup.GetMargins().u(), UnitKind.Point, unit);
        return new SizeD(contentWidth, pageHeightinUnits, unit);
    }
    public static void SavePageSetup(RootGroup root, PageSetup2 pageSetup)
    {
        root.FillStyleValue().Z(pageSetup.GetLayout());
        root.FillStyleValue().Z(pageSetup.GetStyle());
        root.FillStyleValue().Z(pageSetup.GetMargins());
        // The two custom dimensions are written only for Custom paper, because named sizes get
        // theirs from the table in ComputeContentSize.
        if (pageSetup.GetStyle() == PaperSize.Custom)
        {
            root.FillStyleValue().C(pageSetup.GetScale());
            root.FillStyleValue().u(pageSetup.GetOffsetX());
        }
    }
    /// <summary>
    /// ActualSize gives 1 and CustomScale gives the stored GetOffsetY value. The fit modes divide
    /// the content area, which ComputeContentSize returns in points, by the sheet's column and row
    /// totals measured at scale 1.0. Fit modes may enlarge the sheet, while Shrink modes cap the
    /// factor at 1.0.
    /// </summary>
    public static double ComputeScale(PageSetup2 pageSetup, Worksheet sheet)
    {
        double scale = 1.0;
        switch (pageSetup.GetMode())
        {
            case OutputFormat2.ActualSize:
                scale = 1.0;
                break;
            case OutputFormat2.CustomScale:
                scale = pageSetup.GetOffsetY();
                break;
            case OutputFormat2.FitToPage:
                {
                    // Item1 holds the column extents and Item2 the row extents, and each row adds
                    // 0.032 to the height it needs. For example, a 500 by 700 area over columns
                    // totalling 1000 and 100 rows totalling 600 gives widthScale 0.5 and
                    // heightScale 700 / 603.2 ≈ 1.16. The smaller value, 0.5, is kept, so the
                    // sheet fits both ways.
                    var sizes = SheetLayout.ComputeTrackSizes(sheet, pageSetup.GetLimit(), 1.0);
                    double totalWidth = sizes.Item1.Sum((KeyValuePair<int, double> entry) => entry.Value);
                    double totalHeight = sizes.Item2.Sum((KeyValuePair<int, double> entry) => entry.Value);
                    SizeD pageSize = ComputeContentSize(pageSetup, UnitKind.Point);
                    double widthScale = pageSize.u() / totalWidth;
                    double heightScale = pageSize.Z() / ((double)totalHeight + (double)sizes.Item2.Count * 0.032);
                    if (widthScale > heightScale)
                        scale = heightScale;
                    else
                        scale = widthScale;
                    break;
                }
            case OutputFormat2.ShrinkToWidth:
                {
                    var sizes = SheetLayout.ComputeTrackSizes(sheet, pageSetup.GetLimit(), 1.0);
                    double totalWidth = sizes.Item1.Sum((KeyValuePair<int, double> entry) => entry.Value);
                    SizeD pageSize = ComputeContentSize(pageSetup, UnitKind.Point);
                    scale = pageSize.u() / totalWidth;
                    // A sheet that already fits gives a ratio above 1, which is capped here so the
                    // sheet is never enlarged. A zero width total divides to infinity and is also
                    // capped to 1.0.
                    if (scale > 1.0)
                        scale = 1.0;
                    break;
                }
            case OutputFormat2.FitToWidth:
                {
                    var sizes = SheetLayout.ComputeTrackSizes(sheet, pageSetup.GetLimit(), 1.0);
                    double totalWidth = sizes.Item1.Sum((KeyValuePair<int, double> entry) => entry.Value);
                    SizeD pageSize = ComputeContentSize(pageSetup, UnitKind.Point);
                    scale = pageSize.u() / totalWidth;
                    break;
                }
            case OutputFormat2.ShrinkToHeight:
                {
                    var sizes = SheetLayout.ComputeTrackSizes(sheet, pageSetup.GetLimit(), 1.0);
                    double totalHeight = sizes.Item2.Sum((KeyValuePair<int, double> entry) => entry.Value);
                    SizeD pageSize = ComputeContentSize(pageSetup, UnitKind.Point);
                    scale = pageSize.Z() / ((double)totalHeight + (double)sizes.Item2.Count * 0.032);
                    if (scale > 1.0)
                        scale = 1.0;
                    break;
                }
            case OutputFormat2.FitToHeight:
                {
                    var sizes = SheetLayout.ComputeTrackSizes(sheet, pageSetup.GetLimit(), 1.0);
                    double totalHeight = sizes.Item2.Sum((KeyValuePair<int, double> entry) => entry.Value);
                    SizeD pageSize = ComputeContentSize(pageSetup, UnitKind.Point);
                    scale = pageSize.Z() / ((double)totalHeight + (double)sizes.Item2.Count * 0.032);
                    break;
                }
            // Sizes the largest block between manual breaks so that every block fits on one page.
            // Row breaks come from GetPrintSetup and column breaks from GetPrintOptions. Each is
            // counted by mav(), and its indexer's Z() gives the last track index that belongs to a
            // block.
            case OutputFormat2.FitToPageBreaks:
                {
                    var sizes = SheetLayout.ComputeTrackSizes(sheet, pageSetup.GetLimit(), 1.0);
                    SizeD pageSize = ComputeContentSize(pageSetup, UnitKind.Point);
                    int rowsInBlock = 0;
                    // -1 marks an axis with no breaks. The block size below then uses the page
                    // extent instead, which gives a factor of 1 on that axis, and rowsInBlock
                    // stays 0.
                    double maxBlockWidth = -1.0;
                    double maxBlockHeight = -1.0;

                    if (sheet.GetPrintSetup().mav() > 0)
                    {
                        int breakIndex = 0;
                        double blockHeight = 0.0;
                        // Trace with breaks at rows 2 and 5 over eight rows of height 20. Rows 0–2
                        // close the first block at 60, with rowsInBlock 2 − 0 + 1 = 3. Rows 3–5
                        // also sum to 60 but do not replace it, because only a strictly larger
                        // block does. After the last break, the tail rows 6–7 give 40, so the
                        // result stays at 60 high with 3 rows.
                        for (int i = 0; i < sizes.Item2.Count; i++)
                        {
                            if (i < sheet.GetPrintSetup()[breakIndex].Z())
                            {
                                blockHeight += sizes.Item2[i];
                                continue;
                            }

                            blockHeight += sizes.Item2[i];
                            if (maxBlockHeight < blockHeight)
                            {
                                maxBlockHeight = blockHeight;
                                rowsInBlock = sheet.GetPrintSetup()[breakIndex].Z() - ((breakIndex == 0) ? 0 : sheet.GetPrintSetup()[breakIndex - 1].Z()) + 1;
                            }

                            blockHeight = 0.0;
                            breakIndex++;
                            // Once every break has been used, the remaining rows form the last
                            // block and the loop stops, which leaves blockHeight at 0.
                            if (breakIndex == sheet.GetPrintSetup().mav())
                            {
                                double tailHeight = 0.0;
                                for (int r = i + 1; r < sizes.Item2.Count; r++)
                                    tailHeight += sizes.Item2[r];
                                if (maxBlockHeight < tailHeight)
                                {
                                    maxBlockHeight = tailHeight;
                                    rowsInBlock = sizes.Item2.Count - 1 - i;
                                }
                                break;
                            }
                        }

                        // A non-zero total here means the rows ran out before the current break
                        // was reached. 15 is added for each row between the end of the measured
                        // rows and the last break index.
                        if (blockHeight != 0.0)
                        {
                            blockHeight += (double)(15 * (sheet.GetPrintSetup()[sheet.GetPrintSetup().mav() - 1].Z() - sizes.Item2.Count));
                            if (maxBlockHeight < blockHeight)
                            {
                                maxBlockHeight = blockHeight;
                                rowsInBlock = sheet.GetPrintSetup()[breakIndex].Z() - ((breakIndex == 0) ? 0 : sheet.GetPrintSetup()[breakIndex - 1].Z()) + 1;
                            }
                        }
                    }

                    // Columns use the same walk but track only the widest block, because no
                    // per-column allowance enters the width factor.
                    if (sheet.GetPrintOptions().mav() > 0)
                    {
                        int columnBreakIndex = 0;
                        double blockWidth = 0.0;
                        for (int j = 0; j < sizes.Item1.Count; j++)
                        {
                            if (j < sheet.GetPrintOptions()[columnBreakIndex].Z())
                            {
                                blockWidth += sizes.Item1[j];
                                continue;
                            }

                            blockWidth += sizes.Item1[j];
                            if (maxBlockWidth < blockWidth)
                                maxBlockWidth = blockWidth;
                            blockWidth = 0.0;
                            columnBreakIndex++;
                            if (columnBreakIndex == sheet.GetPrintOptions().mav())
                            {
                                double tailWidth = 0.0;
                                for (int c = j + 1; c < sizes.Item1.Count; c++)
                                    tailWidth += sizes.Item1[c];
                                if (maxBlockWidth < tailWidth)
                                    maxBlockWidth = tailWidth;
                                break;
                            }
                        }

                        // Counts columns that were still open when the columns ran out before the
                        // last break.
                        if (maxBlockWidth < blockWidth)
                            maxBlockWidth = blockWidth;
                    }

                    var blockSize = new SizeD((maxBlockWidth == -1.0) ? pageSize.u() : maxBlockWidth, (maxBlockHeight == -1.0) ? pageSize.Z() : maxBlockHeight);
                    // Each row of the tallest block adds 0.05 to the height it needs. The smaller
                    // of the two factors is kept so the block fits both ways, and unlike the
                    // Shrink modes the result is not capped at 1.
                    double heightScale = pageSize.Z() / (blockSize.Z() + (double)rowsInBlock * 0.05);
                    double widthScale = pageSize.u() / blockSize.u();
                    if (widthScale > heightScale)
                        scale = heightScale;
                    else
                        scale = widthScale;
                    break;
                }
        }
        return scale;
    }

    private static List<FieldEntry> GetFieldEntries()
    {
        return fieldEntries;
    }

    private static void SetFieldEntries(List<FieldEntry> entries)
    {
        fieldEntries = entries;
    }

    /// <summary>
    /// Renders up to six texts of the spec, each into its own slot, and skips any that are null or
    /// empty. In each text, every occurrence of one embedded placeholder is first replaced by
    /// value. Left is passed as the alignment for the part before any alignment token.
    /// </summary>
    public static void RenderHeaderFooter(KeyedItemList items, HeaderFooterSpec spec, DocumentModel document, SizeD size, double scale, string value)
    {
        // This must run before the slots are rendered, because RenderParagraph looks up picture
        // entries in this list.
        SetFieldEntries(spec.m);

        if (spec.b() != null && spec.b() != string.Empty)
            RenderSlot(items, spec.b().Replace(EmbeddedStrings.GetString(-1352006514), value), HeaderFooterSlot.DefaultHeader, size, scale, document, HorizontalAlign.Left);

        if (spec.U() != null && spec.U() != string.Empty)
            RenderSlot(items, spec.U().Replace(EmbeddedStrings.GetString(-1352006514), value), HeaderFooterSlot.DefaultFooter, size, scale, document, HorizontalAlign.Left);

        if (spec.jtd() != null && spec.jtd() != string.Empty)
            RenderSlot(items, spec.jtd().Replace(EmbeddedStrings.GetString(-1352006514), value), HeaderFooterSlot.FirstHeader, size, scale, document, HorizontalAlign.Left);

        if (spec.jtc() != null && spec.jtc() != string.Empty)
            RenderSlot(items, spec.jtc().Replace(EmbeddedStrings.GetString(-1352006514), value), HeaderFooterSlot.FirstFooter, size, scale, document, HorizontalAlign.Left);

        if (spec.jtf() != null && spec.jtf() != string.Empty)
            RenderSlot(items, spec.jtf().Replace(EmbeddedStrings.GetString(-1352006514), value), HeaderFooterSlot.EvenHeader, size, scale, document, HorizontalAlign.Left);

        if (spec.jte() != null && spec.jte() != string.Empty)
            RenderSlot(items, spec.jte().Replace(EmbeddedStrings.GetString(-1352006514), value), HeaderFooterSlot.EvenFooter, size, scale, document, HorizontalAlign.Left);
    }

    /// <summary>
    /// Cuts text at three alignment tokens, tied to right, center and left and taken in that order,
    /// and renders each section as its own paragraph in the slot's group. Each split works on what
    /// lies before the previous token. For X, center token, Y, the right split finds nothing, the
    /// center split renders Y centered, and X is rendered last with align. A section that still
    /// holds a token is split again by a recursive call.
    /// </summary>
    private static void RenderSlot(KeyedItemList items, string text, HeaderFooterSlot slot, SizeD size, double scale, DocumentModel document, HorizontalAlign align)
    {
        string[] array = text.Split(new[] { EmbeddedStrings.GetString(-1352006521) }, StringSplitOptions.None);

        if (array.Length > 1 && array[1] != string.Empty)
        {
            if (array[1].Contains(EmbeddedStrings.GetString(-1352006521)) || 
                array[1].Contains(EmbeddedStrings.GetString(-1352006468)) || 
                array[1].Contains(EmbeddedStrings.GetString(-1352006475)))
            {
                RenderSlot(items, array[1], slot, size, scale, document, HorizontalAlign.Right);
            }
            else
            {
                // A group is created only when the slot has none, so every section of one slot
                // goes into a single group. Paragraphs are appended in the order right, center,
                // left, then leading text.
                ItemGroup2 group = items[slot];
                if (group == null)
                {
                    group = new ItemGroup2(document, slot);
                    items.Add(group);
                }

                RenderParagraph(group, array[1], HorizontalAlign.Right, size, scale);
            }
        }

        array = array[0].Split(new[] { EmbeddedStrings.GetString(-1352006475) }, StringSplitOptions.None);
        if (array.Length > 1 && array[1] != string.Empty)
        {
            if (array[1].Contains(EmbeddedStrings.GetString(-1352006521)) ||
                array[1].Contains(EmbeddedStrings.GetString(-1352006468)) ||
                array[1].Contains(EmbeddedStrings.GetString(-1352006475)))
            {
                RenderSlot(items, array[1], slot, size, scale, document, HorizontalAlign.Center);
            }
            else
            {
                ItemGroup2 group2 = items[slot];
                if (group2 == null)
                {
                    group2 = new ItemGroup2(document, slot);
                    items.Add(group2);
                }

                RenderParagraph(group2, array[1], HorizontalAlign.Center, size, scale);
            }
        }

        array = array[0].Split(new[] { EmbeddedStrings.GetString(-1352006468) }, StringSplitOptions.None);
        if (array.Length > 1 && array[1] != string.Empty)
        {
            if (array[1].Contains(EmbeddedStrings.GetString(-1352006521)) ||
                array[1].Contains(EmbeddedStrings.GetString(-1352006468)) ||
                array[1].Contains(EmbeddedStrings.GetString(-1352006475)))
            {
                RenderSlot(items, array[1], slot, size, scale, document, HorizontalAlign.Left);
            }
            else
            {
                ItemGroup2 group3 = items[slot];
                if (group3 == null)
                {
                    group3 = new ItemGroup2(document, slot);
                    items.Add(group3);
                }

                RenderParagraph(group3, array[1], HorizontalAlign.Left, size, scale);
            }
        }

        // Text before all tokens takes the caller's alignment: Left at the top level, or the
        // enclosing token's alignment in a recursive call.
        if (array[0] != string.Empty)
        {
            ItemGroup2 group4 = items[slot];
            if (group4 == null)
            {
                group4 = new ItemGroup2(document, slot);
                items.Add(group4);
            }

            RenderParagraph(group4, array[0], align, size, scale);
        }
    }

    /// <summary>
    /// Builds one paragraph node in group. Plain lines become runs at 11 * scale, and lines that
    /// hold the code token are parsed for size, page and page-count codes. The first picture marker
    /// splits the text, the entry's image is inserted between the two halves, and the image is then
    /// positioned by alignment.
    /// </summary>
    private static void RenderParagraph(ItemGroup2 group, string text, HorizontalAlign align, SizeD size, double scale)
    {
        ControlNode paragraph = new ControlNode(((TreeNode2)group).Context2());
        group.Items().Add(paragraph);
        paragraph.PrimaryLink().Z(align);
        paragraph.PrimaryLink().D(false);
        paragraph.PrimaryLink().t(false);
        paragraph.PrimaryLink().y(0.0);
        paragraph.PrimaryLink().U(0.0);
        paragraph.PrimaryLink().Z(AlignmentMode.Multiple);
        paragraph.PrimaryLink().u(1.0);
        paragraph.PrimaryLink().y(true);

        // Read once so that both placeholders show the same instant.
        DateTime now = DateTime.Now;
        // Tabs and carriage returns become spaces, so a CRLF line end leaves a trailing space
        // before the split on '\n'. Two embedded placeholders are replaced by DateTime.Now in two
        // embedded formats.
        text = text.Replace('\t', ' ').Replace('\r', ' ').Replace(EmbeddedStrings.GetString(-1352006486), now.ToString(EmbeddedStrings.GetString(-1351912687))).Replace(EmbeddedStrings.GetString(-1352006493), now.ToString(EmbeddedStrings.GetString(-1352133684)));
        // Only the first picture marker splits the text, and the second half starts two characters
        // after the marker's start.
        string[] parts = (text.Contains(EmbeddedStrings.GetString(-1352006440)) ? new string[2]
        {
            text.Substring(0, text.IndexOf(EmbeddedStrings.GetString(-1352006440))),
            text.Substring(text.IndexOf(EmbeddedStrings.GetString(-1352006440)) + 2)
        } : new string[1] { text });
        string[] lines = parts[0].Split('\n');
        foreach (string line in lines)
        {
            // Lines that hold the code token are scanned one character at a time; the size starts
            // at 11 again on every line.
            if (line.Contains(EmbeddedStrings.GetString(-1352035744)))
            {
                string run = string.Empty;
                bool afterAmpersand = false;
                bool inQuotes = false;
                bool readingSize = false;
                string sizeText = string.Empty;
                int fontSize = 11;
                // For "&12Hi", '&' emits any pending run, the digits collect "12", 'H' ends the
                // size and starts the run, and "Hi" is emitted at 12 * scale. Quoted text after
                // '&' is skipped up to the closing quote. A size at the very end of a line is
                // never parsed.
                for (int j = 0; j < line.Length; j++)
                {
                    char c = line[j];
                    if (inQuotes)
                    {
                        if (c == '"')
                            inQuotes = false;
                    }
                    else if (afterAmpersand)
                    {
                        if (c >= '0' && c <= '9')
                        {
                            readingSize = true;
                            sizeText += c;
                            continue;
                        }
                        // The first character after the digits ends the size and is kept as text,
                        // unless it is '&', which starts the next code. A digit string too large
                        // for an int makes Parse throw.
                        if (readingSize)
                        {
                            readingSize = false;
                            fontSize = int.Parse(sizeText);
                            sizeText = string.Empty;
                            if (c == '&')
                                continue;
                            run += c;
                            afterAmpersand = false;
                            continue;
                        }

                        // After '&', a quote opens a skipped section, 'P' inserts a page-number
                        // field and 'N' a page-count field. Any other character is dropped, so a
                        // code is one character long.
                        if (c == '"')
                            inQuotes = true;
                        if (c == 'P')
                            paragraph.Context2().Add(new FieldNode(((TreeNode2)group).Context2(), FieldType.Page));
                        if (c == 'N')
                            paragraph.Context2().Add(new FieldNode(((TreeNode2)group).Context2(), FieldType.NumPages));
                        afterAmpersand = false;
                    }
                    else if (c == '&')
                    {
                        // Text collected so far is emitted with the size in force before this
                        // code, so a new size applies only to text that follows it.
                        afterAmpersand = true;
                        if (run != string.Empty)
                        {
                            CacheSettings style = new CacheSettings();
                            style.SetInterval((double)fontSize * scale);
                            paragraph.Context2().Add(new TextRun5(((TreeNode2)group).Context2(), run, style));
                        }
                        run = string.Empty;
                    }
                    else
                        run += c;
                }

                // Emits text still pending at the end of the line.
                if (run != string.Empty)
                {
                    CacheSettings style = new CacheSettings();
                    style.SetInterval((double)fontSize * scale);
                    paragraph.Context2().Add(new TextRun5(((TreeNode2)group).Context2(), run, style));
                }
            }
            else if (line != string.Empty)
            {
                CacheSettings style = new CacheSettings();
                style.SetInterval(11.0 * scale);
                TextRun5 textRun = new TextRun5(((TreeNode2)group).Context2(), line, style);
                paragraph.Context2().Add(textRun);
            }

            // A line break is added after each line whose text differs from the last line's.
            if (line != lines.Last())
                paragraph.Context2().Add(new LineBreak(((TreeNode2)group).Context2(), BreakKind.Line));
        }

        // Without the picture marker the paragraph is complete.
        if (parts.Length <= 1)
            return;

        FieldEntry entry = null;
        // Header slots and footer slots each have three named entries, picked by alignment. If no
        // entry's Z() matches, entry stays null and its first use below throws
        // NullReferenceException.
        if (group.Mode() == HeaderFooterSlot.DefaultHeader || group.Mode() == HeaderFooterSlot.FirstHeader || group.Mode() == HeaderFooterSlot.EvenHeader)
        {
            switch (align)
            {
                case HorizontalAlign.Left:
                    entry = GetFieldEntries().Find((FieldEntry candidate) => candidate.Z() == EmbeddedStrings.GetString(-1352006531));
                    break;
                case HorizontalAlign.Right:
                    entry = GetFieldEntries().Find((FieldEntry candidate) => candidate.Z() == EmbeddedStrings.GetString(-1352006542));
                    break;
                case HorizontalAlign.Center:
                    entry = GetFieldEntries().Find((FieldEntry candidate) => candidate.Z() == EmbeddedStrings.GetString(-1352006549));
                    break;
            }
        }
        else
        {
            switch (align)
            {
                case HorizontalAlign.Left:
                    entry = GetFieldEntries().Find((FieldEntry candidate) => candidate.Z() == EmbeddedStrings.GetString(-1352006560));
                    break;
                case HorizontalAlign.Right:
                    entry = GetFieldEntries().Find((FieldEntry candidate) => candidate.Z() == EmbeddedStrings.GetString(-1352006503));
                    break;
                case HorizontalAlign.Center:
                    entry = GetFieldEntries().Find((FieldEntry candidate) => candidate.Z() == EmbeddedStrings.GetString(-1351990478));
                    break;
            }
        }

        // The horizontal offset starts at the width of the last node's text, measured in the
        // fallback font and multiplied by 11 * scale. Left keeps this value, while Right and
        // Center recompute it below. top is (11 − kwm) * scale, so a picture taller than 11 gets a
        // negative offset.
        double left = ((scale * 11.0 * (double)MeasureTextWidth((paragraph.Context2().Count > 0) ? ((TreeNode2)paragraph.Context2().Last<NodeAxis>()).Range().ToString() : string.Empty)));
        double top = (0.0 - entry.kwm() + 11.0) * scale;
        AlignmentKind alignment = AlignmentKind.Left;
        if (paragraph.Context2().Count != 0 || parts[1].Length != 0)
        {
            // Adds one line break for each 13 of scaled picture height after the first 13, to make
            // room for the picture. With kwm 40 and scale 1, the offsets 0, 13 and 26 are below
            // 27, which gives three breaks.
            for (double offset = 0.0; offset < entry.kwm() * scale - 13.0; offset += 13.0)
                paragraph.Context2().Add(new LineBreak(((TreeNode2)group).Context2(), BreakKind.Line));
        }

        MemoryStream memoryStream = new MemoryStream();
        // The entry's image is encoded as PNG into memory and wrapped as the picture node.
        entry.kwl().Encode(memoryStream, SKEncodedImageFormat.Png, 100);
        ContainerElement4 picture = new ContainerElement4(((TreeNode2)group).Context2(), memoryStream);
        paragraph.Context2().Add(picture);
        string padding = string.Empty;
        // Adds one copy of the embedded padding string for each 2.38 of kwk. With kwk 10, the
        // offsets 0, 2.38, 4.76, 7.14 and 9.52 give five copies after the picture.
        for (double offset = 0.0; offset < entry.kwk(); offset += 2.38)
            padding += EmbeddedStrings.GetString(-1352011435);
        CacheSettings paddingStyle = new CacheSettings();
        paddingStyle.SetInterval(11.0 * scale);
        TextRun5 paddingRun = new TextRun5(((TreeNode2)group).Context2(), padding, paddingStyle);
        paragraph.Context2().Add(paddingRun);
        // Text after the marker is parsed the same way as the text before it. lines is reused, so
        // lines[0] below is the first line after the marker.
        lines = parts[1].Split('\n');
        foreach (string line in lines)
        {
            if (line.Contains(EmbeddedStrings.GetString(-1352035744)))
            {
                string run = string.Empty;
                bool afterAmpersand = false;
                bool inQuotes = false;
                bool readingSize = false;
                string sizeText = string.Empty;
                int fontSize = 11;
                for (int k = 0; k < line.Length; k++)
                {
                    char c = line[k];
                    if (inQuotes)
                    {
                        if (c == '"')
                            inQuotes = false;
                    }
                    else if (afterAmpersand)
                    {
                        if (c >= '0' && c <= '9')
                        {
                            readingSize = true;
                            sizeText += c;
                            continue;
                        }

                        if (readingSize)
                        {
                            readingSize = false;
                            fontSize = int.Parse(sizeText);
                            sizeText = string.Empty;
                            if (c == '&')
                                continue;
                            run += c;
                            afterAmpersand = false;
                            continue;
                        }

                        if (c == '"')
                            inQuotes = true;
                        if (c == 'P')
                            paragraph.Context2().Add(new FieldNode(((TreeNode2)group).Context2(), FieldType.Page));
                        if (c == 'N')
                            paragraph.Context2().Add(new FieldNode(((TreeNode2)group).Context2(), FieldType.NumPages));
                        afterAmpersand = false;
                    }
                    else if (c == '&')
                    {
                        afterAmpersand = true;
                        if (run != string.Empty)
                        {
                            CacheSettings style = new CacheSettings();
                            style.SetInterval((double)fontSize * scale);
                            paragraph.Context2().Add(new TextRun5(((TreeNode2)group).Context2(), run, style));
                        }
                        run = string.Empty;
                    }
                    else
                        run += c;
                }

                if (run != string.Empty)
                {
                    CacheSettings style = new CacheSettings();
                    style.SetInterval((double)fontSize * scale);
                    paragraph.Context2().Add(new TextRun5(((TreeNode2)group).Context2(), run, style));
                }
            }
            else if (line != string.Empty)
            {
                CacheSettings style = new CacheSettings();
                style.SetInterval(11.0 * scale);
                TextRun5 textRun = new TextRun5(((TreeNode2)group).Context2(), line, style);
                paragraph.Context2().Add(textRun);
            }

            if (line != lines.Last())
                paragraph.Context2().Add(new LineBreak(((TreeNode2)group).Context2(), BreakKind.Line));
        }

        // For Right, the offset is the negated sum of the picture's width and the first following
        // line's width times 11, all scaled.
        if (align == HorizontalAlign.Right)
        {
            alignment = AlignmentKind.Right;
            left = (0.0 - entry.kwk() - (double)MeasureTextWidth(lines[0]) * 11.0) * scale;
        }

        if (align == HorizontalAlign.Center)
            left = (size.u() + left - entry.kwk() * scale - (double)MeasureTextWidth(lines[0]) * 11.0 * scale) / 2.0;

        // The bounds hold the already-scaled offsets together with the unscaled kwk and kwm. The
        // picture's owner cell is built from them with the chosen alignment and then set in front
        // of text.
        Bounds bounds = new Bounds(left, top, entry.kwk(), entry.kwm());
        picture.SetOwner((ElementFactory3)ElementFactory3.CreateCell(new Matrix(bounds.Z(), UnitKind.Point, alignment), new AxisSpec(bounds.C(), UnitKind.Point, Fill.Paragraph), new SizeD(bounds.U() * scale, bounds.b() * scale)));
        ((object)picture.GetOwner() as RenderSettings).Handler(ClipMode.InFrontOfText);
    }

    /// <summary>
    /// Adds up each character's advance from the font reader of one embedded fallback-catalog
    /// entry, counting characters with no advance as 0. Callers multiply the result by 11, and by
    /// scale, to get an extent.
    /// </summary>
    private static double MeasureTextWidth(string text)
    {
        FontReader reader = FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)].luk();
        double width = 0.0;
        foreach (char character in text)
        {
            double? advance = reader.GetAdvance(character);
            width += (advance.HasValue ? advance.Value : 0.0);
        }

        return width;
    }
}
