/*
 * Builds the WordprocessingML and DrawingML elements for table rows, tables, section properties,
 * note settings, text columns, colors, pens, image fills, shape adjust values and offsets. Each
 * method either returns a new XElement or appends children to the one passed in. Lengths held in
 * points are converted to twips for w: elements and to EMUs for a: drawing elements, and are
 * truncated to integers. WriteSectionProperties reads the section from ngr and, for each header or
 * footer, adds it to ngu or ngv and creates a relationship on ngl named after that list's new
 * count. Embedded images become parts under media/ and are recorded in nhf by relationship id, so
 * identical bytes can point to a part that already exists.
 */
using System.Linq;

namespace PrivovanSoft.Document.DocX
{
	/// <summary>
	/// Internal class.
	/// </summary>
	internal partial class DocXWriter : IDocumentWriter
	{
		/// <summary>
		/// Only properties set directly on the row format are written; each null property is left
		/// out, so the row keeps whatever it inherits.
		/// </summary>
		private System.Xml.Linq.XElement WriteTableRowFormat(PrivovanSoft.Document.Tables.TableRowFormat format)
		{
			System.Xml.Linq.XElement content = xmlns.xe_w("trPr");
			Tables.TableRowFormatData data = format.GetDirectData();

			// The model stores whether a row may break across pages, while cantSplit states the
			// opposite, so the value is negated: AllowBreakAcrossPages false writes cantSplit
			// true.
			if (data.AllowBreakAcrossPages != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "cantSplit", !data.AllowBreakAcrossPages.Value);
			}
			if (data.Height != null) {
				DocXProperty.AddComplexProperty(content, xmlns.w, "trHeight", data.Height.Value);
			}
			// The comparison with true is false for both null and false, so tblHeader is written
			// only when repeating is explicitly switched on.
			if (data.RepeatOnEachPage == true) {
				content.Add(xmlns.xe("tblHeader", xmlns.w));
			}
			// GridAfter and GridBefore are cast to a nullable int before writing, so the val
			// attribute carries the number of grid columns.
			if (data.GridAfter != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "gridAfter", (int?)data.GridAfter);
			}
			if (data.GridBefore != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "gridBefore", (int?)data.GridBefore);
			}
			if (data.Hidden != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "hidden", data.Hidden.Value);
			}
			return content;
		}
		/// <summary>
		/// The inline flag decides which properties are emitted: fixed layout and floating position
		/// only when inline is false, and band sizes only when it is true. The style reference
		/// comes from the format itself, and all other values come from its direct data.
		/// </summary>
		private System.Xml.Linq.XElement WriteTableFormat(PrivovanSoft.Document.Tables.TableFormat format, bool inline)
		{
			System.Xml.Linq.XElement content = xmlns.xe_w("tblPr");
			if (format.Style != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "tblStyle", format.Style.Name);
			}
			Tables.TableFormatData data = format.GetDirectData();
			if (data.Alignment != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "jc", data.Alignment.Value);
			}
			if (data.BackgroundColor != null) {
				// An empty color writes no shading, so a background that is set but empty leaves
				// tblPr unchanged.
				if (!data.BackgroundColor.Value.IsEmpty) {
					DocXProperty.SetAttr(DocXProperty.AddValProperty(content, xmlns.w, "shd", "clear"), xmlns.w, "fill", data.BackgroundColor);
				}
			}
			// Fixed layout is written only when auto-resize is explicitly false. A null value
			// writes no tblLayout element at all.
			if (!inline && data.AutomaticallyResizeToFitContents != null && !data.AutomaticallyResizeToFitContents.Value) {
				DocXProperty.AddProperty(content, xmlns.w, "tblLayout", "type", ST_TblLayoutType.Fixed);
			}
			if (inline && data.RowBandSize != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "tblStyleRowBandSize", data.RowBandSize.Value);
			}
			if (inline && data.ColumnBandSize != null) {
				DocXProperty.AddValProperty(content, xmlns.w, "tblStyleColBandSize", data.ColumnBandSize.Value);
			}
			if (data.DefaultCellPadding != null) {
				System.Xml.Linq.XElement xe = xmlns.xe_w("tblCellMar");
				WriteInternal(xe, data.DefaultCellPadding.Value);
				content.Add(xe);
			}
			if (data.DefaultCellSpacing != null) {
				// Spacing and indent are stored as plain point values. They are wrapped in a
				// TableWidth in points so the complex property writer handles the unit conversion.
				DocXProperty.AddComplexProperty(content, xmlns.w, "tblCellSpacing", new Tables.TableWidth(data.DefaultCellSpacing.Value, Tables.TableWidthUnit.Point));
			}
			if (data.IndentFromLeft != null) {
				DocXProperty.AddComplexProperty(content, xmlns.w, "tblInd", new Tables.TableWidth(data.IndentFromLeft.Value, Tables.TableWidthUnit.Point));
			}
			if (data.PreferredWidth != null) {
				DocXProperty.AddComplexProperty(content, xmlns.w, "tblW", data.PreferredWidth.Value);
			}
			if (data.StyleOptions != null) {
				DocXProperty.AddComplexProperty(content, xmlns.w, "tblLook", data.StyleOptions.Value);
			}

			// The as cast yields null when the format does not belong to a Table, so the is test
			// skips floating positioning for any other owner.
			if (!inline && (format.Resolving as Tables.Table) is PrivovanSoft.Document.Tables.Table && (format.Resolving as Tables.Table).Positioning.IsFloating) {
				System.Xml.Linq.XElement floatingTable = xmlns.xe_w("tblpPr");
				Tables.FloatingTablePositioning positioning = (format.Resolving as Tables.Table).Positioning;
				// Each distance is converted from points to twips and truncated. For example, 9
				// points becomes 180.
				DocXProperty.SetAttr(floatingTable, xmlns.w, "leftFromText", (int)LengthUnitConverter.FromPoint(positioning.DistanceFromText.Left, LengthUnit.Twip));
				DocXProperty.SetAttr(floatingTable, xmlns.w, "topFromText", (int)LengthUnitConverter.FromPoint(positioning.DistanceFromText.Top, LengthUnit.Twip));
				DocXProperty.SetAttr(floatingTable, xmlns.w, "rightFromText", (int)LengthUnitConverter.FromPoint(positioning.DistanceFromText.Right, LengthUnit.Twip));
				DocXProperty.SetAttr(floatingTable, xmlns.w, "bottomFromText", (int)LengthUnitConverter.FromPoint(positioning.DistanceFromText.Bottom, LengthUnit.Twip));
				// The anchor enums are cast straight to the ST_ anchor types, so both enums must
				// keep matching underlying values.
				DocXProperty.SetAttr(floatingTable, xmlns.w, "vertAnchor", (ST_VAnchor)positioning.VerticalPosition.RelativeTo);
				DocXProperty.SetAttr(floatingTable, xmlns.w, "horzAnchor", (ST_HAnchor)positioning.HorizontalPosition.RelativeTo);
				// An explicit position is written as a twip offset in tblpY. Any other position
				// type is written as tblpYSpec, and then no numeric offset is written.
				if (positioning.VerticalPosition.PositionType == VerticalPositionType.Value) {
					DocXProperty.SetAttr(floatingTable, xmlns.w, "tblpY", (int)LengthUnitConverter.FromPoint(positioning.VerticalPosition.Value, LengthUnit.Twip));
				} else {
					DocXProperty.SetAttr(floatingTable, xmlns.w, "tblpYSpec", positioning.VerticalPosition.PositionType);
				}
				if (positioning.HorizontalPosition.PositionType == HorizontalPositionType.Value) {
					DocXProperty.SetAttr(floatingTable, xmlns.w, "tblpX", (int)LengthUnitConverter.FromPoint(positioning.HorizontalPosition.Value, LengthUnit.Twip));
				} else {
					DocXProperty.SetAttr(floatingTable, xmlns.w, "tblpXSpec", positioning.HorizontalPosition.PositionType);
				}
				content.Add(floatingTable);
			}
			// The borders writer can produce no children even when custom borders are reported.
			// Checking HasElements keeps an empty tblBorders out of the output.
			if (format.Borders.HasCustomBorders) {
				System.Xml.Linq.XElement xe = xmlns.xe_w("tblBorders");
				WriteInternal(xe, format.Borders);
				if (xe.HasElements) {
					content.Add(xe);
				}
			}
			return content;
		}
		/// <summary>
		/// The count, spacing and separator are always written. Per-column col elements follow only
		/// when the columns are not evenly spaced, because even columns are described by num and
		/// space alone.
		/// </summary>
		private void WriteInternal(System.Xml.Linq.XElement xe, TextColumnCollection format)
		{
			System.Xml.Linq.XElement content = xmlns.xe_w("cols");
			DocXProperty.SetAttr(content, xmlns.w, "equalWidth", format.EvenlySpaced);
			DocXProperty.SetAttr(content, xmlns.w, "num", format.Count);
			// The gap is converted to twips and truncated. For example, a 36-point gap becomes
			// space="720".
			DocXProperty.SetAttr(content, xmlns.w, "space", (int)LengthUnitConverter.FromPoint(format.SpaceBetween, LengthUnit.Twip));
			DocXProperty.SetAttr(content, xmlns.w, "sep", format.LineBetween);
			if (!format.EvenlySpaced) {
				foreach (TextColumn column in format) {
					System.Xml.Linq.XElement xcol = xmlns.xe_w("col");
					DocXProperty.SetAttr(xcol, xmlns.w, "w", (int)LengthUnitConverter.FromPoint(column.Width, LengthUnit.Twip));
					DocXProperty.SetAttr(xcol, xmlns.w, "space", (int)LengthUnitConverter.FromPoint(column.SpaceAfter, LengthUnit.Twip));
					content.Add(xcol);
				}
			}
			xe.Add(content);
		}
		/// <summary>
		/// Builds one sectPr from the current section: note settings first, then section type, line
		/// numbering, page size, margins, borders, page numbering, title page, columns, and finally
		/// the header and footer references.
		/// </summary>
		private System.Xml.Linq.XElement WriteSectionProperties()
		{
			System.Xml.Linq.XElement xe = xmlns.xe_w("sectPr");
			// Separators are not written here (false). A nonzero column count adds an extra
			// footnoteColumns element in the w15 namespace.
			WriteInternal(xe, ngr.FootnoteSettings, false);
			if (ngr.FootnoteSettings.ColumnCount != 0) {
				System.Xml.Linq.XElement XE = xmlns.xe("footnoteColumns", xmlns.w15);
				xe.Add(XE);
				DocXProperty.SetValAttr(XE, xmlns.w, ngr.FootnoteSettings.ColumnCount);
			}
			WriteInternal(xe, ngr.EndnoteSettings, false);
			if (ngr.EndnoteSettings.ColumnCount != 0) {
				System.Xml.Linq.XElement XE = xmlns.xe("endnoteColumns", xmlns.w15);
				xe.Add(XE);
				DocXProperty.SetValAttr(XE, xmlns.w, ngr.EndnoteSettings.ColumnCount);
			}
			PageSetup page = ngr.PageSetup;
			// NewPage is left out, so the type element appears only for other section starts.
			if (page.SectionStart != SectionStart.NewPage) {
				DocXProperty.AddValProperty(xe, xmlns.w, "type", (SectionStart?)page.SectionStart);
			}
			// Line numbering is written only when a restart setting is chosen. Increment and
			// starting number are ignored when the setting is None.
			if (page.LineNumberRestartSetting != LineNumberRestartSetting.None) {
				System.Xml.Linq.XElement linenum = xmlns.xe_w("lnNumType");
				DocXProperty.SetAttr(linenum, xmlns.w, "countBy", page.LineNumberIncrement);
				DocXProperty.SetAttr(linenum, xmlns.w, "countBy", page.LineNumberIncrement);
				DocXProperty.SetAttr(linenum, xmlns.w, "restart", page.LineNumberRestartSetting);
				DocXProperty.SetAttr(linenum, xmlns.w, "start", page.LineStartingNumber);
				xe.Add(linenum);
			}
			System.Xml.Linq.XElement xepgsz = xmlns.xe_w("pgSz");
			DocXProperty.SetAttr(xepgsz, xmlns.w, "h", (int)LengthUnitConverter.FromPoint(page.PageHeight, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgsz, xmlns.w, "orient", page.Orientation);
			DocXProperty.SetAttr(xepgsz, xmlns.w, "w", (int)LengthUnitConverter.FromPoint(page.PageWidth, LengthUnit.Twip));
			xe.Add(xepgsz);
			System.Xml.Linq.XElement xepgmar = xmlns.xe_w("pgMar");
			DocXProperty.SetAttr(xepgmar, xmlns.w, "bottom", (int)LengthUnitConverter.FromPoint(page.PageMargins.Bottom, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgmar, xmlns.w, "footer", (int)LengthUnitConverter.FromPoint(page.PageMargins.Footer, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgmar, xmlns.w, "gutter", (int)LengthUnitConverter.FromPoint(page.PageMargins.Gutter, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgmar, xmlns.w, "header", (int)LengthUnitConverter.FromPoint(page.PageMargins.Header, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgmar, xmlns.w, "left", (int)LengthUnitConverter.FromPoint(page.PageMargins.Left, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgmar, xmlns.w, "right", (int)LengthUnitConverter.FromPoint(page.PageMargins.Right, LengthUnit.Twip));
			DocXProperty.SetAttr(xepgmar, xmlns.w, "top", (int)LengthUnitConverter.FromPoint(page.PageMargins.Top, LengthUnit.Twip));
			xe.Add(xepgmar);

			// Page borders are marked zOrder back and, like table borders, are added only if the
			// borders writer produced child elements.
			if (page.Borders.HasCustomBorders) {
				System.Xml.Linq.XElement pgBorders = xmlns.xe_w("pgBorders");
				DocXProperty.SetAttr(pgBorders, xmlns.w, "zOrder", "back");
				WriteInternal(pgBorders, page.Borders);
				if (pgBorders.HasElements) {
					xe.Add(pgBorders);
				}
			}
			// pgNumType is written when either a starting number or a number style is present, and
			// each attribute is added only for the part that is set.
			if (page.PageNumberStyle != NumberStyle.None || page.PageStartingNumber.HasValue) {
				System.Xml.Linq.XElement xepgnum = xmlns.xe_w("pgNumType");
				if (page.PageStartingNumber.HasValue) {
					DocXProperty.SetAttr(xepgnum, xmlns.w, "start", page.PageStartingNumber.Value);
				}
				if (page.PageNumberStyle != NumberStyle.None) {
					DocXProperty.SetAttr(xepgnum, xmlns.w, "fmt", page.PageNumberStyle);
				}
				xe.Add(xepgnum);
			}
			if (page.TitlePage) {
				xe.Add(xmlns.xe("titlePg", xmlns.w));
			}
			// Columns
			WriteInternal(xe, page.TextColumns);
			//references
			foreach (HeaderFooter reference in ngr.HeadersFooters) {
				if (reference.IsHeader) {
					// The reference is added before Count is read, so the first header gets
					// header1.xml, the second header2.xml, and so on. Swapping these lines would
					// shift every name down by one.
					ngu.Add(reference);
					System.Uri uriHdr = new System.Uri("header" + ngu.Count.ToString() + ".xml", System.UriKind.Relative);
					//create relationship with headerX.xml
					System.IO.Packaging.PackageRelationship headerRel = ngl.CreateRelationship(uriHdr, System.IO.Packaging.TargetMode.Internal, Namespaces.header);
					System.Xml.Linq.XElement xehdr = xmlns.xe_w("headerReference");
					// Header types are cast directly to ST_HdrFtr, so the model's header values
					// must line up with the ST_HdrFtr values.
					ST_HdrFtr hdrtype = (ST_HdrFtr)reference.HeaderFooterType;
					DocXProperty.SetAttr(xehdr, xmlns.w, "type", hdrtype);
					DocXProperty.SetAttr(xehdr, xmlns.r, "id", headerRel.Id);
					xe.Add(xehdr);
				} else {
					ngv.Add(reference);
					System.Uri uriFtr = new System.Uri("footer" + ngv.Count.ToString() + ".xml", System.UriKind.Relative);
					//create relationship with footerX.xml
					System.IO.Packaging.PackageRelationship footerRel = ngl.CreateRelationship(uriFtr, System.IO.Packaging.TargetMode.Internal, Namespaces.footer);
					System.Xml.Linq.XElement xeftr = xmlns.xe_w("footerReference");
					// Footer types are shifted down by 3 before the cast. A footer whose
					// HeaderFooterType is N is written with the ST_HdrFtr value N minus 3, so each
					// footer type must sit three above its matching header type.
					ST_HdrFtr ftrtype = (ST_HdrFtr)((int)reference.HeaderFooterType - 3);
					DocXProperty.SetAttr(xeftr, xmlns.w, "type", ftrtype);
					DocXProperty.SetAttr(xeftr, xmlns.r, "id", footerRel.Id);
					xe.Add(xeftr);
				}
			}
			return xe;
		}
		/// <summary>
		/// Appends a footnotePr or endnotePr element, chosen by the settings' note type, and fills
		/// it with position, number format, restart rule and, when nonzero, the start number.
		/// </summary>
		private void WriteInternal(System.Xml.Linq.XElement xe, NoteSettings settings, bool writeSeparators)
		{
			System.Xml.Linq.XElement WE = xmlns.xe_w((settings.NoteType == NoteType.Footnote) ? "footnotePr" : "endnotePr");
			xe.Add(WE);
			DocXProperty.AddValProperty(WE, xmlns.w, "pos", (NoteLocation?)settings.NoteLocation);
			DocXProperty.AddValProperty(WE, xmlns.w, "numFmt", (NumberStyle?)settings.NumberStyle);
			DocXProperty.AddValProperty(WE, xmlns.w, "numRestart", (NoteNumbering?)settings.NoteNumbering);
			if (settings.StartAt != 0) {
				DocXProperty.AddValProperty(WE, xmlns.w, "numStart", settings.StartAt);
			}
			// When requested, the two separator notes are referenced by ids -1 and 0, under
			// footnote or endnote to match the note type.
			if (writeSeparators) {
				if (settings.NoteType == NoteType.Footnote) {
					DocXProperty.AddProperty(WE, xmlns.w, "footnote", "id", -1);
					DocXProperty.AddProperty(WE, xmlns.w, "footnote", "id", 0);
				} else {
					DocXProperty.AddProperty(WE, xmlns.w, "endnote", "id", -1);
					DocXProperty.AddProperty(WE, xmlns.w, "endnote", "id", 0);
				}
			}
		}
		/// <summary>
		/// An empty color writes nothing. Otherwise an srgbClr element is added, with an alpha
		/// child only when the color is not fully opaque.
		/// </summary>
		private void WriteInternal(System.Xml.Linq.XElement xe, Color color)
		{
			if (color.IsEmpty) {
				return;
			}
			System.Xml.Linq.XElement xeColor = xmlns.xe("srgbClr", xmlns.a);
			xe.Add(xeColor);
			DocXProperty.SetValAttr(xeColor, (Color?)color);
			if (color.A < 255) {
				//  alpha value
				System.Xml.Linq.XElement xeAlpha = xmlns.xe("alpha", xmlns.a);
				xeColor.Add(xeAlpha);
				// Alpha is scaled from 0–255 to a percentage and truncated. For example, A = 128
				// gives 128 / 255 × 100 ≈ 50.2, which is written as 50.
				int alpha = (int)(color.A / 255.0 * 100.0);
				DocXProperty.SetValAttr(xeAlpha, (ST_Percentage?)(ST_Percentage)alpha);
			}
		}
		/// <summary>
		/// Writes an a:ln outline. With an empty fill it writes only noFill and returns early, so
		/// width, cap, dash, join and ends are skipped.
		/// </summary>
		private void WriteInternal(System.Xml.Linq.XElement xe, PrivovanSoft.Document.Drawing.Pen format)
		{
			System.Xml.Linq.XElement xeLn = xmlns.xe("ln", xmlns.a);
			xe.Add(xeLn);
			if (format.Fill.IsEmpty) {
				xeLn.Add(xmlns.xe("noFill", xmlns.a));
				return;
			}
			// Width is converted from points to EMUs and truncated. At 12700 EMU per point, a
			// 1.5-point pen gives w="19050".
			DocXProperty.SetAttr(xeLn, "w", (int?)(int)LengthUnitConverter.Convert(format.Width, LengthUnit.Point, LengthUnit.Emu));
			DocXProperty.SetAttr(xeLn, "cap", (Drawing.LineCapStyle?)format.CapStyle);
			if (format.Fill is Drawing.SolidColorBrush) {
			System.Xml.Linq.XElement xsolid = xmlns.xe("solidFill", xmlns.a);
			Color color = (format.Fill as PrivovanSoft.Document.Drawing.SolidColorBrush).Color;
			//  if color is auto, we set it to Black
			WriteInternal(xsolid, color.IsAuto ? Color.Black : color);
			xeLn.Add(xsolid);
			}else if (format.Fill is Drawing.PictureFillBrush) {
				System.Xml.Linq.XElement xfill = xmlns.xe("blipFill", xmlns.a);
				WriteInternal(xfill, (format.Fill as Drawing.PictureFillBrush).ImageData);
				xeLn.Add(xfill);
			}

			System.Xml.Linq.XElement dash = xmlns.xe("prstDash", xmlns.a);
			DocXProperty.SetValAttr(dash, (Drawing.LineDashStyle?)format.DashStyle);
			xeLn.Add(dash);
			// Only bevel and round produce a join element. Any other join style writes none.
			switch (format.JoinStyle) {
				case Drawing.LineJoinStyle.Bevel:
					xeLn.Add(xmlns.xe("bevel", xmlns.a));
					break;
				case Drawing.LineJoinStyle.Round:
					xeLn.Add(xmlns.xe("round", xmlns.a));
					break;
			}
			// Each line end is written only when it is not None. The end's width is cast to the
			// LineEndLength enum, the same type used for its length.
			if (format.HeadEnd != Drawing.LineEndType.None) {
				System.Xml.Linq.XElement head = xmlns.xe("headEnd", xmlns.a);
				xeLn.Add(head);
				DocXProperty.SetAttr(head, "type", (Drawing.LineEndType?)format.HeadEnd);
				DocXProperty.SetAttr(head, "w", (Drawing.LineEndLength?)format.HeadEndWidth);
				DocXProperty.SetAttr(head, "len", (Drawing.LineEndLength?)format.HeadEndLength);
			}
			if (format.TailEnd != Drawing.LineEndType.None) {
				System.Xml.Linq.XElement tail = xmlns.xe("tailEnd", xmlns.a);
				xeLn.Add(tail);
				DocXProperty.SetAttr(tail, "type", (Drawing.LineEndType?)format.TailEnd);
				DocXProperty.SetAttr(tail, "w", (Drawing.LineEndLength?)format.TailEndWidth);
				DocXProperty.SetAttr(tail, "len", (Drawing.LineEndLength?)format.TailEndLength);
			}
		}

		/// <summary>
		/// A linked image gets an external relationship on ngm with its source URI. Embedded bytes
		/// are either matched to an earlier stored image or written as a new part. In both cases
		/// the relationship id goes into r:embed.
		/// </summary>
		private void WriteInternal(System.Xml.Linq.XElement xe, PrivovanSoft.Document.Drawing.ImageData imageData)
		{
			System.Xml.Linq.XElement xefill = xmlns.xe("blip", xmlns.a);
			xe.Add(xefill);
			if (imageData.IsLink) {
				System.Uri uriFill = new System.Uri(imageData.Source, System.UriKind.RelativeOrAbsolute);
				System.IO.Packaging.PackageRelationship fillRel = ngm.CreateRelationship(uriFill, System.IO.Packaging.TargetMode.External, Namespaces.image);
				DocXProperty.SetAttr(xefill, xmlns.r, "embed", fillRel.Id);
			} else {
				string relID = string.Empty;
				{
					if (nhf.Count > 0) {
						//  check for reference duplication to avoid bloated word files
						var imgRef = nhf.FirstOrDefault(kvp => kvp.Value.SequenceEqual(imageData.ImageBytes));
						if (!string.IsNullOrEmpty(imgRef.Key)) {
							relID = imgRef.Key;
							// Searches every part of ngk for a relationship with the matched id
							// and the image type, so its target URI can be reused instead of
							// writing the bytes again.
							var refRel = ngk.GetParts().Where(p => p.RelationshipExists(relID)).Select(p => p.GetRelationship(relID)).FirstOrDefault(r => r.RelationshipType == Namespaces.image);
							// The relationship is copied onto ngm under the same id only when ngm
							// lacks that id. Otherwise relID is cleared, and the image is stored
							// again as a new part below.
							if (refRel != null && !ngm.RelationshipExists(refRel.Id)) {
								ngm.CreateRelationship(refRel.TargetUri, System.IO.Packaging.TargetMode.Internal, Namespaces.image, relID);
							} else {
								relID = string.Empty;
							}
						}
					}
					if (string.IsNullOrEmpty(relID)) {
						//  store image in the package
						var fileName = System.IO.Path.GetRandomFileName();
						var ext = string.Empty;
						// The image becomes JPEG only when the Jpeg option is set; otherwise it
						// keeps its format.
						if (ngo.EmbeddedImagesFormat == DocxSaveOptions.EmbImagesFormat.Jpeg) {
							// Converting to JPEG happens before the extension is computed, so the
							// file name and content type follow the converted format.
							imageData = imageData.ConvertToJpeg(ngo.EmbeddedJpegQuality);
						}
						// The extension is the lower-cased format enum name. For example, a Png
						// format gives a .png file under media/ with content type image/png.
						ext = System.Enum.GetName(typeof(Drawing.PictureFormat), imageData.Format).ToLowerInvariant();
						fileName = System.IO.Path.ChangeExtension(fileName, ext);
						var uriImg = new System.Uri("media/" + fileName, System.UriKind.RelativeOrAbsolute);
						using (System.IO.Stream stream = ngk.CreatePart(uriImg, "image/" + ext, System.IO.Packaging.CompressionOption.Normal).GetStream(System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite)) {
							imageData.GetStream().WriteTo(stream);
							stream.Flush();
						}

						//  create relationship with media object
						System.Uri href = new System.Uri("media/" + fileName, System.UriKind.RelativeOrAbsolute);
						System.IO.Packaging.PackageRelationship imgRel = ngm.CreateRelationship(href, System.IO.Packaging.TargetMode.Internal, Namespaces.image);
						DocXProperty.SetAttr(xefill, xmlns.r, "embed", imgRel.Id);
						// The id and bytes are recorded after the part is written, so a later
						// image with the same bytes can find this entry.
						nhf.Add(imgRel.Id, imageData.ImageBytes);
					} else {
						DocXProperty.SetAttr(xefill, xmlns.r, "embed", relID);
					}
				}
			}
			// Stretch gives a stretch element. Every other fill mode is written as tile.
			if (imageData.FillMode == Drawing.PictureFillMode.Stretch) {
				xe.Add(xmlns.xe("stretch", xmlns.a));
			} else {
				xe.Add(xmlns.xe("tile", xmlns.a));
			}
		}

		/// <summary>
		/// Adds an avLst to the element, with one gd guide per adjust value in the order the
		/// collection enumerates them.
		/// </summary>
		public void WriteShapeAdjustValues(System.Xml.Linq.XElement xe, PrivovanSoft.Document.Drawing.Geometry format)
		{
			System.Xml.Linq.XElement xav = xmlns.xe("avLst", xmlns.a);
			xe.Add(xav);
			foreach (System.Collections.Generic.KeyValuePair<string, double> g in format.AdjustValues) {
				System.Xml.Linq.XElement guide = xmlns.xe("gd", xmlns.a);
				xav.Add(guide);
				DocXProperty.SetAttr(guide, "name", g.Key);
				// The value is truncated to an integer before formatting. For example, 50000.7
				// becomes fmla="val 50000".
				DocXProperty.SetAttr(guide, "fmla", "val " + ((int)g.Value).ToString());
			}
		}

		/// <summary>
		/// Writes an a:off element whose x and y are the point coordinates converted to EMUs and
		/// truncated. For example, 2 points becomes 25400.
		/// </summary>
		private void WriteInternal(System.Xml.Linq.XElement xe, PrivovanSoft.Document.Drawing.Point format)
		{
			System.Xml.Linq.XElement xesize = xmlns.xe("off", xmlns.a);
			xe.Add(xesize);
			DocXProperty.SetAttr(xesize, "x", (int)LengthUnitConverter.Convert(format.X, LengthUnit.Point, LengthUnit.Emu));
			DocXProperty.SetAttr(xesize, "y", (int)LengthUnitConverter.Convert(format.Y, LengthUnit.Point, LengthUnit.Emu));
		}
	}
}
