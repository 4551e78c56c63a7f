/*
 * Builds an XmlDocument for one worksheet range. CreateWorkbookDocument writes the declaration,
 * the document type and a root element with head and body parts, and fills the body from the
 * context.med() delegate. CreateWorksheetNode emits column groups, an optional heading and one
 * child per row through context.mea(); CreateRowNode emits one node per visible column through
 * context.mdy(), and CreateCellNode fills each cell with strings from context.mdx() and
 * context.mdw(). Style text comes from BuildStyleString and BuildBorderString. All nodes are
 * created from the XmlDocument returned by context.mdu(), and since AppendChild accepts only nodes
 * with the same owner document, mdu() must return one document for a whole export.
 */
using System;
using System.Text;
using System.Xml;
using SkiaSharp;
using PrivovanSoft.Excel;

/// <summary>
/// Static helpers that build the XML tree for a worksheet range: document, worksheet, column
/// groups, heading rows, data rows and cells. Rows, cells and headings are produced through
/// delegates taken from the XmlExportOptions context rather than by calling these methods directly.
/// </summary>
internal sealed class SpreadsheetXmlWriter
{
    /// <summary>
    /// Nothing creates an instance, because every member is static.
    /// </summary>
    private SpreadsheetXmlWriter()
    {
    }

    /*
    * Border sides of the cell - These values must be in line
    * with the SingleBorder constants !!
    */
    private static String[] borderSides = new String[] {
        StringTable.Z(401677047),
        StringTable.Z(401673200),
        StringTable.Z(401675558),
        StringTable.Z(401675565)
    };

    // Divisor for font sizes
    private static int fontSizeDivisor = 15;

    // Divisor for column widths
    private static int columnWidthDivisor = 32;

    // Divisor for row heights
    private static int rowHeightDivisor = 15;


    // Methods that are available for the rendering mechanism
    // ------------------------------------------------------
    internal static String GetCellText(ExcelCell cell, CellPosition position)
    {
        // Returns an empty string for a null cell or a null value, so callers never receive null;
        // otherwise the result is Value.ToString().
        String result = String.Empty;

        if (cell != null)
        {
            if (cell.Value != null)
                result = cell.Value.ToString();
        }

        return result;
    }

    internal static String GetCellStyleText(ExcelCell cell, CellPosition position)
    {
        String result = String.Empty;
        if (cell != null && cell.Style != null)
        {
            // A style string is produced only when the style is not the default, or when the
            // value's type passes ArrayHelper.Z; a default-styled cell holding any other value
            // gets an empty string.
            if (!cell.Style.IsDefault || (cell.Value != null && ArrayHelper.Z(cell.Value.GetType())))
            {
                // The effective style is resolved from the document's style priority, the row, the
                // column and cell.Style, and BuildStyleString then runs with compareToDefault
                // true, so only properties that differ from the default record are written.
                CellStyle ecc_style = CellStyle.ResolveStyle(((ExcelRange)position.GetRange()).GetSheet().jlx().jmh().GetStylePriority(), position.GetRow(), position.GetColumn(), null, cell.Style);
                String tmp = SpreadsheetXmlWriter.BuildStyleString(ecc_style.GetStyleData(), true, cell.Value);
                if (!String.IsNullOrEmpty(tmp))
                {
                    // A null or empty builder result leaves result as String.Empty, so callers
                    // again never get null.
                    result = String.Empty + tmp;
                }
            }
        }

        return result;
    }

