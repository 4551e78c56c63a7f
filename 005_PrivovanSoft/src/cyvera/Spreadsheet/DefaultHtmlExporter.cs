/*
 * Converts a worksheet cell range into an XHTML document built with System.Xml, creating every
 * node from options.ExportingXmlDocument. DefaultPageToHtml writes the XML declaration, the
 * doctype and the head, then asks for the table. DefaultTableToHtml writes col widths, an optional
 * column-letter row and one row per sheet row. Each row writes one td per visible column, and each
 * cell gets its style and value strings. Each step calls the next level through a delegate on
 * HtmlExporterOptions rather than directly. Hidden rows and columns are left out unless the
 * options export them, and merged ranges become rowspan and colspan.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;


namespace cyvera.Spreadsheet
{
	public sealed class DefaultHtmlExporter
	{
		/// <summary>
		/// Private constructor; all members are static.
		/// </summary>
		private DefaultHtmlExporter()
		{
		}

		/// <summary>
		/// Dafault exporter for Excel cell in HTML format
		/// </summary>
		public static string DefaultCellValueToHtml(ExcelCell cell, HtmlExportPosition position)
		{
			// A null cell or value gives an empty string rather than null, because FillInTextNode
			// calls Split on whatever this returns.
			if (null != cell && null != cell.Value)
			{
				return cell.Value.ToString();
			}
			return string.Empty;
		}

		public static string DefaultCellStyleToHtml(ExcelCell cell, HtmlExportPosition position)
		{
			string style = string.Empty;
			if (null != cell && null != cell.Style)
			{
				// Default-styled cells normally get no inline style, but numeric values still get
				// one. A General alignment then resolves to text-align:right for them.
				if (false == cell.Style.IsDefault || null != cell.Value && MetodExtension.IsNumber(cell.Value.GetType()))
				{
					// Passing true to StyleOfCell writes only properties that differ from the
					// workbook default. The table element already carries every default property.
					CellStyle actualStyle = CellStyle.Resolve(position.Range.Parent.Parent.Parent.RowColumnResolutionMethod, position.SheetRow, position.SheetColumn, null, cell.Style);
					style = StyleOfCell(actualStyle.GetStyleData(), true, cell.Value);
				}
			}
			return style;
		}

		/// <summary>
		/// Builds a CSS declaration list for one style. With noMarginTable false, every font and
		/// alignment property is written. With true, each one is compared with the default style of
		/// the style's parent collection and is left out when equal. Background and borders do not
		/// depend on the flag.
		/// </summary>
		internal static string StyleOfCell(CellStyleData aStyle, bool noMarginTable, object value)
		{
			StringBuilder style = new StringBuilder();
			bool set = true;
			bool setFont = true;
			bool setSizeFont = true;
			bool setWeight = true;
			bool setDecoration = true;
			bool setVAlign = true;
			bool setHAlign = true;
			bool setItalic = true;
			Color cellColor = aStyle.BackgroundColor;

			FontData font = aStyle.ValueOfFont;
			Color fontColor = font.Color;
			string strFontFamily = font.Name;
			int FontSize = font.Size;
			int fontWeight = font.Weight;
			bool italic = font.Italic;
			bool strikeout = font.Strikeout;
			UnderlineStyle underline = font.UnderlineStyle;

			//  We do not need to save the all default parameters
			if (noMarginTable)
			{
				CellStyleData defaultStyle = (CellStyleData)aStyle.GetParentCollection().GetDefault();
				FontData defaultFont = defaultStyle.ValueOfFont;
				// The font color is written only when it differs from the default font color.
				set = (fontColor != defaultFont.Color) ? true : false;
				setFont = (strFontFamily != defaultFont.Name) ? true : false;
				setSizeFont = (FontSize != defaultFont.Size) ? true : false;
				setWeight = (fontWeight != defaultFont.Weight) ? true : false;
				setVAlign = (aStyle.VAlign != defaultStyle.VAlign) ? true : false;
				// General alignment is always written, because its CSS value depends on the cell
				// value: numbers align right, everything else aligns left.
				setHAlign = ((aStyle.HAlign != defaultStyle.HAlign) || (aStyle.HAlign == HorizontalAlignmentStyle.General)) ? true : false;
				setItalic = (italic != defaultFont.Italic) ? true : false;

				// Text decoration is dropped only when both underline and strikeout match the
				// default font.
				if (underline == defaultFont.UnderlineStyle && strikeout == defaultFont.Strikeout)
					setDecoration = false;
			}

			//Write style attributes


			if ((int)aStyle.BackgroundFill != (int)FillType.None)
				style.Append("background-color:#" + MetodExtension.ToHex(cellColor) + ";");

			// The background color is written above whenever the fill is not None; the font color
			// here follows its own flag.
			if (set)
				style.Append("color:#" + MetodExtension.ToHex(fontColor) + ";");


			if (setFont)
				style.Append("font-family:" + strFontFamily + ";");

			// Integer division truncates, so a size of 200 becomes 200 / 15 = 13px.
			if (setSizeFont)
				style.Append("font-size:" + (FontSize / TwipsPerPixel).ToString() + "px;");

			// The weight number is written unchanged as the CSS font-weight value.
			if (setWeight)
				style.Append("font-weight:" + fontWeight + ";");

			if (setItalic)
			{

				if (italic)
				{
					style.Append("font-style:" + "italic" + ";");
				}
				else
				{
					style.Append("font-style:" + "none" + ";");
				}

			}

			if (setDecoration)
			{

				// Strikeout takes precedence, so a cell with both strikeout and underline gets
				// only line-through; any nonzero underline style maps to plain underline.
				if (strikeout)
				{
					style.Append("text-decoration:" + "line-through" + ";");
				}
				else if (underline != 0)
				{
					style.Append("text-decoration:" + "underline" + ";");
				}
			}

			if (setHAlign)
				style.Append("text-align:" + HAlignToString(aStyle.HAlign, value) + ";");

			if (setVAlign)
				style.Append("vertical-align:" + VAlignToString(aStyle.VAlign) + ";");
			// A rotation value of exactly 255 is written as vertical writing mode; other rotation
			// values produce nothing.
			if (aStyle.Rotation == 255)
				style.Append("writing-mode:tb-rl;");

			//write borders
			style.Append(WriteBorders(aStyle));

			// Border declarations are appended just above. WriteBorders returns null when there
			// are none, and StringBuilder.Append adds nothing for a null string.
			return style.ToString();
		}

		/// <summary>
		/// Write the respectfully borders for style in respectfully HTML tag
		/// </summary>
		private static string WriteBorders(CellStyleData aStyle)
		{
			MultipleBorders actualMultBorder = new MultipleBorders();
			StringBuilder borders = new StringBuilder();

			// BorderFlags is a bit set; each side is tested against it below.
			actualMultBorder = aStyle.BorderFlags;
			if (actualMultBorder != 0)//Without any border there are no border attributes in HTML
			{
				IndividualBorder borderType;
				// Index i is used at once as the IndividualBorder value, as the BorderSides name
				// and as the index into BorderLineStyles and BorderColors. All four must list the
				// sides in the same order.
				for (int i = 0; i < BorderSides.Length; i++)
				{
					borderType = (IndividualBorder)i;
					if ((actualMultBorder & CellBorder.GetMultipleBorder(borderType)) != 0)
					{
						borders.Append("border-" + BorderSides[i] + ":");
						// Excel line styles are reduced to the nearest CSS width and style pair. A
						// style not listed here appends no width or style, leaving only the color
						// after the property name.
						switch (aStyle.BorderLineStyles[i])
						{
							case LineStyle.Thin:
								borders.Append("thin solid");
								break;
							case LineStyle.Medium:
								borders.Append("medium solid");
								break;
							case LineStyle.Dashed:
							case LineStyle.DashDot:
								borders.Append("thin dashed");
								break;
							case LineStyle.Dotted:
							case LineStyle.Hair:
							case LineStyle.DashDotDot:
								borders.Append("thin dotted");
								break;
							case LineStyle.Thick:
								borders.Append("thick solid");
								break;
							case LineStyle.DoubleLine:
								borders.Append("medium double");
								break;
							case LineStyle.MediumDashed:
							case LineStyle.MediumDashDot:
							case LineStyle.SlantedDashDot:
								borders.Append("medium dashed");
								break;
							case LineStyle.MediumDashDotDot:
								borders.Append("medium dotted");
								break;
							default:
								break;
						}
						// The color is appended for every set side, whatever the line style.
						borders.Append(" #" + MetodExtension.ToHex(aStyle.BorderColors[i]) + ";");
					}
				}

				return borders.ToString();
			}
			// Null means the style has no borders at all.
			return null;
		}

		/// <summary>
		/// Convert the constant of vertical alignment text in cell to String
		/// </summary>
		private static string VAlignToString(VerticalAlignmentStyle a)
		{
			// Any value other than Center or Top, including unknown values, becomes bottom.
			switch (a)
			{
				case VerticalAlignmentStyle.Center:
					return "middle"; 
				case VerticalAlignmentStyle.Top:
					return "top"; 
				default:
					return "bottom"; 
			}
		}

		/// <summary>
		/// Convert the constant of horizontal alignment text in cell to String
		/// </summary>
		private static string HAlignToString(HorizontalAlignmentStyle a, object b)
		{
			// General depends on the value: numeric types give right, and null or non-numeric
			// values give left. Every alignment not listed here gives center.
			switch (a) {
				case HorizontalAlignmentStyle.Left: 
					return "left";
				case HorizontalAlignmentStyle.Right: 
					return "right"; 
				case HorizontalAlignmentStyle.Justify: 
					return "justify"; 
				case HorizontalAlignmentStyle.General: 
					if (null != b && MetodExtension.IsNumber(b.GetType())) {
						return "right"; 
					}
					return "left"; 
				default: 
					return "center"; 
			}
		}


		/// <summary>
		/// Default exporter for Excel cell in HTML format
		/// </summary>
		public static XmlNode DefaultCellToHtml(HtmlExporterOptions options, ExcelCell cell, HtmlExportPosition position)
		{
			// Both stay 0 for unmerged cells, so no span attributes are added. For a merged cell,
			// IsMergedCellStartingPoint fills them. A cell that is not the visible top-left of its
			// merge returns null, so no td is written, and the starting td's spans cover it.
			int rowspan = 0;
			int colspan = 0;

			//Define the size of merged cell
			if (null != cell && null != cell.MergedRange && !IsMergedCellStartingPoint(cell, position.SheetRow.Index, position.SheetColumn.Index, position.Range, out rowspan, out colspan, options))
				return null;

			XmlDocument wholeDoc = options.ExportingXmlDocument;

			XmlNode td = wholeDoc.CreateNode(XmlNodeType.Element, "td", null);

			//Create the attributes of cell style
			string style = options.MethodCellStyleToHtml(cell, position);

			// The style and value strings come from delegates on the options; the defaults above
			// supply them unless they are replaced.
			string value = options.MethodCellValueToHtml(cell, position);

			// An empty style string adds no style attribute.
			if (null != style && style.Length > 0)
				td.AddAttribute(options.ExportingXmlDocument, "style", style);

			// Spans of 0 or 1 are left out, since 1 is the HTML default.
			if (rowspan > 1)
			{
				td.AddAttribute(options.ExportingXmlDocument, "rowspan", rowspan.ToString());
			}

			if (colspan > 1)
			{
				td.AddAttribute(options.ExportingXmlDocument, "colspan", colspan.ToString());
			}

			// Only external hyperlinks become anchors wrapping the text; other hyperlinks show as
			// plain text.
			if (null != cell && cell.HasHyperlink && cell.Hyperlink.IsExternal)
			{
				XmlNode aNode = wholeDoc.CreateNode(XmlNodeType.Element, "a", null);
				aNode.AddAttribute(wholeDoc, "href", cell.Hyperlink.Location);
				FillInTextNode(wholeDoc, value, aNode);
				td.AppendChild(aNode);
			}
			else
			{
				FillInTextNode(wholeDoc, value, td);
			}
			return td;
		}

		/// <summary>
		/// This methods fills the cell with text splitting on "\n".
		/// </summary>
		private static void FillInTextNode(XmlDocument xmlDocument, string textToSplit, XmlNode node) {
			// textToSplit must not be null. Lines become text nodes separated by br elements, with
			// none before the first line: "a\nb" gives text a, br, text b. A trailing newline
			// leaves an empty text node after the last br.
			bool doIter = true;
			foreach (string line in textToSplit.Split('\n')) {
				if (!doIter) {
					node.AppendChild(xmlDocument.CreateNode(XmlNodeType.Element, "br", ""));
				} else {
					doIter = false;
				}
				node.AppendChild(xmlDocument.CreateTextNode(line));
			}
		}


		/// <summary>
		/// Default exporter for Excel rows numbers in HTML format
		/// </summary>
		public static XmlNode DefaultRowNumberToHtml(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex)
		{
			// The number shown is the 1-based position in the HTML table, passed in by the table
			// loop, not the sheet row index.
			return options.ExportingXmlDocument.WriteTag("td", htmlRowIndex.ToString());
		}

		/// <summary>
		/// Default exporter for Excel rows in HTML format
		/// </summary>
		public static XmlNode DefaultRowToHtml(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex)
		{
			ExcelFile ef = range.Parent.Parent.Parent;
			// Rows at or beyond TotalRowCount minus CellHeaderRowIndex produce no tr.
			if (row.Index >= range.Parent.Parent.Parent.TotalRowCount - ef.CellHeaderRowIndex)
				return null;

			if (row.Hidden && !options.ExportHiddenRows)
				return null;

			// Cells are looked up by absolute column index. Columns at or beyond the allocated
			// count are passed as null, so the cell delegate must accept a null cell.
			int cellcount = row.AllocatedCells.Count;
			ExcelColumnCollection columns = range.Parent.Columns;

			XmlNode tr = options.ExportingXmlDocument.CreateNode(XmlNodeType.Element, "tr", null);
			// The position starts at the range's first column, with the row offset relative to the
			// range and the column counter at 0.
			HtmlExportPosition position =
				new HtmlExportPosition(range, row, columns[range.FirstColumnIndex], row.Index - range.FirstRowIndex, 0);

			// A height of 255 writes no height. Otherwise the height is divided by 15, so 300
			// becomes 20px.
			if (row.Height != 255)
				tr.AddAttribute(options.ExportingXmlDocument, "style", "height:" + (row.Height / RowHeightTwipsPerPixel).ToString() + "px;");

			if (options.ShowRowNumbers)
				tr.AppendChildNode(options.MethodRowNumberToHtml(options, row, range, htmlRowIndex));

			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; ++i)
			{
				ExcelColumn column = columns[i];
				// IgnoreColumn returns true when the column should be written, so the body runs
				// for visible columns and for hidden ones when hidden columns are exported.
				if (IgnoreColumn(column, options))
				{
					ExcelCell cell = null;
					position.PlaceholderForOption = column;
					if (i < cellcount)
						cell = row.AllocatedCells[i];
					XmlNode td = options.MethodCellToHtml(options, cell, position);
					tr.AppendChildNode(td);
				}
				// The counter advances for skipped hidden columns too, keeping it equal to the
				// column's offset from the range start.
				position.CurrentColumn++;
			}
			return tr;
		}

		/// <summary>
		/// Check whether the start of merging cell
		/// </summary>
		private static bool IsMergedCellStartingPoint(ExcelCell cell, int rowIndex, int columnIndex, CellRange area, out int rowspan, out int colspan, HtmlExporterOptions options)
		{
			// Although named counts, actualRowCount and actualColumnCount hold the last row and
			// column indices of the merge after it is clipped to the area.
			int actualRowStart;
			int actualColumnStart;
			int actualRowCount;
			int actualColumnCount;
			int hiddenRows = 0;
			int hiddenColumns = 0;

			CellRange merged = cell.MergedRange;
			ExcelRowCollection rows = area.Parent.Rows;
			ExcelColumnCollection columns = area.Parent.Columns;

			// The out values are 0 on every false return.
			rowspan = 0;
			colspan = 0;

			// These four comparisons clip the merged range to the exported area.
			if (merged.FirstRowIndex < area.FirstRowIndex)
				actualRowStart = area.FirstRowIndex;
			else
				actualRowStart = merged.FirstRowIndex;

			if (merged.FirstColumnIndex < area.FirstColumnIndex)
				actualColumnStart = area.FirstColumnIndex;
			else
				actualColumnStart = merged.FirstColumnIndex;

			if (merged.LastRowIndex > area.LastRowIndex)
				actualRowCount = area.LastRowIndex;
			else
				actualRowCount = merged.LastRowIndex;

			if (merged.LastColumnIndex > area.LastColumnIndex)
				actualColumnCount = area.LastColumnIndex;
			else
				actualColumnCount = merged.LastColumnIndex;


			if (!options.ExportHiddenRows)
			{
				// A hidden row at the current start moves the start down. Later hidden rows are
				// counted instead. For merged rows 2..5 with rows 2 and 4 hidden: start becomes 3,
				// hiddenRows 1, rowspan = 5 - 3 - 1 + 1 = 2.
				for (int i = actualRowStart; i <= actualRowCount; ++i)
				{
					if (rows[i].Hidden)
					{
						if (i == actualRowStart)
						{
							actualRowStart++;
						}
						else
						{
							hiddenRows++;
						}
					}
				}
			}

			if (!options.ExportHiddenColumns)
			{
				// Hidden columns are handled the same way as rows: a hidden column at the start
				// moves the start, and later ones are counted.
				for (int i = actualColumnStart; i <= actualColumnCount; ++i)
				{
					if (columns[i].Hidden)
					{
						if (i == actualColumnStart)
						{
							actualColumnStart++;
						}
						else
						{
							hiddenColumns++;
						}
					}
				}
			}

			// Only the cell at the adjusted top-left returns true; every other cell in the merge
			// gets false and is skipped by the caller.
			if (actualRowStart != rowIndex || actualColumnStart != columnIndex)
				return false;

			rowspan = actualRowCount - actualRowStart - hiddenRows + 1;
			colspan = actualColumnCount - actualColumnStart - hiddenColumns + 1;

			return true;
		}

		/// <summary>
		/// Default exporter for Excel column names(e.g. A, B, AA) in HTML format
		/// </summary>
		public static XmlNode DefaultColumnLetterToHtml(HtmlExporterOptions options, ExcelColumn column, int htmlColumnIndex)
		{
			// The letter comes from the position within the range, not the sheet column index. A
			// hidden column that is skipped still uses up its index, so the letters that follow
			// keep their place.
			if (IgnoreColumn(column, options))
				return options.ExportingXmlDocument.WriteTag("td", ExcelColumnCollection.ColumnIndexToName(htmlColumnIndex));
			return null;
		}

		/// <summary>
		/// Default exporter for Excel column names(A, B, AA) in HTML format
		/// </summary>
		public static XmlNode DefaultColumnLettersToHtml(HtmlExporterOptions options, ExcelColumn startColumn, ExcelColumn endColumn)
		{
			XmlDocument wholeDoc = options.ExportingXmlDocument;

			XmlNode tr = wholeDoc.CreateNode(XmlNodeType.Element, "tr", null);
			// Columns are looked up by absolute index from startColumn's parent collection.
			ExcelColumnCollection columns = startColumn.Parent as ExcelColumnCollection;
			tr.AddAttribute(wholeDoc, "style", "background-color:#E7E7E7;text-align:center;border: 1px solid black;font-family:helvetica,arial;font-size:10pt;");

			// An empty leading td sits above the row-number column.
			if (options.ShowRowNumbers)
				tr.AppendChild(wholeDoc.CreateNode(XmlNodeType.Element, "td", null));

			for (int i = startColumn.Index; i <= endColumn.Index; ++i)
				tr.AppendChildNode(options.MethodColumnLetterToHtml(options, columns[i], i - startColumn.Index));
			return tr;
		}

		/// <summary>
		/// Font sizes are divided by this; it is also the divisor for row heights below.
		/// </summary>
		private const int TwipsPerPixel = 15;
		/// <summary>
		/// Column widths are divided by this, so a width of 2048 becomes 64px.
		/// </summary>
		private const int ColumnWidthUnitsPerPixel = 32;
		private const int RowHeightTwipsPerPixel = 15;

		/// <summary>
		/// Default exporter for Excel region in HTML format
		/// </summary>
		public static XmlNode DefaultTableToHtml(HtmlExporterOptions options, CellRange range)
		{
			// columnWidth totals the widths of written columns. columnMultiplier holds the width
			// of the current run of equal-width columns and starts at -1, so the first column
			// always starts a new run. spanCounter counts the columns in that run.
			int columnWidth = 0;
			int columnMultiplier = -1;
			int spanCounter = 0;

			ExcelFile file = range.Parent.Parent.Parent;
			XmlDocument wholeDoc = options.ExportingXmlDocument;
			XmlNode table = wholeDoc.CreateNode(XmlNodeType.Element, "table", null);
			
			// The table carries the full default style, because noMarginTable is false. Cells then
			// write only their differences from it.
			string tableStyle = "border-collapse:collapse;";

			//We need the information about global options of region in a string "some other style".
			tableStyle += StyleOfCell((CellStyleData)file.GetCellStyleCollection().GetDefault(), false, null);

			if (null != range)
			{
				// LastRowIndex is clamped to TotalRowCount minus CellHeaderRowIndex when it is
				// greater.
				if (range.LastRowIndex > file.TotalRowCount - range.Parent.Parent.Parent.CellHeaderRowIndex)
					range = new CellRange(range.Parent, range.FirstRowIndex, range.FirstColumnIndex, file.TotalRowCount - range.Parent.Parent.Parent.CellHeaderRowIndex, range.LastColumnIndex);
				int firstColumnIndex = range.FirstColumnIndex;
				int lastColumnIndex = range.LastColumnIndex;
				ExcelWorksheet worksheet = range.Parent;
				ExcelColumnCollection columns = worksheet.Columns;
				ExcelRowCollection rows = worksheet.Rows;

				if (options.ShowGridLines)
				{
					table.AddAttribute(wholeDoc, "border", "1");
				}

				if (options.ShowGridLines)
					tableStyle = tableStyle + "border:1px solid silver;";

				if (options.ShowRowNumbers)
				{
					XmlNode column = wholeDoc.CreateNode(XmlNodeType.Element, "col", null);
					column.AddAttribute(wholeDoc, "style", "background-color:#E7E7E7;border: 1px solid black;");
					table.AppendChild(column);
					// The row-number column gets 256 units per digit of the row count. For 150
					// rows, (int)(log10(150) + 1) = 3, giving 768 units, which is 24px of the
					// total width.
					columnWidth = (int)(Math.Log10(range.LastRowIndex - range.FirstRowIndex + 1) + 1) * 256;
				}

				//Create the block of HTML sheet<colgroup>
				for (int i = firstColumnIndex; i <= lastColumnIndex; ++i)
				{
					ExcelColumn column = columns[i];
					int width = column.Width;
					// Equal adjacent widths are merged into one col with a span. For widths 2048,
					// 2048, 1024: the first column calls SetSpan with span 0, which writes
					// nothing; the third writes width:64px with span 2; the final call after the
					// loop writes width:32px. Skipped hidden columns do not break a run.
					if (IgnoreColumn(column, options))
					{
						columnWidth += width;
						if (width != columnMultiplier)
						{
							SetSpan(wholeDoc, table, columnMultiplier / ColumnWidthUnitsPerPixel, spanCounter);
							spanCounter = 1;
						}
						else
						{
							spanCounter++;
						}
						columnMultiplier = width;
					}
				}
				SetSpan(wholeDoc, table, columnMultiplier / ColumnWidthUnitsPerPixel, spanCounter);
				// The summed width is written only when CalculateTableWidth is false.
				if (!options.CalculateTableWidth)
				{
					tableStyle = tableStyle + "width:" + (columnWidth / ColumnWidthUnitsPerPixel).ToString() + "px;";
				}
				// The style attribute is added only after every part of tableStyle is built.
				table.AddAttribute(wholeDoc, "style", tableStyle);

				if (options.ShowColumnLetters)
				{
					table.AppendChildNode(options.MethodColumnLettersToHtml(options, columns[firstColumnIndex], columns[lastColumnIndex]));
				}

				// htmlRowIndex counts from 1 alongside the sheet index and is passed to the row
				// delegate for row numbering.
				for (int i = range.FirstRowIndex, htmlRowIndex = 1; i <= range.LastRowIndex; ++i, ++htmlRowIndex)
				{
					table.AppendChildNode(options.MethodRowToHtml(options, rows[i], range, htmlRowIndex));
				}
			}
			return table;
		}
		
		/// <summary>
		/// Check the column for presence hide prop
		/// </summary>
		private static bool IgnoreColumn(ExcelColumn column, HtmlExporterOptions options)
		{
			// Returns false, meaning skip, only for a hidden column when hidden columns are not
			// exported.
			if (column.Hidden && !options.ExportHiddenColumns)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The order must match IndividualBorder and the per-side style and color arrays indexed in
		/// WriteBorders.
		/// </summary>
		private static string[] BorderSides = { "top", "bottom", "left", "right" };

		/// <summary>
		/// Sets the span for column
		/// </summary>
		private static void SetSpan(XmlDocument wholeDoc, XmlNode table, int width, int span)
		{
			// A span of 0, from the initial run or from a range with no written columns, adds no
			// col.
			if (span > 0)
			{
				XmlNode column = wholeDoc.CreateNode(XmlNodeType.Element, "col", null);
				column.AddAttribute(wholeDoc, "style", "width:" + width.ToString() + "px");
				if (span > 1)
				{
					column.AddAttribute(wholeDoc, "span", span.ToString());
				}
				table.AppendChild(column);
			}
		}

		/// <summary>
		/// Default exporter for whole page in HTML format
		/// </summary>
		public static XmlDocument DefaultPageToHtml(HtmlExporterOptions options, CellRange range)
		{
			// The declaration, doctype and html element are appended straight to the options
			// document in that order.
			XmlDocument wholeDoc = options.ExportingXmlDocument;

			XmlNode html = wholeDoc.CreateNode(XmlNodeType.Element, "html", null);
			XmlNode head = wholeDoc.CreateNode(XmlNodeType.Element, "head", null);
			XmlNode title = wholeDoc.CreateNode(XmlNodeType.Element, "title", null);
			XmlNode body = wholeDoc.CreateNode(XmlNodeType.Element, "body", null);
			XmlNode meta = wholeDoc.CreateNode(XmlNodeType.Element, "meta", null);
			meta.AddAttribute(wholeDoc, "http-equiv", "Content-Type");
			meta.AddAttribute(wholeDoc, "content", "text/html; charset=UTF-8");

			wholeDoc.AppendChild(wholeDoc.CreateXmlDeclaration("1.0", "utf-8", "yes"));
			//Add DTD
			wholeDoc.XmlResolver = null;
			// Because XmlResolver is cleared just before, creating this doctype does not fetch the
			// DTD from its URL.
			wholeDoc.AppendChild(wholeDoc.CreateDocumentType("html", "-//W3C//DTD XHTML 1.0 Strict//EN", "http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd", null));
			html.AddAttribute(wholeDoc, "xmlns", "http://www.w3.org/1999/xhtml");

			// With a null range, the html element is still appended but has no head or body.
			if (null != range)
			{
				ExcelFile file = range.Parent.Parent.Parent;
				// This clamp uses >=, while DefaultTableToHtml clamps only when the last row is
				// greater than the limit.
				if (range.LastRowIndex >= range.Parent.Parent.Parent.TotalRowCount - file.CellHeaderRowIndex)
					range = new CellRange(range.Parent, range.FirstRowIndex, range.FirstColumnIndex, file.TotalRowCount - range.Parent.Parent.Parent.CellHeaderRowIndex, range.LastColumnIndex);
				// The page title is the worksheet name.
				title.InnerText = range.Parent.Name;

				head.AppendChild(title);

				head.AppendChild(meta);

				//Create the block of HTML sheet<table>
				body.AppendChild(options.MethodTableToHtml(options, range));

				html.AppendChild(head);
				html.AppendChild(body);
			}

			// The html element is appended for both null and non-null ranges.
			wholeDoc.AppendChild(html);
			return wholeDoc;
		}
	}
}
