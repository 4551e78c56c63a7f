/*
 * Reads WordprocessingML table, cell, row, tab-stop and paragraph property elements into the
 * document model's format objects. Each reader walks the direct children of a property element and
 * switches on the local tag name. It writes onto a format object the caller supplies, so the
 * target is filled in place and later children overwrite earlier ones. _ReadTableStyleFormat is
 * the fan-out point: it hands rPr, pPr, tcPr, trPr and tblPr children to the matching readers, and
 * those readers share _ReadMultipleBorders for border sets and _ReadPadding for margin sets.
 * Unknown tags are skipped silently, and several lengths are kept only when they are expressed in
 * points.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using PrivovanSoft.Document.Tables;
using static PrivovanSoft.Document.DocX.xmlns;
using PrivovanSoft.Document.DocX;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        #region Private functions for DocX Reader

        /// <summary>
        /// Maps each child tag of a border set onto a MultipleBorderTypes side and copies that
        /// child's style, color, width and spacing into borders. The logical names start and end
        /// share the cases of left and right, so both spellings land on the same side; if both
        /// appear, the later child wins.
        /// </summary>
        private void _ReadMultipleBorders(XElement element, MultipleBorders borders)
        {
            MultipleBorderTypes borderType = MultipleBorderTypes.Bottom;
            string tagName = null;
            foreach (XElement tagElement in element.Elements())
            {
                tagName = tagElement.Name.LocalName;
                switch (tagName)
                {
                    case "left":
                    case "start":
                        borderType = MultipleBorderTypes.Left;
                        break;
                    case "top":
                        borderType = MultipleBorderTypes.Top;
                        break;
                    case "right":
                    case "end":
                        borderType = MultipleBorderTypes.Right;
                        break;
                    case "bottom":
                        borderType = MultipleBorderTypes.Bottom;
                        break;
                    case "insideH":
                        borderType = MultipleBorderTypes.InsideHorizontal;
                        break;
                    case "insideV":
                        borderType = MultipleBorderTypes.InsideVertical;
                        break;
                    case "tl2br":
                        borderType = MultipleBorderTypes.DiagonalDown;
                        break;
                    case "tr2bl":
                        borderType = MultipleBorderTypes.DiagonalUp;
                        break;
                    // Any other tag continues the foreach loop, so no border is set for it and the
                    // initial Bottom value of borderType is never applied to an unrecognised
                    // element.
                    default:
                        continue;
                }
                // The border is parsed from the child by tiv; only the four values passed on below
                // reach the collection.
                SingleBorder border = tiv(tagElement);
                borders.SetBorders(borderType, border.Style, border.Color, border.Width, border.Spacing);
            }
        }

        /// <summary>
        /// Appends one TableColumn per gridCol child in document order, after any columns already
        /// in the collection.
        /// </summary>
        private void _ReadTableColumns(XElement element, TableColumnCollection columns)
        {
            foreach (XElement gridElement in element.Elements_withoutNS(XName.Get("gridCol", w.NamespaceName)))
            {
                TableColumn column = gridElement.GetComplexProperty<TableColumn>(w);
                columns.Add(column);
            }
        }

        /// <summary>
        /// Dispatches each property group of a conditional style block to its reader, filling the
        /// parts of styleFormat in place; tags other than the five handled here are ignored.
        /// </summary>
        private void _ReadTableStyleFormat(XElement element, TableStyleFormat styleFormat)
        {
            foreach (XElement pr in element.Elements())
            {
                string tagName = pr.Name.LocalName;
                switch (tagName)
                {
                    case "rPr":
                        nbt(pr, styleFormat.CharacterFormat);
                        break;
                    case "pPr":
                        _ReadParagraphProperties(pr, styleFormat.ParagraphFormat);
                        break;
                    case "tcPr":
                        // _ReadTableCellProperties needs a TableCellProperties holder because it
                        // also records merge and span; only the CellFormat is copied back, so
                        // vMerge, hMerge and gridSpan found in a style block are dropped.
                        TableCellProperties tempCellProps = new TableCellProperties();
                        _ReadTableCellProperties(pr, tempCellProps);
                        styleFormat.CellFormat = tempCellProps.CellFormat;
                        break;
                    case "trPr":
                        _ReadTableRowProperties(pr, styleFormat.RowFormat);
                        break;
                    case "tblPr":
                        // Passing null for the floating position makes the tblpPr case break out
                        // early, so positioning inside a style block has no effect.
                        _ReadTableProperties(pr, styleFormat.TableFormat, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a Padding from the left/start, right/end, top and bottom children; a side that is
        /// missing or given in a unit other than points stays null. For example, a top of 5 points
        /// and a left in percent yield Padding(null, 5, null, null).
        /// </summary>
        private Padding _ReadPadding(XElement element)
        {
            string tagName;
            double? top = null;
            double? left = null;
            double? bottom = null;
            double? right = null;
            foreach (XElement marginElement in element.Elements())
            {
                tagName = marginElement.Name.LocalName;
                switch (tagName)
                {
                    case "left":
                    case "start":
                        TableWidth widthLeft = marginElement.GetComplexProperty<TableWidth>(w);
                        if (widthLeft.Unit == TableWidthUnit.Point)
                            left = widthLeft.Value;
                        break;
                    case "right":
                    case "end":
                        TableWidth widthRight = marginElement.GetComplexProperty<TableWidth>(w);
                        if (widthRight.Unit == TableWidthUnit.Point)
                            right = widthRight.Value;
                        break;
                    case "bottom":
                        TableWidth widthBottom = marginElement.GetComplexProperty<TableWidth>(w);
                        if (widthBottom.Unit == TableWidthUnit.Point)
                            bottom = widthBottom.Value;
                        break;
                    case "top":
                        TableWidth widthTop = marginElement.GetComplexProperty<TableWidth>(w);
                        if (widthTop.Unit == TableWidthUnit.Point)
                            top = widthTop.Value;
                        break;
                }
            }
            // The constructor order is left, top, right, bottom, unlike the top-first order in
            // which the locals are declared.
            return new Padding(left, top, right, bottom);
        }

        /// <summary>
        /// Applies each tblPr child to format; floatingTablePosition is optional and is only
        /// written when a tblpPr child is present and the argument is not null.
        /// </summary>
        private void _ReadTableProperties(XElement element, TableFormat format, FloatingTablePositioning floatingTablePosition)
        {
            string tagName;
            foreach (XElement prop in element.Elements())
            {
                tagName = prop.Name.LocalName;
                switch (tagName)
                {
                    case "jc":
                        format.Alignment = prop.GetValAttr<HorizontalAlignment>(w);
                        break;
                    case "shd":
                        format.BackgroundColor = tiu(prop);
                        break;
                    case "tblLayout":
                        // Any layout type other than Autofit sets the flag to false.
                        format.AutomaticallyResizeToFitContents = prop.GetAttr<ST_TblLayoutType>(w, "type") == ST_TblLayoutType.Autofit;
                        break;
                    case "tblBorders":
                        _ReadMultipleBorders(prop, format.Borders);
                        break;
                    case "tblStyleRowBandSize":
                        format.RowBandSize = prop.GetValAttr<int>(w);
                        break;
                    case "tblStyleColBandSize":
                        format.ColumnBandSize = prop.GetValAttr<int>(w);
                        break;
                    case "tblCellMar":
                        format.DefaultCellPadding = _ReadPadding(prop);
                        break;
                    // As in _ReadPadding, spacing and indent are applied only when stated in
                    // points; otherwise the existing value on format is left unchanged.
                    case "tblCellSpacing":
                        TableWidth widthSpacing = prop.GetComplexProperty<TableWidth>(w);
                        if (widthSpacing.Unit == TableWidthUnit.Point)
                            format.DefaultCellSpacing = widthSpacing.Value;
                        break;
                    case "tblInd":
                        TableWidth widthIndent = prop.GetComplexProperty<TableWidth>(w);
                        if (widthIndent.Unit == TableWidthUnit.Point)
                            format.IndentFromLeft = widthIndent.Value;
                        break;
                    case "tblpPr":
                        if (floatingTablePosition == null)
                            break;
                        HorizontalPosition horizontalPosition;
                        VerticalPosition verticalPosition;
                        // The four distances from surrounding text are kept as raw twips by
                        // tagging the Padding with LengthUnit.Twip instead of converting them.
                        var distFromTextLeft = prop.GetAttr<int>(w, "leftFromText");
                        var distFromTextRight = prop.GetAttr<int>(w, "rightFromText");
                        var distFromTextTop = prop.GetAttr<int>(w, "topFromText");
                        var distFromTextBottom = prop.GetAttr<int>(w, "bottomFromText");
                        Padding distanceFromText = new Padding(distFromTextLeft, distFromTextTop, distFromTextRight, distFromTextBottom, LengthUnit.Twip);
                        // A missing anchor falls back to Margin vertically and Text horizontally;
                        // the ST_ value is converted by a direct enum cast, so it keeps its
                        // numeric value in the model enum.
                        var verticalPositionAnchor = (VerticalPositionAnchor)prop.GetAttr<ST_VAnchor?>(w, "vertAnchor").GetValueOrDefault(ST_VAnchor.Margin);
                        var horizontalPositionAnchor = (HorizontalPositionAnchor)prop.GetAttr<ST_HAnchor?>(w, "horzAnchor").GetValueOrDefault(ST_HAnchor.Text);
                        // A named position in tblpYSpec takes precedence over the numeric offset;
                        // tblpY is read only when the spec is absent.
                        var vertPositionType = prop.GetAttr<VerticalPositionType?>(w, "tblpYSpec");
                        if (vertPositionType != null)
                            verticalPosition = new VerticalPosition(vertPositionType.GetValueOrDefault(), verticalPositionAnchor);
                        else
                        {
                            // tblpY is in twips and 20 twips make a point, so 1440 becomes 72
                            // points; the cast to double keeps fractions, such as 30 twips giving
                            // 1.5.
                            var vertOffset = (double)prop.GetAttr<int>(w, "tblpY") / 20;
                            verticalPosition = new VerticalPosition(vertOffset, LengthUnit.Point, verticalPositionAnchor);
                        }
                        var horizPositionType = prop.GetAttr<HorizontalPositionType?>(w, "tblpXSpec");
                        if (horizPositionType != null)
                            horizontalPosition = new HorizontalPosition(horizPositionType.GetValueOrDefault(), horizontalPositionAnchor);
                        else
                        {
                            // Same conversion for the horizontal offset: a tblpX of 720 gives 36
                            // points.
                            var horizOffset = (double)prop.GetAttr<int>(w, "tblpX") / 20;
                            horizontalPosition = new HorizontalPosition(horizOffset, LengthUnit.Point, horizontalPositionAnchor);
                        }
                        // All three positioning values are assigned together, only after both axes
                        // are resolved.
                        floatingTablePosition.DistanceFromText = distanceFromText;
                        floatingTablePosition.HorizontalPosition = horizontalPosition;
                        floatingTablePosition.VerticalPosition = verticalPosition;
                        break;
                    case "tblW":
                        format.PreferredWidth = prop.GetComplexProperty<PrivovanSoft.Document.Tables.TableWidth>(w);
                        break;
                    case "tblStyle":
                        var tableStyle = prop.GetValAttr<string>(w);
                        // The style is applied only when the name is non-empty, is a key in nat
                        // and the entry is a table style; otherwise format.Style keeps its
                        // previous value.
                        if (!string.IsNullOrEmpty(tableStyle) && nat.ContainsKey(tableStyle))
                        {
                            var style = nat[tableStyle];
                            if (style.StyleType == StyleType.Table)
                                format.Style = style as TableStyle;
                        }
                        break;
                    case "tblLook":
                        format.StyleOptions = prop.GetComplexProperty<TableStyleOptions>(w);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the cell's CellFormat in place and also records merge and span data on the cell
        /// holder itself. Boolean toggles follow the OOXML convention that a bare element with no
        /// val means on.
        /// </summary>
        private void _ReadTableCellProperties(XElement element, TableCellProperties cell)
        {
            string tagName;
            TableCellFormat format = cell.CellFormat;
            foreach (XElement prop in element.Elements())
            {
                tagName = prop.Name.LocalName;
                switch (tagName)
                {
                    case "shd":
                        format.BackgroundColor = tiu(prop);
                        break;
                    case "tcBorders":
                        _ReadMultipleBorders(prop, format.Borders);
                        break;
                    case "fitText":
                        format.FitText = prop.GetValAttr<bool?>(w) ?? true;
                        break;
                    case "tcMar":
                        format.Padding = _ReadPadding(prop);
                        break;
                    case "tcW":
                        format.PreferredWidth = prop.GetComplexProperty<PrivovanSoft.Document.Tables.TableWidth>(w);
                        break;
                    case "textDirection":
                        // A textDirection without val falls back to LeftToRight.
                        format.TextDirection = prop.GetValAttr<TextDirection?>(w) ?? TextDirection.LeftToRight;
                        break;
                    case "vAlign":
                        format.VerticalAlignment = prop.GetValAttr<VerticalAlignment>(w);
                        break;
                    case "noWrap":
                        // noWrap is inverted: a bare noWrap or val true gives WrapText false, and
                        // val false gives true.
                        format.WrapText = !(prop.GetValAttr<bool?>(w) ?? true);
                        break;
                    case "vMerge":
                        // A vMerge or hMerge without val means Continue, so only an explicit val
                        // changes the merge state from Continue.
                        cell.VMerge = prop.GetValAttr<ST_Merge?>(w) ?? ST_Merge.Continue;
                        break;
                    case "hMerge":
                        cell.HMerge = prop.GetValAttr<ST_Merge?>(w) ?? ST_Merge.Continue;
                        break;
                    case "gridSpan":
                        // A gridSpan without val counts as a single grid column.
                        cell.GridSpan = prop.GetValAttr<int?>(w) ?? 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads row-level flags into row; as in the cell reader, a later duplicate of a tag
        /// overwrites an earlier one.
        /// </summary>
        private void _ReadTableRowProperties(XElement element, TableRowFormat row)
        {
            string tagName;
            foreach (XElement rowAttr in element.Elements())
            {
                tagName = rowAttr.Name.LocalName;
                switch (tagName)
                {
                    case "cantSplit":
                        // cantSplit is inverted into AllowBreakAcrossPages, so a bare cantSplit
                        // forbids splitting the row across pages.
                        row.AllowBreakAcrossPages = !(rowAttr.GetValAttr<bool?>(w) ?? true);
                        break;
                    case "trHeight":
                        row.Height = rowAttr.GetComplexProperty<TableRowHeight>(w);
                        break;
                    case "tblHeader":
                        // tblHeader sets the flag on presence alone; its val attribute is not
                        // consulted.
                        row.RepeatOnEachPage = true;
                        break;
                    case "gridBefore":
                        // A missing count of skipped grid columns before or after the row defaults
                        // to zero.
                        row.GridBefore = rowAttr.GetValAttr<int?>(w) ?? 0;
                        break;
                    case "gridAfter":
                        row.GridAfter = rowAttr.GetValAttr<int?>(w) ?? 0;
                        break;
                    case "hidden":
                        // A bare hidden element hides the row, in line with the other on/off
                        // toggles.
                        row.Hidden = rowAttr.GetValAttr<bool?>(w) ?? true;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Adds each tab child as a TabStop, dropping any whose Position lies outside the range
        /// -1584.05 to 1584.05; the negated comparisons keep a value exactly at either bound.
        /// </summary>
        private void _ReadTabStopsCollection(XElement element, TabStopCollection tabs)
        {
            foreach (XElement tabElement in element.Elements_withoutNS(XName.Get("tab", w.NamespaceName)))
            {
                TabStop ts = tabElement.GetComplexProperty<TabStop>(w);
                if (!(ts.Position < -1584.05) && !(ts.Position > 1584.05))
                    tabs.Add(ts);
            }
        }

        /// <summary>
        /// Delegates to the nbt overload, which also yields character, list, section and revision
        /// data through out parameters; those results are not used here.
        /// </summary>
        private void _ReadParagraphProperties(XElement element, ParagraphFormat format)
        {
            CharacterFormat charFormat;
            ListFormat listFormat;
            SectionProperties sectionProps;
            Revision paraRevision;
            nbt(element, format, out charFormat, out listFormat, out sectionProps, out paraRevision, null, null);
        }
        #endregion
    }
}
