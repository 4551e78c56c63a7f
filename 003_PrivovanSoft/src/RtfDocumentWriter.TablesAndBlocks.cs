/*
 * Writes a document's tables, table-of-entries fields, list item labels and block sequences as RTF
 * control words, using the Append helpers of the writer base. WriteBlocks dispatches: it writes
 * paragraphs in place and hands tables, fields and content controls to their own writers, which
 * call back into WriteBlocks for their contents, so table depth and table-style formats pass down
 * through that recursion. WriteTable measures the grid, asks the layout engine for column widths,
 * and then emits each row's cells followed by its row definition. Paragraph list numbers come from
 * the writer's listFormats collection, and styleIndices must already hold every table style in
 * use. AssignZOrder renumbers floating shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

internal sealed partial class RtfDocumentWriter : RtfWriterBase
{
	/// <summary>
	/// Writes one table, with depth 1 for a top-level table and higher values for tables nested in
	/// cells (WriteBlocks passes depth + 1). It works in three stages: count the grid columns, turn
	/// the layout widths into cumulative right edges in twips, then emit every row. Each row is
	/// written as its cell contents first and its row definition second; top-level rows also get
	/// the definition before their cells.
	/// </summary>
	private void WriteTable(Table table, int depth)
	{
		// Keyed by the grid column where a vertically merged cell starts; the value holds the
		// first row index that is no longer covered and the column span to reuse in the covered
		// rows.
		Dictionary<int, int[]> verticalSpans = new Dictionary<int, int[]>();
		int gridColumnCount = 0;
		int rowNumber = 0;
		foreach (TableRow countedRow in table.Rows)
		{
			// Each row starts at its GridBefore offset, so leading skipped grid columns count
			// toward the grid width.
			int column = countedRow.RowFormat.GridBefore;
			foreach (TableCell countedCell in countedRow.Cells)
			{
				int span = countedCell.ColumnSpan;
				int[] spanInfo;
				// Example: row 0 has a cell at column 0 with RowSpan 2 and ColumnSpan 2, stored as
				// {2, 2}; in row 1 the cell at column 0 advances the column by 2 even if its own
				// ColumnSpan is 1, since 1 < 2.
				if (verticalSpans.TryGetValue(column, out spanInfo) && rowNumber < spanInfo[0])
				{
					span = spanInfo[1];
				}
				if (countedCell.RowSpan > 1)
				{
					verticalSpans[column] = new int[] { rowNumber + countedCell.RowSpan, span };
				}
				column += span;
			}
			// The widest row sets the grid size, and columnEdges gets exactly this many slots.
			gridColumnCount = Math.Max(gridColumnCount, column);
			rowNumber++;
		}

		int[] columnEdges = new int[gridColumnCount];
		// The scope serves as the context's Analyzer and is disposed once the whole table has been
		// written.
		using (ContextScope scope = new ContextScope())
		{
			// A fresh context based on the first section, with default options and empty maps, is
			// built only to measure this table.
			PaginationContext context = new PaginationContext
			{
				Document = document,
				Options = new PaginatorOptions(),
				Layout = new PageLayout(document),
				CurrentSection = document.Sections[0],
				TabStopMap = new Dictionary<TabStopCollection, TabStop[]>(),
				BorderMap = new Dictionary<MultipleBorders, SingleBorder[]>(),
				ParagraphStyles = new Dictionary<Format, TextStyle>(),
				CharacterStyles = new Dictionary<Format, ParagraphStyle2>(),
				ListStyles = new Dictionary<Format, ListLevelProperties>(),
				TableStyles = new Dictionary<Format, CellFormat>(),
				ImageStyles = new Dictionary<Format, TableRowOptions>(),
				ShapeStyles = new Dictionary<Format, TableFormat2>(),
				Analyzer = scope
			};
			// A section block holding one container sized to the first section's page, in points,
			// gives the table layout a parent to measure against.
			SectionBlock sectionBlock = new SectionBlock(context.Layout, document.Sections[0]);
			ColumnSeparatorElement2 container = new ColumnSeparatorElement2(sectionBlock);
			sectionBlock.AppendChild(container);
			((LayoutNode)container).Bounds = new Rectangle(0d, 0d, document.Sections[0].PageSetup.PageWidth, document.Sections[0].PageSetup.PageHeight, LengthUnit.Point);
			TableLayout tableLayout = new TableLayout(container, table, context);
			// Widths come back in points, one per column the layout found; there may be fewer than
			// gridColumnCount.
			double[] columnWidths = tableLayout.ComputeColumnWidths(context.Clone());

			// Edges are running sums in twips, 20 per point. Example: widths {72, 0} give edges
			// {1440, 1460}, because a zero width is raised to 1 point so every column keeps a
			// nonzero width; grid columns past the computed widths get 20 twips each.
			int edge = 0;
			for (int i = 0; i < gridColumnCount; i++)
			{
				if (i < columnWidths.Length)
				{
					columnEdges[i] = edge + (int)LengthUnitConverter.Convert(columnWidths[i] == 0d ? 1d : columnWidths[i], LengthUnit.Point, LengthUnit.Twip);
				}
				else
				{
					columnEdges[i] = edge + 20;
				}
				edge = columnEdges[i];
			}
			// ApplyColumnWidths receives the same point widths that were used for the edges.
			this.ApplyColumnWidths(table, columnWidths);

			// These keep their defaults unless the table has a style with options set;
			// styleOptions then stays None, so the per-cell code never reads the null
			// conditionalFormats or formatTypes.
			TableStyleOptions styleOptions = TableStyleOptions.None;
			TableStyleFormatCollection conditionalFormats = null;
			TableStyleFormatType[] formatTypes = null;
			int? styleIndex = null;
			int rowOffset = 0;
			int columnOffset = 0;
			int rowBandSize = 0;
			int columnBandSize = 0;
			if (table.TableFormat.Style != null)
			{
				styleOptions = table.TableFormat.StyleOptions;
				if ((int)styleOptions > 0)
				{
					rowBandSize = table.TableFormat.Style.TableFormat.RowBandSize;
					columnBandSize = table.TableFormat.Style.TableFormat.ColumnBandSize;
					// The dictionary indexer requires the table's style to be registered in
					// styleIndices before the table is written.
					styleIndex = this.styleIndices[table.TableFormat.Style];
					conditionalFormats = table.TableFormat.Style.ConditionalFormats;
					// One array is reused for every cell, and formatCount tracks how many entries
					// are live; twelve slots leave room for every type the per-cell checks can
					// add.
					formatTypes = new TableStyleFormatType[12];
					// When the first row has its own conditional format, rowOffset of -1 shifts
					// banding so the header row is excluded and row 1 becomes band row 0.
					if ((styleOptions & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow)
					{
						if (conditionalFormats.Contains(TableStyleFormatType.FirstRow) || conditionalFormats.Contains(TableStyleFormatType.TopLeftCell) || conditionalFormats.Contains(TableStyleFormatType.TopRightCell))
						{
							rowOffset = -1;
						}
					}
					// The same shift applies to columns, so a styled first column is left out of
					// column banding.
					if ((styleOptions & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn)
					{
						if (conditionalFormats.Contains(TableStyleFormatType.FirstColumn) || conditionalFormats.Contains(TableStyleFormatType.TopLeftCell) || conditionalFormats.Contains(TableStyleFormatType.BottomLeftCell))
						{
							columnOffset = -1;
						}
					}
				}
			}

			// lastRow is -1 for a table with no rows, so the row loop writes nothing.
			int lastRow = table.Rows.Count - 1;
			// Keyed by the grid position just before a vertically merged cell; the value holds
			// that starting cell and the last row index it covers. Entries are added when the
			// start row's definition is written and are removed in the definition of the last
			// covered row.
			Dictionary<int, object[]> mergedCells = new Dictionary<int, object[]>();
			for (int rowIndex = 0; rowIndex <= lastRow; rowIndex++)
			{
				TableRow row = table.Rows[rowIndex];
				int lastCell = row.Cells.Count - 1;
				// Top-level rows get the row definition before their cells as well as after;
				// nested rows only get the trailing one.
				if (depth == 1)
				{
					this.AppendNewLine();
					this.AppendControlWord(StringTable.Z(-1806937878));
					this.AppendControlWordValue(StringTable.Z(-1806938256), rowIndex);
					// The second value is one lower than the row index when rowOffset is -1.
					this.AppendControlWordValue(StringTable.Z(-1806938267), rowIndex + rowOffset);
					if (rowIndex == lastRow)
					{
						this.AppendControlWord(StringTable.Z(-1806950005));
					}
					this.AppendControlWord(StringTable.Z(-1806938282));
					if (row.RowFormat.GridBefore > 0)
					{
						// For a row that skips grid columns, the left offset is the right edge of
						// the last skipped column.
						this.AppendControlWordValue(StringTable.Z(-1806946749), columnEdges[row.RowFormat.GridBefore - 1]);
					}
					this.AppendTableFormat(table.TableFormat, false);
					if (rowBandSize > 0)
					{
						this.AppendControlWordValue(StringTable.Z(-1806950268), rowBandSize);
					}
					if (columnBandSize > 0)
					{
						this.AppendControlWordValue(StringTable.Z(-1806950156), columnBandSize);
					}
					this.AppendTableRowFormat(row.RowFormat);
					// Grid positions start at GridBefore - 1 and grow by each cell's ColumnSpan,
					// so after each cell the value indexes that cell's right edge. Example:
					// GridBefore 0 and ColumnSpan 2 give -1 + 2 = 1, the edge after the second
					// grid column.
					int headerGrid = row.RowFormat.GridBefore - 1;
					for (int cellIndex = 0; cellIndex <= lastCell; cellIndex++)
					{
						this.AppendNewLine();
						TableCell headerCell = row.Cells[cellIndex];
						object[] headerMerged;
						// A cell under an active vertical merge writes the continuation word and
						// its own format, but takes its span from the merge's starting cell so the
						// grid stays aligned.
						if (mergedCells.TryGetValue(headerGrid, out headerMerged))
						{
							this.AppendControlWord(StringTable.Z(-1806947276));
							this.AppendTableCellFormat(headerCell.CellFormat, false);
							headerCell = (TableCell)headerMerged[0];
						}
						else
						{
							// Registering here, before the row's contents, lets the content loop
							// below tell the starting cell, which is the same instance, apart from
							// the cells it covers.
							if (headerCell.RowSpan > 1)
							{
								mergedCells[headerGrid] = new object[] { headerCell, rowIndex + headerCell.RowSpan - 1 };
								this.AppendControlWord(StringTable.Z(-1806947135));
							}
							this.AppendTableCellFormat(headerCell.CellFormat, false);
						}
						headerGrid += headerCell.ColumnSpan;
						this.AppendControlWordValue(StringTable.Z(-1806946724), columnEdges[headerGrid]);
					}
				}

				int contentGrid = row.RowFormat.GridBefore - 1;
				for (int cellIndex = 0; cellIndex <= lastCell; cellIndex++)
				{
					this.AppendNewLine();
					// Conditional format types are collected per cell into the shared formatTypes
					// array, and WriteBlocks emits them for each paragraph in the cell. A corner
					// format needs both its row and its column option, e.g. TopLeftCell only when
					// FirstRow and FirstColumn are both on.
					int formatCount = 0;
					if ((int)styleOptions > 0)
					{
						if (cellIndex == 0 && rowIndex == 0 && (styleOptions & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn && (styleOptions & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow && conditionalFormats.Contains(TableStyleFormatType.TopLeftCell))
						{
							formatTypes[formatCount++] = TableStyleFormatType.TopLeftCell;
						}
						if (cellIndex == lastCell && rowIndex == 0 && (styleOptions & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn && (styleOptions & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow && conditionalFormats.Contains(TableStyleFormatType.TopRightCell))
						{
							formatTypes[formatCount++] = TableStyleFormatType.TopRightCell;
						}
						if (cellIndex == 0 && rowIndex == lastRow && (styleOptions & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn && (styleOptions & TableStyleOptions.LastRow) == TableStyleOptions.LastRow && conditionalFormats.Contains(TableStyleFormatType.BottomLeftCell))
						{
							formatTypes[formatCount++] = TableStyleFormatType.BottomLeftCell;
						}
						if (cellIndex == lastCell && rowIndex == lastRow && (styleOptions & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn && (styleOptions & TableStyleOptions.LastRow) == TableStyleOptions.LastRow && conditionalFormats.Contains(TableStyleFormatType.BottomRightCell))
						{
							formatTypes[formatCount++] = TableStyleFormatType.BottomRightCell;
						}
						if (rowIndex == 0 && (styleOptions & TableStyleOptions.FirstRow) == TableStyleOptions.FirstRow && conditionalFormats.Contains(TableStyleFormatType.FirstRow))
						{
							formatTypes[formatCount++] = TableStyleFormatType.FirstRow;
						}
						if (rowIndex == lastRow && (styleOptions & TableStyleOptions.LastRow) == TableStyleOptions.LastRow && conditionalFormats.Contains(TableStyleFormatType.LastRow))
						{
							formatTypes[formatCount++] = TableStyleFormatType.LastRow;
						}
						if (cellIndex == 0 && (styleOptions & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn && conditionalFormats.Contains(TableStyleFormatType.FirstColumn))
						{
							formatTypes[formatCount++] = TableStyleFormatType.FirstColumn;
						}
						if (cellIndex == lastCell && (styleOptions & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn && conditionalFormats.Contains(TableStyleFormatType.LastColumn))
						{
							formatTypes[formatCount++] = TableStyleFormatType.LastColumn;
						}
						// A bandColumn or bandRow of -1 belongs to an excluded header row or
						// column and is left out of banding.
						int bandColumn = cellIndex + columnOffset;
						int bandRow = rowIndex + rowOffset;
						if ((styleOptions & TableStyleOptions.BandedColumns) == TableStyleOptions.BandedColumns && bandColumn >= 0)
						{
							int bandSize = columnBandSize;
							// Bands alternate every bandSize items. Example: with a band size of
							// 2, band rows 0 and 1 are odd (0 % 4 and 1 % 4 are below 2), and rows
							// 2 and 3 are even.
							if (bandColumn % (bandSize * 2) < bandSize)
							{
								if (conditionalFormats.Contains(TableStyleFormatType.OddBandedColumns))
								{
									formatTypes[formatCount++] = TableStyleFormatType.OddBandedColumns;
								}
							}
							else if (conditionalFormats.Contains(TableStyleFormatType.EvenBandedColumns))
							{
								formatTypes[formatCount++] = TableStyleFormatType.EvenBandedColumns;
							}
						}
						if ((styleOptions & TableStyleOptions.BandedRows) == TableStyleOptions.BandedRows && bandRow >= 0)
						{
							int bandSize = rowBandSize;
							if (bandRow % (bandSize * 2) < bandSize)
							{
								if (conditionalFormats.Contains(TableStyleFormatType.OddBandedRows))
								{
									formatTypes[formatCount++] = TableStyleFormatType.OddBandedRows;
								}
							}
							else if (conditionalFormats.Contains(TableStyleFormatType.EvenBandedRows))
							{
								formatTypes[formatCount++] = TableStyleFormatType.EvenBandedRows;
							}
						}
					}
					TableCell cell = row.Cells[cellIndex];
					object[] merged;
					// A covered cell writes no content of its own, only an empty paragraph
					// carrying the depth value, and it advances the grid by the starting cell's
					// span.
					if (mergedCells.TryGetValue(contentGrid, out merged) && merged[0] != (object)cell)
					{
						contentGrid += (merged[0] as TableCell).ColumnSpan;
						this.AppendControlWord(StringTable.Z(-1806937916));
						this.AppendControlWord(StringTable.Z(-1806948348));
						this.AppendControlWordValue(StringTable.Z(-1806948232), depth);
					}
					else
					{
						if (cell.Blocks.Count > 0)
						{
							// closeLastParagraph is false, so the cell markers written next end
							// the cell's last paragraph instead of WriteBlocks.
							this.WriteBlocks(cell.Blocks, depth, styleIndex, formatCount, formatTypes, false, false);
						}
						else
						{
							this.AppendControlWord(StringTable.Z(-1806937916));
							this.AppendControlWord(StringTable.Z(-1806948348));
							this.AppendControlWordValue(StringTable.Z(-1806948232), depth);
						}
						contentGrid += cell.ColumnSpan;
					}
					// A top-level cell ends with a single control word; a nested cell ends with a
					// different one followed by a small braced group.
					if (depth == 1)
					{
						this.AppendControlWord(StringTable.Z(-1806948348));
						this.AppendControlWordValue(StringTable.Z(-1806948232), depth);
						this.AppendControlWord(StringTable.Z(-1806758622));
					}
					else
					{
						this.AppendControlWord(StringTable.Z(-1806948348));
						this.AppendControlWordValue(StringTable.Z(-1806948232), depth);
						this.AppendControlWord(StringTable.Z(-1806938092));
						this.AppendChar('{');
						this.AppendControlWord(StringTable.Z(-1806937304));
						this.AppendControlWord(StringTable.Z(-1806938082));
						this.AppendChar('}');
					}
				}

				// For nested tables, the trailing row definition is wrapped in a group that opens
				// here and closes after the cell loop.
				if (depth > 1)
				{
					this.AppendChar('{');
					this.AppendControlWord(StringTable.Z(-1806760799));
					this.AppendControlWord(StringTable.Z(-1806937219));
				}
				this.AppendNewLine();
				this.AppendControlWord(StringTable.Z(-1806937878));
				this.AppendControlWordValue(StringTable.Z(-1806938256), rowIndex);
				this.AppendControlWordValue(StringTable.Z(-1806938267), rowIndex + rowOffset);
				if (rowIndex == lastRow)
				{
					this.AppendControlWord(StringTable.Z(-1806950005));
				}
				this.AppendControlWord(StringTable.Z(-1806938282));
				if (row.RowFormat.GridBefore > 0)
				{
					this.AppendControlWordValue(StringTable.Z(-1806946749), columnEdges[row.RowFormat.GridBefore - 1]);
				}
				this.AppendTableFormat(table.TableFormat, false);
				if (rowBandSize > 0)
				{
					this.AppendControlWordValue(StringTable.Z(-1806950268), rowBandSize);
				}
				if (columnBandSize > 0)
				{
					this.AppendControlWordValue(StringTable.Z(-1806950156), columnBandSize);
				}
				this.AppendTableRowFormat(row.RowFormat);
				int propertyGrid = row.RowFormat.GridBefore - 1;
				for (int cellIndex = 0; cellIndex <= lastCell; cellIndex++)
				{
					this.AppendNewLine();
					TableCell propertyCell = row.Cells[cellIndex];
					object[] propertyMerged;
					// Besides emitting the definition, this pass drops a merge once its last
					// covered row is reached, so later rows at that grid position are written as
					// ordinary cells.
					if (mergedCells.TryGetValue(propertyGrid, out propertyMerged) && propertyMerged[0] != (object)propertyCell)
					{
						if (rowIndex >= (int)propertyMerged[1])
						{
							mergedCells.Remove(propertyGrid);
						}
						this.AppendControlWord(StringTable.Z(-1806947276));
						this.AppendTableCellFormat(propertyCell.CellFormat, false);
						propertyCell = (TableCell)propertyMerged[0];
					}
					else
					{
						if (propertyCell.RowSpan > 1)
						{
							// Only nested tables register here; top-level merges were already
							// registered with the same values in the leading definition.
							if (depth > 1)
							{
								mergedCells[propertyGrid] = new object[] { propertyCell, rowIndex + propertyCell.RowSpan - 1 };
							}
							this.AppendControlWord(StringTable.Z(-1806947135));
						}
						this.AppendTableCellFormat(propertyCell.CellFormat, false);
					}
					propertyGrid += propertyCell.ColumnSpan;
					this.AppendControlWordValue(StringTable.Z(-1806946724), columnEdges[propertyGrid]);
				}
				// Closes the row: a single control word at top level, or, for nested tables, a
				// control word, the group opened above, and another braced group.
				if (depth == 1)
				{
					this.AppendControlWord(StringTable.Z(-1806756759));
				}
				else
				{
					this.AppendControlWord(StringTable.Z(-1806938107));
					this.AppendChar('}');
					this.AppendChar('{');
					this.AppendControlWord(StringTable.Z(-1806937304));
					this.AppendControlWord(StringTable.Z(-1806938082));
					this.AppendChar('}');
				}
			}
		}
	}

	/// <summary>
	/// Writes a table-of-entries field: an instruction group holding the upper-cased FieldType
	/// name, a separator and InstructionText, then a result group with the entries written through
	/// WriteBlocks at the same depth. closeLastParagraph is passed on and decides whether the last
	/// entry paragraph is ended.
	/// </summary>
	private void WriteTableOfEntries(TableOfEntries tableOfEntries, int depth, bool closeLastParagraph)
	{
		this.AppendControlWord(StringTable.Z(-1806937916));
		this.AppendChar('{');
		this.AppendControlWord(StringTable.Z(-1806944270));
		this.AppendChar('{');
		this.AppendControlWord(StringTable.Z(-1806760799));
		this.AppendControlWord(StringTable.Z(-1806944282));
		// ToUpperInvariant keeps the field name independent of the current culture.
		string text = Enum.GetName(typeof(FieldType), tableOfEntries.FieldType).ToUpperInvariant();
		this.AppendText(text + StringTable.Z(-1806754316) + tableOfEntries.InstructionText);
		this.AppendChar('}');
		this.AppendChar('{');
		this.AppendControlWord(StringTable.Z(-1806944433));
		this.WriteBlocks(tableOfEntries.Entries, depth, null, 0, null, closeLastParagraph, false);
		this.AppendChar('}');
		this.AppendChar('}');
	}

	/// <summary>
	/// The braces keep the control words written for the item from applying to text after the
	/// group.
	/// </summary>
	private void WriteListItem(ListItem listItem)
	{
		this.AppendChar('{');
		this.AppendControlWord(StringTable.Z(-1806934302));
		this.AppendControlWord(StringTable.Z(-1806937916));
		this.AppendControlWord(StringTable.Z(-1806938055));
		this.WriteInlines(listItem.Inlines, 0);
		this.AppendChar('}');
	}

	/// <summary>
	/// Writes a run of blocks in order at the given table depth, which is 0 outside tables.
	/// styleIndex, formatCount and formatTypes carry a cell's table-style formats down to its
	/// paragraphs; only WriteTable sets them, and nested content controls and field entries get
	/// none. When closeLastParagraph is false the final paragraph is left open for the caller.
	/// Block types the switch does not handle produce no output.
	/// </summary>
	private void WriteBlocks(BlockCollection blocks, int depth, int? styleIndex, int formatCount, TableStyleFormatType[] formatTypes, bool closeLastParagraph, bool endRevision)
	{
		int count = blocks.Count;
		for (int i = 0; i < count; i++)
		{
			Block block = blocks[i];
			// flag marks the last block, whose paragraph may be left unclosed.
			bool flag = i == count - 1;
			switch (block.ElementType)
			{
			case ElementType.Paragraph:
			{
				Paragraph paragraph = (Paragraph)block;
				this.WriteRevisionGroup(paragraph.Z());
				bool isList = paragraph.ListFormat.IsList;
				if (isList && paragraph.ListItem != null)
				{
					this.WriteListItem(paragraph.ListItem);
				}
				this.AppendControlWord(StringTable.Z(-1806937916));
				this.AppendControlWord(StringTable.Z(-1806938055));
				if (isList)
				{
					// List numbers are 1-based positions in listFormats. Example: with an empty
					// collection, the first list paragraph is added and gets 1; a later paragraph
					// that matches it finds index 0 and also gets 1, while a non-matching one is
					// added and gets 2. When the check on the level format fails, no search is
					// made and the format always gets a new entry.
					ListFormatMatcher matcher = new ListFormatMatcher();
					matcher.Target = paragraph.ListFormat;
					int num = -1;
					if (!matcher.Target.ListLevelFormat.Z().Z())
					{
						// When several entries match, FindLastIndex picks the one added most
						// recently.
						num = this.listFormats.FindLastIndex(matcher.MatchesTargetList);
					}
					if (num == -1)
					{
						this.listFormats.Add(matcher.Target);
						num = this.listFormats.Count;
					}
					else
					{
						num++;
					}
					this.AppendControlWordValue(StringTable.Z(-1806855800), num);
					this.AppendControlWordValue(StringTable.Z(-1806847312), matcher.Target.ListLevelNumber);
				}
				else if (paragraph.ParagraphFormat.Style != null && paragraph.ParagraphFormat.Style.ListFormat.IsList)
				{
					// A paragraph that is not itself a list item but whose style is a list writes
					// zero for both values.
					this.AppendControlWordValue(StringTable.Z(-1806855800), 0);
					this.AppendControlWordValue(StringTable.Z(-1806847312), 0);
				}
				this.WriteParagraphFormat(paragraph.ParagraphFormat);
				// A depth above 0 means the paragraph sits inside a table cell; the depth value
				// itself is written only for nested cells.
				if (depth > 0)
				{
					this.AppendControlWord(StringTable.Z(-1806948348));
					if (depth > 1)
					{
						this.AppendControlWordValue(StringTable.Z(-1806948232), depth);
					}
					if (styleIndex != null)
					{
						// Counts down through the collected formats with a local index, so every
						// paragraph in the cell sees all of them.
						for (int formatIndex = formatCount - 1; formatIndex >= 0; formatIndex--)
						{
							switch (formatTypes[formatIndex])
							{
							case TableStyleFormatType.EvenBandedColumns:
								this.AppendControlWord(StringTable.Z(-1806950306));
								break;
							case TableStyleFormatType.EvenBandedRows:
								this.AppendControlWord(StringTable.Z(-1806950391));
								break;
							case TableStyleFormatType.FirstColumn:
								this.AppendControlWord(StringTable.Z(-1806950207));
								break;
							case TableStyleFormatType.FirstRow:
								this.AppendControlWord(StringTable.Z(-1806950172));
								break;
							case TableStyleFormatType.LastColumn:
								this.AppendControlWord(StringTable.Z(-1806950353));
								break;
							case TableStyleFormatType.LastRow:
								this.AppendControlWord(StringTable.Z(-1806950190));
								break;
							case TableStyleFormatType.OddBandedColumns:
								this.AppendControlWord(StringTable.Z(-1806950285));
								break;
							case TableStyleFormatType.OddBandedRows:
								this.AppendControlWord(StringTable.Z(-1806950370));
								break;
							case TableStyleFormatType.TopLeftCell:
								this.AppendControlWord(StringTable.Z(-1806950328));
								break;
							case TableStyleFormatType.TopRightCell:
								this.AppendControlWord(StringTable.Z(-1806949448));
								break;
							case TableStyleFormatType.BottomLeftCell:
								this.AppendControlWord(StringTable.Z(-1806949464));
								break;
							case TableStyleFormatType.BottomRightCell:
								this.AppendControlWord(StringTable.Z(-1806949480));
								break;
							}
						}
						// The style index comes after the conditional format words.
						this.AppendControlWordValue(StringTable.Z(-1806938295), styleIndex.Value);
					}
				}
				this.WriteInlines(paragraph.Inlines, 0);
				this.WriteRevisionGroup(paragraph.Z());
				if (paragraph.Z() != null)
				{
					this.WriteRevision(paragraph.Z());
				}
				this.WriteCharacterFormat(paragraph.CharacterFormatForParagraphMark, false);
				// Skipping the end here lets the caller close the paragraph, as WriteTable does
				// with its cell markers.
				if (flag && !closeLastParagraph)
				{
					continue;
				}
				this.AppendControlWord(StringTable.Z(-1806938082));
				continue;
			}
			case ElementType.Table:
				// Nested tables go one level deeper, so their rows are written in the nested
				// layout.
				this.WriteTable((Table)block, depth + 1);
				continue;
			case ElementType.TableOfEntries:
				// A table of entries that is not the last block always closes its last entry; only
				// a final one inherits closeLastParagraph.
				if (i < blocks.Count - 1)
				{
					this.WriteTableOfEntries((TableOfEntries)block, depth, true);
					continue;
				}
				this.WriteTableOfEntries((TableOfEntries)block, depth, closeLastParagraph);
				continue;
			case ElementType.BlockContentControl:
				// Content controls are flattened: their blocks are written at the same depth,
				// always closing their last paragraph and without the table-style formats.
				this.WriteBlocks((block as BlockContentControl).Blocks, depth, null, 0, null, true, false);
				continue;
			}
		}
		// When requested, the revision group is closed once after the last block.
		if (endRevision)
		{
			this.WriteRevisionGroup(null);
		}
	}

	/// <summary>
	/// Renumbers floating top-level shapes to consecutive z-orders from 0, keeping their current
	/// order. Example: shapes at 5, 2 and 9 become 1, 0 and 2; OrderBy is stable, so ties keep
	/// their input order. Shapes that fail the filter keep their values.
	/// </summary>
	private static void AssignZOrder(IEnumerable<ShapeBase> shapes)
	{
		int num = 0;
		foreach (ShapeBase shapeBase in shapes.Where(ElementPredicates.Instance.IsFloatingTopLevel).OrderBy(ElementPredicates.Instance.GetZOrder))
		{
			((FloatingLayout)shapeBase.Layout).ZOrder = num;
			num++;
		}
	}
}
