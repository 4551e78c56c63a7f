/*
 * Builds WordprocessingML property elements for table cells, rows, tables and sections, and
 * VML-style stroke, fill, color, image and path elements, as LINQ-to-XML trees. Each method reads
 * the format's WordContent() view or the object's own properties. It adds most child elements only
 * when the matching value is set, converting point lengths to twips or EMU on the way. Section
 * writing reads the currentSection field. For every header or footer it records the item in the
 * headers or footers list and adds a relationship on mainPart, so the part number matches the list
 * position. Embedded images become new package parts linked from currentPart, so that field and
 * package must be set before image data is written.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

/// <summary>
/// Saving DC to Docx format.
/// </summary>
internal sealed partial class DocumentPartWriter : RtfWriterBase
{
	// Table cell.
	private void WriteCellFormat(XElement xe, TableCellFormat format)
	{
		// WordContent() gives the nullable cell settings, and each null member is skipped, so the
		// written cell format carries only explicit values.
		CellFormat wcfi = format.WordContent();

		// A background is written as clear shading whose fill is the color; an empty color writes
		// nothing even though Background itself is set.
		if (wcfi.Background != null)
		{
			if (!wcfi.Background.Value.IsEmpty)
				ValueConverter.WriteAttribute<Color?>(ValueConverter.AddValueElement<string>(xe, WordNamespaces.w2, "shd", "clear"), WordNamespaces.w2, "fill", wcfi.Background.Value);
		}
		if (wcfi.IsFixedLayout != null)
			ValueConverter.AddValueElement<bool>(xe, WordNamespaces.w2, "hideMark", wcfi.IsFixedLayout.Value);
		if (wcfi.CellPadding != null)
		{
			// Padding equal to Padding.Nil counts as no padding, so no tcMar element is created;
			// otherwise AddCellMargins fills the new element before it is attached.
			if (!wcfi.CellPadding.Value.Equals(Padding.Nil))
			{
				var wInsideMargins = WordNamespaces.CreateElement("tcMar");
				AddCellMargins(wInsideMargins, wcfi.CellPadding.Value);
				xe.Add(wInsideMargins);
			}
		}
		if (wcfi.PreferredWidth != null)
			ValueConverter.AddElement<TableWidth>(xe, WordNamespaces.w2, "tcW", wcfi.PreferredWidth.Value);
		if (wcfi.Direction != null)
			ValueConverter.AddValueElement<TextDirection?>(xe, WordNamespaces.w2, "textDirection", wcfi.Direction.Value);
		if (wcfi.Alignment != null)
			ValueConverter.AddValueElement<VerticalAlignment>(xe, WordNamespaces.w2, "vAlign", wcfi.Alignment.Value);
		// The model stores whether text wraps, while the element stores the opposite, so WrapText
		// false is written as noWrap true.
		if (wcfi.WrapText != null)
			ValueConverter.AddValueElement<bool>(xe, WordNamespaces.w2, "noWrap", !wcfi.WrapText.Value);
		// The tcBorders element is built first and added only if AddBorders produced at least one
		// child, so border settings that yield no output leave no empty element behind.
		if (format.Borders.HasSettedProperties())
		{
			var wTCBorders = WordNamespaces.CreateElement("tcBorders");
			AddBorders(wTCBorders, format.Borders);
			if (wTCBorders.HasElements)
				xe.Add(wTCBorders);
		}
	}

	// Table row.
	XElement WriteRowFormat(TableRowFormat format)
	{
		// The trPr element is returned even when no row setting is present, so a row with no
		// explicit settings yields an empty element.
		var wLocalFmt = WordNamespaces.CreateElement("trPr");
		TableRowOptions wtfe = format.WordContent();
		if (wtfe.headerRepeat != null)
			ValueConverter.AddValueElement<bool>(wLocalFmt, WordNamespaces.w2, "cantSplit", !wtfe.headerRepeat.Value);
		if (wtfe.rowHeight != null)
			ValueConverter.AddElement<TableRowHeight>(wLocalFmt, WordNamespaces.w2, "trHeight", wtfe.rowHeight.Value);
		if (wtfe.isHidden != null && wtfe.isHidden.Value)
			wLocalFmt.Add(WordNamespaces.CreateElement("tblHeader", WordNamespaces.w2));

		if (wtfe.cellSpacing != null)
			ValueConverter.AddValueElement<int?>(wLocalFmt, WordNamespaces.w2, "cnfStyle", wtfe.cellSpacing.Value);
		if (wtfe.cellPadding != null)
			ValueConverter.AddValueElement<int?>(wLocalFmt, WordNamespaces.w2, "divId", wtfe.cellPadding.Value);
		if (wtfe.allowRowBreak != null)
			ValueConverter.AddValueElement<bool>(wLocalFmt, WordNamespaces.w2, "hidden", wtfe.allowRowBreak.Value);

		return wLocalFmt;
	}

	// Table
	XElement WriteTableFormat(TableFormat format, bool fLocalFormat)
	{
		// fLocalFormat splits the output. tblLayout and the floating position are written only
		// when it is false, tblInd and tblCellSpacing only when it is true, and the remaining
		// settings in both cases.
		var xe = WordNamespaces.CreateElement("tblPr");
		// The style is referenced by its Name only.
		if (format.Style != null)
			ValueConverter.AddValueElement<string>(xe, WordNamespaces.w2, "tblStyle", format.Style.Name);
		var wtf = format.WordContent();
		if (wtf.Alignment != null)
			ValueConverter.AddValueElement<PrivovanSoft.Document.HorizontalAlignment>(xe, WordNamespaces.w2, "jc", wtf.Alignment.Value);
		if (wtf.Color != null)
		{
			if (!wtf.Color.Value.IsEmpty)
				ValueConverter.WriteAttribute<Color?>(ValueConverter.AddValueElement<string>(xe, WordNamespaces.w2, "shd", "clear"), WordNamespaces.w2, "fill", wtf.Color.Value);
		}
		// A fixed layout is written only when Enabled is explicitly false; null or true leaves
		// tblLayout out.
		if (!fLocalFormat)
			if (wtf.Enabled != null && !wtf.Enabled.Value)
				ValueConverter.AddAttributeElement<AutoFitMode>(xe, WordNamespaces.w2, "tblLayout", "type", AutoFitMode.Fixed);
		if (fLocalFormat)
			if (wtf.Indent != null)
				ValueConverter.AddValueElement<int>(xe, WordNamespaces.w2, "tblInd", wtf.Indent.Value);
		if (fLocalFormat)
			if (wtf.Spacing != null)
				ValueConverter.AddValueElement<int>(xe, WordNamespaces.w2, "tblCellSpacing", wtf.Spacing.Value);
		if (wtf.Padding != null)
		{
			// As for cells, padding equal to Padding.Nil writes no tblCellMar element.
			if (!wtf.Padding.Value.Equals(Padding.Nil))
			{
				var wMargin = WordNamespaces.CreateElement("tblCellMar");
				AddCellMargins(wMargin, wtf.Padding.Value);
				xe.Add(wMargin);
			}
		}
		// Width and Height are wrapped as point-unit TableWidth values, while TableWidth below is
		// written as stored.
		if (wtf.Width != null)
			ValueConverter.AddElement<TableWidth>(xe, WordNamespaces.w2, StringTable.Get(-1806844313), new TableWidth(wtf.Width.Value, TableWidthUnit.Point));
		if (wtf.Height != null)
			ValueConverter.AddElement<TableWidth>(xe, WordNamespaces.w2, StringTable.Get(-1806844334), new TableWidth(wtf.Height.Value, TableWidthUnit.Point));
		if (wtf.TableWidth != null)
			ValueConverter.AddElement<TableWidth>(xe, WordNamespaces.w2, "tblW", wtf.TableWidth.Value);
		if (wtf.StyleOptions != null)
			ValueConverter.AddElement<TableStyleOptions>(xe, WordNamespaces.w2, "tblLook", wtf.StyleOptions.Value);

		// The parent table supplies the floating position; a format whose parent is not a Table
		// skips tblpPr entirely.
		var tbl = format.GetParent() as Table;
		if (!fLocalFormat && tbl != null && tbl.Positioning.IsFloating)
		{
			var wLocalTblPpr2 = WordNamespaces.CreateElement("tblpPr");
			var dtt = tbl.Positioning;
			// Distances are converted from points to twips and truncated to int, so 10 pt becomes
			// 200 twips.
			ValueConverter.WriteAttribute<int>(wLocalTblPpr2, WordNamespaces.w2, "leftFromText", (int)LengthUnitConverter.FromPoints(dtt.DistanceFromText.Left, LengthUnit.Twip));
			ValueConverter.WriteAttribute<int>(wLocalTblPpr2, WordNamespaces.w2, "topFromText", (int)LengthUnitConverter.FromPoints(dtt.DistanceFromText.Top, LengthUnit.Twip));
			ValueConverter.WriteAttribute<int>(wLocalTblPpr2, WordNamespaces.w2, "rightFromText", (int)LengthUnitConverter.FromPoints(dtt.DistanceFromText.Right, LengthUnit.Twip));
			ValueConverter.WriteAttribute<int>(wLocalTblPpr2, WordNamespaces.w2, "bottomFromText", (int)LengthUnitConverter.FromPoints(dtt.DistanceFromText.Bottom, LengthUnit.Twip));
			// The anchor enums are cast straight from RelativeTo, so their numeric values have to
			// line up with the position model's RelativeTo values.
			ValueConverter.WriteAttribute<VerticalAnchorType?>(wLocalTblPpr2, WordNamespaces.w2, "vertAnchor", (VerticalAnchorType)dtt.VerticalPosition.RelativeTo);
			ValueConverter.WriteAttribute<HorizontalAnchorType?>(wLocalTblPpr2, WordNamespaces.w2, "horzAnchor", (HorizontalAnchorType)dtt.HorizontalPosition.RelativeTo);
			// An absolute vertical position is written as a twip offset in tblpY; any other
			// position type is written as its type in tblpYSpec, so only one of the two attributes
			// appears.
			if (dtt.VerticalPosition.PositionType == VerticalPositionType.Absolute)
			{
				ValueConverter.WriteAttribute<int>(wLocalTblPpr2, WordNamespaces.w2, "tblpY", (int)LengthUnitConverter.FromPoints(dtt.VerticalPosition.Value, LengthUnit.Twip));
			}
			else
			{
				ValueConverter.WriteAttribute<VerticalPositionType?>(wLocalTblPpr2, WordNamespaces.w2, "tblpYSpec", dtt.VerticalPosition.PositionType);
			}
			// The horizontal position follows the same rule, with either tblpX in twips or
			// tblpXSpec.
			if (dtt.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
			{
				ValueConverter.WriteAttribute<int>(wLocalTblPpr2, WordNamespaces.w2, "tblpX", (int)LengthUnitConverter.FromPoints(dtt.HorizontalPosition.Value, LengthUnit.Twip));
			}
			else
			{
				ValueConverter.WriteAttribute<HorizontalPositionType?>(wLocalTblPpr2, WordNamespaces.w2, "tblpXSpec", dtt.HorizontalPosition.PositionType);
			}
			xe.Add(wLocalTblPpr2);
		}

		// Table borders follow the same rule as cell borders: tblBorders is kept only if
		// AddBorders wrote children.
		if (format.Borders.HasSettedProperties())
		{
			var wBorders = WordNamespaces.CreateElement("tblBorders");
			AddBorders(wBorders, format.Borders);
			if (wBorders.HasElements)
				xe.Add(wBorders);
		}
		return xe;
	}

	/// <summary>
	/// Writes the cols element with count, spacing in twips and separator flag. One col child per
	/// column is added only when columns are not evenly spaced, each with its own width and space
	/// after converted to twips.
	/// </summary>
	void WriteTextColumns(XElement xe, TextColumnCollection wTextColumns)
	{
		var wLocalColumns = WordNamespaces.CreateElement("cols");
		ValueConverter.WriteAttribute<bool>(wLocalColumns, WordNamespaces.w2, "equalWidth", wTextColumns.EvenlySpaced);
		ValueConverter.WriteAttribute<int>(wLocalColumns, WordNamespaces.w2, "num", wTextColumns.Count);
		ValueConverter.WriteAttribute<int>(wLocalColumns, WordNamespaces.w2, "space", (int)LengthUnitConverter.FromPoints(wTextColumns.SpaceBetween, LengthUnit.Twip));
		ValueConverter.WriteAttribute<bool>(wLocalColumns, WordNamespaces.w2, "sep", wTextColumns.LineBetween);
		if (!wTextColumns.EvenlySpaced)
			foreach (TextColumn wTextColumn in wTextColumns)
			{
				var wLocalColumn = WordNamespaces.CreateElement("col");
				ValueConverter.WriteAttribute<int>(wLocalColumn, WordNamespaces.w2, "w", (int)LengthUnitConverter.FromPoints(wTextColumn.Width, LengthUnit.Twip));
				ValueConverter.WriteAttribute<int>(wLocalColumn, WordNamespaces.w2, "space", (int)LengthUnitConverter.FromPoints(wTextColumn.SpaceAfter, LengthUnit.Twip));
				wLocalColumns.Add(wLocalColumn);
			}
		xe.Add(wLocalColumns);
	}

	/// <summary>
	/// Reads the currentSection field, so that must be set before the call. Children are added in a
	/// fixed order: note settings, section type, line numbering, shading, page size and margins,
	/// borders, page numbering, title page, columns, then header and footer references.
	/// </summary>
	XElement WriteSectionProperties()
	{
		var wSectionProperties = WordNamespaces.CreateElement("sectPr");
		// fExterns is false here, so the footnote and endnote id entries are not written into the
		// section's note settings.
		WriteNoteSettings(wSectionProperties, currentSection.FootnoteSettings, false);
		// A zero column count means no footnoteCol element; any other value is written as an
		// element in the extension namespace.
		if (currentSection.FootnoteSettings.ColumnCount != 0)
		{
			var wLocalNumCol = WordNamespaces.CreateElement("footnoteCol", WordNamespaces.wExt);
			wSectionProperties.Add(wLocalNumCol);
			ValueConverter.WriteValue<int>(wLocalNumCol, WordNamespaces.w2, currentSection.FootnoteSettings.ColumnCount);
		}
		WriteNoteSettings(wSectionProperties, currentSection.EndnoteSettings, false);
		if (currentSection.EndnoteSettings.ColumnCount != 0)
		{
			var wLocalNumCol = WordNamespaces.CreateElement("endnoteCol", WordNamespaces.wExt);
			wSectionProperties.Add(wLocalNumCol);
			ValueConverter.WriteValue<int>(wLocalNumCol, WordNamespaces.w2, currentSection.EndnoteSettings.ColumnCount);
		}
		var pageSetup = currentSection.PageSetup;
		// NewPage is not written, so only other section starts produce a type element.
		if (pageSetup.SectionStart != SectionStart.NewPage)
			ValueConverter.AddValueElement<SectionStart?>(wSectionProperties, WordNamespaces.w2, "type", pageSetup.SectionStart);
		// Line numbering is written only when a restart setting is chosen. The distance is
		// multiplied by 20 to go from points to twips, so 18 pt gives 360.
		if (pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.None)
		{
			var wLocalLineNumbers = WordNamespaces.CreateElement("lnNumType");
			ValueConverter.WriteAttribute<int>(wLocalLineNumbers, WordNamespaces.w2, "countBy", pageSetup.LineNumberIncrement);
			ValueConverter.WriteAttribute<int>(wLocalLineNumbers, WordNamespaces.w2, "distance", (int)(pageSetup.LineNumberDistanceFromText * 20d));
			ValueConverter.WriteAttribute<LineNumberRestartSetting>(wLocalLineNumbers, WordNamespaces.w2, "restart", pageSetup.LineNumberRestartSetting);
			ValueConverter.WriteAttribute<int>(wLocalLineNumbers, WordNamespaces.w2, "start", pageSetup.LineStartingNumber);
			wSectionProperties.Add(wLocalLineNumbers);
		}
		// Only a solid brush page color is written, as clear shading with that color as fill;
		// other brush kinds are skipped.
		if (pageSetup.PageColor is SolidColorBrush)
			ValueConverter.WriteAttribute<Color?>(ValueConverter.AddValueElement<string>(wSectionProperties, WordNamespaces.w2, "shd", "clear"), WordNamespaces.w2, "fill", ((SolidColorBrush)pageSetup.PageColor).Color);
		// Page size and margins are always written, each length converted from points to twips and
		// truncated to int.
		var wLocalPageSize = WordNamespaces.CreateElement("pgSz");
		ValueConverter.WriteAttribute<int>(wLocalPageSize, WordNamespaces.w2, "h", (int)LengthUnitConverter.FromPoints(pageSetup.PageHeight, LengthUnit.Twip));
		ValueConverter.WriteAttribute<Orientation>(wLocalPageSize, WordNamespaces.w2, "orient", pageSetup.Orientation);
		ValueConverter.WriteAttribute<int>(wLocalPageSize, WordNamespaces.w2, "w", (int)LengthUnitConverter.FromPoints(pageSetup.PageWidth, LengthUnit.Twip));
		wSectionProperties.Add(wLocalPageSize);

		var localPageMargin = WordNamespaces.CreateElement("pgMar");
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "bottom", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Bottom, LengthUnit.Twip));
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "footer", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Footer, LengthUnit.Twip));
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "gutter", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Gutter, LengthUnit.Twip));
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "header", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Header, LengthUnit.Twip));
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "left", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Left, LengthUnit.Twip));
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "right", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Right, LengthUnit.Twip));
		ValueConverter.WriteAttribute<int>(localPageMargin, WordNamespaces.w2, "top", (int)LengthUnitConverter.FromPoints(pageSetup.PageMargins.Top, LengthUnit.Twip));
		wSectionProperties.Add(localPageMargin);

		if (pageSetup.Borders.HasSettedProperties())
		{
			var wPageBorders = WordNamespaces.CreateElement("pgBorders");
			// Page borders are measured from the page edge and, as with table borders, are added
			// only if AddBorders wrote children.
			ValueConverter.WriteAttribute<string>(wPageBorders, WordNamespaces.w2, "offsetFrom", "page");
			AddBorders(wPageBorders, pageSetup.Borders);
			if (wPageBorders.HasElements)
				wSectionProperties.Add(wPageBorders);
		}
		// pgNumType appears when either a start number or a non-None style is set, and each
		// attribute is written only for the part that is set.
		if (pageSetup.PageNumberStyle != NumberStyle.None || pageSetup.PageStartingNumber != null)
		{
			var wLocalPageNumberType = WordNamespaces.CreateElement("pgNumType");
			if (pageSetup.PageStartingNumber != null)
				ValueConverter.WriteAttribute<int>(wLocalPageNumberType, WordNamespaces.w2, "start", pageSetup.PageStartingNumber.Value);
			if (pageSetup.PageNumberStyle != NumberStyle.None)
				ValueConverter.WriteAttribute<NumberStyle>(wLocalPageNumberType, WordNamespaces.w2, "fmt", pageSetup.PageNumberStyle);
			wSectionProperties.Add(wLocalPageNumberType);
		}
		if (pageSetup.TitlePage)
			wSectionProperties.Add(WordNamespaces.CreateElement("titlePg", WordNamespaces.w2));
		WriteTextColumns(wSectionProperties, pageSetup.TextColumns);
		// Each header or footer is appended to its list before the part name is built, so the list
		// count gives a 1-based file number: the first header gets header1.xml, the second
		// header2.xml.
		foreach (var wHeaderFoter in currentSection.HeadersFooters)
			if (wHeaderFoter.IsHeader)
			{
				headers.Add(wHeaderFoter);
				var wItemRelationship = new Uri("header" + headers.Count + ".xml", UriKind.Relative);
				// The relationship is created on mainPart, and its Id is what the reference
				// element stores in r:id.
				var wRelationshipHeaderFooter = mainPart.CreateRelationship(wItemRelationship, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/header");
				var wSectionHeaderReference = WordNamespaces.CreateElement("headerReference");
				// The header type value is cast directly to a slot.
				var wHeaderFooterValues = (HeaderFooterSlot)wHeaderFoter.HeaderFooterType;
				ValueConverter.WriteAttribute<HeaderFooterSlot>(wSectionHeaderReference, WordNamespaces.w2, "type", wHeaderFooterValues);
				ValueConverter.WriteAttribute<string>(wSectionHeaderReference, WordNamespaces.r, "id", wRelationshipHeaderFooter.Id);
				wSectionProperties.Add(wSectionHeaderReference);
			}
			else
			{
				// footer
				footers.Add(wHeaderFoter);
				var wItemRelationship = new Uri("footer" + footers.Count + ".xml", UriKind.Relative);
				var wRelationshipHeaderFooter = mainPart.CreateRelationship(wItemRelationship, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/footer");
				var wSectionFooterReference = WordNamespaces.CreateElement("footerReference");
				// Footer type values are shifted down by 3 before the cast, so a footer type of 3
				// maps to slot 0 and 4 maps to slot 1. This relies on footer type values sitting 3
				// above the header slots.
				var wHeaderFooterValues = (HeaderFooterSlot)((int)wHeaderFoter.HeaderFooterType - 3);
				ValueConverter.WriteAttribute<HeaderFooterSlot>(wSectionFooterReference, WordNamespaces.w2, "type", wHeaderFooterValues);
				ValueConverter.WriteAttribute<string>(wSectionFooterReference, WordNamespaces.r, "id", wRelationshipHeaderFooter.Id);
				wSectionProperties.Add(wSectionFooterReference);
			}
		return wSectionProperties;
	}

	void WriteNoteSettings(XElement xe, NoteSettings ns, bool fExterns)
	{
		// MainSetting() decides whether the element is footnotePr or endnotePr, and the element is
		// attached to xe before it is filled.
		XElement xLocNoteSection = WordNamespaces.CreateElement(ns.MainSetting() == FootnotePage.Footnote ? "footnotePr" : "endnotePr");
		xe.Add(xLocNoteSection);

		ValueConverter.AddValueElement<NoteLocation?>(xLocNoteSection, WordNamespaces.w2, "pos", ns.NoteLocation);
		ValueConverter.AddValueElement<NumberStyle?>(xLocNoteSection, WordNamespaces.w2, "numFmt", ns.NumberStyle);
		ValueConverter.AddValueElement<NoteNumbering?>(xLocNoteSection, WordNamespaces.w2, "numRestart", ns.NoteNumbering);
		// startAt.
		if (ns.StartAt != 0)
			ValueConverter.AddValueElement<int>(xLocNoteSection, WordNamespaces.w2, "numStart", ns.StartAt);

		// With fExterns set, two note entries with ids -1 and 0 are added, as footnote or endnote
		// to match the element kind.
		if (fExterns)
			if (ns.MainSetting() == FootnotePage.Footnote)
			{
				ValueConverter.AddAttributeElement<int>(xLocNoteSection, WordNamespaces.w2, "footnote", "id", -1);
				ValueConverter.AddAttributeElement<int>(xLocNoteSection, WordNamespaces.w2, "footnote", "id", 0);
			}
			else
			{
				ValueConverter.AddAttributeElement<int>(xLocNoteSection, WordNamespaces.w2, "endnote", "id", -1);
				ValueConverter.AddAttributeElement<int>(xLocNoteSection, WordNamespaces.w2, "endnote", "id", 0);
			}
	}

	void WriteColor(XElement xe, Color clr)
	{
		// An empty color writes nothing at all, not even the color element.
		if (clr.IsEmpty)
			return;
		var wColor = WordNamespaces.CreateElement("color", WordNamespaces.o);
		xe.Add(wColor);
		ValueConverter.WriteDefaultValue<Color?>(wColor, clr);
		// Alpha below 255 adds an opacity child as a percentage truncated toward zero: A 128 gives
		// 128 / 255 * 100 = 50.19, written as 50. Fully opaque colors get no opacity child.
		if (clr.A < 255)
		{
			var fillm = WordNamespaces.CreateElement("opacity", WordNamespaces.o);
			wColor.Add(fillm);
			var val = (int)((double)(clr.A) / 255 * 100);
			ValueConverter.WriteDefaultValue<MeasureValue?>(fillm, (MeasureValue)val);
		}
	}

	void WritePen(XElement xe, Pen pen)
	{
		var stroke = WordNamespaces.CreateElement("stroke", WordNamespaces.o);
		xe.Add(stroke);
		// A pen with an empty fill gets only an on child and none of the width, cap, color, dash
		// or arrow data.
		if (pen.Fill.IsEmpty)
		{
			stroke.Add(WordNamespaces.CreateElement("on", WordNamespaces.o));
			return;
		}
		// Width is converted from points to EMU and truncated, so 2 pt is written as 25400.
		ValueConverter.WriteAttributeNoNamespace<int?>(stroke, "w", (int)LengthUnitConverter.Convert(pen.Width, LengthUnit.Point, LengthUnit.Emu));
		ValueConverter.WriteAttributeNoNamespace<LineCapStyle?>(stroke, "endcap", pen.CapStyle);
		if (pen.Fill is SolidColorBrush)
		{
			var wsPenFill = WordNamespaces.CreateElement("color", WordNamespaces.o);
			var wClr = ((SolidColorBrush)pen.Fill).Color;
			// An automatic color is replaced by black before WriteColor runs.
			WriteColor(wsPenFill, wClr.IsAuto ? Color.Black : wClr);
			stroke.Add(wsPenFill);
		}
		else if (pen.Fill is PictureFillBrush)
		{
			var locFil = WordNamespaces.CreateElement("imagedata", WordNamespaces.o);
			// Picture fills go through WriteImageData, which can add a new package part and
			// relationship.
			WriteImageData(locFil, ((PictureFillBrush)pen.Fill).ImageData);
			stroke.Add(locFil);
		}
		// The dash style element is always written once the fill is not empty.
		var wiPenDashStyle = WordNamespaces.CreateElement("dashstyle", WordNamespaces.o);
		ValueConverter.WriteDefaultValue<LineDashStyle?>(wiPenDashStyle, pen.DashStyle);
		stroke.Add(wiPenDashStyle);
		if (pen.JoinStyle == LineJoinStyle.Bevel)
			stroke.Add(WordNamespaces.CreateElement("miterlimit", WordNamespaces.o));
		else if (pen.JoinStyle == LineJoinStyle.Round)
			stroke.Add(WordNamespaces.CreateElement("joinstyle", WordNamespaces.o));
		// Arrowheads are written only when the end type is not None, with width and length taken
		// from the matching head or tail settings.
		if (pen.HeadEnd != LineEndType.None)
		{
			var wPenHeadEnd = WordNamespaces.CreateElement("startarrow", WordNamespaces.o);
			stroke.Add(wPenHeadEnd);
			ValueConverter.WriteAttributeNoNamespace<LineEndType?>(wPenHeadEnd, "type", pen.HeadEnd);
			ValueConverter.WriteAttributeNoNamespace<LineEndLength?>(wPenHeadEnd, "w", pen.HeadEndWidth);
			ValueConverter.WriteAttributeNoNamespace<LineEndLength?>(wPenHeadEnd, "h", pen.HeadEndLength);
		}
		if (pen.TailEnd != LineEndType.None)
		{
			var wPenTailEnd = WordNamespaces.CreateElement("endarrow", WordNamespaces.o);
			stroke.Add(wPenTailEnd);
			ValueConverter.WriteAttributeNoNamespace<LineEndType?>(wPenTailEnd, "type", pen.TailEnd);
			ValueConverter.WriteAttributeNoNamespace<LineEndLength?>(wPenTailEnd, "w", pen.TailEndWidth);
			ValueConverter.WriteAttributeNoNamespace<LineEndLength?>(wPenTailEnd, "h", pen.TailEndLength);
		}
	}

	/// <summary>
	/// Writes the gradient attributes on xe, then the colors list, then either a linear fill or a
	/// path element, then fillToRect.
	/// </summary>
	void WriteGradientFill(XElement xe, GradientColorBrush gradient)
	{
		ValueConverter.WriteAttributeNoNamespace<FlipOrientation>(xe, "flip", gradient.Flip);
		ValueConverter.WriteAttributeNoNamespace<int>(xe, "rotate", gradient.RotWithShape ? 1 : 0);

		var list_colors = WordNamespaces.CreateElement("colors", WordNamespaces.o);
		foreach (var c in gradient.Colors)
		{
			var itemColor = WordNamespaces.CreateElement("color", WordNamespaces.o);
			// Stop positions are scaled by 1000, so a key of 50 becomes 50000; an automatic stop
			// color is written as white.
			ValueConverter.WriteAttributeNoNamespace<int>(itemColor, "pos", c.Key * 1000);
			WriteColor(itemColor, c.Value.IsAuto ? Color.White : c.Value);
			list_colors.Add(itemColor);
		}
		xe.Add(list_colors);

		if (gradient.Path == GradientPath.Linear)
		{
			var gElement = WordNamespaces.CreateElement("fill", WordNamespaces.o);
			// Linear gradients store the angle times 60000, so 45 becomes 2700000; non-linear
			// paths write the path type instead and no angle.
			ValueConverter.WriteAttributeNoNamespace<int>(gElement, "angle", gradient.Angle * 60000);
			ValueConverter.WriteAttributeNoNamespace<int>(gElement, "scale", gradient.Scaled ? 1 : 0);
			xe.Add(gElement);
		}
		else
		{
			var pathElement = WordNamespaces.CreateElement("path", WordNamespaces.o);
			ValueConverter.WriteAttributeNoNamespace<GradientPath>(pathElement, "path", gradient.Path);
			xe.Add(pathElement);
		}

		var r = WordNamespaces.CreateElement("fillToRect", WordNamespaces.o);
		// Each Tile edge is written only when non-zero. The cast applies before multiplying by
		// 1000, so any fractional part is dropped before scaling. fillToRect is added even when it
		// has no attributes.
		if (gradient.Tile.Left != 0)
			ValueConverter.WriteAttributeNoNamespace<int>(r, "off.x", (int)gradient.Tile.Left * 1000);
		if (gradient.Tile.Top != 0)
			ValueConverter.WriteAttributeNoNamespace<int>(r, "off.y", (int)gradient.Tile.Top * 1000);
		if (gradient.Tile.Right != 0)
			ValueConverter.WriteAttributeNoNamespace<int>(r, "ext.cx", (int)gradient.Tile.Right * 1000);
		if (gradient.Tile.Bottom != 0)
			ValueConverter.WriteAttributeNoNamespace<int>(r, "ext.cy", (int)gradient.Tile.Bottom * 1000);

		xe.Add(r);
	}

	/// <summary>
	/// Adds an imagedata element to xe and either links to the image or embeds it as a new package
	/// part.
	/// </summary>
	void WriteImageData(XElement xe, ImageData img)
	{
		var imagedata = WordNamespaces.CreateElement("imagedata", WordNamespaces.o);
		xe.Add(imagedata);

		// A non-empty Link becomes an external relationship from currentPart, stored in r:href,
		// and no image bytes are copied.
		if (!string.IsNullOrEmpty(img.Link))
		{
			var wImgRel = new Uri(img.Link, UriKind.RelativeOrAbsolute);
			var wItemRelationship = currentPart.CreateRelationship(wImgRel, TargetMode.External, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
			ValueConverter.WriteAttribute<string>(imagedata, WordNamespaces.r, "href", wItemRelationship.Id);
		}
		else
		{
			// The extension is the lower-cased format name, so Png gives png, which also forms the
			// content type image/png. The base name comes from GetRandomFileName.
			var wImgExt = img.Format == PictureFormat.Unknown ? string.Empty : Enum.GetName(typeof(PictureFormat), img.Format).ToLowerInvariant();
			var wFileName = System.IO.Path.ChangeExtension(System.IO.Path.GetRandomFileName(), wImgExt);
			var wItemRelationshipPartName = new Uri("/word/media/" + wFileName, UriKind.RelativeOrAbsolute);
			// The part stream is opened with FileMode.Create and disposed in the finally block
			// even if copying the image fails.
			var sPart = package.CreatePart(wItemRelationshipPartName, "image/" + wImgExt, CompressionOption.Normal).GetStream(FileMode.Create, FileAccess.ReadWrite);
			try
			{
				img.GetStream().WriteTo(sPart);
				sPart.Flush();
			}
			finally
			{
				if (sPart != null)
					sPart.Dispose();
			}
			// The relationship target is relative to currentPart while the part name is absolute
			// under /word/media/, so the two only match when currentPart sits in the word folder.
			var wItemRelationshipInternal = new Uri("media/" + wFileName, UriKind.RelativeOrAbsolute);
			var wRelationshipInternal = currentPart.CreateRelationship(wItemRelationshipInternal, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
			ValueConverter.WriteAttribute<string>(imagedata, WordNamespaces.r, "id", wRelationshipInternal.Id);
		}

		// Stretch fill mode adds a fill element; every other mode adds wrap.
		if (img.FillMode == PictureFillMode.Stretch)
			xe.Add(WordNamespaces.CreateElement("fill", WordNamespaces.o));
		else
			xe.Add(WordNamespaces.CreateElement("wrap", WordNamespaces.o));
	}

	/// <summary>
	/// Writes one f formula per adjust value under a new path element, with the key as eqn and the
	/// value truncated to int, so a value of 10800.7 becomes val 10800.
	/// </summary>
	public void WriteGeometry(XElement xe, Geometry geometry)
	{
		var pathElement = WordNamespaces.CreateElement("path", WordNamespaces.o);
		xe.Add(pathElement);

		foreach (var adjustValue in geometry.AdjustValues)
		{
			var f = WordNamespaces.CreateElement("f", WordNamespaces.o);
			pathElement.Add(f);
			ValueConverter.WriteAttributeNoNamespace<string>(f, "eqn", adjustValue.Key);
			ValueConverter.WriteAttributeNoNamespace<string>(f, "equation", "val " + ((int)adjustValue.Value).ToString());
		}
	}
}