    internal static String BuildStyleString(CellFormatInfo format, bool compareToDefault, object value)
    {
        // All flags start true, so with compareToDefault false every font property and both
        // alignments are written. Background, the format.rotation check and borders are never compared to
        // the default; they depend on format alone.
        StringBuilder sb = new StringBuilder();
        bool fontColor = true;
        bool fontFamily = true;
        bool fontSize = true;
        bool bold = true;
        bool italic = true;
        bool verticalAlign = true;
        bool textAlign = true;
        bool underline = true;
        // The background colour is read here but written only when fillPattern is non-zero.
        SKColor color = format.fillBackColor;


        // The cell's font values are copied out before fonts is reassigned to the default record's
        // font below, so each comparison sets a cell value against a default value.
        FontFormat fonts = format.font;
        SKColor color_2 = fonts.y;
        String fontFamily2 = fonts.u;
        // This size is written later divided by fontSizeDivisor (15) with integer division, so 300
        // gives 20 and 220 gives 14.
        int fontSize2 = fonts.C;
        int fontWeight = fonts.U;
        bool italic2 = fonts.b;
        bool bold2 = fonts.D;
        UnderlineStyle underline2 = fonts.M;


        if (compareToDefault)
        {
            // Only properties that differ from the style returned by format.GetOwner().GetDefaultRecord() are kept.
            CellFormatInfo td_default_style = (CellFormatInfo)format.GetOwner().GetDefaultRecord();
            fonts = td_default_style.font;
            fontColor = color_2 != fonts.y;
            fontFamily = fontFamily2 != fonts.u;
            fontSize = fontSize2 != fonts.C;
            bold = fontWeight != fonts.U;
            verticalAlign = format.verticalAlignment != td_default_style.verticalAlignment;
            // Horizontal alignment General is always written, even when it matches the default,
            // because its output depends on the value in GetHorizontalAlignmentName.
            if (format.horizontalAlignment != td_default_style.horizontalAlignment
                    || format.horizontalAlignment == HorizontalAlignmentStyle.General)
                textAlign = true;
            else
                textAlign = false;
            italic = italic2 != fonts.b;
            // The underline flag reacts to a change in either fonts.M or fonts.D, because the
            // output below looks at both.
            if (underline2 != fonts.M || bold2 != fonts.D)
                underline = true;
            else
                underline = false;
        }

        /*
         * Background Color
         */
        if ((int)format.fillPattern != 0)
            sb.Append(StringTable.Z(401774650) + ArrayHelper.Z(color) + StringTable.Z(401671498));
        /*
         * Font Color
         */
        if (fontColor)
            sb.Append(StringTable.Z(401774803) + ArrayHelper.Z(color_2) + StringTable.Z(401671498));
        /*
         * Font Family
         */
        if (fontFamily)
            sb.Append(StringTable.Z(401774813) + fontFamily2 + StringTable.Z(401671498));
        /*
         * Font Size
         */
        if (fontSize)
            sb.Append(StringTable.Z(401774832) + (fontSize2 / SpreadsheetXmlWriter.fontSizeDivisor) + StringTable.Z(401774721));
        /*
         * Font weight
         */
        if (bold)
            sb.Append(StringTable.Z(401774735) + fontWeight + StringTable.Z(401671498));
        /*
         * Italic
         */
        if (italic)
        {
            // When the italic flag is set, one of two fixed strings is always written, so a change
            // from italic back to normal is also expressed.
            if (italic2)
                sb.Append(StringTable.Z(401774754));
            else
                sb.Append(StringTable.Z(401774779));
        }
        /*
         * Underline
         */
        if (underline)
        {
            // bold2 (fonts.D) takes precedence and writes the first string whatever the underline
            // style is; with bold2 false and an underline of None, nothing is written even though
            // the flag is set.
            if (bold2)
                sb.Append(StringTable.Z(401774930));
            else if (underline2 != UnderlineStyle.None)
                sb.Append(StringTable.Z(401774966));
        }
        /*
         * Text Alignment
         */
        if (textAlign)
            sb.Append(StringTable.Z(401774871) + SpreadsheetXmlWriter.GetHorizontalAlignmentName(format.horizontalAlignment, value) + StringTable.Z(401671498));
        /*
         * Vertical Alignment
         */
        if (verticalAlign)
            sb.Append(StringTable.Z(401774885) + SpreadsheetXmlWriter.GetVerticalAlignmentName(format.verticalAlignment) + StringTable.Z(401671498));
        // A rotation of 255 adds one fixed string, and any other rotation adds nothing.
        if (format.rotation == 255)
            sb.Append(StringTable.Z(401774911));
        /*
         * Borders
         */
        sb.Append(BuildBorderString(format));
        // The border text appended above is null when there are no borders;
        // StringBuilder.Append(null) adds nothing, so the result simply has no border part.
        return sb.ToString();
    }

