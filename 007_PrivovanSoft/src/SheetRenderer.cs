/*
 * Renders each selected, visible worksheet into document pages that hold one table per page. For
 * each sheet it first writes conditional-format and named-range styles into the cells. It then
 * sets the page margins and header/footer, and builds one row node per visible row with one cell
 * node per visible, unmerged-over cell, sized from track sizes times the page scale. In paginated
 * mode, sheet page breaks close the current page and open a new one. Conditional expressions with
 * relative references are rewritten per cell by ShiftFormula, which tokenizes with ReadToken and
 * recognizes A1-style references with TryParseReference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

internal class SheetRenderer : ContextualBase
{
	internal SheetRenderer()
	{
	}

	public override bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 setup)
	{
		base.CanAccess(workbook, document, setup);
		RenderHelper helper = new RenderHelper(workbook, document, setup);
		// Set once before the loop, so every sheet shares this width scale.
		SheetLayout.SetCharWidthScale(SheetLayout.LookupFontWidth(workbook.GetSheetTitle(), (float)workbook.GetZoom()));
		int sheetNumber = 1;
		foreach (Worksheet sheet in workbook.GetWorksheets())
		{
			// An empty list selects every sheet. A first entry of -1 keeps even-numbered sheets
			// and -2 keeps odd-numbered ones; otherwise only listed 1-based numbers render.
			// Example with [-1]: sheet 2 passes, while sheet 3 is skipped unless 3 is also listed.
			if (setup.GetColumns().Count != 0 && ((setup.GetColumns()[0] != -1 || sheetNumber % 2 != 0) && (setup.GetColumns()[0] != -2 || sheetNumber % 2 != 1)) && !setup.GetColumns().Contains(sheetNumber))
			{
				sheetNumber++;
				continue;
			}
			// After this increment sheetNumber is one past the current sheet's number, which is
			// why the region lookup below uses sheetNumber - 1.
			sheetNumber++;
			// Hidden or regionless sheets are skipped after numbering, so they still occupy a
			// sheet number.
			if (sheet.Visibility == StatusCode.Hidden || SheetLayout.GetOrCreateRegion(sheet, setup.GetLimit()) == null)
			{
				continue;
			}
			// An exception from conditional formatting is discarded, and the sheet renders with
			// whatever styles were applied before it.
			try
			{
				ApplyConditionalFormats(sheet);
			}
			catch
			{
			}
			// Only formatter entries whose sheet is this sheet get row styles.
			foreach (DefinedName definedName in sheet.GetStyleTable().GetFormatter())
			{
				if (definedName.GetSheet() == sheet)
				{
					CellBorderStyler.ApplyRowStyles(definedName);
				}
			}
			foreach (DefinedName definedName in sheet.StyleSheet)
			{
				ApplyDefinedNameStyle(definedName);
			}
			// setup is shared by all sheets, so once the first sheet resolves Auto to an
			// orientation, later sheets keep that orientation.
			if (setup.GetLayout() == CqFlag.Auto)
			{
				setup.SetLayout(sheet.GetSheetFormat().IsPortrait() ? CqFlag.Portrait : CqFlag.Landscape);
			}
			setup.GetMargins().SetTop(setup.GetMargins().GetTop());
			setup.GetMargins().SetBottom(setup.GetMargins().GetBottom());
			setup.GetMargins().SetLeft(setup.GetMargins().GetLeft());
			setup.GetMargins().SetRight(setup.GetMargins().GetRight());
			double scale = HeaderFooterRenderer.ComputeScale(setup, sheet);
			Options options = new Options();
			options.SetWorkbook(workbook);
			// The document's paragraph format is reset before each sheet is laid out.
			document.GetParagraphFormat().SetStretched(false);
			document.GetParagraphFormat().SetAutoFit(false);
			document.GetParagraphFormat().SetFontSize(0.0);
			document.GetParagraphFormat().SetWidth(0.0);
			SheetLayout.ApplyTextOverflow(sheet, document, setup.GetLimit());
			Span2 bounds = SheetLayout.ComputeBounds(sheet, setup.GetLimit());
			options.GetRegions().Add(0, bounds);
			Size size = SheetLayout.MeasureRegion(sheet, setup.GetLimit());
			// Item1 holds column widths indexed by offset from the first bounded column; Item2
			// holds row heights indexed by absolute row, as their use below shows.
			Tuple<Dictionary<int, double>, Dictionary<int, double>> trackSizes = SheetLayout.ComputeTrackSizes(sheet, setup.GetLimit(), 1.0);
			options.SetTrackSizes(trackSizes);
			SizeD contentSize = HeaderFooterRenderer.ComputeContentSize(setup, UnitKind.Point);
			// A region stored under key 0 applies to every sheet and takes precedence over a
			// region keyed by the current sheet's number.
			if (setup.Regions.ContainsKey(0))
			{
				HideOutsideRegion(sheet, setup.Regions[0].FirstRow, setup.Regions[0].FirstColumn, setup.Regions[0].LastRow, setup.Regions[0].LastColumn, bounds.GetStart().GetRow(), bounds.GetEnd().GetRow(), bounds.GetStart().GetColumn(), bounds.GetEnd().GetColumn());
			}
			else if (setup.Regions.ContainsKey(sheetNumber - 1))
			{
				HideOutsideRegion(sheet, setup.Regions[sheetNumber - 1].FirstRow, setup.Regions[sheetNumber - 1].FirstColumn, setup.Regions[sheetNumber - 1].LastRow, setup.Regions[sheetNumber - 1].LastColumn, bounds.GetStart().GetRow(), bounds.GetEnd().GetRow(), bounds.GetStart().GetColumn(), bounds.GetEnd().GetColumn());
			}
			RootGroup page = new RootGroup(document);
			page.FillStyleValue().GetPageMargins().SetLeft(setup.GetMargins().GetLeft());
			page.FillStyleValue().GetPageMargins().SetRight(setup.GetMargins().GetRight());
			page.FillStyleValue().GetPageMargins().SetBottom(setup.GetMargins().GetBottom());
			page.FillStyleValue().GetPageMargins().SetTop(setup.GetMargins().GetTop());
			// The header/footer receives the workbook file name without its extension.
			HeaderFooterRenderer.RenderHeaderFooter(page.Groups(), sheet.GetSheetView(), document, contentSize, scale, Path.GetFileNameWithoutExtension(workbook.filePath));
			HeaderFooterRenderer.SavePageSetup(page, setup);
			AddEmptyParagraph(page);
			options.GetGroups().Add(page);
			SequenceNode table = new SequenceNode(document);
			// Binding stays disabled unless the finished table ends up with exactly one row.
			table.Binding().SetEnabled(false);
			// The default row height is treated as a pixel value and converted to points. It is
			// compared exactly with each row's height below.
			double defaultRowHeight = UnitConverter2.ConvertUnits(sheet.GetDefaultRowPoints() * 1.33, UnitKind.Pixel, UnitKind.Point);
			Dictionary<int, List<SceneNode2>> pictures = null;
			// Pictures are gathered per row index, and only when the sheet has cells; otherwise
			// the map stays null and no pictures are placed.
			if (sheet.GetCells().GetCount() > 0)
			{
				pictures = helper.Drawings().RenderByRow(sheet, options, scale, setup);
			}
			// size is the measured region, so its Height and Width serve as exclusive upper row
			// and column indexes.
			for (int row = bounds.GetStart().GetRow(); row < size.Height; row++)
			{
				if (sheet.GetRows()[row].IsHidden())
				{
					continue;
				}
				ContainerNode tableRow = new ContainerNode(document);
				bool hasContent = false;
				for (int column = bounds.GetStart().GetColumn(); column < size.Width; column++)
				{
					if (sheet.GetColumns()[column].IsHidden())
					{
						continue;
					}
					CellRange merged = null;
					// MeasureCell fills merged when the cell starts a merge. A non-positive span
					// marks a cell covered by another merge, and such cells are skipped.
					Size span = RegionCalculator.MeasureCell(sheet, new CellPosition(column, row), ref merged);
					if (span.Width <= 0 || span.Height <= 0)
					{
						continue;
					}
					GroupNode2 cell = new GroupNode2(document);
					if (CellFormatter.BuildCell(sheet.GetSelection().GetCell(row, column), cell, scale, row, column) != null)
					{
						hasContent = true;
					}
					if (merged != null)
					{
						// Hidden columns inside the merge are not counted. Example: a three-column
						// merge with one hidden column gets a column count of 2.
						int columnCount = merged.ColumnCount();
						for (int k = column; k <= column + merged.ColumnCount() - 1; k++)
						{
							if (sheet.GetColumns()[k].IsHidden())
							{
								columnCount--;
							}
						}
						cell.SetColumnCount(columnCount);
						cell.SetRowCount(merged.RowCount());
					}
					// For a merged cell, the right-edge borders are taken from the last cell the
					// merge covers.
					CellFormatter.ApplyBorders(((Renderer)sheet.GetSelection().GetCell(row, column)).Font().Borders(), cell.GetAppearance().GetBorders(), (merged != null && merged.ColumnCount() > 0) ? ((Renderer)sheet.GetSelection().GetCell(row, column + merged.ColumnCount() - 1)).Font().Borders() : null, scale);
					cell.GetAppearance().SetWidth(new Alignment(trackSizes.Item1[column - bounds.GetStart().GetColumn()] * scale, LengthUnit.Point));
					// When the region is one row tall, a merged cell's width is the sum of its
					// columns. Example: widths 40 and 60 at scale 0.5 give 50 points.
					if (merged != null && size.Height == 1)
					{
						double width = 0.0;
						for (int l = 0; l < merged.ColumnCount(); l++)
						{
							width += trackSizes.Item1[column - bounds.GetStart().GetColumn() + l];
						}
						cell.GetAppearance().SetWidth(new Alignment(width * scale, LengthUnit.Point));
					}
					// Pictures for a row are inserted at the start of that row's cell in column 0.
					if (column == 0 && pictures != null && pictures.TryGetValue(row, out var rowPictures))
					{
						foreach (SceneNode2 picture in rowPictures)
						{
							((TreeNode2)cell).Range().GetStart().Insert(((TreeNode2)picture).Range());
						}
					}
					tableRow.Context2().Add(cell);
					// Skips the columns the cell spans. Example: a span width of 3 at column 2
					// makes the loop continue at column 5.
					column += span.Width - 1;
				}
				double rowHeight = trackSizes.Item2[row];
				// A row at the default height that has content gets a minimum height so the
				// content can grow it; every other row gets an exact height.
				if (rowHeight == defaultRowHeight && hasContent)
				{
					tableRow.GetChildList().SetHeight(new MeasureValue(rowHeight * scale, CellKind.AtLeast));
				}
				else
				{
					tableRow.GetChildList().SetHeight(new MeasureValue(rowHeight * scale, CellKind.Exact));
				}
				// When a page break falls on this row, the current table and page are closed
				// before the row is added, so the row opens the new page's table. The new page
				// copies the old page's groups. Only the first matching break is acted on.
				if (setup.GetMode() == OutputFormat2.Paginated)
				{
					foreach (object pageBreak in sheet.GetPrintSetup())
					{
						if (((BoundedCounter)pageBreak).GetValue() == row)
						{
							page.Items().Add(table);
							document.Context2().Add(page);
							KeyedItemList groups = page.Groups();
							page = new RootGroup(document);
							page.FillStyleValue().GetPageMargins().SetLeft(setup.GetMargins().GetLeft());
							page.FillStyleValue().GetPageMargins().SetRight(setup.GetMargins().GetRight());
							page.FillStyleValue().GetPageMargins().SetBottom(setup.GetMargins().GetBottom());
							page.FillStyleValue().GetPageMargins().SetTop(setup.GetMargins().GetTop());
							foreach (ItemGroup2 group in groups)
							{
								page.Groups().Add(group.Ancestors(true));
							}
							HeaderFooterRenderer.SavePageSetup(page, setup);
							AddEmptyParagraph(page);
							options.GetGroups().Add(page);
							table = new SequenceNode(document);
							table.Binding().SetEnabled(false);
							break;
						}
					}
				}
				table.Items().Add(tableRow);
			}
			// A table holding exactly one row has its binding enabled.
			if (table.Items().Count == 1)
			{
				table.Binding().SetEnabled(true);
			}
			// The last table of the sheet is appended with its page, including pages opened by
			// breaks.
			page.Items().Add(table);
			document.Context2().Add(page);
		}
		return true;
	}

	private void ApplyConditionalFormats(Worksheet sheet)
	{
		// Rules run from highest priority number to lowest. Later rules overwrite font and
		// placement settings, but borders are only filled on empty sides. Example: priorities 1,
		// 2, 3 run as 3, 2, 1.
		foreach (FormatRule rule in ((IEnumerable<FormatRule>)sheet.Drawings).OrderBy((FormatRule r) => r.GetPriority()).Reverse().ToList())
		{
			if (rule.GetKind() == RuleKind.None)
			{
				continue;
			}
			// Shifting by zero only detects whether the formula has any relative reference; the
			// shifted text is discarded.
			bool isRelative = ShiftFormula(rule.GetFormula(), 0, 0, out _);
			// An expression without relative references is evaluated once. If its result differs
			// from the expected string, the whole rule is skipped; otherwise every cell in its
			// ranges is styled through the Expression case.
			if (rule.GetKind() == RuleKind.Expression && !isRelative)
			{
				// ActiveCellKeys is reset before every evaluation so no state carries over between
				// formulas.
				FormulaEvaluator.ActiveCellKeys = new List<string>();
				if (new FormulaEvaluator(sheet, EmbeddedStrings.GetString(-1352006290) + rule.GetFormula() + EmbeddedStrings.GetString(-1352006299), 0, 0).Evaluate(-1, false).ToString() != EmbeddedStrings.GetString(-1351913231))
				{
					continue;
				}
			}
			FormulaEvaluator.ActiveCellKeys = new List<string>();
			string firstValue = new FormulaEvaluator(sheet, EmbeddedStrings.GetString(-1352010006) + rule.GetFormula(), 0, 0).Evaluate(-1, false).ToString();
			// secondValue keeps this embedded default unless the rule has a second formula.
			string secondValue = EmbeddedStrings.GetString(-1352035380);
			if (rule.GetSecondFormula() != null)
			{
				FormulaEvaluator.ActiveCellKeys = new List<string>();
				secondValue = new FormulaEvaluator(sheet, EmbeddedStrings.GetString(-1352010006) + rule.GetSecondFormula(), 0, 0).Evaluate(-1, false).ToString();
			}
			foreach (var (rangeStart, rangeEnd) in rule.Ranges)
			{
				int startRow = 0;
				int startColumn = 0;
				CellRange.ParseAddress(rangeStart, out startRow, out startColumn);
				int endRow;
				int endColumn;
				// Equal start and end addresses mean a single-cell range.
				if (rangeStart == rangeEnd)
				{
					endRow = startRow;
					endColumn = startColumn;
				}
				else
				{
					CellRange.ParseAddress(rangeEnd, out endRow, out endColumn);
				}
				for (int i = startRow; i <= endRow; i++)
				{
					for (int j = startColumn; j <= endColumn; j++)
					{
						if (rule.GetKind() == RuleKind.Expression && isRelative)
						{
							// Relative parts move by the cell's offset from the range start and
							// $-fixed parts stay. Example: the cell one row below the range start
							// shifts a relative row by 1.
							ShiftFormula(rule.GetFormula(), i - startRow, j - startColumn, out var cellFormula);
							FormulaEvaluator.ActiveCellKeys = new List<string>();
							if (new FormulaEvaluator(sheet, EmbeddedStrings.GetString(-1352006290) + cellFormula + EmbeddedStrings.GetString(-1352006299), 0, 0).Evaluate(-1, false).ToString() == EmbeddedStrings.GetString(-1351913231))
							{
								ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
							}
							continue;
						}
						switch (rule.GetKind())
						{
						case RuleKind.CellValue:
						{
							FormulaEvaluator.ActiveCellKeys = new List<string>();
							// Row and column are passed one-based, hence the +1.
							object value = FormulaEvaluator.GetCellValue(i + 1, j + 1, sheet);
							switch (rule.GetOperator())
							{
							case Comparison2.Equal:
								// A null cell value is compared as an empty string.
								value = ((value == null) ? string.Empty : value);
								// Double quotes are trimmed from the evaluated value, so a quoted
								// text constant matches the cell's plain text.
								if (value.ToString() == firstValue.Trim('"'))
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							case Comparison2.NotEqual:
								value = ((value == null) ? string.Empty : value);
								if (value.ToString() != firstValue.Trim('"'))
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							case Comparison2.GreaterThan:
							{
								value = ((value == null) ? string.Empty : value);
								// Numeric comparisons style a cell only when both the cell text
								// and the bound parse as decimal under the current culture.
								if (decimal.TryParse(value.ToString(), out var number) && decimal.TryParse(firstValue, out var limit) && number > limit)
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							}
							case Comparison2.GreaterOrEqual:
							{
								value = ((value == null) ? string.Empty : value);
								if (decimal.TryParse(value.ToString(), out var number) && decimal.TryParse(firstValue, out var limit) && number >= limit)
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							}
							case Comparison2.LessThan:
							{
								value = ((value == null) ? string.Empty : value);
								if (decimal.TryParse(value.ToString(), out var number) && decimal.TryParse(firstValue, out var limit) && number < limit)
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							}
							case Comparison2.LessOrEqual:
							{
								value = ((value == null) ? string.Empty : value);
								if (decimal.TryParse(value.ToString(), out var number) && decimal.TryParse(firstValue, out var limit) && number <= limit)
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							}
							case Comparison2.Between:
							{
								value = ((value == null) ? string.Empty : value);
								if (!decimal.TryParse(value.ToString(), out var number) || !decimal.TryParse(firstValue, out var firstBound) || !decimal.TryParse(secondValue, out var secondBound))
								{
									break;
								}
								// Between is inclusive and accepts bounds in either order.
								// Example: first 10, second 5, value 7 satisfies 7 <= 10 and 7 >=
								// 5.
								if (firstBound >= secondBound && number <= firstBound && number >= secondBound)
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								if (firstBound < secondBound && number >= firstBound && number <= secondBound)
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							}
							case Comparison2.NotBetween:
							{
								value = ((value == null) ? string.Empty : value);
								// For NotBetween a non-numeric cell value is always styled, while
								// unparseable bounds style nothing.
								if (decimal.TryParse(value.ToString(), out var number))
								{
									if (!decimal.TryParse(firstValue, out var firstBound) || !decimal.TryParse(secondValue, out var secondBound))
									{
										break;
									}
									if (firstBound >= secondBound && (number > firstBound || number < secondBound))
									{
										ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
									}
									if (firstBound < secondBound && (number < firstBound || number > secondBound))
									{
										ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
									}
								}
								else
								{
									ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
								}
								break;
							}
							default:
								break;
							}
							break;
						}
						case RuleKind.Expression:
							ApplyCellStyle(sheet.GetSelection().GetCell(i, j), rule.GetStyleIndex());
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the formula with each cell reference rebuilt through FormatAddress and relative parts
	/// offset. Spaces and non-reference tokens are copied unchanged. Returns true if any reference
	/// had a relative row or column: "$A$1" gives false, "A$1" gives true.
	/// </summary>
	private bool ShiftFormula(string formula, int rowOffset, int columnOffset, out string shifted)
	{
		bool result = false;
		int position = 0;
		shifted = string.Empty;
		while (position < formula.Length)
		{
			if (formula[position] == ' ')
			{
				shifted += ' ';
				position++;
				continue;
			}
			string token = ReadToken(formula, position);
			if (TryParseReference(token, out var row, out var column, out var rowRelative, out var columnRelative))
			{
				if (rowRelative || columnRelative)
				{
					result = true;
				}
				shifted = shifted + CellRange.FormatAddress(row - 1 + (rowRelative ? rowOffset : 0), column - 1 + (columnRelative ? columnOffset : 0));
			}
			else
			{
				shifted += token;
				// When a token starts with a double quote, an extra embedded string is appended
				// and position moves one step past the token's length.
				if (token[0] == '"')
				{
					shifted += EmbeddedStrings.GetString(-1352068081);
					position++;
				}
			}
			position += token.Length;
		}
		return result;
	}

	/// <summary>
	/// Letters A to Z build the column in base 26 (A=1, Z=26, AA=27) and digits build the row.
	/// Example "$B$12": the first $ fixes the column, B gives column 2, the second $ fixes the row,
	/// and 12 is read as the row. Lowercase letters, digits before letters and a missing row make
	/// it fail, so a name like "SUM" is rejected.
	/// </summary>
	private bool TryParseReference(string reference, out int row, out int column, out bool rowRelative, out bool columnRelative)
	{
		rowRelative = (columnRelative = true);
		row = 0;
		column = 0;
		bool inDigits = false;
		bool sawDollar = false;
		string text = reference;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (inDigits)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
				row = row * 10 + (c - 48);
				continue;
			}
			if (c == '$')
			{
				// A $ after letters, or a second $, fixes the row and switches to reading digits.
				if (sawDollar || column != 0)
				{
					rowRelative = false;
					inDigits = true;
				}
				else
				{
					columnRelative = false;
					sawDollar = true;
				}
				continue;
			}
			if (c >= '0' && c <= '9')
			{
				if (column == 0)
				{
					return false;
				}
				inDigits = true;
				row = row * 10 + (c - 48);
				continue;
			}
			if (c < 'A' || c > 'Z')
			{
				return false;
			}
			column = column * 26 + (c - 64);
		}
		if (row == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the next token from index, skipping leading spaces. Quoted strings and quoted sheet
	/// names are read whole, text before '!' becomes a prefixed sheet token, and separators and
	/// operators are single characters. Null is returned when only the end of the formula remains.
	/// </summary>
	private string ReadToken(string formula, int index)
	{
		string text = string.Empty;
		while (true)
		{
			if (index >= formula.Length)
			{
				if (!(text != string.Empty))
				{
					return null;
				}
				return text;
			}
			if (formula[index] == '"')
			{
				if (text != string.Empty)
				{
					return text;
				}
				index++;
				text += EmbeddedStrings.GetString(-1352068081);
				while (formula[index] != '"')
				{
					text += formula[index++];
				}
				index++;
				return text;
			}
			if (formula[index] == '\'')
			{
				if (text != string.Empty)
				{
					return text;
				}
				index++;
				while (formula[index] != '\'')
				{
					text += formula[index++];
					// Inside a quoted sheet name, reaching a separator ends the token early with a
					// prefix.
					if (IsSeparator(formula[index]))
					{
						return EmbeddedStrings.GetString(-1351881717) + text;
					}
				}
				index++;
				if (formula[index] == '!')
				{
					index++;
					return EmbeddedStrings.GetString(-1351913360) + text;
				}
			}
			if (formula[index] == '!')
			{
				index++;
				return EmbeddedStrings.GetString(-1351913360) + text;
			}
			if (formula[index] == ' ')
			{
				if (text != string.Empty)
				{
					return text;
				}
				index++;
				continue;
			}
			if (formula.Length <= index)
			{
				return text;
			}
			if (IsSeparator(formula[index]) || IsOperator(formula[index]))
			{
				if (text != string.Empty)
				{
					return text;
				}
				text = formula[index].ToString();
				// A one-character operator absorbs a following '=' or '>' only when it matches one
				// of the embedded strings checked here.
				if (formula.Length - 1 > index && formula[index + 1] == '=' && (text == EmbeddedStrings.GetString(-1352011453) || text == EmbeddedStrings.GetString(-1351913285)))
				{
					text += EmbeddedStrings.GetString(-1352010006);
					index++;
				}
				if (formula.Length - 1 > index && formula[index + 1] == '>' && text == EmbeddedStrings.GetString(-1351913285))
				{
					text += EmbeddedStrings.GetString(-1352011453);
					index++;
				}
				return text;
			}
			text += formula[index];
			index++;
		}
	}

	private bool IsOperator(char c)
	{
		switch (c)
		{
		case '>':
		case '<':
		case '*':
		case '/':
		case '+':
		case '-':
		case '&':
		case '^':
		case '=':
			return true;
		default:
			return false;
		}
	}

	private bool IsSeparator(char c)
	{
		switch (c)
		{
		case '(':
		case ')':
		case '[':
		case ']':
		case ',':
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The first row uses StartIndex when it is above -1, the last row uses ParentIndex, and the
	/// rows between use EndIndex. Example, rows 3 to 5: 3 gets StartIndex, 5 gets ParentIndex and 4
	/// gets EndIndex. Without a matching entry the table style applier is used.
	/// </summary>
	private void ApplyDefinedNameStyle(DefinedName definedName)
	{
		Worksheet sheet = definedName.GetSheet();
		LookupEntry entry = null;
		if (definedName.StyleName != null)
		{
			foreach (LookupEntry candidate in sheet.GetStyleTable().extraParts)
			{
				if (definedName.StyleName == candidate.Name)
				{
					entry = candidate;
					break;
				}
			}
		}
		if (entry != null)
		{
			for (int i = definedName.Range.FirstRow(); i <= definedName.Range.LastRow(); i++)
			{
				for (int j = definedName.Range.FirstColumn(); j <= definedName.Range.LastColumn(); j++)
				{
					// If the first row's index is absent, that row falls through to the last-row
					// or middle-row branch.
					if (i == definedName.Range.FirstRow() && entry.StartIndex > -1)
					{
						ApplyCellStyle(sheet.GetSelection().GetCell(i, j), entry.StartIndex);
					}
					else if (definedName.Range.LastRow() == i && entry.ParentIndex != -1)
					{
						ApplyCellStyle(sheet.GetSelection().GetCell(i, j), entry.ParentIndex);
					}
					else if (entry.EndIndex != -1)
					{
						ApplyCellStyle(sheet.GetSelection().GetCell(i, j), entry.EndIndex);
					}
				}
			}
		}
		else
		{
			TableStyleApplier.ApplyTableStyle(definedName);
		}
	}

	/// <summary>
	/// Each style property is copied only when its paired flag is set, so unset parts leave the
	/// cell unchanged; a null style changes nothing.
	/// </summary>
	private void ApplyCellStyle(Cell cell, int styleIndex)
	{
		TextStyle2 style = ((Renderer)cell).Context().GetParentBook().GetStyleCollection().Styles[styleIndex];
		if (style == null)
		{
			return;
		}
		if (style.Strikethrough())
		{
			((Renderer)cell).Font().TextFont().SetSize((double)style.Spacing());
		}
		if (style.header != StrokeStyle.Default)
		{
			((Renderer)cell).Font().TextFont().SetColor(style.header.GetColor());
		}
		if (style.Hyphenated())
		{
			((Renderer)cell).Font().TextFont().SetWrapped(style.Wrapped());
		}
		if (style.Locked())
		{
			((Renderer)cell).Font().TextFont().SetEnabled(style.Enabled());
		}
		if (style.Bulleted())
		{
			((Renderer)cell).Font().TextFont().SetFontName(style.FontName());
		}
		if (style.Underlined())
		{
			((Renderer)cell).Font().TextFont().SetFontWeight(style.FontWeight());
		}
		if (style.Italic())
		{
			((Renderer)cell).Font().TextFont().SetAlignment(style.Alignment());
		}
		if (style.Expanded())
		{
			((Renderer)cell).Font().TextFont().SetWeight(style.Selected() ? 700 : 400);
		}
		if (style.Embossed())
		{
			((Renderer)cell).Font().SetOutlined(style.Outlined());
		}
		if (style.Indented())
		{
			((Renderer)cell).Font().Placement().SetAnchor(style.Anchor());
		}
		if (style.body != StrokeStyle.Default)
		{
			((Renderer)cell).Font().Placement().SetBodyColor(style.body.GetColor());
		}
		if (style.footer != StrokeStyle.Default)
		{
			((Renderer)cell).Font().Placement().SetFooterColor(style.footer.GetColor());
		}
		// Without its own footer color, a Solid-anchored cell takes the body color. The anchor may
		// have just been set by this same style.
		if (style.footer == StrokeStyle.Default && style.body != StrokeStyle.Default && ((Renderer)cell).Font().Placement().GetAnchor() == AnchorKind.Solid)
		{
			((Renderer)cell).Font().Placement().SetFooterColor(style.body.GetColor());
		}
		if (style.Pinned())
		{
			((Renderer)cell).Font().SetCategory(style.Category());
		}
		if (style.Numbered())
		{
			((Renderer)cell).Font().SetLevel(style.Level());
		}
		if (style.Capitalized())
		{
			((Renderer)cell).Font().SetBreakable(style.Breakable());
		}
		if (style.Reversed())
		{
			((Renderer)cell).Font().SetOrder(style.Order());
		}
		if (style.Collapsed())
		{
			((Renderer)cell).Font().SetJustification(style.Justification());
		}
		if (style.Shadowed())
		{
			((Renderer)cell).Font().SetKerned(style.Kerned());
		}
		// A style without an owner sets no borders.
		if (style.owner == null)
		{
			return;
		}
		// Colors and Styles are read in the order top, bottom, left, right. A side is set only
		// when its bit is present and the cell has no line style there yet.
		if ((style.owner.Sides & BorderEdges.Top) != 0 && ((Renderer)cell).Font().Borders()[BorderSide2.Top].GetLineStyle() == default)
		{
			((Renderer)cell).Font().Borders()[BorderSide2.Top].Set(style.owner.Colors[0], style.owner.Styles[0]);
		}
		if ((style.owner.Sides & BorderEdges.Bottom) != 0 && ((Renderer)cell).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == default)
		{
			((Renderer)cell).Font().Borders()[BorderSide2.Bottom].Set(style.owner.Colors[1], style.owner.Styles[1]);
		}
		if ((style.owner.Sides & BorderEdges.Left) != 0 && ((Renderer)cell).Font().Borders()[BorderSide2.Left].GetLineStyle() == default)
		{
			((Renderer)cell).Font().Borders()[BorderSide2.Left].Set(style.owner.Colors[2], style.owner.Styles[2]);
		}
		if ((style.owner.Sides & BorderEdges.Right) != 0 && ((Renderer)cell).Font().Borders()[BorderSide2.Right].GetLineStyle() == default)
		{
			((Renderer)cell).Font().Borders()[BorderSide2.Right].Set(style.owner.Colors[3], style.owner.Styles[3]);
		}
	}

	/// <summary>
	/// Marks rows and columns inside the bounds but outside the inclusive region as hidden on the
	/// sheet itself, so the row and column loops skip them. Example: region rows 2 to 4 within
	/// bounds 0 to 6 hides rows 0, 1, 5 and 6.
	/// </summary>
	private void HideOutsideRegion(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, int startRow, int endRow, int startColumn, int endColumn)
	{
		for (int i = startRow; i <= endRow; i++)
		{
			if (i < firstRow || i > lastRow)
			{
				((ScopedValue)sheet.GetRows()[i]).SetHidden(true);
			}
		}
		for (int j = startColumn; j <= endColumn; j++)
		{
			if (j < firstColumn || j > lastColumn)
			{
				((ScopedValue)sheet.GetColumns()[j]).SetHidden(true);
			}
		}
	}

	/// <summary>
	/// Appends a hidden run with empty text to the page's items. Both callers run it before the
	/// page's table is added, so the paragraph comes first on the page.
	/// </summary>
	private void AddEmptyParagraph(RootGroup page)
	{
		CacheSettings runStyle = new CacheSettings();
		runStyle.SetHidden(true);
		runStyle.SetInterval(1.0);
		ControlNode paragraph = new ControlNode(((TreeNode2)page).Context2());
		ObjectStyle paragraphStyle = new ObjectStyle();
		paragraphStyle.SetUnit(AlignmentMode.Multiple);
		paragraphStyle.SetScale(1.0);
		paragraph.SetPrimaryLink(paragraphStyle);
		paragraph.Context2().Add(new TextRun5(((TreeNode2)page).Context2(), string.Empty, runStyle));
		page.Items().Add(paragraph);
	}
}
