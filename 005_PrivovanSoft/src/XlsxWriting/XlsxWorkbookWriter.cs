/*
 * Writes the sheet-level pieces: VML note shapes and comments, drawings and their image parts,
 * page margins and setup, sheet views, merged cells, columns, rows, and each cell's value, formula
 * and style index. Note shapes are built by replaying a VML template stream for each note, with
 * row, column, anchor and visibility patched in. Styles are registered lazily the first time a
 * cell, row or column references them, filling the lists the styles part writes later. CopyNode
 * re-emits a reader's current node and serves both the template replay and the pass-through of
 * source workbook XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using cyvera.Spreadsheet;
using Spreadsheet.Cells;


namespace XlsxWriting
{
	using Color = System.Drawing.Color;

	internal partial class XlsxWorkbookWriter : PartWriterBase
	{

		private XmlTextWriter CreateVmlWriter(string path)
		{
			// VML parts use content type A8bBbDs7tVw and UTF-8 without a byte order mark. The
			// caller owns the writer and closes it.
			Stream stream = PartStreamFactory.dB5CMIE4yY(path, A8bBbDs7tVw);
			return new XmlTextWriter(stream, new UTF8Encoding(false));
		}

		private void WriteAuthors(XmlTextWriter writer)
		{
			writer.WriteStartElement("authors");
			foreach (string author in commentAuthors)
			{
				writer.WriteStartElement("author");
				writer.WriteString(author);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// authorId is the author's position in commentAuthors, which WriteSheetData filled for
		/// this sheet. The note text becomes a single run.
		/// </summary>
		private void WriteComment(XmlTextWriter writer, NoteCell note, int number)
		{
			writer.WriteStartElement("comment");
			writer.WriteAttributeString("ref", CellRange.RowColumnToPosition(note.Row, note.Column));
			writer.WriteAttributeString("authorId", commentAuthors.IndexOf(note.Author).ToString());

			writer.WriteStartElement("text");
			writer.WriteStartElement("r");
			writer.WriteStartElement("t");
			writer.WriteString(note.GetText());
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Opens the VML root and declares the v, o and x prefixes. The element stays open until
		/// WriteCommentParts ends it.
		/// </summary>
		private void WriteVmlRoot(XmlTextWriter writer)
		{
			writer.WriteStartElement("xml");
			writer.WriteAttributeString("xmlns:v", RcOBbpTUcGL);
			writer.WriteAttributeString("xmlns:o", KqGBb1wGol3);
			writer.WriteAttributeString("xmlns:x", HJsBbgw8sr2);
		}

		private void WriteShapeLayout(XmlTextWriter writer)
		{
			writer.WriteStartElement("o:shapelayout");
			writer.WriteAttributeString("v:ext", "edit");
			writer.WriteStartElement("o:idmap");
			writer.WriteAttributeString("v:ext", "edit");
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private void WriteNoteShapeType(XmlTextWriter writer)
		{
			writer.WriteRaw(noteShapeTypeXml);
		}

		/// <summary>
		/// Replays noteTemplateStream node by node into writer, dropping the template's xml root.
		/// The shape id, visibility, row, column and anchor are patched for this note.
		/// </summary>
		private void WriteNoteShape(XmlTextWriter writer,
			NoteCell note, int number)
		{
			// Every note shares the template, so it is rewound each time.
			noteTemplateStream.Seek(0, SeekOrigin.Begin);
			XmlTextReader reader = new XmlTextReader(noteTemplateStream);
			while (reader.Read())
			{
				if (reader.Name != "xml")
				{
					if (reader.Name == "v:shape" && reader.NodeType == XmlNodeType.Element)
					{
						writer.WriteStartElement("v:shape");

						// Appends the note number to the template id, so an id X becomes X3 for
						// the third note, keeping ids unique within the part.
						writer.WriteAttributeString("id", reader.GetAttribute("id") + number.ToString());

						writer.WriteAttributeString("type", reader.GetAttribute("type"));

						string style = reader.GetAttribute("style");
						if (note.GetVisible())
						{
							// For a visible note, hidden is replaced by visible in the style text.
							style = style.Replace("hidden", "visible");
						}

						writer.WriteAttributeString("style", style);

						writer.WriteAttributeString("fillcolor", reader.GetAttribute("fillcolor"));
						writer.WriteAttributeString("o:insetmode", reader.GetAttribute("o:insetmode"));

					}

					else if (reader.Name == "x:Row" || reader.Name == "x:Column")
					{
						int value;
						if (reader.Name == "x:Row")
						{
							value = note.Row;
						}

						else
						{
							value = note.Column;
						}

						WriteIntElement(writer, value, reader.Name);

						// The two reads skip the template's text and end tag, because
						// WriteIntElement has already written a complete element.
						reader.Read();
						reader.Read();
					}

					else if (reader.Name == "x:AutoFill" && reader.NodeType == XmlNodeType.Element)
					{
						// The anchor is written just before AutoFill is copied, so it lands at
						// that point in ClientData.
						WriteNoteAnchor(writer, note);
						CopyNode(reader, writer, string.Empty);
					}

					else if (reader.Name == "x:ClientData")
					{
						// x:Visible is emitted just before the ClientData end tag is copied, so it
						// is written as the last child inside ClientData.
						if (note.GetVisible() && reader.NodeType == XmlNodeType.EndElement)
						{
							writer.WriteStartElement("x:Visible");
							writer.WriteEndElement();
						}
						CopyNode(reader, writer, string.Empty);
					}
				
					else
					{
						CopyNode(reader, writer, string.Empty);
					}
				}
			}
		}

		/// <summary>
		/// For a note not marked hidden, the setters first get fixed values 15, 10, 15 and 4, then
		/// bounds derived from the cell. These are Column+1 capped at 16384, PZwQ9edjrm plus 2
		/// capped at 16384, Row-1 floored at 0, and cFIQuxx3lb plus 4 capped at 1048576; a note at
		/// row 0, column 3 gets 4 and 0 from the first and third. Eight getter values are then
		/// joined with commas into x:Anchor.
		/// </summary>
		private void WriteNoteAnchor(XmlTextWriter writer, NoteCell note)
		{
			if (!note.hidden)
			{
				note.NkBQJJvc6O(15);
				note.kHrQPZAtw7(10);
				note.L5kQQMIOFr(15);
				note.vcAQ4XWccW(4);

				if (note.Column < 16384)
				{
					note.gIlQxekkkN(note.Column + 1);
				}

				else
				{
					note.gIlQxekkkN(16384);
				}


				if (note.PZwQ9edjrm() <= 16382)
				{
					note.NCFQZ7ZSa7(note.PZwQ9edjrm() + 2);
				}
				else
				{
					note.NCFQZ7ZSa7(16384);
				}

				if (note.Row > 0)
				{
					note.ovNQsBfPS6(note.Row - 1);
				}
				else
				{
					note.ovNQsBfPS6(0);
				}


				if (note.cFIQuxx3lb() <= 1048572)
				{
					note.dy1QcIWoGu(note.cFIQuxx3lb() + 4);
				}
				else
				{
					note.dy1QcIWoGu(1048576);
				}
			}

			string anchor = note.PZwQ9edjrm().ToString() + ", " + note.JbIQl2vPsF().ToString() + ", " + note.cFIQuxx3lb().ToString() + ", " 
				+ note.SAbQKPLOcK().ToString() + ", " + note.rLXQGqRxtk().ToString() + ", " + note.l1MQUi9aOm().ToString() + ", " + note.R9xQmpl9Tf().ToString() + ", " + note.jXsQbGejaG().ToString();

			writer.WriteStartElement("x:Anchor");
			writer.WriteString(anchor);
			writer.WriteEndElement();
		}

		private void WriteIntElement(XmlTextWriter writer, int value, string name)
		{
			writer.WriteStartElement(name);
			writer.WriteString(value.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Copies anchors from the source drawing part that hold no xdr:pic child. WriteDrawing
		/// regenerates the pictures, so copying them too would duplicate them.
		/// </summary>
		private void CopyExistingDrawingShapes(WorksheetExtension a, XmlTextWriter c)
		{
			if (a != null && a.lMcBp0QCp2L != null && remainingParts.Contains(a.lMcBp0QCp2L))
			{
				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(SpreadsheetWorkbook.U3tBvlIQgxu.GetPart(a.lMcBp0QCp2L));

				XmlNode root = document.GetElementsByTagName("xdr:wsDr")[0];

				XmlNamespaceManager namespaces =
					new XmlNamespaceManager(document.NameTable);

				namespaces.AddNamespace("xdr", CKCBbQsvt0C);
				foreach (XmlNode node in root.ChildNodes)
				{
					if (node.SelectSingleNode("child::xdr:pic", namespaces) == null)
					{
						node.WriteTo(c);
					}

				}
			}
		}

		/// <summary>
		/// Writes one twoCellAnchor per picture, with shape ids starting at 2 and names Picture 1,
		/// Picture 2 and so on, then appends the source drawing's non-picture anchors. Images are
		/// keyed by their stream in writtenImages, so a stream used again on this or a later sheet
		/// reuses the first part path and is written once.
		/// </summary>
		private void WriteDrawing(ExcelWorksheet sheet, string path)
		{
			int shapeId = 2;
			int pictureNumber = 1;

			RelationshipSet relationships = new RelationshipSet();
			WorksheetExtension extension = sheet.F26jS62UtL as WorksheetExtension;

			ExcelPictureCollection pictures = sheet.Pictures;

			if (writtenImages == null && pictures.Count > 0)
			{
				writtenImages = new Dictionary<Stream, string>();
			}

			Stream stream =
				PartStreamFactory.dB5CMIE4yY(path, Ut7BbNtmmZB);

			XmlTextWriter writer =
			new XmlTextWriter(stream, new UTF8Encoding(false));

			try
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement("xdr:wsDr");
				writer.WriteAttributeString("xmlns:xdr", CKCBbQsvt0C);
				writer.WriteAttributeString("xmlns:a", fvxBbUw4a2g);

				if (extension != null && extension.lMcBp0QCp2L != null)
				{
					relationships.TJeBpZRLhMX(extension.lMcBp0QCp2L, SpreadsheetWorkbook.U3tBvlIQgxu);
					relationships.jUuBpylmqEl(qXIBbZ2oo6X);

					// The source drawing's old relationships part is dropped so it is not copied
					// beside the new one.
					remainingParts.Remove(RelationshipSet.ng4BpUrr4IV(extension.lMcBp0QCp2L));
				}

				foreach (ExcelPicture picture in pictures)
				{
					PositioningMode positioning = picture.Positioning;
					string editAs = "";

					// NfVOsbCSJO is called when either anchor cell is missing, before the anchors
					// are read below.
					if (picture.TopLeftCell == null || picture.BottomRightCell == null) {
						picture.NfVOsbCSJO();
					}

					bool isNewImage = false;
					string imagePath;

					if (!writtenImages.TryGetValue(picture.ImageStream, out imagePath))
					{
						imagePath = CreateUniquePartName(S9NBboCi5uZ, "GemImage", picture.PictureFormat.ToString());
						writtenImages.Add(picture.ImageStream, imagePath);
						isNewImage = true;
					}

					writer.WriteStartElement("xdr:twoCellAnchor");

					// FreeFloating maps to absolute, Move to oneCell and MoveAndSize to twoCell.
					// Any other mode leaves editAs empty.
					switch (positioning)
					{
						case PositioningMode.FreeFloating:
							editAs = "absolute";
							break;

						case PositioningMode.Move:
							editAs = "oneCell";
							break;

						case PositioningMode.MoveAndSize:
							editAs = "twoCell";
							break;
					}

					writer.WriteAttributeString("editAs", editAs);

					writer.WriteStartElement("xdr:from");
					WriteAnchorCell(picture.TopLeftCell, writer);
					writer.WriteEndElement();

					writer.WriteStartElement("xdr:to");
					WriteAnchorCell(picture.BottomRightCell, writer);
					writer.WriteEndElement();

					writer.WriteStartElement("xdr:pic");
					writer.WriteStartElement("xdr:nvPicPr");


					writer.WriteStartElement("xdr:cNvPr");
					writer.WriteAttributeString("id", shapeId.ToString());

					writer.WriteAttributeString("name", "Picture " + pictureNumber.ToString());
					writer.WriteEndElement();


					writer.WriteStartElement("xdr:cNvPicPr");
					writer.WriteEndElement();
					writer.WriteEndElement();

					writer.WriteStartElement("xdr:blipFill");
					writer.WriteStartElement("a:blip");
					writer.WriteAttributeString("xmlns:r", ismBbKPAdVV);
					// Each picture gets its own relationship to the image path, even when the
					// image is shared.
					writer.WriteAttributeString("r:embed", relationships.PExBpQCgl5H(qXIBbZ2oo6X, imagePath, null));
					writer.WriteEndElement(); // a:blip


					writer.WriteStartElement("a:stretch");
					writer.WriteStartElement("a:fillRect");
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();


					writer.WriteStartElement("xdr:spPr");
					writer.WriteStartElement("a:prstGeom");
					writer.WriteAttributeString("prst", "rect");
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();

					writer.WriteStartElement("xdr:clientData");
					writer.WriteEndElement();
					writer.WriteEndElement();

					pictureNumber++;
					shapeId++;

					if (isNewImage)
					{
						WriteImage(picture, imagePath);
					}
				}

				CopyExistingDrawingShapes(extension, writer);
				if (extension != null && extension.lMcBp0QCp2L != null)
				{
					// Decrements the counter reset in WriteWorksheets. Only when it reaches zero
					// is the source drawing part removed from remainingParts.
					if ((extension.pT1BpDY5BtC = extension.pT1BpDY5BtC - 1) == 0)
					{
						remainingParts.Remove(extension.lMcBp0QCp2L);
					}
				}

				writer.WriteEndElement();
				relationships.x30Bpk0rQUb(path, PartStreamFactory);
			}

			finally
			{
				writer.Close();
			}
		}

		private void WriteAnchorCell(AnchorCell a, XmlTextWriter b)
		{
			b.WriteStartElement("xdr:col");
			b.WriteString(a.Column.Index.ToString());
			b.WriteEndElement();
			b.WriteStartElement("xdr:colOff");
			b.WriteString(a.ColumnOffset.ToString());
			b.WriteEndElement();
			b.WriteStartElement("xdr:row");
			b.WriteString(a.Row.Index.ToString());
			b.WriteEndElement();
			b.WriteStartElement("xdr:rowOff");
			b.WriteString(a.RowOffset.ToString());
			b.WriteEndElement();
		}

		/// <summary>
		/// The content type comes from the file extension without its dot, so GemImage12.png is
		/// stored as image/png. The stream is rewound first so the copy starts at its beginning,
		/// and the new part is closed in finally.
		/// </summary>
		private void WriteImage(ExcelPicture a, string b)
		{
			string extension = Path.GetExtension(b);

			a.ImageStream.Seek(0, SeekOrigin.Begin);
			Stream c = PartStreamFactory.dB5CMIE4yY(b, "image/" + 
				extension.Substring(1));

			try
			{
				XmlHelper.CXWYloXnoL(a.ImageStream, c);
			}

			finally
			{
				c.Close();
			}
		}

		private void WritePageMargins(ExcelPrintOptions a, XmlTextWriter b)
		{
			b.WriteStartElement("pageMargins");

			// G17 with the invariant culture keeps full double precision and a dot as decimal
			// separator.
			b.WriteAttributeString("left", a.LeftMargin.ToString("G17", CultureInfo.InvariantCulture));
			b.WriteAttributeString("right", a.RightMargin.ToString("G17", CultureInfo.InvariantCulture));
			b.WriteAttributeString("top", a.TopMargin.ToString("G17", CultureInfo.InvariantCulture));
			b.WriteAttributeString("bottom", a.BottomMargin.ToString("G17", CultureInfo.InvariantCulture));
			b.WriteAttributeString("header", a.HeaderMargin.ToString("G17", CultureInfo.InvariantCulture));
			b.WriteAttributeString("footer", a.FooterMargin.ToString("G17", CultureInfo.InvariantCulture));

			b.WriteEndElement();
		}

		/// <summary>
		/// orientation is always written. cellComments appears only when notes are printed, as
		/// atEnd or asDisplayed. Every numeric setting is written unconditionally.
		/// </summary>
		private void WritePageSetup(ExcelPrintOptions options, XmlTextWriter writer)
		{
			writer.WriteStartElement("pageSetup");

			if (options.PrintBlackWhite)
			{
				writer.WriteAttributeString("blackAndWhite", "1");
			}

			if (options.DraftQuality)
			{
				writer.WriteAttributeString("draft", "1");
			}

			if (options.UseStartPageNumber)
			{
				writer.WriteAttributeString("useFirstPageNumber", "1");
			}

			if (options.Portrait)
			{
				writer.WriteAttributeString("orientation", "portrait");
			}

			else
			{
				writer.WriteAttributeString("orientation", "landscape");
			}

			if (options.PrintCellNotes)
			{
				if (options.PrintNotesSheetEnd)
				{
					writer.WriteAttributeString("cellComments", "atEnd");
				}

				else
				{
					writer.WriteAttributeString("cellComments", "asDisplayed");
				}
			}

			if (options.PrintPagesInRows)
			{
				writer.WriteAttributeString("pageOrder", "overThenDown");
			}

			writer.WriteAttributeString("scale", options.AutomaticPageBreakScalingFactor.ToString());
			writer.WriteAttributeString("paperSize", options.PaperSize.ToString());
			writer.WriteAttributeString("firstPageNumber", options.StartPageNumber.ToString());
			writer.WriteAttributeString("fitToWidth", options.FitWorksheetWidthToPages.ToString());
			writer.WriteAttributeString("fitToHeight", options.FitWorksheetHeightToPages.ToString());
			writer.WriteAttributeString("horizontalDpi", options.PrintResolution.ToString());
			writer.WriteAttributeString("verticalDpi", options.VerticalPrintResolution.ToString());
			writer.WriteAttributeString("copies", options.NumberOfCopies.ToString());

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one sheetView, with tabSelected only for the active worksheet. zoomScale uses
		/// PageBreakViewZoom in page break preview and Zoom otherwise. A pane is added only for
		/// split or frozen panes, and zero splits are omitted.
		/// </summary>
		private void WriteSheetViews(ExcelWorksheet a, XmlTextWriter b)
		{
			b.WriteStartElement("sheetViews");

			b.WriteStartElement("sheetView");

			if (a == SpreadsheetWorkbook.Worksheets.ActiveWorksheet)
			{
				b.WriteAttributeString("tabSelected", "1");
			}


			b.WriteAttributeString("workbookViewId", "0");
			b.WriteAttributeString("topLeftCell", CellRange.RowColumnToPosition(a.ViewOptions.FirstVisibleRow, a.ViewOptions.FirstVisibleColumn));
			b.WriteAttributeString("zoomScaleNormal", a.ViewOptions.Zoom.ToString());
			b.WriteAttributeString("zoomScaleSheetLayoutView", a.ViewOptions.PageBreakViewZoom.ToString());

			if (a.ViewOptions.ShowFormulas)
			{
				b.WriteAttributeString("showFormulas", "1");
			}

			if (!a.ViewOptions.ShowGridLines)
			{
				b.WriteAttributeString("showGridLines", "0");
			}

			if (!a.ViewOptions.ShowSheetHeaders)
			{
				b.WriteAttributeString("showRowColHeaders", "0");
			}

			if (!a.ViewOptions.ShowZeroValues)
			{
				b.WriteAttributeString("showZeros", "0");
			}

			if (a.ViewOptions.ShowColumnsFromRightToLeft)
			{
				b.WriteAttributeString("rightToLeft", "1");
			}

			if (!a.ViewOptions.ShowOutlineSymbols)
			{
				b.WriteAttributeString("showOutlineSymbols", "0");
			}

			if (a.ViewOptions.ShowInPageBreakPreview)
			{
				b.WriteAttributeString("zoomScale", a.ViewOptions.PageBreakViewZoom.ToString());
				b.WriteAttributeString("view", "pageBreakPreview");
			}

			else
			{
				b.WriteAttributeString("zoomScale", a.ViewOptions.Zoom.ToString());
				b.WriteAttributeString("view", "normal");
			}


			if (a.HasSplitOrFreezePanes)
			{
				WorksheetPanes c = a.Panes;

				b.WriteStartElement("pane");
				if (c.XSplit != 0)
				{
					b.WriteAttributeString("xSplit", c.XSplit.ToString());
				}

				if (c.YSplit != 0)
				{
					b.WriteAttributeString("ySplit", c.YSplit.ToString());
				}

				if (c.TopLeftCell != null)
				{
					b.WriteAttributeString("topLeftCell", c.TopLeftCell);
				}

				b.WriteAttributeString("activePane", ToCamelCase(c.ActivePane.ToString()));
				b.WriteAttributeString("state", ToCamelCase(c.State.ToString()));
				b.WriteEndElement();
			}

			b.WriteEndElement();
			b.WriteEndElement();
		}

		/// <summary>
		/// Writes each merged range as start:end, such as A1:B3, with count equal to the collection
		/// size. Nothing is written for an empty collection.
		/// </summary>
		private static void WriteMergedCells(ICollection a, XmlTextWriter b)
		{
			if (a.Count > 0)
			{
				b.WriteStartElement("mergeCells");
				b.WriteAttributeString("count", a.Count.ToString());

				foreach (MergedCellRange d in a)
				{
					string c = d.StartPosition + ":" + d.EndPosition;

					b.WriteStartElement("mergeCell");
					b.WriteAttributeString("ref", c);
					b.WriteEndElement();
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// Rebuilds remainingParts without the parts whose content type equals a; when b is false,
		/// it also drops those whose type starts with a. With a = image/ and b false, image/png and
		/// image/jpeg are both dropped.
		/// </summary>
		private void RemovePartsByContentType(string a, bool b)
		{
			Hashtable c = new Hashtable();

			foreach (DictionaryEntry d in remainingParts)
			{
				string e = (string)d.Key;
				string f = (string)d.Value;

				if (f != a)
				{
					if (b || !f.StartsWith(a))
					{
						c.Add(e, f);
					}
				}
			}

			remainingParts = c;
		}

		/// <summary>
		/// A column gets a col entry only when its width, outline level, collapsed or hidden state,
		/// or style differs from the defaults. Each entry covers exactly one column, with min = max
		/// = index + 1. Widths are in 1/256 units, so 2560 becomes 10.
		/// </summary>
		private void WriteColumns(ExcelWorksheet a, XmlTextWriter b)
		{
			int c = a.Columns.Count;
			ArrayList d = new ArrayList();

			for (int e = 0; e < c; e++)
			{
				ExcelColumn f = a.Columns[e];

				if (f.Width != a.DefaultColumnWidth ||
					f.OutlineLevel > 0 || f.Collapsed || f.Hidden ||
					!f.IsStyleDefault)
				{
					d.Add(e);
				}
			}


			if (d.Count > 0)
			{
				b.WriteStartElement("cols");

				foreach (int g in d)
				{
					ExcelColumn h = a.Columns[g];

					b.WriteStartElement("col");
					string i = (g + 1).ToString();
					b.WriteAttributeString("min", i);
					b.WriteAttributeString("max", i);

					float k = h.Width / 256f;
					b.WriteAttributeString("width",
						k.ToString(CultureInfo.InvariantCulture));

					b.WriteAttributeString("customWidth", "1");


					WriteOutlineAttributes(b, h, a.ViewOptions, a.Columns.dkThKg3DBI);

					if (!h.IsStyleDefault)
					{
						WriteStyleAttribute("style", h.Style, b);
					}

					b.WriteEndElement();
				}

				b.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes every row up to the cap, even rows with no cells, and passes each allocated cell
		/// to WriteCell. Along the way it stamps Row and Column on notes and hyperlinks and adds
		/// each new note author to commentAuthors. WriteHyperlinks, WriteComments and WriteComment
		/// rely on this later in the same sheet.
		/// </summary>
		private void WriteSheetData(ExcelWorksheet a, XmlTextWriter b)
		{
			b.WriteStartElement("sheetData");

			int c = a.Rows.Count;

			c = Math.Min(c, SpreadsheetWorkbook.pehBv9Kk4UQ - SpreadsheetWorkbook.FQgBvxXabnP);

			for (int d = 0; d < c; d++)
			{
				ExcelRow e = a.Rows[d];
				ExcelCellCollection f = e.AllocatedCells;
				int g = f.Count;

				b.WriteStartElement("row");
				b.WriteAttributeString("r", ExcelRowCollection.RowIndexToName(d));


				// Height is in twentieths of a point, and any value other than 255 is written, so
				// 300 becomes ht 15 with customHeight.
				if (e.Height != 255)
				{
					b.WriteAttributeString("ht",
						(e.Height / 20f).ToString(CultureInfo.InvariantCulture));
					b.WriteAttributeString("customHeight", "1");
				}

				WriteOutlineAttributes(b, e, a.ViewOptions, a.Rows.dkThKg3DBI);

				if (!e.IsStyleDefault)
				{
					b.WriteAttributeString("customFormat", "1");
					WriteStyleAttribute("s", e.Style, b);
				}

				for (int h = 0; h < g; h++)
				{
					if (f[h].HasComment)
					{
						NoteCell note = f[h].Comment.tI9276w4mg();
						string author = note.Author;

						note.Row = d;
						// The column is the cell's position in AllocatedCells.
						note.Column = h;

						if (!commentAuthors.Contains(author))
						{
							commentAuthors.Add(author);
						}	
					}

					if (f[h].HasHyperlink)
					{
						SpreadsheetHyperlink hyperlink = f[h].Hyperlink;
						hyperlink.Row = d;
						hyperlink.Column = h;
					}

					WriteCell(f[h], d, h, b);
				}

				b.WriteEndElement();
			}

			b.WriteEndElement();
		}

		/// <summary>
		/// Writes outlineLevel, collapsed and hidden only when set. Rows and columns share this
		/// method.
		/// </summary>
		private static void WriteOutlineAttributes(XmlTextWriter a,
			ExcelColumnRowBase item, ExcelViewOptions b, int outlineLevel)
		{
			if (item.OutlineLevel > 0)
			{
				a.WriteAttributeString("outlineLevel", item.OutlineLevel.ToString());
			}

			if (item.Collapsed)
			{
				a.WriteAttributeString("collapsed", "1");
			}

			if (item.Hidden)
			{
				a.WriteAttributeString("hidden", "1");
			}
		}

		/// <summary>
		/// For a merged cell, only the top-left cell carries the value and formula, while the style
		/// comes from the merged range for position b, c. The result then passes through
		/// CellStyle.HXRtLywOA8. A c element is written only if a style, value or formula remains,
		/// with the s and t attributes before the f and v children.
		/// </summary>
		private void WriteCell(ExcelCell a, int b, int c,
			XmlTextWriter writer)
		{
			object value;
			CellStyle d;
			string formula;

			MergedCellRange e = (MergedCellRange)a.MergedRange;
			if (e != null)
			{
				if (b == e.FirstRowIndex && c == e.FirstColumnIndex)
				{
					value = e.Value;
					formula = e.Formula;
				}
				else
				{
					value = null;
					formula = null;
				}

				d = e.DrKBQ5iUYHw(b, c);
			}
			else
			{
				value = a.Value;

				if (a.IsStyleDefault)
				{
					d = null;
				}
				else
				{
					d = a.Style;
				}

				formula = a.Formula;
			}

			d = CellStyle.HXRtLywOA8(a.Parent,
				b, c, e, value, d);

			if (d != null || value != null || formula != null)
			{
				writer.WriteStartElement("c");
				writer.WriteAttributeString("r", CellRange.RowColumnToPosition(b, c));

				if (d != null)
				{
					WriteStyleAttribute("s", d, writer);
				}

				string text = null;

				if (value != null)
				{
					string type;
					GetCellValue(value, out type, out text);

					if (type != null)
					{
						writer.WriteAttributeString("t", type);
					}
				}

				if (formula != null)
				{
					WriteFormula(a.xxXOow7l3H(), writer);
				}

				if (text != null)
				{
					writer.WriteElementString("v", text);
				}

				writer.WriteEndElement();
			}
		}

		private void WriteStyleAttribute(string a, CellStyle b,
			XmlTextWriter c)
		{
			c.WriteAttributeString(a, GetStyleIndex(b).ToString());
		}

		/// <summary>
		/// Registers the record on first use, so the index is its position in cellStyles.
		/// </summary>
		private int GetStyleIndex(CellStyle a)
		{
			StyleRecord xf = a.G99tHyKav2();
			if (xf.dLRz93cpSd == null)
			{
				RegisterStyle(xf);
			}

			return xf.dLRz93cpSd.gkmtz0K0kj;
		}

		/// <summary>
		/// Adds the record and its font, number format, fill and border to the shared lists, then
		/// stores the returned indexes on the record for WriteCellFormat to write as ids. An empty
		/// format string maps to id 0 without touching numberFormats.
		/// </summary>
		private void RegisterStyle(StyleRecord a)
		{
			StyleIndexes b = new StyleIndexes();

			b.gkmtz0K0kj = cellStyles.Add(a);
			b.uCazF0517b = fonts.Add(a.XOqzZbNsqV);

			if (a.T4tzGpZV2y.Length == 0)
			{
				b.Pa7zYAB9X7 = 0;
			}
			else
			{
				b.Pa7zYAB9X7 = numberFormats.Add(a.T4tzGpZV2y);
			}

			FillRecord c = 
				new FillRecord(a.mNYzlRSfiO, 
				a.Tnszw7yWmv, a.EOTzJLdX3S);
			b.nhRzjHrcYW = fills.Add(c);

			BorderRecord d = 
				new BorderRecord(a.uohzkFSs12, 
				a.gZTzUMLlux, a.rbdzQj8spI);
			b.h1Azv44v1y = borders.Add(d);

			a.dLRz93cpSd = b;
		}

		/// <summary>
		/// Maps a value to the cell type attribute b and text c by runtime type name. Integers up
		/// to 32 bits, floats, doubles, decimals and in-range Int64 values are written inline.
		/// Booleans get type b with 1 or 0, DateTime becomes a serial number from DateConverter
		/// that honours the 1904 system, and DBNull yields nothing. Strings, large Int64 values and
		/// any other type go to the shared string table with type s and the table index as text.
		/// </summary>
		private void GetCellValue(object a, out string b, out string c)
		{
			b = null;
			string text;

			switch (a.GetType().FullName)
			{
				case "System.Byte":
				case "System.SByte":
				case "System.Int16":
				case "System.UInt16":
				case "System.UInt32":
				case "System.Int32":
				{
					c = a.ToString();
					return;
				}

				case "System.Int64":
				{
					long number = (long)a;

					if (number >= MinInlineInteger && number <= MaxInlineInteger)
					{
						c = a.ToString();
						return;
					}

					text = a.ToString();
					break;
				}

				case "System.Single":
				{
					c = ((float)a).ToString(CultureInfo.
						InvariantCulture);
					return;
				}

				case "System.Double":
				{
					c = ((double)a).ToString("G17", CultureInfo.
						InvariantCulture);
					return;
				}

				case "System.Decimal":
				{
					decimal d = (decimal)a;

					// Rewrites any zero as plain 0, so 0.00m is written as 0 rather than 0.00.
					if (d == 0)
					{
						d = 0;
					}

					c = d.ToString(CultureInfo.
						InvariantCulture);
					return;
				}

				case "System.Boolean":
				{
					b = "b";

					if ((bool)a)
					{
						c = "1";
					}

					else
					{
						c = "0";
					}

					return;
				}

				case "System.String":
				{
					text = (string)a;
					break;
				}

				case "System.DateTime":
				{
					double serial = (double)DateConverter.nw6mzQdAp2((DateTime)a,
						SpreadsheetWorkbook.Use1904DateSystem);
					c = serial.ToString("G17", CultureInfo.
						InvariantCulture);
					return;
				}

				case "System.DBNull":
				{
					c = b = null;
					return;
				}

				default:
				{
					text = a.ToString();
					break;
				}
			}

			b = "s";
			int index = sharedStrings.Add(text);
			c = index.ToString();
		}

		private void WriteFormula(CellFormulaInfo a, XmlTextWriter b)
		{
			// Drops the first character of the formula text, so =SUM(A1:A3) is written as
			// SUM(A1:A3).
			string c = a.Formula.Substring(1);
			b.WriteStartElement("f");
			b.WriteAttributeString("ca", "1");
			b.WriteString(c);
			b.WriteEndElement();
		}

		/// <summary>
		/// Re-emits only the reader's current node, not its subtree: either a start tag with its
		/// attributes, closed at once if empty, or an end tag in full form. Elements in namespace c
		/// lose their prefix, and an xmlns declaration of c is written as the default namespace
		/// declaration.
		/// </summary>
		private static void CopyNode(XmlReader a, XmlWriter b, string c)
		{
			switch (a.NodeType)
			{
				case XmlNodeType.Element:
				{
					b.WriteStartElement((a.NamespaceURI == c ? String.Empty : a.
						Prefix), a.LocalName, a.NamespaceURI);

					bool isEmpty = a.IsEmptyElement;

					while (a.MoveToNextAttribute())
					{
						if (a.Value == c && a.Prefix == "xmlns")
						{
							b.WriteAttributeString("xmlns", c);
						}

						else
						{
							b.WriteAttributeString(a.LocalName, a.NamespaceURI, a.Value);
						}
					}

					if (isEmpty)
					{
						b.WriteEndElement();
					}

					break;
				}

				case XmlNodeType.Text:
				{
					b.WriteString(a.Value);
					break;
				}

				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
				{
					b.WriteWhitespace(a.Value);
					break;
				}

				case XmlNodeType.CDATA:
				{
					b.WriteCData(a.Value);
					break;
				}

				case XmlNodeType.EntityReference:
				{
					b.WriteEntityRef(a.Name);
					break;
				}

				case XmlNodeType.XmlDeclaration:
				// The XML declaration passes through as a processing instruction with the same
				// name and value.
				case XmlNodeType.ProcessingInstruction:
				{
					b.WriteProcessingInstruction(a.Name, a.Value);
					break;
				}

				case XmlNodeType.DocumentType:
				{
					b.WriteDocType(a.Name, a.GetAttribute("PUBLIC"),
						a.GetAttribute("SYSTEM"), a.Value);

					break;
				}

				case XmlNodeType.Comment:
				{
					b.WriteComment(a.Value);
					break;
				}

				case XmlNodeType.EndElement:
				{
					b.WriteFullEndElement();
					break;
				}
			}
		}
	}
}