    private static String BuildBorderString(CellFormatInfo format)
    {
        // Sides are visited in SingleBorder order 0..3, and that index is used for borderSides,
        // format.lineStyles and format.lineColors alike, so all three must share the order.
        MultipleBorders borders = format.borders;
        // With no border sides at all the method returns null rather than an empty string.
        if (borders != MultipleBorders.None)
        {
            StringBuilder sb = new StringBuilder();
            for (int x = 0; x < 4; x++)
            {
                SingleBorder border = (SingleBorder)x;
                // A side is written when borders shares a bit with CellBorder.Z(border); each
                // written side gets its name, a line-style string and its colour.
                if ((borders & CellBorder.Z(border)) != MultipleBorders.None)
                {
                    sb.Append(StringTable.Z(401775061) + SpreadsheetXmlWriter.borderSides[x] + StringTable.Z(401671451));
                    // Several line styles share one output string: Dashed with DashDot, Dotted
                    // with Hair and DashDotDot, and the three medium dash variants. A style not
                    // listed here adds no style text, but the colour part below is still appended.
                    switch (format.lineStyles[x])
                    {
                        case LineStyle.Thin:
                        {
                            sb.Append(StringTable.Z(401775079));
                            break;
                        }
                        case LineStyle.Medium:
                        {
                            sb.Append(StringTable.Z(401775092));
                            break;
                        }
                        case LineStyle.Dashed:
                        case LineStyle.DashDot:
                        {
                            sb.Append(StringTable.Z(401774987));
                            break;
                        }
                        case LineStyle.Dotted:
                        case LineStyle.Hair:
                        case LineStyle.DashDotDot:
                        {
                            sb.Append(StringTable.Z(401775001));
                            break;
                        }
                        case LineStyle.Thick:
                        {
                            sb.Append(StringTable.Z(401775023));
                            break;
                        }
                        case LineStyle.Double:
                        {
                            sb.Append(StringTable.Z(401775037));
                            break;
                        }
                        case LineStyle.MediumDashed:
                        case LineStyle.MediumDashDot:
                        case LineStyle.SlantDashDot:
                        {
                            sb.Append(StringTable.Z(401775185));
                            break;
                        }
                        case LineStyle.MediumDashDotDot:
                        {
                            sb.Append(StringTable.Z(401775205));
                            break;
                        }
                    }
                    sb.Append(StringTable.Z(401775225) + ArrayHelper.Z(format.lineColors[x]) + StringTable.Z(401671498));
                }
            }
            return sb.ToString();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Used in css formatting 
    /// </summary>
    private static String GetVerticalAlignmentName(VerticalAlignmentStyle alignment)
    {
        // Only Top and Center are told apart, and every other vertical alignment yields the third
        // string.
        if (alignment == VerticalAlignmentStyle.Top)
        {
            return StringTable.Z(401677047);
        }
        else if (alignment == VerticalAlignmentStyle.Center)
        {
            return StringTable.Z(401673191);
        }
        else
        {
            return StringTable.Z(401673200);
        }
    }

    /// <summary>
    /// Used in CSS formatting 
    /// </summary>
    private static String GetHorizontalAlignmentName(HorizontalAlignmentStyle alignment, object value)
    {
        // Any alignment other than Left, Right, Justify and General gets the final string.
        if (alignment == HorizontalAlignmentStyle.Left)
        {
            return StringTable.Z(401675558);
        }
        else if (alignment == HorizontalAlignmentStyle.Right)
        {
            return StringTable.Z(401675565);
        }
        else if (alignment == HorizontalAlignmentStyle.Justify)
        {
            return StringTable.Z(401672913);
        }
        else if (alignment == HorizontalAlignmentStyle.General)
        {
            // General follows the value: a null value gets the same string as Left, and a non-null
            // value gets the Right string when its type passes ArrayHelper.Z and the Left string
            // otherwise.
            if (value != null)
            {
                if (ArrayHelper.Z(value.GetType()))
                {
                    return StringTable.Z(401675565);
                }
                else
                {
                    return StringTable.Z(401675558);
                }
            }
            else
            {
                return StringTable.Z(401675558);
            }
        }
        else
        {
            return StringTable.Z(401672740);
        }
    }

    internal static XmlNode CreateCellNode(XmlExportOptions context, ExcelCell cell, CellPosition position)
    {
        int rowSpan = 0;
        int colSpan = 0;
        // Spans stay 0 for a null or unmerged cell. For a merged cell GetMergedSpan decides, and a
        // false result, meaning a cell covered by the merge but not its visible top-left, makes
        // the method return null so that no node is emitted.
        if (cell == null || cell.MergedRange == null || SpreadsheetXmlWriter.GetMergedSpan(cell, position.GetRow().Index, position.GetColumn().Index, position.GetRange(), out rowSpan, out colSpan, context))
        {
            XmlDocument xmlDocument = context.mdu();
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701291), null);
            // text comes from context.mdx() and is stored under the same attribute name that
            // CreateRowNode and CreateWorksheetNode use for their style strings; text2 comes from
            // context.mdw() and becomes the node's content.
            String text = context.mdx().Invoke(cell, position);
            String text2 = context.mdw().Invoke(cell, position);
            // Empty attribute values are skipped, and span attributes are added only for spans
            // greater than 1.
            if (text != null && text.Length != 0)
            {
                ArrayHelper.Z(xmlNode, context.mdu(), StringTable.Z(401691846), text);
            }
            if (rowSpan > 1)
            {
                ArrayHelper.Z(xmlNode, context.mdu(), StringTable.Z(401688811), rowSpan.ToString());
            }
            if (colSpan > 1)
            {
                ArrayHelper.Z(xmlNode, context.mdu(), StringTable.Z(401688772), colSpan.ToString());
            }
            // Only external hyperlinks get a wrapping child element carrying the link location,
            // and the text lines then go inside that element instead of directly into the cell.
            if (cell != null && cell.HasHyperlink() && cell.Hyperlink.IsExternal)
            {
                XmlNode xmlNode2 = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701785), null);
                ArrayHelper.Z(xmlNode2, xmlDocument, StringTable.Z(401691892), cell.Hyperlink.Location);
                SpreadsheetXmlWriter.AppendTextLines(xmlDocument, text2, xmlNode2);
                xmlNode.AppendChild(xmlNode2);
            }
            else
            {
                SpreadsheetXmlWriter.AppendTextLines(xmlDocument, text2, xmlNode);
            }
            return xmlNode;
        }
        return null;
    }


    /// <summary>
    /// Splits on '\n' only and places a separator element before every line except the first:
    /// "a\nb" gives text a, the element, then text b, and an empty string gives one empty text
    /// node. A '\r' before '\n' stays in the line's text.
    /// </summary>
    private static void AppendTextLines(XmlDocument document, String text, XmlNode parent)
    {
        bool flag = true;
        String[] array = text.Split(new char[]{'\n'});
        String[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            String line = array2[i];
            if (!flag)
            {
                XmlNode newChild = document.CreateNode(XmlNodeType.Element, StringTable.Z(401701970), string.Empty);
                parent.AppendChild(newChild);
            }
            else
            {
                flag = false;
            }
            XmlNode newChild2 = (XmlNode)document.CreateTextNode(line);
            parent.AppendChild(newChild2);
        }
    }

    /// <summary>
    /// Ignores row and range and builds the node from rowNumber alone; CreateRowNode inserts
    /// whatever context.mdz() returns when context.U() is true.
    /// </summary>
    internal static XmlNode CreateRowPlaceholder(XmlExportOptions context, ExcelRow row, CellRange range, int rowNumber)
    {
        return ArrayHelper.Z(context.mdu(), StringTable.Z(401701291), rowNumber.ToString());
    }

    internal static XmlNode CreateRowNode(XmlExportOptions context, ExcelRow row, CellRange range, int rowNumber)
    {
        ExcelWorksheet parentSheet = ((ExcelRange)range).GetSheet();
        ExcelDocument ecd_document = parentSheet.jlx().jmh();
        // A hidden row is skipped, and the method returns null, unless context.C() returns true.
        if (!(row.Hidden && !context.C()))
        {
            int num = row.GetCells().Count;
            ExcelColumnCollection ecc_columns = ((ExcelRange)range).GetSheet().Columns;
            XmlDocument xmlDocument = context.mdu();
            XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401676584), null);
            // position starts at the range's first column, with row.Index - FirstRowIndex as its
            // row offset and 0 as its index; only Column and Index change in the loop below.
            CellPosition position = new CellPosition(range, row, ecc_columns[range.FirstColumnIndex], row.Index - range.FirstRowIndex, 0);
            // A height of 255 writes no height style; any other height is divided by
            // rowHeightDivisor (15), so 300 gives 20.
            if (row.Height != 255)
            {
                int rowHeight = row.Height / SpreadsheetXmlWriter.rowHeightDivisor;
                ArrayHelper.Z(xmlNode, context.mdu(), StringTable.Z(401691846), StringTable.Z(401775110) + rowHeight + StringTable.Z(401774721));
            }
            // With context.U() true, an extra leading node from context.mdz() comes before the
            // cells, and CreateColumnRangeNode matches it with a leading element of its own.
            if (context.U())
            {
                ArrayHelper.Z(xmlNode, context.mdz().Invoke(context, row, range, rowNumber));
            }
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                ExcelColumn eco_column = ecc_columns[i];
                if (SpreadsheetXmlWriter.IsColumnVisible(eco_column, context))
                {
                    ExcelCell ecc_cell = null;
                    position.Column = eco_column;
                    // Columns at or beyond the row's cell count get a null cell, so the delegate
                    // still produces a node for them; row.GetCells() is indexed by the absolute
                    // column index i.
                    if (i < num)
                    {
                        ecc_cell = row.GetCells()[i];
                    }
                    XmlNode newChild = context.mdy().Invoke(context, ecc_cell, position);
                    ArrayHelper.Z(xmlNode, newChild);
                }
                // Index advances for every column, hidden or not, so it always equals i -
                // FirstColumnIndex.
                position.Index++;
            }
            return xmlNode;
        }
        return null;
    }

    private static bool GetMergedSpan(ExcelCell cell, int rowIndex, int columnIndex, CellRange range, out int rowSpan, out int columnSpan, XmlExportOptions context)
    {
        CellRange mergedRange = cell.MergedRange;
        int num = 0;
        int num2 = 0;
        ExcelRowCollection ecr_rows = ((ExcelRange)range).GetSheet().Rows;
        ExcelColumnCollection ecc_columns = ((ExcelRange)range).GetSheet().Columns;
        rowSpan = 0;
        columnSpan = 0;
        int firstRowIndex;
        // The merged range is first clipped to the exported range on all four sides.
        if (mergedRange.FirstRowIndex < range.FirstRowIndex)
        {
            firstRowIndex = range.FirstRowIndex;
        }
        else
        {
            firstRowIndex = mergedRange.FirstRowIndex;
        }
        int firstColumnIndex;
        if (mergedRange.FirstColumnIndex < range.FirstColumnIndex)
        {
            firstColumnIndex = range.FirstColumnIndex;
        }
        else
        {
            firstColumnIndex = mergedRange.FirstColumnIndex;
        }
        int lastRowIndex;
        if (mergedRange.LastRowIndex > range.LastRowIndex)
        {
            lastRowIndex = range.LastRowIndex;
        }
        else
        {
            lastRowIndex = mergedRange.LastRowIndex;
        }
        int lastColumnIndex;
        if (mergedRange.LastColumnIndex > range.LastColumnIndex)
        {
            lastColumnIndex = range.LastColumnIndex;
        }
        else
        {
            lastColumnIndex = mergedRange.LastColumnIndex;
        }
        // Unless context.C() returns true, hidden rows leave the span. Hidden rows at the top move
        // firstRowIndex down, and because the next index then equals the new first row, a run of
        // leading hidden rows is skipped entirely; hidden rows further down are counted in num.
        if (!context.C())
        {
            for (int i = firstRowIndex; i <= lastRowIndex; i++)
            {
                if (ecr_rows[i].Hidden)
                {
                    if (i == firstRowIndex)
                    {
                        firstRowIndex++;
                    }
                    else
                    {
                        num++;
                    }
                }
            }
        }
        // Columns are handled the same way, with context.y() deciding and num2 doing the counting.
        if (!context.y())
        {
            for (int j = firstColumnIndex; j <= lastColumnIndex; j++)
            {
                if (ecc_columns[j].Hidden)
                {
                    if (j == firstColumnIndex)
                    {
                        firstColumnIndex++;
                    }
                    else
                    {
                        num2++;
                    }
                }
            }
        }
        // Only the cell at the adjusted top-left reports a span; every other cell of the merge
        // gets false and therefore no node.
        if (rowIndex != firstRowIndex || columnIndex != firstColumnIndex)
        {
            return false;
        }
        // Example: a merge over rows 5..8 with rows 5 and 7 hidden gives firstRowIndex 6 and num
        // 1, so rowSpan = 8 - 6 - 1 + 1 = 2, placed on the cell in row 6.
        rowSpan = lastRowIndex - firstRowIndex - num + 1;
        columnSpan = lastColumnIndex - firstColumnIndex - num2 + 1;
        return true;
    }

    /// <summary>
    /// A hidden column yields null unless context.y() returns true. The label is ColIndexToName of
    /// the index passed in, which CreateColumnRangeNode gives as an offset from the first column,
    /// so a range starting at column 3 is labelled from index 0.
    /// </summary>
    internal static XmlNode CreateColumnNode(XmlExportOptions context, ExcelColumn column, int columnIndex)
    {
        if (SpreadsheetXmlWriter.IsColumnVisible(column, context))
        {
            return ArrayHelper.Z(context.mdu(), StringTable.Z(401701291), ExcelColumnCollection.ColIndexToName(columnIndex));
        }
        return null;
    }

    internal static XmlNode CreateColumnRangeNode(XmlExportOptions context, ExcelColumn first, ExcelColumn last)
    {
        XmlDocument xmlDocument = context.mdu();
        XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401676584), null);
        ExcelColumnCollection eco_sheet_columns = first.Z() as ExcelColumnCollection;
        // The heading node uses the same element name as row nodes and carries a fixed style
        // string.
        ArrayHelper.Z(xmlNode, xmlDocument, StringTable.Z(401691846), StringTable.Z(401775120));
        // With context.U() true an empty leading element is added, keeping the heading in line
        // with rows that carry the extra context.mdz() node.
        if (context.U())
        {
            xmlNode.AppendChild(xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701291), null));
        }
        for (int i = first.Index; i <= last.Index; i++)
        {
            // context.meb() is called once per column from first.Index to last.Index inclusive,
            // with i - first.Index as the column index.
            ArrayHelper.Z(xmlNode, context.meb().Invoke(context, eco_sheet_columns[i], i - first.Index));
        }
        return xmlNode;
    }

    internal static XmlNode CreateWorksheetNode(XmlExportOptions context, CellRange range)
    {
        // num accumulates the total width and num2 holds the width of the current run; num2 starts
        // at -1 so the first visible column always begins a new run. num3 is the length of that
        // run.
        int num = 0;
        int num2 = -1;
        int num3 = 0;
        ExcelColumnCollection eco_columns;
        ExcelDocument ecl_document = ((ExcelRange)range).GetSheet().jlx().jmh();
        XmlDocument xmlDocument = context.mdu();
        XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401676240), null);
        // The style text starts with a fixed prefix followed by the default style built with
        // compareToDefault false, so every font and alignment property of the default record is
        // written.
        String text = StringTable.Z(401775237) + SpreadsheetXmlWriter.BuildStyleString((CellFormatInfo)((WorkbookStyles)ecl_document.GetStyleTable()).GetDefaultRecord(), false, null);
        int num4;
        int i;

        if (range != null)
        {
            int firstColumnIndex = range.FirstColumnIndex;
            int lastColumnIndex = range.LastColumnIndex;
            ExcelWorksheet ecw_worksheet = ((ExcelRange)range).GetSheet();
            eco_columns = ecw_worksheet.Columns;
            ExcelRowCollection ecr_rows = ecw_worksheet.Rows;
            // Both context.mdv() checks test the same flag: the first adds an attribute and the
            // second extends the style text.
            if (context.mdv())
            {
                ArrayHelper.Z(xmlNode, xmlDocument, StringTable.Z(401685694), StringTable.Z(401841589));
            }
            if (context.mdv())
            {
                text += StringTable.Z(401775269);
            }
            if (context.U())
            {
                XmlNode xmlNode2 = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701358), null);
                ArrayHelper.Z(xmlNode2, xmlDocument, StringTable.Z(401691846), StringTable.Z(401775428));
                xmlNode.AppendChild(xmlNode2);
                // With context.U() true, an extra leading column element is added and num starts
                // at the digit count of the row count times 256: 150 rows gives (int)(log10(150) +
                // 1) = 3, so num starts at 768.
                num = (int)(Math.Log10((double)(range.LastRowIndex - range.FirstRowIndex + 1)) + 1.0) * 256;
            }
            for (i = firstColumnIndex; i <= lastColumnIndex; i++)
            {
                ExcelColumn eco_column = eco_columns[i];
                int num5 = eco_column.Width;

                if (SpreadsheetXmlWriter.IsColumnVisible(eco_column, context))
                {
                    num += num5;
                    // Consecutive visible columns of equal width form one group, and the previous
                    // run is flushed when the width changes; the first flush has a count of 0,
                    // which AppendColumnGroup ignores.
                    if (num5 != num2)
                    {
                        // Widths are divided by columnWidthDivisor (32) with integer division, so
                        // widths 2048, 2048 and 1024 become a group of 2 at 64 followed by a group
                        // of 1 at 32.
                        SpreadsheetXmlWriter.AppendColumnGroup(xmlDocument, xmlNode, num2 / columnWidthDivisor, num3);
                        num3 = 1;
                    }
                    else
                    {
                        num3++;
                    }
                    num2 = num5;
                }
            }
            // Flushes the final run, which the loop itself never writes.
            SpreadsheetXmlWriter.AppendColumnGroup(xmlDocument, xmlNode, num2 / columnWidthDivisor, num3);
            if (!context.u())
            {
                // Unless context.u() returns true, the total width divided by 32 is added to the
                // style; for the three columns above with no row-number allowance, 5120 gives 160.
                text = text + StringTable.Z(401737589) + num / columnWidthDivisor + StringTable.Z(401774721);
            }
            ArrayHelper.Z(xmlNode, xmlDocument, StringTable.Z(401691846), text);
            // With context.b() true, context.mec() builds a heading node from the range's first
            // and last columns.
            if (context.b())
            {
                ArrayHelper.Z(xmlNode, context.mec().Invoke(context, eco_columns[firstColumnIndex], eco_columns[lastColumnIndex]));
            }
            i = range.FirstRowIndex;
            // Rows are numbered from 1 for context.mea(), independently of the sheet's own row
            // index.
            num4 = 1;
            while (i <= range.LastRowIndex)
            {
                ArrayHelper.Z(xmlNode, context.mea().Invoke(context, ecr_rows[i], range, num4));
                i++;
                num4++;
            }
        }
        return xmlNode;
    }

    /// <summary>
    /// Hidden columns count as visible whenever context.y() returns true.
    /// </summary>
    private static bool IsColumnVisible(ExcelColumn column, XmlExportOptions context)
    {
        if (!column.Hidden || context.y())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A count of 0 writes nothing, and a count of 1 omits the count attribute.
    /// </summary>
    private static void AppendColumnGroup(XmlDocument document, XmlNode parent, int width, int count)
    {
        if (count > 0)
        {
            XmlNode xmlNode = document.CreateNode(XmlNodeType.Element, StringTable.Z(401701358), null);
            ArrayHelper.Z(xmlNode, document, StringTable.Z(401691846), StringTable.Z(401737589) + width + StringTable.Z(401680068));
            if (count > 1)
            {
                ArrayHelper.Z(xmlNode, document, StringTable.Z(401675932), count.ToString());
            }
            parent.AppendChild(xmlNode);
        }
    }

    internal static XmlDocument CreateWorkbookDocument(XmlExportOptions context, CellRange range)
    {
        XmlDocument xmlDocument = context.mdu();
        XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701077), null);
        XmlNode xmlNode2 = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701088), null);
        XmlNode xmlNode3 = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401691817), null);
        XmlNode xmlNode4 = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401689359), null);
        // xmlNode5 gets two fixed attributes and ends up in the head part after the title element.
        XmlNode xmlNode5 = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.Z(401701103), null);
        ArrayHelper.Z(xmlNode5, xmlDocument, StringTable.Z(401691672), StringTable.Z(401610885));
        ArrayHelper.Z(xmlNode5, xmlDocument, StringTable.Z(401675450), StringTable.Z(401775484));

        // The declaration must come first and the document type must precede the root element, so
        // these are appended in this order and the root goes last.
        xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration(StringTable.Z(401689758), StringTable.Z(401613385), StringTable.Z(401677024)));
        // Clearing XmlResolver before the document type is added keeps XmlDocument from resolving
        // the external identifiers passed to CreateDocumentType.
        xmlDocument.XmlResolver = null;
        xmlDocument.AppendChild(xmlDocument.CreateDocumentType(StringTable.Z(401701077), StringTable.Z(401729125), StringTable.Z(401729036), null));
        ArrayHelper.Z(xmlNode, xmlDocument, StringTable.Z(401688231), StringTable.Z(401688132));
        // With a null range the root is appended with only its attribute, and no head or body.
        if (range != null)
        {
            // The title text is the sheet name, and the body receives whatever context.med()
            // builds for the range.
            xmlNode3.InnerText = ((ExcelRange)range).GetSheet().Name;
            xmlNode2.AppendChild(xmlNode3);
            xmlNode2.AppendChild(xmlNode5);
            xmlNode4.AppendChild(context.med().Invoke(context, range));
            xmlNode.AppendChild(xmlNode2);
            xmlNode.AppendChild(xmlNode4);
        }
        xmlDocument.AppendChild(xmlNode);
        return xmlDocument;
    }
    // ------------------------------------------------------
}
