/*
 * Builds an XmlDocument that lays out a worksheet range as a grid, with style strings derived from
 * XfEntry formats. The XmlTemplateMap supplies the document, a set of flags and the callbacks that
 * produce each level, and these methods reach the next level through those delegates rather than
 * by direct calls. CreateDocument asks the root callback for the body. CreateFormatNode emits
 * column groups and then asks the row callback for each row. CreateRowNode asks the cell callback
 * for each visible column. Flag D keeps hidden rows and flag E keeps hidden columns. Flag A adds a
 * leading per-row column, B adds a column-heading node, C drops the total-width style, and F adds
 * an extra attribute and style fragment.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using SkiaSharp;

internal static class WorksheetXmlBuilder
{
    /// <summary>
    /// BuildBorderText indexes this array by the BorderSide2 value 0–3, so its order must match
    /// that enum.
    /// </summary>
    private static string[] borderSideNames = new string[4] { EmbeddedStrings.GetString(-1352009813), EmbeddedStrings.GetString(-1352014164), EmbeddedStrings.GetString(-1352009606), EmbeddedStrings.GetString(-1352009615) };
    /// <summary>
    /// The three divisors scale stored sizes by integer division: font size 220 gives 14, row
    /// height 300 gives 20, and column width 2048 gives 64.
    /// </summary>
    private static int fontSizeDivisor = 15;
    private static int widthDivisor = 32;
    private static int heightDivisor = 15;

    /// <summary>
    /// Returns the cell's Font() value as text, or an empty string when the cell or that value is
    /// null.
    /// </summary>
    internal static string GetValueText(Cell cell, CellExportState state)
    {
        if (cell != null && ((Renderer)cell).Font() != null)
            return ((Renderer)cell).Font().ToString();
        return string.Empty;
    }

    internal static string GetFormulaText(Cell cell, CellExportState state)
    {
        string data = string.Empty;
        if (cell != null && ((Renderer)cell).Font() != null)
        {
            // Style text is built only for a non-default value or a value of a known primitive
            // type; otherwise the result stays empty.
            if (!((Renderer)cell).Font().IsDefault() || (((Renderer)cell).Font() != null && DataConvert.IsKnownPrimitiveType(((Renderer)cell).Font().GetType())))
            {
                // isRoot is true, so only the parts that differ from the table's default entry are
                // written; the value itself decides the General alignment text.
                data = WorksheetXmlBuilder.BuildStyleText(StyleHandle.BuildStyle(((Renderer)state.Range()).Context().GetParentBook().GetWorkbook().GetListener(), state.Row(), state.Column(), null, ((Renderer)cell).Font()).Entry(), true, ((Renderer)cell).Font());
            }
        }
        return data;
    }

    /// <summary>
    /// Without isRoot, every need flag stays true and all font and alignment parts are written. The
    /// fill part depends only on FillPattern and the rotation part only on Rotation, in either
    /// mode.
    /// </summary>
    internal static string BuildStyleText(XfEntry subformat, bool isRoot, object exportText)
    {
        StringBuilder format = new StringBuilder();
        FontInfo defaultFont;
        XfEntry rootform;
        bool needColor = true;
        bool needFont = true;
        bool needFontSize = true;
        bool needWeight = true;
        bool needDecoration = true;
        bool needVAlign = true;
        bool needAlignment = true;
        bool needItalic = true;

        SKColor color = subformat.FillColor;
        FontInfo fontInfo = subformat.Font;
        SKColor colorResult = fontInfo.Color;
        string fontResult = fontInfo.Name;
        int fontSizeResult = fontInfo.Size;
        int weightResult = fontInfo.Weight;
        bool isItalicResult = fontInfo.Italic;
        bool isStrikeoutResult = fontInfo.Strikeout;
        UnderlineStyle underlineResult = fontInfo.Underline;

        // Each flag becomes true only where this entry differs from the default entry's font or
        // alignment.
        if (isRoot)
        {
            rootform = (XfEntry)subformat.Table().DefaultEntry();
            defaultFont = rootform.Font;
            needColor = colorResult != defaultFont.Color;
            needFont = fontResult != defaultFont.Name;
            needFontSize = fontSizeResult != defaultFont.Size;
            needWeight = weightResult != defaultFont.Weight;
            needVAlign = !(subformat.Justification == rootform.Justification);
            // General alignment is always written, even when the default also uses it, because its
            // text depends on the exported value's type.
            needAlignment = subformat.Alignment != rootform.Alignment || subformat.Alignment == HorizontalAlignment.General;
            needItalic = (isItalicResult != defaultFont.Italic);
            if ((underlineResult == defaultFont.Underline) && (isStrikeoutResult == defaultFont.Strikeout))
            {
                needDecoration = false;
            }
        }

        if ((int)subformat.FillPattern != 0)
        {
            format.Append(EmbeddedStrings.GetString(-1351977195) + DataConvert.ColorToRgbHex(color) + EmbeddedStrings.GetString(-1352013802));
        }
        if (needColor)
        {
            format.Append(EmbeddedStrings.GetString(-1351977158) + DataConvert.ColorToRgbHex(colorResult) + EmbeddedStrings.GetString(-1352013802));
        }
        if (needFont)
        {
            format.Append(EmbeddedStrings.GetString(-1351977172) + fontResult + EmbeddedStrings.GetString(-1352013802));
        }
        if (needFontSize)
        {
            // The size is divided by fontSizeDivisor with integer division, so sizes 225 and 239
            // both give 15.
            format.Append(EmbeddedStrings.GetString(-1351977125) + (fontSizeResult / fontSizeDivisor).ToString() + EmbeddedStrings.GetString(-1351977144));
        }
        if (needWeight)
        {
            format.Append(EmbeddedStrings.GetString(-1351977090) + weightResult.ToString() + EmbeddedStrings.GetString(-1352013802));
        }
        if (needItalic)
        {
            if (isItalicResult)
            {
                format.Append(EmbeddedStrings.GetString(-1351977107));
            }
            else
            {
                format.Append(EmbeddedStrings.GetString(-1351977070));
            }
        }
        // Strikeout wins over underline, and only one fragment is written. When neither is set,
        // nothing is written even if the default is decorated.
        if (needDecoration)
        {
            if (isStrikeoutResult)
            {
                format.Append(EmbeddedStrings.GetString(-1351977027));
            }
            else if (underlineResult != UnderlineStyle.None)
            {
                format.Append(EmbeddedStrings.GetString(-1351976999));
            }
        }
        if (needAlignment)
        {
            format.Append(EmbeddedStrings.GetString(-1351976970) + WorksheetXmlBuilder.GetHorizontalAlignText(subformat.Alignment, exportText) + EmbeddedStrings.GetString(-1352013802));
        }
        if (needVAlign)
        {
            format.Append(EmbeddedStrings.GetString(-1351976988) + WorksheetXmlBuilder.GetJustificationText(subformat.Justification) + EmbeddedStrings.GetString(-1352013802));
        }
        // A Rotation of 255 adds a fixed fragment; any other value adds nothing.
        if (subformat.Rotation == 255)
        {
            format.Append(EmbeddedStrings.GetString(-1351977458));
        }

        // BuildBorderText returns null when no edge is set, and appending a null string adds
        // nothing.
        format.Append(WorksheetXmlBuilder.BuildBorderText(subformat));
        return format.ToString();
    }

    /// <summary>
    /// For each of the four sides whose flag is set in Borders, writes the side name, a style
    /// fragment and the side's colour.
    /// </summary>
    private static string BuildBorderText(XfEntry subformat)
    {
        BorderEdges borders = subformat.Borders;
        if (borders != BorderEdges.None)
        {
            StringBuilder borderResult = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                BorderSide2 border = (BorderSide2)i;
                if ((borders & ColorSlot.FlagFor(border)) != BorderEdges.None)
                {
                    borderResult.Append(EmbeddedStrings.GetString(-1351977420) + WorksheetXmlBuilder.borderSideNames[i] + EmbeddedStrings.GetString(-1352013753));
                    // Several styles share one fragment: Dashed with DashDot; Dotted, Hair and
                    // DashDotDot; MediumDashed, MediumDashDot and SlantDashDot. A style not listed
                    // writes no style fragment, but the colour part below is still written.
                    switch (subformat.BorderStyles[i])
                    {
                        case BorderStyle3.Thin:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977434));
                            break;

                        case BorderStyle3.Medium:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977385));
                            break;

                        case BorderStyle3.Dashed:
                        case BorderStyle3.DashDot:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977406));
                            break;

                        case BorderStyle3.Dotted:
                        case BorderStyle3.Hair:
                        case BorderStyle3.DashDotDot:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977360));
                            break;

                        case BorderStyle3.Thick:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977314));
                            break;

                        case BorderStyle3.Double:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977332));
                            break;

                        case BorderStyle3.MediumDashed:
                        case BorderStyle3.MediumDashDot:
                        case BorderStyle3.SlantDashDot:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977288));
                            break;

                        case BorderStyle3.MediumDashDotDot:
                            borderResult.Append(EmbeddedStrings.GetString(-1351977308));
                            break;
                    }
                    borderResult.Append(EmbeddedStrings.GetString(-1351977264) + DataConvert.ColorToRgbHex(subformat.BorderColors[i]) + EmbeddedStrings.GetString(-1352013802));
                }
            }
            return borderResult.ToString();
        }
        return null;
    }

    /// <summary>
    /// General and Center have their own texts; every other justification shares the default text.
    /// </summary>
    private static string GetJustificationText(JustificationKind hAlign)
    {
        switch (hAlign)
        {
            case JustificationKind.General:
                return EmbeddedStrings.GetString(-1352009813);

            case JustificationKind.Center:
                return EmbeddedStrings.GetString(-1352014149);

            default:
                return EmbeddedStrings.GetString(-1352014164);
        }
    }

    private static string GetHorizontalAlignText(HorizontalAlignment value, object exportText)
    {
        switch (value)
        {
            case HorizontalAlignment.Left:
                return EmbeddedStrings.GetString(-1352009606);
            case HorizontalAlignment.Right:
                return EmbeddedStrings.GetString(-1352009615);
            case HorizontalAlignment.Justify:
                return EmbeddedStrings.GetString(-1352013939);
            // General follows the value: a known primitive type gets the same text as Right, and
            // anything else, null included, gets the same text as Left.
            case HorizontalAlignment.General:
                if ((exportText != null) && DataConvert.IsKnownPrimitiveType(exportText.GetType()))
                {
                    return EmbeddedStrings.GetString(-1352009615);
                }
                return EmbeddedStrings.GetString(-1352009606);
        }
        // Any alignment not listed above gets a fourth text.
        return EmbeddedStrings.GetString(-1352013960);
    }

    /// <summary>
    /// Returns null for a cell hidden inside a merge, so AppendChildIfNotNull leaves it out of the
    /// row.
    /// </summary>
    internal static XmlNode CreateCellNode(XmlTemplateMap state, Cell cell, CellExportState stateTrans)
    {
        int rowSpan = 0;
        int colSpan = 0;
        // A null or unmerged cell is always emitted with spans of 0, which add no span attributes.
        // A merged cell is emitted only when GetMergeSpan finds that this position is the merge's
        // visible top-left corner.
        if ((cell == null) || cell.MergedRange() == null || WorksheetXmlBuilder.GetMergeSpan(cell, stateTrans.Row().Index(), stateTrans.Column().Index(), stateTrans.Range(), out rowSpan, out colSpan, state))
        {
            XmlDocument document = state.GetDocument();
            XmlNode node = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352035116), null);
            string className = state.GetResolveLabel().Invoke(cell, stateTrans);
            string styleResult = state.GetResolveText().Invoke(cell, stateTrans);
            if ((className != null) && (className.Length != 0))
            {
                DataConvert.AddAttribute(node, state.GetDocument(), EmbeddedStrings.GetString(-1352025733), className);
            }
            // Span attributes appear only for spans above 1.
            if (rowSpan > 1)
            {
                DataConvert.AddAttribute(node, state.GetDocument(), EmbeddedStrings.GetString(-1352030828), rowSpan.ToString());
            }
            if (colSpan > 1)
            {
                DataConvert.AddAttribute(node, state.GetDocument(), EmbeddedStrings.GetString(-1352030855), colSpan.ToString());
            }
            // For a valid hyperlink, the text goes inside a child element that carries the
            // address; otherwise it goes straight into the cell.
            if ((cell != null) && cell.HasHyperlink() && cell.Hyperlink().IsValid())
            {
                XmlNode paragraphNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352034654), null);
                DataConvert.AddAttribute(paragraphNode, document, EmbeddedStrings.GetString(-1352025719), cell.Hyperlink().Address());
                WorksheetXmlBuilder.AppendTextLines(document, styleResult, paragraphNode);
                node.AppendChild(paragraphNode);
            }
            else
            {
                WorksheetXmlBuilder.AppendTextLines(document, styleResult, node);
            }
            return node;
        }
        return null;
    }

    /// <summary>
    /// Splits on '\n' and puts an element between consecutive pieces, so 'a\nb' gives text a, an
    /// element, then text b. An empty string gives one empty text node. A '\r' before '\n' stays in
    /// the text, and data must not be null.
    /// </summary>
    private static void AppendTextLines(XmlDocument document, string data, XmlNode parent)
    {
        bool isFirstStr = true;
        string[] vs1 = data.Split(new char[] { '\n' });
        foreach (string str in vs1)
        {
            if (isFirstStr == false)
            {
                parent.AppendChild(document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352034577), string.Empty));
            }
            else
            {
                isFirstStr = false;
            }
            parent.AppendChild(document.CreateTextNode(str));
        }
    }

    /// <summary>
    /// Ignores row and columnSet and writes only rowNumber as the element's text.
    /// </summary>
    internal static XmlNode CreateIndexNode(XmlTemplateMap state, NodeEntry row, CellRange columnSet, int rowNumber)
    {
        return DataConvert.CreateElementWithText(state.GetDocument(), EmbeddedStrings.GetString(-1352035116), rowNumber.ToString());
    }

    internal static XmlNode CreateRowNode(XmlTemplateMap state, NodeEntry row, CellRange columnSet, int rowNumber)
    {
        // A hidden row is dropped unless flag D is set.
        if (!row.IsHidden() || state.GetIsEnabledD())
        {
            int i;
            XmlNode rowNode;
            CellExportState stateLocal;
            // Cells past the row's layout tree count are passed to the cell callback as null.
            int cellCount = row.GetLayoutTree().Count();
            ColumnCollection columns = ((Renderer)columnSet).Context().GetColumns();

            rowNode = state.GetDocument().CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352010636), null);
            // The export state carries the row's offset from the range's first row and a column
            // offset that starts at 0.
            stateLocal = new CellExportState(columnSet, row, columns[columnSet.FirstColumn()], row.Index() - columnSet.FirstRow(), 0);
            // A threshold of 255 writes no height style. Any other value is divided by
            // heightDivisor, so 300 gives 20.
            if (row.GetThreshold() != 255)
            {
                DataConvert.AddAttribute(rowNode, state.GetDocument(), EmbeddedStrings.GetString(-1352025733), EmbeddedStrings.GetString(-1351977271) + (row.GetThreshold() / WorksheetXmlBuilder.heightDivisor).ToString() + EmbeddedStrings.GetString(-1351977144));
            }
            // Flag A puts the row callback's node before the cells.
            if (state.GetIsEnabledA())
            {
                DataConvert.AppendChildIfNotNull(rowNode, state.GetBuildRowNode().Invoke(state, row, columnSet, rowNumber));
            }
            for (i = columnSet.FirstColumn(); i <= columnSet.LastColumn(); i++)
            {
                AutoSizeColumn column = columns[i];
                if (WorksheetXmlBuilder.IsColumnVisible(column, state))
                {
                    Cell cell = null;
                    stateLocal.CurrentColumn = column;
                    // The layout tree is indexed by the absolute column index i, not by the
                    // offset.
                    if (i < cellCount)
                    {
                        cell = row.GetLayoutTree()[i];
                    }

                    XmlNode cellNode = state.GetBuildNode().Invoke(state, cell, stateLocal);
                    DataConvert.AppendChildIfNotNull(rowNode, cellNode);
                }
                // The offset advances for hidden columns too, so it is the position within the
                // range, not among the visible columns.
                stateLocal.ColumnOffset++;
            }
            return rowNode;
        }
        return null;
    }

    /// <summary>
    /// Clips the merge to the exported range, steps past hidden rows and columns at its start, and
    /// counts hidden ones inside it. It returns true only for the adjusted top-left position.
    /// Example: merge rows 2–5 with rows 2 and 4 hidden and flag D off gives minRow 3 and
    /// hiddenRows 1. A cell at row 3 then gets rowSpan 5 − 3 − 1 + 1 = 2.
    /// </summary>
    private static bool GetMergeSpan(Cell cell, int rowIndex, int colIndex, CellRange max, out int rowSpan, out int colSpan, XmlTemplateMap state)
    {
        int i;
        int minRow; int minCol; int maxRow; int maxCol;
        int hiddenRows = 0;
        int hiddenColumns = 0;
        CellRange merged = cell.MergedRange();
        RowCollection rows = ((Renderer)max).Context().GetRows();
        ColumnCollection columns = ((Renderer)max).Context().GetColumns();
        rowSpan = 0;
        colSpan = 0;

        minRow = merged.FirstRow() < max.FirstRow() ? max.FirstRow() : merged.FirstRow();
        minCol = merged.FirstColumn() < max.FirstColumn() ? max.FirstColumn() : merged.FirstColumn();
        maxRow = merged.LastRow() > max.LastRow() ? max.LastRow() : merged.LastRow();
        maxCol = merged.LastColumn() > max.LastColumn() ? max.LastColumn() : merged.LastColumn();

        if (!state.GetIsEnabledD())
        {
            i = minRow;
            while (i <= maxRow)
            {
                if (rows[i].IsHidden())
                {
                    // minRow advances before the loop reaches the next row, so a run of hidden
                    // leading rows is skipped in full.
                    if (i == minRow)
                    {
                        minRow++;
                    }
                    else
                    {
                        hiddenRows++;
                    }
                }
                i++;
            }
        }
        if (!state.GetIsEnabledE())
        {
            i = minCol;
            while (i <= maxCol)
            {
                if (columns[i].IsHidden())
                {
                    if (i == minCol)
                    {
                        minCol++;
                    }
                    else
                    {
                        hiddenColumns++;
                    }
                }
                i = i + 1;
            }
        }
        // Any other position lies inside the merge and reports false with spans of 0.
        if ((rowIndex != minRow) || (colIndex != minCol))
        {
            return false;
        }
        rowSpan = maxRow - minRow - hiddenRows + 1;
        colSpan = maxCol - minCol - hiddenColumns + 1;
        return true;
    }

    /// <summary>
    /// The name comes from a, not from the column's own index. CreateColumnRangeNode passes offsets
    /// that start at 0 for the range's first column. Hidden columns give null unless flag E is set.
    /// </summary>
    internal static XmlNode CreateIndexedNode(XmlTemplateMap state, AutoSizeColumn col, int a)
    {
        if (WorksheetXmlBuilder.IsColumnVisible(col, state))
        {
            return DataConvert.CreateElementWithText(state.GetDocument(), EmbeddedStrings.GetString(-1352035116), ColumnCollection.IndexToColumnName(a));
        }
        return null;
    }

    internal static XmlNode CreateColumnRangeNode(XmlTemplateMap state, AutoSizeColumn range1, AutoSizeColumn range2)
    {
        int i;
        XmlDocument document = state.GetDocument();
        XmlNode node = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352010636), null);
        ColumnCollection columns = ((ScopedValue)range1).GetLayout() as ColumnCollection;
        DataConvert.AddAttribute(node, document, EmbeddedStrings.GetString(-1352025733), EmbeddedStrings.GetString(-1351977221));
        // Flag A adds an empty leading cell so the headings line up with the leading per-row cell
        // that flag A adds in each row.
        if (state.GetIsEnabledA())
        {
            node.AppendChild(document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352035116), null));
        }
        for (i = range1.Index(); i <= range2.Index(); i++)
        {
            DataConvert.AppendChildIfNotNull(node, state.GetBuildValueNode().Invoke(state, columns[i], i - range1.Index()));
        }
        return node;
    }

    internal static XmlNode CreateFormatNode(XmlTemplateMap state, CellRange columnSet)
    {
        int i;
        XmlNode node;
        XmlDocument document;
        int width;
        int length = 0;
        int colCounter = -1;
        int colTotalWidth = 0;
        Workbook book = ((Renderer)columnSet).Context().GetParentBook().GetWorkbook();
        document = state.GetDocument();
        node = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352009076), null);
        // The base style is the full style text (isRoot false) of the workbook's current entry,
        // behind a fixed prefix. Later steps append to it before it becomes an attribute.
        string styleText = string.Concat(EmbeddedStrings.GetString(-1351978684), WorksheetXmlBuilder.BuildStyleText((XfEntry)((WeakRegistry)book.GetRowBuffer()).GetCurrent(), false, null));
        if (columnSet != null)
        {
            int min = columnSet.FirstColumn();
            int max = columnSet.LastColumn();
            Worksheet columnMap = ((Renderer)columnSet).Context();
            ColumnCollection columns = columnMap.GetColumns();
            RowCollection rows = columnMap.GetRows();

            // Flag F adds both an attribute and a style fragment.
            if (state.GetIsEnabledF())
            {
                DataConvert.AddAttribute(node, document, EmbeddedStrings.GetString(-1352019486), EmbeddedStrings.GetString(-1351913231));
            }
            if (state.GetIsEnabledF())
            {
                styleText = styleText + EmbeddedStrings.GetString(-1351978652);
            }
            if (state.GetIsEnabledA())
            {
                XmlNode colGroupHeadNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352035181), null);
                DataConvert.AddAttribute(colGroupHeadNode, document, EmbeddedStrings.GetString(-1352025733), EmbeddedStrings.GetString(-1351978617));
                node.AppendChild(colGroupHeadNode);
                // Reserves 256 per digit of the row count for the leading column. For example,
                // rows 0–99 give (int)(2 + 1) × 256 = 768, and a single row gives 256.
                colTotalWidth = (int)(Math.Log10(columnSet.LastRow() - columnSet.FirstRow() + 1) + 1) * 256;
            }
            // Groups runs of visible columns that have equal width. colCounter starts at -1 so the
            // first visible column opens a group, and that first flush has length 0 and writes
            // nothing. Widths 2048, 2048 and 3072 give one group of width 64 spanning 2 and one of
            // width 96. Hidden columns are skipped without breaking a run.
            for (i = min; i <= max; i++)
            {
                AutoSizeColumn column = columns[i];
                width = column.GetWidth();
                if (WorksheetXmlBuilder.IsColumnVisible(column, state))
                {
                    colTotalWidth += width;
                    if (width != colCounter)
                    {
                        WorksheetXmlBuilder.AppendColumnGroup(document, node, colCounter / widthDivisor, length);
                        length = 1;
                    }
                    else
                    {
                        length++;
                    }
                    colCounter = width;
                }
            }
            // Flushes the last run; with no visible column, length is still 0 and nothing is
            // written.
            WorksheetXmlBuilder.AppendColumnGroup(document, node, colCounter / widthDivisor, length);

            // Unless flag C is set, the total visible width plus any leading-column reserve goes
            // into the style. For example, 768 + 2048 + 2048 + 3072 = 7936 gives 248.
            if (!state.GetIsEnabledC())
                styleText = string.Concat(styleText, EmbeddedStrings.GetString(-1351947682), ((colTotalWidth / widthDivisor)).ToString(), EmbeddedStrings.GetString(-1351977144));
            DataConvert.AddAttribute(node, document, EmbeddedStrings.GetString(-1352025733), styleText);
            // Flag B adds a heading node for the range's first through last column.
            if (state.GetIsEnabledB())
            {
                DataConvert.AppendChildIfNotNull(node, state.GetBuildPairNode().Invoke(state, columns[min], columns[max]));
            }
            // j numbers rows from 1 within the range. A hidden row still uses up its number,
            // because the row callback decides whether to emit it.
            i = columnSet.FirstRow();
            for (int j = 1; i <= columnSet.LastRow(); ++i, ++j)
            {
                NodeEntry colrow = rows[i];
                DataConvert.AppendChildIfNotNull(node, state.GetBuildCellNode().Invoke(state, colrow, columnSet, j));
            }
        }
        return node;
    }

    /// <summary>
    /// A column counts as visible when it is not hidden or when flag E is set.
    /// </summary>
    private static bool IsColumnVisible(AutoSizeColumn column, XmlTemplateMap state)
    {
        if (!column.IsHidden() || state.GetIsEnabledE())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// value is the already scaled width. A run of 0 writes nothing, and a span attribute is added
    /// only for runs longer than 1.
    /// </summary>
    private static void AppendColumnGroup(XmlDocument document, XmlNode node, int value, int copy)
    {
        if (copy > 0)
        {
            XmlNode colNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352035181), null);
            DataConvert.AddAttribute(colNode, document, EmbeddedStrings.GetString(-1352025733), EmbeddedStrings.GetString(-1351947682) + value.ToString() + EmbeddedStrings.GetString(-1352021131));
            if (copy > 1)
            {
                DataConvert.AddAttribute(colNode, document, EmbeddedStrings.GetString(-1352008768), copy.ToString());
            }
            node.AppendChild(colNode);
        }
    }

    /// <summary>
    /// Appends the declaration, document type and root element to the map's document. With a null
    /// range, the root is appended empty and the header nodes stay unused.
    /// </summary>
    internal static XmlDocument CreateDocument(XmlTemplateMap state, CellRange pages)
    {
        XmlDocument document = state.GetDocument();
        XmlNode gridNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352034970), null);
        XmlNode docHeaderNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352034915), null);
        XmlNode summaryHeaderNode;
        XmlNode titleHeaderNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352025646), null);
        XmlNode rootHeaderNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352030672), null);
        summaryHeaderNode = document.CreateNode(XmlNodeType.Element, EmbeddedStrings.GetString(-1352034928), null);
        DataConvert.AddAttribute(summaryHeaderNode, document, EmbeddedStrings.GetString(-1352025819), EmbeddedStrings.GetString(-1352075850));
        DataConvert.AddAttribute(summaryHeaderNode, document, EmbeddedStrings.GetString(-1352009242), EmbeddedStrings.GetString(-1351978545));
        document.AppendChild(document.CreateXmlDeclaration(EmbeddedStrings.GetString(-1352031837), EmbeddedStrings.GetString(-1352086286), EmbeddedStrings.GetString(-1352009796)));
        // Clearing XmlResolver keeps the document from fetching external resources, such as the
        // document type's external subset.
        document.XmlResolver = null;
        document.AppendChild(document.CreateDocumentType(EmbeddedStrings.GetString(-1352034970), EmbeddedStrings.GetString(-1352070378), EmbeddedStrings.GetString(-1352070351), null));
        DataConvert.AddAttribute(gridNode, document, EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1352029959));
        if (pages != null)
        {
            titleHeaderNode.InnerText = ((Renderer)pages).Context().GetName();
            docHeaderNode.AppendChild(titleHeaderNode);
            docHeaderNode.AppendChild(summaryHeaderNode);
            // The body comes from the root callback and sits after the header inside the root.
            rootHeaderNode.AppendChild(state.GetBuildRootNode().Invoke(state, pages));
            gridNode.AppendChild(docHeaderNode);
            gridNode.AppendChild(rootHeaderNode);
        }
        document.AppendChild(gridNode);

        return document;
    }
}
