/*
 * Turns the in-memory workbook into SpreadsheetML parts. Construct first clones the source
 * package's part table into remainingParts, then writes worksheets, shared strings, styles and
 * document properties, and finally copies the parts that were never regenerated. The order
 * matters: writing sheet data fills sharedStrings, commentAuthors and the style lists (cellStyles,
 * fonts, numberFormats, fills, borders), which WriteSharedStrings and WriteStyles serialize
 * afterwards. Each regenerated part is removed from remainingParts so that CopyRemainingParts does
 * not copy a stale duplicate. The workbook part is streamed from the source XML, with sheets,
 * views, workbook properties and defined names replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using cyvera.Spreadsheet;
using ArchiveModel;
using Spreadsheet.Cells;


namespace XlsxWriting
{
	using Color = System.Drawing.Color;

	internal partial class XlsxWorkbookWriter : PartWriterBase
	{
		/// <summary>
		/// Int64 cell values inside this inclusive range (±10^15) are written as inline numbers.
		/// GetCellValue sends larger magnitudes to the shared string table.
		/// </summary>
		private const long MaxInlineInteger = 1000000000000000;
		private const long MinInlineInteger = -1000000000000000;

		/// <summary>
		/// Maps source part path to content type. Entries are removed as parts are regenerated, and
		/// whatever is left is copied unchanged at the end. RemovePartsByContentType replaces this
		/// table with a filtered copy.
		/// </summary>
		private Hashtable remainingParts;

		/// <summary>
		/// GetCellValue collects these strings while sheet data is written. A cell stores the index
		/// returned by Add, and WriteSharedStrings writes the list in the same order.
		/// </summary>
		private IndexedList sharedStrings;

		/// <summary>
		/// Style records in the order RegisterStyle added them. A record's position is the xf index
		/// written in each s attribute.
		/// </summary>
		private ArrayList cellStyles;
		/// <summary>
		/// Font, number format, fill and border lists are filled by RegisterStyle. Each Add result
		/// becomes an id stored on the style record.
		/// </summary>
		private IndexedList fonts;
		private sg82i2SsooRxZjsGt8Z.IteNfhScxJ3QUadoOi1
		   numberFormats;
		private IndexedList fills;
		private IndexedList borders;

		/// <summary>
		/// Filled per sheet by WriteSheetData. WriteComment writes each note's position in this
		/// list as authorId, and WriteComments empties the list once a comments part exists.
		/// </summary>
		private ArrayList commentAuthors; // author names
		/// <summary>
		/// Source of the random numeric suffixes used by CreateUniquePartName.
		/// </summary>
		private Random random;
		private string noteShapeTypeXml;
		private Stream noteTemplateStream;
		/// <summary>
		/// Maps an image stream to the part path it was written to, so a stream used by several
		/// pictures is stored only once. WriteDrawing creates it on first use.
		/// </summary>
		private Dictionary<Stream, string> writtenImages;
		private XlsxSaveOptions saveOptions;

		public override void Construct()
		{
			// A clone, so removals made while writing leave the source package's own table intact.
			remainingParts = (Hashtable)SpreadsheetWorkbook.U3tBvlIQgxu.rQuCSorbQs.Clone();
			WriteWorksheets();
			WriteSharedStrings();
			WriteStyles();
			WriteDocumentProperties();
			CopyRemainingParts();
		}

		/// <summary>
		/// Writes worksheets/sheet1.xml onward and collects the relationship id of each sheet. It
		/// then rewrites the workbook part and the workbook's relationships part.
		/// </summary>
		private void WriteWorksheets()
		{
			ExcelWorksheetCollection worksheets = SpreadsheetWorkbook.Worksheets;

			int count = worksheets.Count;
			// Only the first six worksheets are written. With nine sheets, count becomes 6, and
			// sheets seven to nine get no part and no sheets entry; the same cap in
			// WriteDefinedNames leaves them without defined names.
			count = Math.Min(count, 6);

			string[] relationIds = new string[count];
			RelationshipSet relationships = new RelationshipSet();

			// The set starts from the workbook part's relationships in the source package.
			// jUuBpylmqEl is then called with the worksheet relationship type before a fresh entry
			// is added for each written sheet.
			relationships.TJeBpZRLhMX(f75BbT6cElO, SpreadsheetWorkbook.U3tBvlIQgxu);
			relationships.jUuBpylmqEl(Qm4BbPlPRtP);

			// Before any drawing is written, each extension's pT1BpDY5BtC is reset from
			// agJBpN9cnLl. WriteDrawing counts it down and drops the source drawing part from
			// remainingParts only when it reaches zero.
			foreach (ExcelWorksheet worksheet in worksheets) {
				WorksheetExtension extension = worksheet.F26jS62UtL as WorksheetExtension;
				if (extension != null) {
					extension.pT1BpDY5BtC = extension.agJBpN9cnLl;
				}
			}

			for (int i = 0; i < count; i++)
			{
				// Paths are numbered from 1 so that sheet i+1 pairs with sheetId i+1 in
				// WriteSheets. The returned relationship id is stored at the same index.
				string sheetPath = "worksheets/sheet" + (i + 1) + ".xml";
				string relationId = relationships.PExBpQCgl5H(Qm4BbPlPRtP, sheetPath, null);
				relationIds[i] = relationId;

				WriteWorksheet(worksheets[i], EoEBb2EGqu7 + sheetPath);
			}

			// Must run after every sheet is written, because CopyRelatedImages reads image content
			// types from remainingParts during sheet writing. With false for images, every content
			// type starting with image/ is removed; true removes exact matches only.
			RemovePartsByContentType(ePfBbeqOAUo, true);
			RemovePartsByContentType("image/", false);
			RemovePartsByContentType(epFBbXwtIvA, true);
			RemovePartsByContentType(A8bBbDs7tVw, true);
			RemovePartsByContentType(Ut7BbNtmmZB, true);
			RemovePartsByContentType(LPNBb55uMgE, true);

			// The workbook part needs the relation ids collected above, so it is written after the
			// sheets.
			WriteWorkbook(worksheets, relationIds);

			// Adds a relationship of type WZfBbAoVXEl pointing at OueBbfEvjFD, the path
			// WriteSharedStrings writes, but only when axDBpcgpj8Z finds none. This keeps the part
			// from being referenced twice.
			if (relationships.axDBpcgpj8Z(WZfBbAoVXEl) == null)
			{
				relationships.PExBpQCgl5H(WZfBbAoVXEl, OueBbfEvjFD, null);
			}

			// Writes the workbook's relationships. The old relationships part path is then dropped
			// from remainingParts so it is not copied over the new one.
			relationships.x30Bpk0rQUb(f75BbT6cElO, PartStreamFactory);
			remainingParts.Remove(RelationshipSet.ng4BpUrr4IV(f75BbT6cElO));
		}

		/// <summary>
		/// Writes one worksheet part at path b, plus its relationships. The calls follow the schema
		/// order of worksheet children, so moving one changes the element order in the output.
		/// Stored raw XML from the source sheet is spliced in at fixed points between the generated
		/// elements.
		/// </summary>
		private void WriteWorksheet(ExcelWorksheet a, string b)
		{
			Stream c = PartStreamFactory.dB5CMIE4yY(b, ePfBbeqOAUo);
			RelationshipSet relationships = new RelationshipSet();

			WorksheetExtension extension = a.F26jS62UtL as WorksheetExtension;
			// Relationships start from the source sheet's set when the extension holds a source
			// path. jUuBpylmqEl is then called with the four types this method adds again below:
			// drawing, legacy VML, comments and hyperlinks.
			if (extension != null && extension.Ly2BpXIKF1n != null)
			{
				relationships.TJeBpZRLhMX(extension.Ly2BpXIKF1n, SpreadsheetWorkbook.U3tBvlIQgxu);
			}

			relationships.jUuBpylmqEl(yOWBbGlstHq);
			relationships.jUuBpylmqEl(lxaBbms6tS8);
			relationships.jUuBpylmqEl(TxUBby0LWap);
			relationships.jUuBpylmqEl(aRXBbctXgGS);

			// UTF-8 without a byte order mark.
			XmlTextWriter writer = new XmlTextWriter(c, new UTF8Encoding(false));
			try
			{
				writer.WriteStartDocument(true);

				writer.WriteStartElement("worksheet");
				writer.WriteAttributeString("xmlns", nbVBbnYipiD);
				writer.WriteAttributeString("xmlns:r", ismBbKPAdVV);

				WriteSheetProperties(a, writer);

				WriteSheetViews(a, writer);

				WriteSheetFormatProperties(a, writer);

				WriteColumns(a, writer);

				// Must precede WriteHyperlinks and WriteComments. While walking the cells, it sets
				// each hyperlink's and note's Row and Column and collects the comment authors.
				WriteSheetData(a, writer);

				WriteSheetProtection(a, writer);

				WriteStoredXmlBeforeMergeCells(extension, writer);

				WriteMergedCells(a.ViijZMfPf6().SoNBQtfhpN7(), writer);

				WriteStoredXmlListAfterMergeCells(extension, writer);

				WriteStoredXmlBeforeHyperlinks(extension, writer);

				WriteHyperlinks(a, writer, relationships);

				WritePrintOptions(a.PrintOptions, writer);

				WritePageMargins(a.PrintOptions, writer);

				WritePageSetup(a.PrintOptions, writer);

				WriteHeaderFooter(a, writer);

				WritePageBreaks(a.HorizontalPageBreaks, writer, "rowBreaks");
				WritePageBreaks(a.VerticalPageBreaks, writer, "colBreaks");

				// A drawing part is written when the sheet has pictures or the source sheet had a
				// drawing part, so that non-picture shapes from the source are carried over.
				if (a.Pictures.Count > 0 || (extension != null && extension.lMcBp0QCp2L != null))
				{
					string drawingPath = CreateUniquePartName(WRUBbEGs0hg, "GemDrawing", "xml");

					writer.WriteStartElement("drawing");
					writer.WriteAttributeString("r:id", relationships.PExBpQCgl5H(yOWBbGlstHq, drawingPath, null));
					writer.WriteEndElement();

					WriteDrawing(a, drawingPath);
				}

				WriteComments(a, relationships, writer);
				WriteHeaderFooterDrawing(relationships, extension, writer);

				if (extension != null)
				{
					// Source XML held by the extension goes after the generated elements, followed
					// by the raw text in mw1Bp7EiHDN when present.
					XmlHelper.xTtYv1SHSA(extension.LsQBpEisdNE, writer);

					if (extension.mw1Bp7EiHDN != null)
					{
						writer.WriteRaw(extension.mw1Bp7EiHDN);
					}
				}

				writer.WriteEndElement();

				// Both spellings of the old relationships path are removed, so a source part
				// stored under a capitalised Sheet name is not copied next to the regenerated one.
				relationships.x30Bpk0rQUb(b, PartStreamFactory);
				string relationsPath = RelationshipSet.ng4BpUrr4IV(b);
				remainingParts.Remove(relationsPath);
				remainingParts.Remove(relationsPath.Replace("/xl/worksheets/_rels/sheet", "/xl/worksheets/_rels/Sheet"));
			}

			finally
			{
				writer.Close();
			}
		}

		/// <summary>
		/// Emits printOptions only when at least one of the four flags is set. Only the true flags
		/// are written, each as 1.
		/// </summary>
		private void WritePrintOptions(ExcelPrintOptions a, XmlTextWriter b)
		{
			if (a.VerticalCentered || a.HorizontalCentered
				|| a.PrintGridlines || a.PrintHeadings)
			{
				b.WriteStartElement("printOptions");

				if (a.HorizontalCentered)
				{
					b.WriteAttributeString("horizontalCentered", "1");
				}

				if (a.VerticalCentered)
				{
					b.WriteAttributeString("verticalCentered", "1");
				}

				if (a.PrintHeadings)
				{
					b.WriteAttributeString("headings", "1");
				}

				if (a.PrintGridlines)
				{
					b.WriteAttributeString("gridLines", "1");
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes rowBreaks or colBreaks (the name passed in c) with every break marked manual, so
		/// count and manualBreakCount are equal. Nothing is written for an empty collection.
		/// </summary>
		private void WritePageBreaks(PageBreakCollection a, XmlTextWriter b, string c)
		{
			int d = a.Count;

			if (d > 0)
			{
				b.WriteStartElement(c);
				b.WriteAttributeString("count", d.ToString());
				b.WriteAttributeString("manualBreakCount", d.ToString());

				foreach (PageBreak pageBreak in a)
				{
					b.WriteStartElement("brk");
					b.WriteAttributeString("id", pageBreak.Koihb8Jay1.ToString());
					b.WriteAttributeString("min", pageBreak.uash41NWJM.ToString());
					b.WriteAttributeString("max", pageBreak.GKhheBfaFe.ToString());
					b.WriteAttributeString("man", "1");
					b.WriteEndElement();
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// Reserves unique VML and comments paths and lets WriteCommentParts create them if needed.
		/// It then checks PartStreamFactory for each path to decide whether to reference it. The
		/// VML part is referenced by a legacyDrawing element in the sheet; the comments part needs
		/// only a relationship.
		/// </summary>
		private void WriteComments(ExcelWorksheet a, RelationshipSet relationships, XmlTextWriter writer)
		{
			string vmlPath = CreateUniquePartName(WRUBbEGs0hg, "GemVmlDrawing", "vml");
			string commentsPath = CreateUniquePartName(EoEBb2EGqu7, "GemComments", "xml");
			WriteCommentParts(a, vmlPath, commentsPath);

			if (PartStreamFactory.rQuCSorbQs.Contains(vmlPath))
			{
				writer.WriteStartElement("legacyDrawing");
				writer.WriteAttributeString("r:id", relationships.PExBpQCgl5H(lxaBbms6tS8, vmlPath, null));
				writer.WriteEndElement();
			}

			if (PartStreamFactory.rQuCSorbQs.Contains(commentsPath))
			{
				// Authors are collected per sheet in WriteSheetData, so the list is emptied once
				// this sheet's comments part has used it.
				commentAuthors.Clear();
				relationships.PExBpQCgl5H(TxUBby0LWap, commentsPath, null);
			}
		}

		/// <summary>
		/// Used only when the source sheet's header/footer VML is still pending in remainingParts.
		/// It copies that part to a new unique path, emits legacyDrawingHF pointing at it, and
		/// copies the images the VML references.
		/// </summary>
		private void WriteHeaderFooterDrawing(RelationshipSet relationships, WorksheetExtension extension, XmlTextWriter writer)
		{
			if (extension != null && extension.qcqBp5q2x1l != null && remainingParts.Contains(extension.qcqBp5q2x1l))
			{
				string vmlPath = CreateUniquePartName(WRUBbEGs0hg, "GemVmlDrawing", "vml");

				RelationshipSet vmlRelationships = new RelationshipSet();

				using (Stream stream = PartStreamFactory.dB5CMIE4yY(vmlPath, A8bBbDs7tVw))
				{
					// Seeds the new VML part's relationships from the source part's set, so
					// CopyRelatedImages can find the image targets.
					vmlRelationships.TJeBpZRLhMX(extension.qcqBp5q2x1l, SpreadsheetWorkbook.U3tBvlIQgxu);

					XmlHelper.CXWYloXnoL(
						SpreadsheetWorkbook.U3tBvlIQgxu.GetPart(extension.qcqBp5q2x1l), stream);
				}

				writer.WriteStartElement("legacyDrawingHF");
				writer.WriteAttributeString("r:id", relationships.PExBpQCgl5H(lxaBbms6tS8, vmlPath, null));
				writer.WriteEndElement();

				CopyRelatedImages(vmlRelationships);
				vmlRelationships.x30Bpk0rQUb(vmlPath, PartStreamFactory);
			}
		}

		/// <summary>
		/// Writes nothing for an unprotected sheet. The stored sheetProtection XML is reused only
		/// while its recorded hash still equals PasswordHash; otherwise a minimal element is built.
		/// </summary>
		private void WriteSheetProtection(ExcelWorksheet a, XmlTextWriter b)
		{
			WorksheetExtension c = a.F26jS62UtL as WorksheetExtension;

			if (a.Protected)
			{
				if (c != null && c.QOoBpiOK8Om != null && c.afaBpfyp936 == a.PasswordHash)
				{
					b.WriteRaw(c.QOoBpiOK8Om);
				}

				else
				{
					b.WriteStartElement("sheetProtection");

					if (a.PasswordHash != 0)
					{
						// The hash is cut to 16 bits and printed as four uppercase hex digits, so
						// 0x1CC3D becomes CC3D and 0x3D becomes 003D.
						b.WriteAttributeString("password", ((ushort)a.PasswordHash).ToString("X4", CultureInfo.InvariantCulture));
					}

					b.WriteAttributeString("sheet", "1");
					b.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Writes the stored source XML whose slot is just before hyperlinks.
		/// </summary>
		private void WriteStoredXmlBeforeHyperlinks(WorksheetExtension a, XmlTextWriter b)
		{
			if (a != null)
			{
				XmlHelper.xTtYv1SHSA(a.GggBpgiAFWs, b);
			}
		}

		/// <summary>
		/// Flags that default to on are written only as 0, and flags that default to off only as 1.
		/// Each header or footer text is written only when it is not null, in the order odd, even,
		/// first-page.
		/// </summary>
		private void WriteHeaderFooter(ExcelWorksheet a, XmlTextWriter b)
		{
			if (a.HasHeadersFooters)
			{
				SheetHeaderFooter headerFooter = a.HeadersFooters;

				b.WriteStartElement("headerFooter");

				if (!headerFooter.AlignWithMargins)
				{
					b.WriteAttributeString("alignWithMargins", "0");
				}

				if (!headerFooter.ScaleWithDoc)
				{
					b.WriteAttributeString("scaleWithDoc", "0");
				}

				if (headerFooter.DifferentFirst)
				{
					b.WriteAttributeString("differentFirst", "1");
				}

				if (headerFooter.DifferentOddEven)
				{
					b.WriteAttributeString("differentOddEven", "1");
				}

				if (headerFooter.Header != null)
				{
					b.WriteElementString("oddHeader", headerFooter.Header);
				}

				if (headerFooter.Footer != null)
				{
					b.WriteElementString("oddFooter", headerFooter.Footer);
				}

				if (headerFooter.EvenHeader != null)
				{
					b.WriteElementString("evenHeader", headerFooter.EvenHeader);
				}

				if (headerFooter.EvenFooter != null)
				{
					b.WriteElementString("evenFooter", headerFooter.EvenFooter);
				}

				if (headerFooter.FirstHeader != null)
				{
					b.WriteElementString("firstHeader", headerFooter.FirstHeader);
				}

				if (headerFooter.FirstFooter != null)
				{
					b.WriteElementString("firstFooter", headerFooter.FirstFooter);
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes each stored fragment in XeDBp1lcPgb, in list order, after mergeCells.
		/// </summary>
		private void WriteStoredXmlListAfterMergeCells(WorksheetExtension a, XmlTextWriter b)
		{
			if (a != null && a.XeDBp1lcPgb != null)
			{
				foreach (string xml in a.XeDBp1lcPgb)
				{
					XmlHelper.xTtYv1SHSA(xml, b);
				}
			}
		}

		private void WriteStoredXmlBeforeMergeCells(WorksheetExtension a, XmlTextWriter b)
		{
			if (a != null)
			{
				XmlHelper.xTtYv1SHSA(a.oFoBpp0xaOh, b);
			}
		}

		/// <summary>
		/// sheetPr is written only when there is a code name, stored sheetPr XML, a non-default
		/// outline button position, or fit-to-page. The stored raw XML goes before outlinePr and
		/// pageSetUpPr.
		/// </summary>
		private void WriteSheetProperties(ExcelWorksheet a, XmlTextWriter b)
		{
			WorksheetExtension c = a.F26jS62UtL as WorksheetExtension;

			if (c != null && (c.rPqBpoLA6le != null || c.aWNBp284o54 != null) ||
				(!a.ViewOptions.OutlineRowButtonsBelow ||
				!a.ViewOptions.OutlineColumnButtonsRight ||
				a.PrintOptions.FitToPage))
			{
				b.WriteStartElement("sheetPr");

				if (c != null && c.rPqBpoLA6le != null)
				{
					b.WriteAttributeString("codeName", c.rPqBpoLA6le);
				}

				if (c != null && c.aWNBp284o54 != null)
				{
					b.WriteRaw(c.aWNBp284o54);
				}

				if (!a.ViewOptions.OutlineRowButtonsBelow ||
					!a.ViewOptions.OutlineColumnButtonsRight)
				{
					b.WriteStartElement("outlinePr");

					if (!a.ViewOptions.OutlineRowButtonsBelow)
					{
						b.WriteAttributeString("summaryBelow", "0");
					}

					if (!a.ViewOptions.OutlineColumnButtonsRight)
					{
						b.WriteAttributeString("summaryRight", "0");
					}

					b.WriteEndElement();
				}

				if (a.PrintOptions.FitToPage)
				{
					b.WriteStartElement("pageSetUpPr");
					b.WriteAttributeString("fitToPage", "1");
					b.WriteEndElement();
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// defaultRowHeight is always 15. Column width is held in 1/256 units and written only when
		/// it differs from V0CB4WDEQYZ; 2304 is written as 9.
		/// </summary>
		private void WriteSheetFormatProperties(ExcelWorksheet a, XmlTextWriter b)
		{
			b.WriteStartElement("sheetFormatPr");
			b.WriteAttributeString("defaultRowHeight", "15");

			if (a.DefaultColumnWidth != V0CB4WDEQYZ)
			{
				b.WriteAttributeString("defaultColWidth", (a.DefaultColumnWidth / 256d).ToString("G17", CultureInfo.InvariantCulture));
			}

			// Outline levels are written only when some row or column is grouped, meaning the
			// level is above 0.
			if (a.Rows.dkThKg3DBI > 0)
			{
				b.WriteAttributeString("outlineLevelRow", a.Rows.dkThKg3DBI.ToString());
			}

			if (a.Columns.dkThKg3DBI > 0)
			{
				b.WriteAttributeString("outlineLevelCol", a.Columns.dkThKg3DBI.ToString());
			}

			b.WriteEndElement();
		}

		/// <summary>
		/// Tries up to 1000 random suffixes in the range 0 to 9999, such as the folder plus
		/// GemDrawing4821.xml, and accepts the first path that is neither in remainingParts nor
		/// already written. The extension is lowercased first. Throws SpreadsheetException if all
		/// 1000 tries collide.
		/// </summary>
		private string CreateUniquePartName(string a, string b, string c)
		{
			string d = null;
			c = c.ToLower();
			for (int e = 0; e < 1000; e++)
			{
				d = Path.Combine(a, b + random.Next(10000) + "." + c);

				if (!remainingParts.Contains(d) && !PartStreamFactory.rQuCSorbQs.Contains(d))
				{
					return d;
				}
			}

			throw new SpreadsheetException(
				"Internal: FileName could not be assigned!");
		}

		/// <summary>
		/// Row and Column on each hyperlink were set by WriteSheetData. A link on a merged cell
		/// refers to the whole merged range, such as A1:C2; otherwise it refers to the single cell.
		/// Internal links write location; external links get a relationship with External target
		/// mode, whose id goes in r:id. An empty tooltip is omitted.
		/// </summary>
		private void WriteHyperlinks(ExcelWorksheet a, XmlTextWriter b, RelationshipSet relationships)
		{
			SpreadsheetHyperlinkCollection d = a.Hyperlinks;
			if (d.Count > 0)
			{
				b.WriteStartElement("hyperlinks");

				foreach (SpreadsheetHyperlink c in d)
				{
					b.WriteStartElement("hyperlink");

					CellRange mergedRange = a.Cells[c.Row, c.Column].MergedRange;

					string 
					e = (mergedRange == null)
						? CellRange.RowColumnToPosition(c.Row, c.Column)
						: mergedRange.StartPosition + ":" + mergedRange.EndPosition;

					b.WriteAttributeString("ref", e);

					if (!c.IsExternal)
					{
						b.WriteAttributeString("location", c.Location);
					}

					else
					{
						b.WriteAttributeString("r:id", relationships.PExBpQCgl5H(aRXBbctXgGS, c.Location, "External"));
					}

					if (c.ToolTip != (string.Empty))
					{
						b.WriteAttributeString("tooltip", c.ToolTip);
					}

					b.WriteEndElement();
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// Copies shapes from the source sheet's VML part into writer. It skips the shapetype with
		/// id GemComType, note shapes and the shape layout, because WriteCommentParts writes those
		/// itself. Runs only while the source part is still in remainingParts, and external
		/// resources are not resolved during loading.
		/// </summary>
		private void CopyExistingVmlShapes(WorksheetExtension extension, XmlTextWriter writer, string path)
		{
			XmlDocument document = 
				new XmlDocument();
			document.XmlResolver = null;

			if (remainingParts.Contains(extension.tnKBpTrGcQA))
			{
				document.Load(SpreadsheetWorkbook.U3tBvlIQgxu.GetPart(extension.tnKBpTrGcQA));

				XmlNode root = document.GetElementsByTagName("xml")[0];

				XmlNamespaceManager namespaces =
					new XmlNamespaceManager(document.NameTable);

				namespaces.AddNamespace("x", HJsBbgw8sr2);

				foreach (XmlNode node in root.ChildNodes)
				{
					if (node.Name == "v:shapetype" && node.Attributes["id"].Value == "GemComType")
					{
						continue;
					}

					if (node.SelectSingleNode(
						"child::x:ClientData[attribute::ObjectType=\"Note\"]",
						namespaces) != null)
					{
						continue;
					}

					if (node.Name == "o:shapelayout") {
						continue;
					}

					node.WriteTo(writer);
				}
			}
		}

		/// <summary>
		/// Opens the comments and VML parts lazily on the first NoteCell, so a sheet without notes
		/// writes neither. The exception is a source VML part, which alone produces a VML part
		/// holding its old shapes. Notes are numbered from 1 in record order, and the same number
		/// goes to the VML shape and to the comment. Writers are closed in finally, and
		/// relationships are saved only when a VML part was created.
		/// </summary>
		private void WriteCommentParts(ExcelWorksheet sheet, string vmlPath, string commentsPath)
		{
			XmlTextWriter vmlWriter = null;
			XmlTextWriter commentsWriter = null;
			int noteNumber = 0;
			WorksheetExtension extension = sheet.F26jS62UtL as WorksheetExtension;
			RelationshipSet relationships = new RelationshipSet();

			try
			{
				foreach (BiffRecord record in sheet.s6ojmwDSO5()) {
					if (record is NoteCell) {
						if (vmlWriter == null)
						{
							Stream stream = PartStreamFactory.dB5CMIE4yY(commentsPath, epFBbXwtIvA);
							commentsWriter = new XmlTextWriter(stream, new UTF8Encoding(false));

							vmlWriter = CreateVmlWriter(vmlPath);
							WriteVmlRoot(vmlWriter);
							WriteShapeLayout(vmlWriter);
							WriteNoteShapeType(vmlWriter);

							commentsWriter.WriteStartDocument(true);
							commentsWriter.WriteStartElement("comments");
							commentsWriter.WriteAttributeString("xmlns", nbVBbnYipiD);
							// Authors are written at this point, so commentAuthors must already
							// hold every author on this sheet; WriteSheetData ensures that.
							WriteAuthors(commentsWriter);
							commentsWriter.WriteStartElement("commentList");
						}

						noteNumber++;
						WriteNoteShape(vmlWriter, (NoteCell)record, noteNumber);
						WriteComment(commentsWriter, (NoteCell)record, noteNumber);
					}
				}

				if (extension != null && extension.tnKBpTrGcQA != null)
				{
					relationships.TJeBpZRLhMX(extension.tnKBpTrGcQA, SpreadsheetWorkbook.U3tBvlIQgxu);

					if (vmlWriter == null)
					{
						vmlWriter = CreateVmlWriter(vmlPath);
						WriteVmlRoot(vmlWriter);
						WriteShapeLayout(vmlWriter);
					}

					CopyExistingVmlShapes(extension, vmlWriter, vmlPath);
				}

				if (vmlWriter != null)
				{
					// Closes the VML root element opened by WriteVmlRoot.
					vmlWriter.WriteEndElement();
				}

				if (commentsWriter != null)
				{
					commentsWriter.WriteEndElement(); // commentList
					commentsWriter.WriteEndElement(); // comments
				}

				// Copies the images referenced through relationships seeded from the source VML
				// part.
				CopyRelatedImages(relationships);

				if (vmlWriter != null)
				{
					relationships.x30Bpk0rQUb(vmlPath, PartStreamFactory);
				}
			}

			finally
			{
				if (vmlWriter != null)
				{
					vmlWriter.Close();
				}

				if (commentsWriter != null)
				{
					commentsWriter.Close();
				}
			}
		}

		/// <summary>
		/// For each relationship target of type qXIBbZ2oo6X, builds the path of that file name
		/// under the S9NBboCi5uZ folder and takes its content type from remainingParts. The source
		/// part is copied only if that path has not been written yet, so shared images are not
		/// duplicated.
		/// </summary>
		private void CopyRelatedImages(RelationshipSet a)
		{
			foreach (string b in a.V4uBpmVMk2a(qXIBbZ2oo6X))
			{
				string c = Path.Combine(S9NBboCi5uZ, Path.GetFileName(b));
				string d = (string)remainingParts[c];

				if (!PartStreamFactory.rQuCSorbQs.Contains(c))
				{
					using (Stream e = PartStreamFactory.dB5CMIE4yY(c, d))
					{
						XmlHelper.
							CXWYloXnoL(SpreadsheetWorkbook.U3tBvlIQgxu.
							GetPart(c), e);
					}
				}
			}
		}

		/// <summary>
		/// Streams the source workbook part node by node into a new part with the content type from
		/// GetWorkbookContentType. sheets, workbookView, definedNames and workbookPr are replaced
		/// by generated versions, and everything else passes through CopyNode. definedNames is
		/// written exactly once: in place of the source element, before the first element that must
		/// follow it, before the workbook end tag, or at the very end.
		/// </summary>
		private void WriteWorkbook(ExcelWorksheetCollection a, string[] b)
		{
			string c = f75BbT6cElO;
			Stream d = PartStreamFactory.dB5CMIE4yY(c, GetWorkbookContentType());
			// Removed so that CopyRemainingParts does not overwrite the rewritten workbook.
			remainingParts.Remove(c);
			Stream e = SpreadsheetWorkbook.U3tBvlIQgxu.GetPart(c);

			using (XmlTextReader reader = new XmlTextReader(e))
			{
				// External resources are not resolved while the source is read.
				reader.XmlResolver = null;

				using (XmlTextWriter writer = new XmlTextWriter(d, new UTF8Encoding(false)))
				{
					bool definedNamesWritten = false;

					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							switch (reader.LocalName)
							{
								case "sheets":
									WriteSheets(a, b, reader, writer);
									continue;

								case "workbookView":
									// Attributes of the source workbookView are not kept.
									// firstSheet is written only when the first visible sheet is
									// not sheet 0, and activeTab comes from NLNvrHyuCk.
									writer.WriteStartElement("workbookView");
									int firstSheet = GetFirstVisibleSheet(a);
									if (firstSheet > 0)
									{
										writer.WriteAttributeString("firstSheet", firstSheet.ToString());
									}
									int activeTab = a.NLNvrHyuCk();
									writer.WriteAttributeString("activeTab", activeTab.ToString());
									writer.WriteEndElement();
									continue;

								case "definedNames":
									WriteDefinedNames(a, reader, writer, false);
									definedNamesWritten = true;
									continue;

								case "workbookPr":
									writer.WriteStartElement("workbookPr");
									if (SpreadsheetWorkbook.Use1904DateSystem)
									{
										writer.WriteAttributeString("date1904", "1");
									}
									// date1904 comes only from Use1904DateSystem; every other
									// source attribute is copied.
									while (reader.MoveToNextAttribute())
									{
										if (reader.Name != "date1904")
										{
											writer.WriteAttributeString(reader.LocalName, reader.NamespaceURI, reader.Value);
										}
									}
									writer.WriteEndElement();
									continue;
							}

							if (!definedNamesWritten && IsElementAfterDefinedNames(reader))
							{
								WriteDefinedNames(a, reader, writer, true);
								definedNamesWritten = true;
							}

							CopyNode(reader, writer, nbVBbnYipiD);
						}

						else
						{
							if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "workbook" && !definedNamesWritten)
							{
								WriteDefinedNames(a, reader, writer, true);
								definedNamesWritten = true;
							}

							CopyNode(reader, writer, nbVBbnYipiD);
						}
					}

					if (!definedNamesWritten)
					{
						WriteDefinedNames(a, reader, writer, true);
					}
				}
			}
		}

		/// <summary>
		/// An explicit Type in the save options wins. Otherwise the stored source content type is
		/// reused, or KcjBb4wQHlM when none was stored, with .template. changed to .sheet.; a
		/// template main part is therefore saved as a workbook main part.
		/// </summary>
		private string GetWorkbookContentType()
		{
			XlsxType? type = SaveOptions().Type;

			if (type.HasValue)
			{
				switch (type.Value)
				{
					case XlsxType.Xlsx:
						return KcjBb4wQHlM;

					case XlsxType.Xlsm:
						return "application/vnd.ms-excel.sheet.macroEnabled.main+xml";

					case XlsxType.Xltm:
						return "application/vnd.ms-excel.template.macroEnabled.main+xml";

					case XlsxType.Xltx:
						return "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
				}
			}

			WorkbookProperties properties = SpreadsheetWorkbook.t46BvJU4GVo as WorkbookProperties;
			string contentType = properties != null && properties.M5SBpM0qugW != null ? properties.M5SBpM0qugW : KcjBb4wQHlM;

			if (contentType.IndexOf(".template.") != -1)
			{
				contentType = contentType.Replace(".template.", ".sheet.");
			}

			return contentType;
		}

		/// <summary>
		/// Names the workbook children that follow definedNames in the SpreadsheetML sequence.
		/// Meeting one of them first means the source had no definedNames, so the generated element
		/// goes here.
		/// </summary>
		private static bool IsElementAfterDefinedNames(XmlTextReader a)
		{
			switch (a.Name)
			{
				case "calcPr":
				case "oleSize":
				case "customWorkbookViews":
				case "pivotCaches":
				case "smartTagPr":
				case "smartTagTypes":
				case "webPublishing":
				case "fileRecoveryPr":
				case "webPublishObjects":
				case "extLst":
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the index of the first visible sheet, or -1 when none is visible. For sheets
		/// hidden, veryHidden, visible it returns 2.
		/// </summary>
		private static int GetFirstVisibleSheet(ExcelWorksheetCollection a)
		{
			int index = 0;

			for (int i = 0; i < a.Count; i++)
			{
				if (a[i].Visibility == SheetVisibility.Visible)
				{
					break;
				}

				index++;
			}

			if (index >= a.Count)
			{
				return -1;
			}

			return index;
		}

		/// <summary>
		/// Skips the source sheets content up to its end tag, then writes one sheet entry per
		/// relation id, so only the capped number of sheets appears. sheetId is i+1, matching the
		/// sheet part number, and non-visible sheets get state hidden or veryHidden.
		/// </summary>
		private static void WriteSheets(ExcelWorksheetCollection a, string[] b, XmlTextReader reader, XmlTextWriter writer)
		{
			writer.WriteStartElement("sheets");

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "sheets")
				{
					break;
				}
			}

			for (int i = 0; i < b.Length; i++)
			{
				ExcelWorksheet sheet = a[i];

				writer.WriteStartElement("sheet");
				writer.WriteAttributeString("name", a[i].Name);
				writer.WriteAttributeString("sheetId", (i + 1).ToString());
				writer.WriteAttributeString("r:id", b[i]);

				if (sheet.Visibility != SheetVisibility.Visible)
				{
					writer.WriteAttributeString("state", sheet.Visibility == SheetVisibility.Hidden ? "hidden" : "veryHidden");
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// When d is false, the reader sits on the source definedNames start tag and its content is
		/// skipped; when true, the element is inserted fresh. Each written sheet's named ranges
		/// come first, with localSheetId equal to the sheet's position unless the name is global.
		/// The workbook's DefinedNames follow, with their stored values.
		/// </summary>
		private static void WriteDefinedNames(ExcelWorksheetCollection a, XmlTextReader b, XmlTextWriter c, bool d)
		{
			int e = 0;

			if (!d)
			{
				while (b.Read())
				{
					if (b.NodeType == XmlNodeType.EndElement && b.Name == "definedNames")
					{
						break;
					}
				}
			}

			c.WriteStartElement("definedNames");

			foreach (ExcelWorksheet f in a)
			{
				// Stops at the same six-sheet cap as WriteWorksheets, so no name points at a sheet
				// that was not written.
				if (e >= Math.Min(a.Count, 6)) {
					break;
				}

				foreach (NamedRange g in f.NamedRanges)
				{
					// Builds an absolute reference with the sheet name quoted and inner quotes
					// doubled. A range B2:D4 on sheet Q'1 becomes 'Q''1'!$B$2:$D$4.
					string h = "'" + g.Range.Parent.Name.Replace("'", "''") + "'!$" + ExcelColumnCollection.ColumnIndexToName(g.Range.FirstColumnIndex) + "$" + ExcelRowCollection.RowIndexToName(g.Range.FirstRowIndex) + ":$" + ExcelColumnCollection.ColumnIndexToName(g.Range.LastColumnIndex) + "$" + ExcelRowCollection.RowIndexToName(g.Range.LastRowIndex);
					WriteDefinedName(c, h, e, g.Name, g.GlobalName);
				}

				e++;
			}

			foreach (DefinedName i in a.Parent.DefinedNames) {
				bool k = true;

				int l = i.LocalSheetIndex;
				if (i.LocalSheetIndex != -1)
				{
					k = false;
				}

				// Workbook-level names (index -1) are always written; sheet-local names only when
				// their index is below the written sheet count.
				if (k || l < Math.Min(a.Count, 6)) {
					WriteDefinedName(c, i.Value, i.LocalSheetIndex,
						i.Name, k);
				}
			}

			c.WriteEndElement();
		}

		/// <summary>
		/// When e is true the name is workbook-scoped and localSheetId is omitted. b becomes the
		/// element text.
		/// </summary>
		private static void WriteDefinedName(XmlTextWriter a, string b, int c, string d,
			bool e)
		{
			a.WriteStartElement("definedName");
			a.WriteAttributeString("name", d);

			if (!e)
			{
				a.WriteAttributeString("localSheetId", c.ToString());
			}

			a.WriteString(b);
			a.WriteEndElement();
		}

		/// <summary>
		/// Writes the strings in index order so the numbers GetCellValue stored in cells resolve.
		/// count and uniqueCount both get the list size. Text that starts or ends with whitespace
		/// is marked xml:space preserve so it survives reading back.
		/// </summary>
		private void WriteSharedStrings()
		{
			Stream a = PartStreamFactory.dB5CMIE4yY(OueBbfEvjFD, loQBbOkjQSb);
			remainingParts.Remove(OueBbfEvjFD);
			XmlTextWriter b = new XmlTextWriter(a, new UTF8Encoding(false));

			try
			{
				b.WriteStartDocument(true);
				b.WriteStartElement("sst");
				b.WriteAttributeString("xmlns", nbVBbnYipiD);

				string c = sharedStrings.Count.ToString();
				b.WriteAttributeString("count", c);
				b.WriteAttributeString("uniqueCount", c);

				foreach (string d in sharedStrings)
				{
					b.WriteStartElement("si");

					// Characters that cannot appear literally are escaped first.
					string e = EncodeSharedString(d);

					b.WriteStartElement("t");

					if (e.Length > 0)
					{
						if (Char.IsWhiteSpace(e, 0) ||
							Char.IsWhiteSpace(e, e.Length - 1))
						{
							b.WriteAttributeString("xml:space", "preserve");
						}
					}

					b.WriteString(e);
					b.WriteEndElement();
					b.WriteEndElement();
				}

				b.WriteEndElement();
			}

			finally
			{
				b.Close();
			}
		}

		/// <summary>
		/// Runs after all sheets, so the style, font, fill, border and format lists are complete.
		/// Child elements follow the styleSheet schema sequence.
		/// </summary>
		private void WriteStyles()
		{
			Stream a = PartStreamFactory.dB5CMIE4yY(BuIBbiaLt1Z, phKBbh2kq0f);
			remainingParts.Remove(BuIBbiaLt1Z);
			XmlTextWriter b = new XmlTextWriter(a, new UTF8Encoding(false));

			try
			{
				b.WriteStartDocument(true);
				b.WriteStartElement("styleSheet");
				b.WriteAttributeString("xmlns", nbVBbnYipiD);

				WriteNumberFormats(b);
				WriteFonts(b);
				WriteFills(b);
				WriteBorders(b);

				// Writes only one base style format (all ids 0) and a single Normal cell style
				// pointing at it.
				WriteCellStyleFormats(b);
				WriteCellFormats(b);

				WriteCellStyles(b);
				WriteStoredDifferentialFormats(b);
				WriteTableStyles(b);

				WriteIndexedColors(b);
				WriteStoredStyleExtensions(b);

				b.WriteEndElement();
			}
			finally
			{
				b.Close();
			}
		}

		private void WriteStoredStyleExtensions(XmlTextWriter a)
		{
			WorkbookProperties b = SpreadsheetWorkbook.t46BvJU4GVo as WorkbookProperties;
			if (b != null)
			{
				XmlHelper.xTtYv1SHSA(b.mkoBpLmqG0Q, a);
			}
		}

		private void WriteStoredDifferentialFormats(XmlTextWriter a)
		{
			WorkbookProperties b = SpreadsheetWorkbook.t46BvJU4GVo as WorkbookProperties;
			if (b != null && b.I4uBp3i59Pg != null)
			{
				XmlHelper.xTtYv1SHSA(b.I4uBp3i59Pg, a);
			}
		}

		/// <summary>
		/// Ids below 164 are built in and not written. Only list entries from 164 on are emitted,
		/// each with its index as numFmtId: 166 entries give two numFmt elements with ids 164 and
		/// 165, and 164 or fewer give none.
		/// </summary>
		private void WriteNumberFormats(XmlTextWriter a)
		{
			int b = numberFormats.Count - 164;

			if (b <= 0)
			{
				return;
			}

			a.WriteStartElement("numFmts");
			a.WriteAttributeString("count", b.ToString());

			for (int c = 164; c < numberFormats.Count; c++)
			{
				string d = (string)numberFormats[c];

				a.WriteStartElement("numFmt");
				a.WriteAttributeString("numFmtId", c.ToString());
				a.WriteAttributeString("formatCode", d);
				a.WriteEndElement();
			}

			a.WriteEndElement();
		}

		/// <summary>
		/// Fonts are written in list order so that position matches fontId. The b element is
		/// emitted only when the weight value is 700. The size value is divided by 20, so 220
		/// becomes 11. The color is omitted when it is black.
		/// </summary>
		private void WriteFonts(XmlTextWriter a)
		{
			a.WriteStartElement("fonts");
			a.WriteAttributeString("count", fonts.Count.ToString());

			foreach (FontRecord b
				in fonts)
			{
				a.WriteStartElement("font");

				if (b.MnhzguIC2r == 700)
				{
					a.WriteStartElement("b");
					a.WriteEndElement();
				}

				if (b.aK0zfV8Zfm)
				{
					a.WriteStartElement("i");
					a.WriteEndElement();
				}

				if (b.nt9ziLdTqh)
				{
					a.WriteStartElement("strike");
					a.WriteEndElement();
				}

				if (b.YUczE2FQ04 != UnderlineStyle.None)
				{
					a.WriteStartElement("u");

					// Single is the default underline, so val is written only for other styles, as
					// the enum name with its first letter lowercased.
					if (b.YUczE2FQ04 != UnderlineStyle.Single)
					{
						a.WriteAttributeString("val",
							ToCamelCase(b.YUczE2FQ04.ToString()));
					}

					a.WriteEndElement();
				}

				if (b.yBrzTRAK3h != 0)
				{
					a.WriteStartElement("vertAlign");
					a.WriteAttributeString("val", ToCamelCase(b.yBrzTRAK3h.ToString()));
					a.WriteEndElement();
				}

				a.WriteStartElement("sz");
				double size = b.utUzpkS5cl / 20d;
				a.WriteAttributeString("val", size.
					ToString(CultureInfo.InvariantCulture));
				a.WriteEndElement();

				WriteColor(a, "color", b.nQtz1VEh5F, Color.Black);

				a.WriteStartElement("name");
				a.WriteAttributeString("val", b.Htkz5pVuec);
				a.WriteEndElement();

				a.WriteEndElement();
			}

			a.WriteEndElement();
		}

		/// <summary>
		/// Writes element b with an rgb attribute only when c differs from the default d by ARGB
		/// value, so a default colour produces no element.
		/// </summary>
		private void WriteColor(XmlTextWriter a, string b,
			Color c, Color d)
		{
			if (c.ToArgb() != d.ToArgb())
			{
				a.WriteStartElement(b);
				a.WriteAttributeString("rgb", XmlHelper.lheYP731H2(c));
				a.WriteEndElement();
			}
		}

		/// <summary>
		/// fgColor is written for every pattern except None, and bgColor only for patterns other
		/// than Solid. Each colour is omitted when it equals its default: black for the foreground,
		/// white for the background.
		/// </summary>
		private void WriteFills(XmlTextWriter a)
		{
			a.WriteStartElement("fills");
			a.WriteAttributeString("count", fills.Count.ToString());

			foreach (FillRecord fill
				in fills)
			{
				a.WriteStartElement("fill");
				a.WriteStartElement("patternFill");

				a.WriteAttributeString("patternType",
					GetPatternTypeName(fill.a7jBpa5trpM));

				if (fill.a7jBpa5trpM != FillPatternStyle.None)
				{
					WriteColor(a, "fgColor", fill.MeMBp9hDJE4, Color.Black);

					if (fill.a7jBpa5trpM != FillPatternStyle.Solid)
					{
						WriteColor(a, "bgColor", fill.MfRBpxHwaYs, Color.White);
					}
				}

				a.WriteEndElement();
				a.WriteEndElement();
			}

			a.WriteEndElement();
		}

		private void WriteBorders(XmlTextWriter a)
		{
			a.WriteStartElement("borders");
			a.WriteAttributeString("count", borders.Count.ToString());

			foreach (BorderRecord border
				in borders)
			{
				a.WriteStartElement("border");

				if ((border.toHBpuEAGdV & MultipleBorders.DiagonalUp) != 0)
				{
					a.WriteAttributeString("diagonalUp", "1");
				}

				if ((border.toHBpuEAGdV & MultipleBorders.DiagonalDown) != 0)
				{
					a.WriteAttributeString("diagonalDown", "1");
				}

				// Sides are visited in index order 2, 3, 0, 1, since (i+2)%4 maps i = 0..3 that
				// way, and each is written only when its flag is set. The side name is the
				// IndividualBorder name in lowercase; index 4 holds the diagonal.
				for (int i = 0; i < 4; i++)
				{
					int index = (i + 2) % 4;
					IndividualBorder side = (IndividualBorder)index;

					if ((border.toHBpuEAGdV & CellBorder.IOQzc3dvZt(side)) != 0)
					{
						WriteBorder(a, side.ToString().ToLower(),
							border.DnkBpwbEn2O[index], border.lStBpJ3VDhI[index]);
					}
				}

				if ((border.toHBpuEAGdV & MultipleBorders.Diagonal) != 0)
				{
					WriteBorder(a, "diagonal", border.DnkBpwbEn2O[4],
						border.lStBpJ3VDhI[4]);
				}

				a.WriteEndElement();
			}

			a.WriteEndElement();
		}

		private void WriteBorder(XmlTextWriter a, string b,
			LineStyle c, Color d)
		{
			a.WriteStartElement(b);
			a.WriteAttributeString("style", ToCamelCase(c.ToString()));
			WriteColor(a, "color", d, Color.Black);
			a.WriteEndElement();
		}

		private void WriteCellStyleFormats(XmlTextWriter a)
		{
			a.WriteStartElement("cellStyleXfs");
			a.WriteAttributeString("count", "1");

			WriteDefaultFormat(a);

			a.WriteEndElement();
		}

		private void WriteDefaultFormat(XmlTextWriter a)
		{
			a.WriteStartElement("xf");
			a.WriteAttributeString("numFmtId", "0");
			a.WriteAttributeString("fontId", "0");
			a.WriteAttributeString("fillId", "0");
			a.WriteAttributeString("borderId", "0");
			a.WriteEndElement();
		}

		/// <summary>
		/// Writes one xf from the ids that RegisterStyle stored. The apply flags are set only for
		/// non-zero ids, except applyProtection, which is always written. An alignment element
		/// appears only when some alignment setting differs from its default.
		/// </summary>
		private void WriteCellFormat(XmlTextWriter a,
			StyleRecord b)
		{
			StyleIndexes c = b.dLRz93cpSd;

			a.WriteStartElement("xf");
			a.WriteAttributeString("numFmtId", c.Pa7zYAB9X7.ToString());
			a.WriteAttributeString("fontId", c.uCazF0517b.ToString());
			a.WriteAttributeString("fillId", c.nhRzjHrcYW.ToString());
			a.WriteAttributeString("borderId", c.h1Azv44v1y.ToString());

			if (c.Pa7zYAB9X7 > 0)
			{
				a.WriteAttributeString("applyNumberFormat", "1");
			}

			if (c.uCazF0517b > 0)
			{
				a.WriteAttributeString("applyFont", "1");
			}

			if (c.nhRzjHrcYW > 0)
			{
				a.WriteAttributeString("applyFill", "1");
			}

			if (c.h1Azv44v1y > 0)
			{
				a.WriteAttributeString("applyBorder", "1");
			}

			a.WriteAttributeString("applyProtection", "1");

			if (b.U0nzxjbxiP != HorizontalAlignmentStyle.General ||
				b.T8Lzq88tHU != VerticalAlignmentStyle.Bottom ||
				b.tidzu3uqI1 != 0 || b.zaVzs6ZRt6 != 0 ||
				b.XpDzPjsurc || b.YgFz8Hv3dB)
			{
				a.WriteAttributeString("applyAlignment", "1");

				a.WriteStartElement("alignment");

				if (b.U0nzxjbxiP != HorizontalAlignmentStyle.General)
				{
					string horizontal = ToCamelCase(b.U0nzxjbxiP.ToString());

					// The enum name centerAcross maps to the schema value centerContinuous.
					if (horizontal == "centerAcross")
					{
						horizontal = "centerContinuous";
					}

					a.WriteAttributeString("horizontal", horizontal);
				}

				if (b.T8Lzq88tHU != VerticalAlignmentStyle.Bottom)
				{
					a.WriteAttributeString("vertical",
						ToCamelCase(b.T8Lzq88tHU.ToString()));
				}

				if (b.tidzu3uqI1 != 0)
				{
					a.WriteAttributeString("indent", b.tidzu3uqI1.ToString());
				}

				if (b.zaVzs6ZRt6 != 0)
				{
					// Negative angles are remapped: -45 gives 90 - (-45) = 135, while 30 stays 30.
					int rotation = b.zaVzs6ZRt6 % 256;
					if (rotation < 0)
					{
						rotation = 90 - rotation;
					}

					a.WriteAttributeString("textRotation", rotation.ToString());
				}

				if (b.XpDzPjsurc)
				{
					a.WriteAttributeString("wrapText", "1");
				}

				if (b.YgFz8Hv3dB)
				{
					a.WriteAttributeString("shrinkToFit", "1");
				}

				a.WriteEndElement();
			}

			// locked defaults to on and hidden to off, so only non-default values are written.
			a.WriteStartElement("protection");

			if (!b.jb9znkS31n)
			{
				a.WriteAttributeString("locked", "0");
			}

			if (b.rLTzK2XAEU)
			{
				a.WriteAttributeString("hidden", "1");
			}

			a.WriteEndElement();

			a.WriteEndElement();
		}

		private void WriteCellFormats(XmlTextWriter a)
		{
			a.WriteStartElement("cellXfs");
			a.WriteAttributeString("count", cellStyles.Count.ToString());

			foreach (StyleRecord style in cellStyles)
			{
				WriteCellFormat(a, style);
				// Clearing the indexes after writing makes the next save register the style again
				// into fresh lists.
				style.dLRz93cpSd = null;
			}

			a.WriteEndElement();
		}

		private void WriteCellStyles(XmlTextWriter a)
		{
			a.WriteStartElement("cellStyles");
			a.WriteAttributeString("count", "1");

			a.WriteStartElement("cellStyle");
			a.WriteAttributeString("name", "Normal");
			a.WriteAttributeString("xfId", "0");
			a.WriteAttributeString("builtinId", "0");
			a.WriteEndElement();

			a.WriteEndElement();
		}

		private void WriteTableStyles(XmlTextWriter a)
		{
			a.WriteStartElement("tableStyles");
			a.WriteAttributeString("count", "0");
			a.WriteAttributeString("defaultTableStyle", "TableStyleMedium9");
			a.WriteAttributeString("defaultPivotStyle", "PivotStyleLight16");
			a.WriteEndElement();
		}

		/// <summary>
		/// Writes the indexed colour palette only when the source workbook stored one.
		/// </summary>
		private void WriteIndexedColors(XmlTextWriter a)
		{
			WorkbookProperties properties = SpreadsheetWorkbook.t46BvJU4GVo as WorkbookProperties;

			if (properties != null && properties.l6cBpVPlfdE != null)
			{
				a.WriteStartElement("colors");

				a.WriteStartElement("indexedColors");

				Color[] colors = properties.l6cBpVPlfdE;
				for (int i = 0; i < colors.Length; i++)
				{
					a.WriteStartElement("rgbColor");
					a.WriteAttributeString("rgb", XmlHelper.
						QHFYKrdora(colors[i]));
					a.WriteEndElement();
				}

				a.WriteEndElement();
				a.WriteEndElement();
			}
		}

		/// <summary>
		/// Converts through the integer value, so FillPatternStyle and FillPatternEnum must share
		/// numeric values. The enum name becomes patternType.
		/// </summary>
		private static string GetPatternTypeName(FillPatternStyle a)
		{
			int c = (int)a;
			FillPatternEnum b = (FillPatternEnum)c;
			return b.ToString();
		}

		/// <summary>
		/// Lowercases only the first character, so MediumDashed becomes mediumDashed. An empty
		/// string throws IndexOutOfRangeException.
		/// </summary>
		private static string ToCamelCase(string text)
		{
			char[] chars = text.ToCharArray();
			chars[0] = char.ToLower(chars[0]);
			return new string(chars);
		}

		/// <summary>
		/// Rewrites the core and extended property parts from DocumentProperties every time, and
		/// the custom part only when custom properties exist. Otherwise the source custom part is
		/// dropped and jUuBpylmqEl is called with its relationship type. The package-level
		/// relationships, seeded from the source root and passed the thumbnail type, are written
		/// last, and the old root relationships part is removed from remainingParts.
		/// </summary>
		private void WriteDocumentProperties()
		{
			XmlDocument a;
			RelationshipSet b = new RelationshipSet();
			b.TJeBpZRLhMX(string.Empty, SpreadsheetWorkbook.U3tBvlIQgxu);
			b.jUuBpylmqEl("http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail");

			using (Stream stream = OpenPropertiesPart(eNeBbMiLal3,
				eNeBbMiLal3, jGCBbSBKM7b, DBkBbdpF905, uroBbzW9nwd, b,
				out a))
			{
				// false selects the properties the mapper assigns to this part; the second call
				// passes true for the other part.
				UpdateBuiltInProperties(a, SpreadsheetWorkbook.DocumentProperties, false);
				a.Save(stream);
			}

			using (Stream stream = OpenPropertiesPart(PartWriterBase.eJdBbwFrNsn(
				SpreadsheetWorkbook.U3tBvlIQgxu), X5jBbVUKXDB,
				tNsBb6lE1Ay, neNBbC4u7HY, hSNB4FTKoSs, b, out a))
			{
				UpdateBuiltInProperties(a, SpreadsheetWorkbook.DocumentProperties, true);
				a.Save(stream);
			}

			// Write out custom document properties
			if (SpreadsheetWorkbook.DocumentProperties.Custom.Count > 0)
			{
				using (Stream stream = OpenPropertiesPart(GgCBbLb5wB6,
					GgCBbLb5wB6, M3MBbHsmf6A, OQPBbtqesF4,
					NC0B4BWjDAK, b, out a))
				{
					UpdateCustomProperties(a, SpreadsheetWorkbook.DocumentProperties);
					a.Save(stream);
				}
			}

			else
			{
				remainingParts.Remove(GgCBbLb5wB6);
				b.jUuBpylmqEl(NC0B4BWjDAK);
			}

			b.x30Bpk0rQUb(string.Empty, PartStreamFactory);
			remainingParts.Remove(RelationshipSet.ng4BpUrr4IV(string.Empty));
		}

		/// <summary>
		/// Loads into g either the source part at sourcePath or, when the source has none, the
		/// embedded resource named cyvera.Spreadsheet plus d. Returns a new output stream for
		/// targetPath with content type a; the caller saves g into it and disposes the stream.
		/// </summary>
		private Stream OpenPropertiesPart(string sourcePath, string targetPath,
			string a, string d, string e, RelationshipSet f, out XmlDocument g)
		{
			Stream h = null;

			if (SpreadsheetWorkbook.U3tBvlIQgxu.rQuCSorbQs.ContainsKey(sourcePath))
			{
				h = SpreadsheetWorkbook.U3tBvlIQgxu.GetPart(sourcePath);
				remainingParts.Remove(sourcePath);

				// When the part moves, the package relationship whose Comment equals the old path
				// is pointed at the new path, minus its leading slash.
				if (sourcePath != targetPath)
				{
					foreach (ArchiveEntry entry in f)
					{
						if (entry.Comment == sourcePath)
						{
							entry.Comment = targetPath.Substring(1);
							break;
						}
					}
				}
			}

			else
			{
				h = Assembly.GetExecutingAssembly().
					GetManifestResourceStream("cyvera.Spreadsheet" + d);
				// A newly created part needs a package relationship of type e, with the target
				// stored without its leading slash.
				f.PExBpQCgl5H(e,
					targetPath.Remove(0, 1), null);
			}

			g = new XmlDocument();
			g.XmlResolver = null;
			g.Load(h);

			return PartStreamFactory.dB5CMIE4yY(targetPath, a);
		}

		/// <summary>
		/// Removes each child the mapper recognises for this part (c selects which part) and
		/// appends one element per built-in property belonging to that same part. Stale values
		/// therefore disappear, while unrecognised children remain.
		/// </summary>
		private static void UpdateBuiltInProperties(XmlDocument a,
			DocumentProperties b, bool c)
		{
			XmlNodeList nodes = a.DocumentElement.ChildNodes;
			PropertyNameInfo info = null;

			int i;
			for (i = 0; i < nodes.Count; i++)
			{
				if ((info = DocumentPropertyMapper.
					UDcBXk4701h(nodes[i].LocalName,
					nodes[i].NamespaceURI, c)) != null)
				{
					a.DocumentElement.RemoveChild(nodes[i]);
					// ChildNodes is live, so after a removal the index steps back to test the node
					// that moved into this slot.
					i--;
				}
			}

			foreach (KeyValuePair<BuiltInDocumentProperties, string> property
				in b.BuiltIn)
			{
				info = DocumentPropertyMapper.Bo4BXUTGftX(property.Key);
				if (info.qAYBXJFb49L() == c)
				{
						XmlElement element = a.CreateElement(a.DocumentElement.GetPrefixOfNamespace(
							info.nm1BXxyEwjJ()),
							info.d5QBXIhKgKv(), info.nm1BXxyEwjJ());
						element.AppendChild(a.CreateTextNode(property.Value));
						a.DocumentElement.AppendChild(element);
				}
			}
		}

		/// <summary>
		/// Removes properties whose value element type is recognised, then appends one property per
		/// custom value whose .NET type has a mapping. Values of other types are skipped.
		/// </summary>
		private static void UpdateCustomProperties(XmlDocument a,
			DocumentProperties b)
		{
			XmlNodeList nodes = a.DocumentElement.ChildNodes;
			CustomPropertyTypeInfo typeInfo = null;

			int i;
			for (i = 0; i < nodes.Count; i++)
			{
				if ((typeInfo = CustomPropertyTypes.
					u9uBX21I5V9(nodes[i].FirstChild.LocalName)) != null)
				{
					a.DocumentElement.RemoveChild(nodes[i]);
					i--;
				}
			}

			// Numbering continues from the pid of the last child left in place.
			int propertyId = GetNextPropertyId(a);

			foreach (KeyValuePair<string, object> property in
				b.Custom)
			{
				typeInfo = CustomPropertyTypes.
					jCqBX7eL6r0(property.Value.GetType());

				if (typeInfo != null)
				{
					XmlElement propertyElement = a.CreateElement(
						a.DocumentElement.GetPrefixOfNamespace("http://schemas.openxmlformats.org/officeDocument/2006/custom-properties"),
						"property",
						"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
					XmlAttribute formatId = a.CreateAttribute("fmtid");
					XmlAttribute pid = a.CreateAttribute("pid");
					XmlAttribute name = a.CreateAttribute("name");

					// Fixed format id written on every custom property.
					formatId.Value = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
					pid.Value = propertyId.ToString();
					propertyId++;
					name.Value = property.Key;

					propertyElement.Attributes.Append(formatId);
					propertyElement.Attributes.Append(pid);
					propertyElement.Attributes.Append(name);

					XmlElement valueElement = a.CreateElement(
						a.DocumentElement.GetPrefixOfNamespace("http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes"),
						typeInfo.zbLBXRDcacv()(property.Value),
						"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
					valueElement.AppendChild(a.CreateTextNode(typeInfo.mlFBXphwGyN()(property.Value)));

					propertyElement.AppendChild(valueElement);
					a.DocumentElement.AppendChild(propertyElement);
				}
			}
		}

		/// <summary>
		/// Returns 2 when the document has no children; otherwise returns the last child's pid plus
		/// one, so 5 follows a pid of 4. Parsing assumes the last child carries a numeric pid.
		/// </summary>
		private static int GetNextPropertyId(XmlDocument a)
		{
			if (a == null || a.DocumentElement.LastChild == null)
			{
				return 2;
			}

			return int.Parse(a.DocumentElement.LastChild.Attributes["pid"].
				Value, CultureInfo.InvariantCulture) + 1;
		}

		private void CopyRemainingParts()
		{
			// Copies each part still listed, under its source content type, except xg7BbuyivQI.
			foreach (DictionaryEntry entry in remainingParts)
			{
				string a = (string)entry.Key;
				if (a == xg7BbuyivQI) { continue; }

				string b = (string)entry.Value;

				using (Stream c = SpreadsheetWorkbook.U3tBvlIQgxu.GetPart(a))
				using (Stream d = PartStreamFactory.dB5CMIE4yY(a, b))
				{
					XmlHelper.CXWYloXnoL(c, d);
				}
			}
		}

		/// <summary>
		/// Returns text unchanged unless either XmlHelper check matches; in that case EscapeString
		/// builds the escaped form.
		/// </summary>
		private static string EncodeSharedString(string text)
		{
			if (XmlHelper.
				IssYZpjAeg(text) ||
				XmlHelper.M2dYGjQwfV(text))
			{
				return EscapeString(text);
			}

			return text;
		}

		/// <summary>
		/// Scans only up to Length-6 so the five-character look-ahead stays in range. Where
		/// AAXYkXsnYk matches at i, the character at i becomes _x005F_ and the next five are copied
		/// verbatim, skipping six in all. Other characters, and the remaining tail, go through
		/// AppendEscapedChar.
		/// </summary>
		private static string EscapeString(string text)
		{
			StringBuilder builder = new StringBuilder();
			int last = text.Length - 6;
			int i = 0;

			for (; i < last; i++)
			{
				if (XmlHelper.
					AAXYkXsnYk(text, i))
				{
					builder.Append("_x005F_");
					builder.Append(text.Substring(i + 1, 5));
					i += 5;

					continue;
				}

				AppendEscapedChar(text[i], builder);
			}

			// Finish off the rest of the string
			for (; i < text.Length; i++)
			{
				AppendEscapedChar(text[i], builder);
			}

			return builder.ToString();
		}

		/// <summary>
		/// A character that VH8YUnyPHe rejects is written as _x, then its code in four uppercase
		/// hex digits, then _, so U+001F becomes _x001F_. Other characters are appended unchanged.
		/// </summary>
		private static void AppendEscapedChar(char a, StringBuilder b)
		{
			if (!XmlHelper.
				VH8YUnyPHe(a))
			{
				b.Append("_x");
				b.Append(((int)a).ToString("X4"));
				b.Append("_");
			}

			else
			{
				b.Append(a);
			}
		}
	}
}
