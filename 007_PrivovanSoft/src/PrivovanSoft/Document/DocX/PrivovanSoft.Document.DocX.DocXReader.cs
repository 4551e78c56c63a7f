/*
 * Reads table-related formatting from DOCX XML property elements and writes it into format objects
 * that the caller supplies, so the targets are changed in place rather than returned. Each reader
 * walks the child elements of one property container and switches on their local name; names it
 * does not recognise are skipped. ReadTableStyleFormat is the widest entry point and hands each
 * child to the cell, row, table or general formatting reader. ReadTableProperties in turn uses
 * ReadTableBorders and ReadPadding, and it resolves table style ids through pwc, so pwc must be
 * filled before table properties are read.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using System.Xml.Linq;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Interfaces;
using System.Drawing;
using PrivovanSoft.Document.Drawing;
using GroupShape = PrivovanSoft.Document.Drawing.GroupShape;
using LocalTypes;
using static System.Drawing.Imaging.ColorAdjustType;
namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
        /// <summary>
        /// Maps each border child element to a MultipleBorderTypes side and applies the style,
        /// color, width and spacing parsed by GetBorder. Children are handled in document order,
        /// with one SetBorders call per recognised child.
        /// </summary>
        void ReadTableBorders(XElement reader, MultipleBorders Borders)
        {
            // Only direct children are examined, so a border element nested any deeper is not
            // seen.
            foreach (XElement border in reader.Elements())
            {
                MultipleBorderTypes borderType;
                switch (border.Name.LocalName)
                {
                    // Left, Right and InsideHorizontal each accept two alternative element names,
                    // so either spelling reaches the same side.
                    case string localName when localName == t.ani(-1437950783) || localName == t.ani(-1437757989):
                        {
                            borderType = MultipleBorderTypes.Left;
                            break;
                        }
                    case string localName when localName == t.ani(-1437950726):
                        {
                            borderType = MultipleBorderTypes.Top;
                            break;
                        }
                    case string localName when localName == t.ani(-1437965726) || localName == t.ani(-1437757637):
                        {
                            borderType = MultipleBorderTypes.Right;
                            break;
                        }
                    case string localName when localName == t.ani(-1437995510):
                        {
                            borderType = MultipleBorderTypes.Bottom;
                            break;
                        }
                    case string localName when localName == t.ani(-1437997789) || localName == t.ani(-1437751583):
                        {
                            borderType = MultipleBorderTypes.InsideHorizontal;
                            break;
                        }
                    case string localName when localName == t.ani(-1437751649):
                        {
                            borderType = MultipleBorderTypes.InsideVertical;
                            break;
                        }
                    case string localName when localName == t.ani(-1437751559):
                        {
                            borderType = MultipleBorderTypes.DiagonalDown;
                            break;
                        }
                    case string localName when localName == t.ani(-1437751563):
                        {
                            borderType = MultipleBorderTypes.DiagonalUp;
                            break;
                        }
                    // An unrecognised child skips GetBorder and SetBorders entirely, which leaves
                    // that side of Borders as it was.
                    default:
                        {
                            continue;
                        }
                }
                // GetBorder is reached only after borderType has been assigned by a matching case.
                SingleBorder border1 = GetBorder(border);
                Borders.SetBorders(borderType, border1.Style, border1.Color, border1.Width, border1.Spacing);
            }
        }

        /// <summary>
        /// Appends one TableColumn per matching child element, in document order, to the collection
        /// passed in. The collection is not cleared first.
        /// </summary>
        void ReadTableColumns(XElement reader, TableColumnCollection TableColumns)
		{
			// Only children whose name matches the given name in the w namespace are taken, so
			// other children are ignored.
			foreach (XElement element in reader.Elements_withoutNS(XName.Get(t.ani(-1437751667), xmlns.w.NamespaceName)))
			{
				TableColumn TableColumn = DocXProperty.GetComplexProperty<TableColumn>(element, xmlns.w);
				TableColumns.Add(TableColumn);
			}
		}

		/// <summary>
		/// Sends each child of a table style format element to the reader for its kind. Character
		/// and paragraph formatting, row formatting and table formatting are written directly into
		/// the matching members of TableStyleFormat.
		/// </summary>
		void ReadTableStyleFormat(XElement reader, TableStyleFormat TableStyleFormat)
		{
			foreach (XElement element in reader.Elements())
			{
				string localName = element.Name.LocalName;
				// The branches are tested in order and are mutually exclusive; a child that
				// matches none of them is ignored.
				if (localName == t.ani(-1437891929))
				{
					this.ReadFormattingProperties(element, TableStyleFormat.CharacterFormat);
				}
				else if (localName == t.ani(-1437934537))
				{
					this.ReadFormattingProperties(element, TableStyleFormat.ParagraphFormat);
				}
				else if (localName == t.ani(-1437745755))
				{
					// Cell properties are read into a new TableCellProperties and only its
					// CellFormat is kept. Any merge or grid span values read from a style are
					// dropped.
					TableCellProperties TableCellProperties = new TableCellProperties();
					this.ReadTableCellProperties(element, TableCellProperties);
					TableStyleFormat.CellFormat = TableCellProperties.CellFormat;
				}
				else if (localName == t.ani(-1437752761))
				{
					this.ReadTableRowProperties(element, TableStyleFormat.RowFormat);
				}
				else if (localName == t.ani(-1437752819))
				{
					// A null floatingPosition makes ReadTableProperties ignore the floating
					// positioning element inside a style.
					ReadTableProperties(element, TableStyleFormat.TableFormat, null);
				}
			}
		}

        /// <summary>
        /// Builds a Padding from up to four side elements, each read as a TableWidth. A side is set
        /// only when its unit is Point.
        /// </summary>
        Padding ReadPadding(XElement reader)
        {
            // A side that is missing, or given in any unit other than Point, stays null when
            // passed to the Padding constructor. For example, a left width in Point units with a
            // top in another unit gives a left value and a null top.
            double? left = null, top = null, right = null, bottom = null;
            foreach (XElement padding in reader.Elements())
                switch (padding.Name.LocalName)
                {
                    case string localName when localName == t.ani(-1437950783) || localName == t.ani(-1437757989):
                        {
                            TableWidth tableWidth = DocXProperty.GetComplexProperty<TableWidth>(padding, xmlns.w);
                            // Left and right each accept two element names, as in
                            // ReadTableBorders.
                            if (tableWidth.Unit == TableWidthUnit.Point)
                                left = tableWidth.Value;
                        }
                        break;
                    case string localName when localName == t.ani(-1437950726):
                        {
                            TableWidth tableWidth = DocXProperty.GetComplexProperty<TableWidth>(padding, xmlns.w);
                            if (tableWidth.Unit == TableWidthUnit.Point)
                                top = tableWidth.Value;
                        }
                        break;
                    case string localName when localName == t.ani(-1437965726) || localName == t.ani(-1437757637):
                        {
                            TableWidth tableWidth = DocXProperty.GetComplexProperty<TableWidth>(padding, xmlns.w);
                            if (tableWidth.Unit == TableWidthUnit.Point)
                                right = tableWidth.Value;
                        }
                        break;
                    case string localName when localName == t.ani(-1437995510):
                        {
                            TableWidth tableWidth = DocXProperty.GetComplexProperty<TableWidth>(padding, xmlns.w);
                            if (tableWidth.Unit == TableWidthUnit.Point)
                                bottom = tableWidth.Value;
                        }
                        break;
                }

            // When the same side appears twice, the later element overwrites the earlier value.
            return new Padding(left, top, right, bottom);
        }

        /// <summary>
        /// Applies table-level properties to TableFormat. Floating position data is written only
        /// when floatingPosition is not null, which lets table styles reuse this method without
        /// positioning.
        /// </summary>
        void ReadTableProperties(XElement reader, TableFormat TableFormat, FloatingTablePositioning floatingPosition)
        {
            foreach (XElement property in reader.Elements())
                switch (property.Name.LocalName)
                {
                    case string localName when localName == t.ani(-1437751621):
                        TableFormat.Alignment = DocXProperty.GetValAttr<HorizontalAlignment>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437751630):
                        TableFormat.BackgroundColor = GetBackgroundColor(property);
                        break;
                    case string localName when localName == t.ani(-1437751636):
                        // Only the Autofit layout type sets AutomaticallyResizeToFitContents to
                        // true; any other parsed layout type sets it to false.
                        TableFormat.AutomaticallyResizeToFitContents = DocXProperty.GetAttr<ST_TblLayoutType>(property, xmlns.w, t.ani(-1437991887)) == ST_TblLayoutType.Autofit;
                        break;
                    case string localName when localName == t.ani(-1437751460):
                        ReadTableBorders(property, TableFormat.Borders);
                        break;
                    case string localName when localName == t.ani(-1437751426):
                        TableFormat.RowBandSize = DocXProperty.GetValAttr<int>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437751528):
                        TableFormat.ColumnBandSize = DocXProperty.GetValAttr<int>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437751473):
                        // Default cell padding follows ReadPadding's rule, so sides not given in
                        // Point units stay null.
                        TableFormat.DefaultCellPadding = ReadPadding(property);
                        break;
                    case string localName when localName == t.ani(-1437751550):
                        // Cell spacing and left indent are assigned only for Point units. For
                        // other units the existing TableFormat value is kept.
                        TableWidth cellSpacing = DocXProperty.GetComplexProperty<TableWidth>(property, xmlns.w);
                        if (cellSpacing.Unit == TableWidthUnit.Point)
                            TableFormat.DefaultCellSpacing = cellSpacing.Value;
                        break;
                    case string localName when localName == t.ani(-1437751511):
                        TableWidth indentFromLeft = DocXProperty.GetComplexProperty<TableWidth>(property, xmlns.w);
                        if (indentFromLeft.Unit == TableWidthUnit.Point)
                            TableFormat.IndentFromLeft = indentFromLeft.Value;
                        break;
                    case string localName when localName == t.ani(-1437751516):
                        // Positioning data needs a target object; without one the element is read
                        // past with no effect.
                        if (floatingPosition != null)
                        {
                            int left = DocXProperty.GetAttr<int>(property, xmlns.w, t.ani(-1437751317));
                            int top = DocXProperty.GetAttr<int>(property, xmlns.w, t.ani(-1437751396));
                            int right = DocXProperty.GetAttr<int>(property, xmlns.w, t.ani(-1437751410));
                            int bottom = DocXProperty.GetAttr<int>(property, xmlns.w, t.ani(-1437751374));
                            // The four distances are kept as raw integer twips and tagged
                            // LengthUnit.Twip, not converted to points like the offsets below.
                            Padding distanceFromText = new Padding(left, top, right, bottom, LengthUnit.Twip);
                            // A missing anchor attribute defaults to Margin vertically and Text
                            // horizontally. The enum cast converts by underlying numeric value, so
                            // the local ST enums and the public anchor enums must keep matching
                            // values.
                            VerticalPositionAnchor verticalPositionAnchor = (VerticalPositionAnchor)DocXProperty.GetAttr<ST_VAnchor?>(property, xmlns.w, t.ani(-1437752231)).GetValueOrDefault(ST_VAnchor.Margin);
                            HorizontalPositionAnchor horizontalPositionAnchor = (HorizontalPositionAnchor)DocXProperty.GetAttr<ST_HAnchor?>(property, xmlns.w, t.ani(-1437752248)).GetValueOrDefault(ST_HAnchor.Text);
                            VerticalPosition verticalPosition;
                            // A named vertical position type takes precedence; the numeric offset
                            // attribute is read only when that type is absent.
                            VerticalPositionType? tblpYSpec = DocXProperty.GetAttr<VerticalPositionType?>(property, xmlns.w, t.ani(-1437752197));
                            if (tblpYSpec != null)
                                verticalPosition = new VerticalPosition(tblpYSpec.GetValueOrDefault(), verticalPositionAnchor);
                            else
                            {
                                // The offset is in twips and dividing by 20.0 gives points, so
                                // 1440 becomes 72 points.
                                double tblpY = DocXProperty.GetAttr<int>(property, xmlns.w, t.ani(-1437752213)) / 20.0;
                                verticalPosition = new VerticalPosition(tblpY, LengthUnit.Point, verticalPositionAnchor);
                            }

                            HorizontalPosition horizontalPosition;
                            // The same precedence applies horizontally: a named type wins,
                            // otherwise the twip offset is converted to points, for example 2880
                            // becomes 144 points.
                            HorizontalPositionType? tblpXSpec = DocXProperty.GetAttr<HorizontalPositionType?>(property, xmlns.w, t.ani(-1437752217));
                            if (tblpXSpec != null)
                                horizontalPosition = new HorizontalPosition(tblpXSpec.GetValueOrDefault(), horizontalPositionAnchor);
                            else
                            {
                                double tblpX = DocXProperty.GetAttr<int>(property, xmlns.w, t.ani(-1437752297)) / 20.0;
                                horizontalPosition = new HorizontalPosition(tblpX, LengthUnit.Point, horizontalPositionAnchor);
                            }

                            floatingPosition.DistanceFromText = distanceFromText;
                            floatingPosition.HorizontalPosition = horizontalPosition;
                            floatingPosition.VerticalPosition = verticalPosition;
                        }
                        break;
                    case string localName when localName == t.ani(-1437751341):
                        TableFormat.PreferredWidth = DocXProperty.GetComplexProperty<TableWidth>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437751348):
                        string tableStyleId = DocXProperty.GetValAttr<string>(property, xmlns.w);
                        // A style id that is empty, or that is not a key in pwc, leaves
                        // TableFormat.Style unchanged.
                        if (!string.IsNullOrEmpty(tableStyleId) && pwc.ContainsKey(tableStyleId))
                        {
                            Style style = pwc[tableStyleId];
                            if (style.StyleType == StyleType.Table)
                            {
                                // The as cast yields null if a style marked as a table style is
                                // not a TableStyle instance, and that null is then assigned.
                                TableFormat.Style = style as PrivovanSoft.Document.Tables.TableStyle;
                            }
                        }
                        break;
                    case string localName when localName == t.ani(-1437751299):
                        TableFormat.StyleOptions = DocXProperty.GetComplexProperty<TableStyleOptions>(property, xmlns.w);
                        break;
                }
        }

        /// <summary>
        /// Reads per-cell properties. Format values go into TableCellProperties.CellFormat, while
        /// merge state and grid span are stored on TableCellProperties itself for later use in
        /// table building.
        /// </summary>
        void ReadTableCellProperties(XElement reader, TableCellProperties TableCellProperties)
        {
            // cellFormat holds the CellFormat reference taken once at the start, so borders are
            // written to the same object as the other cell properties.
            TableCellFormat cellFormat = TableCellProperties.CellFormat;
            foreach (XElement property in reader.Elements())
            {
                switch (property.Name.LocalName)
                {
                    case string localName when localName == t.ani(-1437751630):
                        TableCellProperties.CellFormat.BackgroundColor = GetBackgroundColor(property);
                        break;
                    case string localName when localName == t.ani(-1437752259):
                        ReadTableBorders(property, cellFormat.Borders);
                        break;
                    case string localName when localName == t.ani(-1437752275):
                        // A fit-text element with no value attribute counts as true.
                        TableCellProperties.CellFormat.FitText = DocXProperty.GetValAttr<bool?>(property, xmlns.w) ?? true;
                        break;
                    case string localName when localName == t.ani(-1437752099):
                        TableCellProperties.CellFormat.Padding = ReadPadding(property);
                        break;
                    case string localName when localName == t.ani(-1437752317):
                        TableCellProperties.CellFormat.PreferredWidth = DocXProperty.GetComplexProperty<TableWidth>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437752119):
                        // A missing value falls back to LeftToRight.
                        TableCellProperties.CellFormat.TextDirection = DocXProperty.GetValAttr<TextDirection?>(property, xmlns.w) ?? TextDirection.LeftToRight;
                        break;
                    case string localName when localName == t.ani(-1437752067):
                        TableCellProperties.CellFormat.VerticalAlignment = DocXProperty.GetValAttr<VerticalAlignment>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437752089):
                        // The stored value is inverted: a missing value is read as true, so
                        // WrapText becomes false, and an explicit false makes WrapText true.
                        TableCellProperties.CellFormat.WrapText = !(DocXProperty.GetValAttr<bool?>(property, xmlns.w) ?? true);
                        break;
                    case string localName when localName == t.ani(-1437752088):
                        // A merge element with no value means Continue, for both vertical and
                        // horizontal merges.
                        TableCellProperties.VMerge = DocXProperty.GetValAttr<ST_Merge?>(property, xmlns.w) ?? ST_Merge.Continue;
                        break;
                    case string localName when localName == t.ani(-1437752174):
                        TableCellProperties.HMerge = DocXProperty.GetValAttr<ST_Merge?>(property, xmlns.w) ?? ST_Merge.Continue;
                        break;
                    case string localName when localName == t.ani(-1437752191):
                        // A missing span value defaults to 1, meaning the cell occupies a single
                        // grid column.
                        TableCellProperties.GridSpan = DocXProperty.GetValAttr<int?>(property, xmlns.w) ?? 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads row-level properties into TableRowFormat; elements it does not recognise are
        /// ignored.
        /// </summary>
        void ReadTableRowProperties(XElement reader, TableRowFormat TableRowFormat)
        {
            foreach (XElement property in reader.Elements())
            {
                switch (property.Name.LocalName)
                {
                    case string localName when localName == t.ani(-1437752130):
                        // As with WrapText, the value is inverted: a missing value gives
                        // AllowBreakAcrossPages false, and an explicit false gives true.
                        TableRowFormat.AllowBreakAcrossPages = !(DocXProperty.GetValAttr<bool?>(property, xmlns.w) ?? true);
                        break;
                    case string localName when localName == t.ani(-1437752146):
                        TableRowFormat.Height = DocXProperty.GetComplexProperty<TableRowHeight>(property, xmlns.w);
                        break;
                    case string localName when localName == t.ani(-1437751969):
                        // The element's presence alone sets RepeatOnEachPage to true; no value
                        // attribute is read.
                        TableRowFormat.RepeatOnEachPage = true;
                        break;
                    case string localName when localName == t.ani(-1437751985):
                        // Grid columns skipped before or after the row default to 0 when no value
                        // is given.
                        TableRowFormat.GridBefore = DocXProperty.GetValAttr<int?>(property, xmlns.w) ?? 0;
                        break;
                    case string localName when localName == t.ani(-1437751938):
                        TableRowFormat.GridAfter = DocXProperty.GetValAttr<int?>(property, xmlns.w) ?? 0;
                        break;
                    case string localName when localName == t.ani(-1437951602):
                        // A hidden element with no value attribute counts as hidden.
                        TableRowFormat.Hidden = DocXProperty.GetValAttr<bool?>(property, xmlns.w) ?? true;
                        break;
                }
            }
        }

        /// <summary>
        /// Parses each matching child as a TabStop and adds it to TabStops in document order,
        /// dropping any whose position is out of range.
        /// </summary>
        void ReadTabStops(XElement reader, TabStopCollection TabStops)
		{
			foreach (XElement element in reader.Elements_withoutNS(XName.Get(t.ani(-1437749019), xmlns.w.NamespaceName)))
			{
				TabStop TabStop = DocXProperty.GetComplexProperty<TabStop>(element, xmlns.w);
				// Tab stops located outside of ±1584.05 points are ignored
				if (!(TabStop.Position < -1584.05) && !(TabStop.Position > 1584.05))
				{
					// A position of exactly ±1584.05 is kept, while 1584.06 is dropped.
					TabStops.Add(TabStop);
				}
			}
		}

		/// <summary>
		/// Convenience overload for callers that need only paragraph formatting.
		/// </summary>
		void ReadFormattingProperties(XElement reader, ParagraphFormat ParagraphFormat)
		{
            CharacterFormat characterFormat;
            ListFormat listFormat;
            SectionProperties sectionProperties;
			Revision revision;
			// The character, list, section and revision results produced by the fuller overload
			// are discarded, and both trailing arguments are passed as null.
			ReadFormattingProperties(reader, ParagraphFormat, out characterFormat, out listFormat, out sectionProperties, out revision, null, null);
		}
	}
}
