/*
 * Lays out one table row. It keeps the TableRow and its cached row options, and works out the
 * row's top and bottom padding from its cells' padding and borders. GetPlacement positions the row
 * under the previous row or a repeated header, creates one CellLayout2 per cell and places those
 * cells. It then calls EnumerateNext(bool) to settle the row height and stretch every cell to it.
 * Cells that span rows share or link their nested row content with the cell above. Render offsets
 * the drawing transform by the row's position before drawing the children.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

internal sealed class ContainerNode2 : ElementGroup
{
	private TableRow row;

	/// <summary>
	/// Row options resolved once in the constructor from the row format and the context's
	/// ImageStyles, and handed out by Bounds().
	/// </summary>
	private TableRowOptions options;

	/// <summary>
	/// Stays null until GetRowPadding first runs; after that the stored value is returned without
	/// looking at the cells again.
	/// </summary>
	private Padding? cachedPadding;

	public ContainerNode2(ElementGroup parent, TableRow row, PaginationContext context) : base(parent)
	{
		this.row = row;
		options = FormatExtensions.GetCachedFormat<TableRowOptions>(row.RowFormat, context.ImageStyles);
	}

	/// <summary>
	/// Hides the base Bounds() and returns the row options instead, so every use of the row's
	/// rectangle in this class casts to LayoutNode first.
	/// </summary>
	public new TableRowOptions Bounds()
	{
		return options;
	}

	public override Element Element
	{
		get
		{
			return row;
		}
	}

	public bool HasRenderableChildren()
	{
		// Cast throws if any child is not a CellLayout2; here CellLayout2.Bounds() yields a bool,
		// and one true child is enough.
		return Descendants().Cast<CellLayout2>().Any(cell => cell.Bounds());
	}

	public override bool ContainsContent
	{
		get
		{
			// A row with no cells reports no content, whatever its child nodes hold.
			if (row.Cells.Count == 0)
			{
				return false;
			}
			return Descendants().Any(node => node.ContainsContent);
		}
	}

	public SingleBorder ResolveCellBorder(TableCell cell, SingleBorder border)
	{
		// The grid column of the cell is the row's leading GridBefore plus the spans of the cells
		// before it; for example GridBefore 1 and earlier spans 2 and 1 give column 4.
		int columnIndex = row.RowFormat.GridBefore;
		columnIndex += row.Cells.TakeWhile(c => c != cell).Sum(c => c.ColumnSpan);
		CellLayout2 previousCell = null;
		if (Previous() != null)
		{
			// Takes the last cell of the row above that starts at or before that column, so a wide
			// cell above still matches the columns it covers.
			previousCell = (Previous() as ContainerNode2).Descendants().LastOrDefault(node => (node as CellLayout2).GetColumnIndex() <= columnIndex) as CellLayout2;
		}
		if (previousCell != null)
		{
			// The previous cell's borders[3] is weighed against the given border by
			// CellLayout2.ResolveConflict; with no row above or no matching cell, the border is
			// kept unchanged.
			return CellLayout2.ResolveConflict(previousCell.GetBorders()[3], border);
		}
		return border;
	}

	public SingleBorder GetNoBorder()
	{
		return SingleBorder.None;
	}

	public Padding GetRowPadding()
	{
		if (!cachedPadding.HasValue)
		{
			double top = 0.0;
			double paddingBottom = 0.0;
			double paddedBorderBottom = 0.0;
			double borderBottom = 0.0;
			foreach (TableCell tableCell in row.Cells)
			{
				CellFormat format = (CellFormat)((Format)tableCell.CellFormat).GetFormatData();
				SingleBorder[] borders = tableCell.CellFormat.Borders.GetBorders();
				// A border whose Style is the default counts as zero width, but its Spacing is
				// still added.
				double bottomWidth = borders[3].Style == default ? 0.0 : borders[3].GetWidth();
				// Each value is the maximum over all cells; for example bottom paddings 2 and 5
				// with a width-1 bottom border on the first cell give 1, then max(3, 5) = 5, then
				// 5.
				borderBottom = Math.Max(borderBottom, bottomWidth + borders[3].Spacing);
				paddedBorderBottom = Math.Max(paddedBorderBottom, format.CellPadding.Value.Bottom + bottomWidth + borders[3].Spacing);
				paddingBottom = Math.Max(paddingBottom, format.CellPadding.Value.Bottom);
				// The top value uses the border resolved against the row above, so a shared edge
				// is measured once as the winning border.
				top = Math.Max(top, tableCell.CellFormat.Padding.Top + (ResolveCellBorder(tableCell, borders[1]).GetWidth() + borders[1].Spacing));
			}
			cachedPadding = new Padding(borderBottom, top, paddedBorderBottom, paddingBottom);
		}
		return cachedPadding.Value;
	}

	/// <summary>
	/// Sets the row height and then makes every cell start at 0 and fill that height. Exact rules
	/// use the stated value. Otherwise the height grows from zero (or from an AtLeast value plus
	/// row padding) to the tallest qualifying cell. includeSpanned also admits cells spanning
	/// several rows and refreshes their height from content first.
	/// </summary>
	public void EnumerateNext(bool includeSpanned)
	{
		TableRowHeight rowHeight = Bounds().rowHeight.Value;
		Rectangle bounds;
		if (rowHeight.Rule == HeightRule.Exact)
		{
			bounds = ((LayoutNode)this).Bounds();
			((LayoutNode)this).Bounds(new Rectangle(bounds.Left, bounds.Top, bounds.Width, rowHeight.Value));
		}
		else
		{
			double height = 0.0;
			if (rowHeight.Rule == HeightRule.AtLeast)
			{
				height = rowHeight.Value + GetRowPadding().Top + GetRowPadding().Bottom;
			}
			foreach (CellLayout2 cell in Descendants())
			{
				if (cell.GetRowSpan() <= 1 || includeSpanned)
				{
					if ((cell.GetRowSpan() == 1 && cell.GetMergedCell() != null) || (cell.GetMergedCell() != null && includeSpanned))
					{
						if (includeSpanned)
						{
							cell.UpdateHeightFromContent();
						}
						// Both cells belong to the same table fragment, so the merged cell's
						// height counts from its starting row. Subtracting the gap between the two
						// rows' tops leaves only the part in this row: tops 100 and 130 and height
						// 50 give 20.
						if (cell.GetMergedCell().Group().Group() == cell.Group().Group())
						{
							double offset = ((LayoutNode)cell.Group()).Bounds().Top - ((LayoutNode)cell.GetMergedCell().Group()).Bounds().Top;
							height = Math.Max(height, ((LayoutNode)cell).Bounds().Height - offset);
						}
						else
						{
							height = Math.Max(height, ((LayoutNode)cell).Bounds().Height);
						}
					}
					else
					{
						height = Math.Max(height, ((LayoutNode)cell).Bounds().Height);
					}
				}
			}
			bounds = ((LayoutNode)this).Bounds();
			((LayoutNode)this).Bounds(new Rectangle(bounds.Left, bounds.Top, bounds.Width, height));
		}
		// Runs after the height is fixed, so every cell gets the final row height with top 0.
		foreach (LayoutNode child in Descendants())
		{
			LayoutNode cell = (CellLayout2)child;
			Rectangle cellBounds = cell.Bounds();
			cell.Bounds(new Rectangle(cellBounds.Left, 0.0, cellBounds.Width, ((LayoutNode)this).Bounds().Height));
		}
	}

	private bool ExceedsAvailableHeight(PaginationContext context)
	{
		// The row's absolute rectangle is measured from the nearest ContentNavigator found on this
		// chain; the row overflows when its bottom passes that navigator's height.
		ContentNavigator navigator = (ContentNavigator)((LayoutNode)this).EnumerateNext(false).First(node => node is ContentNavigator);
		Rectangle rectangle = GetAbsoluteBounds(group => group is ContentNavigator);
		return rectangle.Bottom > ((LayoutNode)navigator).Bounds().Height;
	}

	public override LayoutResult GetPlacement(PaginationContext context)
	{
		Padding padding;
		// The row already has cells, so only cells that end a vertical merge are revisited here.
		// Each one lays out the merged content again across the full span, from the merged cell's
		// row down to this one.
		if (HasChildren())
		{
			foreach (CellLayout2 cell in Descendants().Where(node => (node as CellLayout2).GetMergedCell() != null && (node as CellLayout2).GetRowSpan() == 1))
			{
				if (cell.GetMergedCell().GetFormatting().Direction.Value == default)
				{
					PaginationContext cellContext = context.Clone();
					cellContext.Pager = cell.GetMergedCell();
					CellLayout2 mergedCell = cell.GetMergedCell();
					TableLayout table = (TableLayout)((LayoutNode)this).EnumerateNext(false).First(node => node is TableLayout);
					Rectangle topBounds = mergedCell.GetAbsoluteBounds(group => ReferenceEquals(group, table));
					Rectangle bottomBounds = cell.GetAbsoluteBounds(group => ReferenceEquals(group, table));
					Padding mergedRowPadding = ((ContainerNode2)mergedCell.Group()).GetRowPadding();
					// Available height runs from the merged cell's top to this cell's bottom, less
					// the starting row's top padding and this row's bottom padding, and never
					// drops below zero.
					double height = Math.Max(0.0, bottomBounds.Bottom - topBounds.Top - mergedRowPadding.Top - GetRowPadding().Bottom);
					padding = mergedCell.GetFormatting().CellPadding.Value;
					double left = 0.02 + Math.Max(padding.Left, mergedCell.GetBorders()[0].Style == default ? 0.0 : (mergedCell.GetBorders()[0].GetWidth() * 0.5));
					double right = 0.02 + Math.Max(padding.Right, mergedCell.GetBorders()[2].Style == default ? 0.0 : (mergedCell.GetBorders()[2].GetWidth() * 0.5));
					((LayoutNode)cell.GetNestedRows()).Bounds(new Rectangle(left, mergedRowPadding.Top, ((LayoutNode)mergedCell).Bounds().Width - left - right, height));
					cell.GetNestedRows().GetPlacement(cellContext);
				}
			}
			return LayoutResult.Complete;
		}
		ContainerNode2 headerRow = null;
		// The first row of a table fragment normally starts at 0. When the table's first row
		// repeats on each page and an earlier fragment has rows, it starts below the copied header
		// rows instead.
		if (((LayoutNode)this).PreviousInGroup() == null)
		{
			Table ownerTable = ((LayoutNode)Group()).Element as Table;
			if (ownerTable.Rows.Count > 0 && ownerTable.Rows[0].RowFormat.RepeatOnEachPage && Group().PreviousAligned() != null && (Group().PreviousAligned() as TableLayout).HasChildren())
			{
				TableLayout firstPart = Group().PreviousAligned().EnumerateGroupPrevious(true).FirstOrDefault(node => node.IsFirstPart()) as TableLayout;
				headerRow = firstPart != null ? (ContainerNode2)((ElementGroup)firstPart).Bounds() : null;
				double headerHeight = 0.0;
				// The loop keeps going while header rows are still needed or the next row is
				// marked to repeat. It stops early when the header fragment runs out of rows.
				for (int rowsNeeded = 1, index = 0; headerRow != null && (index < rowsNeeded || ownerTable.Rows[index].RowFormat.RepeatOnEachPage); index++)
				{
					TableRow tableRow = ownerTable.Rows[index];
					// A header cell spanning rows pulls the rows it covers into the header: a row
					// 0 cell with RowSpan 2 makes rowsNeeded 2, even if row 1 does not repeat.
					rowsNeeded = Math.Max(rowsNeeded, index + tableRow.Cells.Max(c => c.RowSpan));
					headerHeight += ((LayoutNode)headerRow).Bounds().Height;
					headerRow = headerRow.NextInGroup() as ContainerNode2;
					if (headerRow == null)
					{
						break;
					}
				}
				((LayoutNode)this).Bounds(new Rectangle(0.0, headerHeight, ((LayoutNode)Group()).Bounds().Width, 0.0));
			}
			else
			{
				((LayoutNode)this).Bounds(new Rectangle(0.0, 0.0, ((LayoutNode)Group()).Bounds().Width, 0.0));
			}
		}
		else
		{
			// Later rows start at the previous row's bottom; the height stays 0 until
			// EnumerateNext sets it.
			double top = ((LayoutNode)this).PreviousInGroup().Bounds().Bottom;
			((LayoutNode)this).Bounds(new Rectangle(0.0, top, ((LayoutNode)Group()).Bounds().Width, 0.0));
		}
		// In this mode cells take their preferred width and no column, merge or content-area setup
		// is done.
		if (context.IsFinished)
		{
			foreach (TableCell tableCell in row.Cells)
			{
				CellLayout2 cellLayout = new CellLayout2(this, tableCell, context);
				cellLayout.SetRowSpan(1);
				AppendChild(cellLayout);
				((LayoutNode)cellLayout).Bounds(new Rectangle(0.0, 0.0, tableCell.CellFormat.PreferredWidth.Value, ((LayoutNode)this).Bounds().Height));
			}
		}
		else if (PreviousAligned() == null)
		{
			double left = 0.0;
			double[] columnWidths = null;
			Table table = ((LayoutNode)(Group() as TableLayout)).Element as Table;
			if (table.ColumnWidths != null)
			{
				columnWidths = table.ColumnWidths;
			}
			int column = 0;
			// The leading offset adds the widths of the first cellPadding.Value columns; without
			// table ColumnWidths, every offset and width stays 0.
			for (; column < Bounds().cellPadding.Value; column++)
			{
				if (columnWidths != null)
				{
					left += columnWidths[column];
				}
			}
			double width = 0.0;
			ContentNavigator navigator = (ContentNavigator)((LayoutNode)this).EnumerateNext(false).First(node => node is ContentNavigator);
			Rectangle navigatorBounds = GetAbsoluteBounds(group => ReferenceEquals(group, navigator));
			foreach (TableCell tableCell in row.Cells)
			{
				width = 0.0;
				// column keeps advancing across cells, so each cell's width is the sum of the grid
				// columns it spans.
				for (int span = 0; span < tableCell.ColumnSpan; span++, column++)
				{
					if (columnWidths != null)
					{
						width += columnWidths[column];
					}
				}
				CellLayout2 spanPart = new CellLayout2(this, tableCell, context);
				spanPart.SetRowSpan(1);
				AppendChild(spanPart);
				((LayoutNode)spanPart).Bounds(new Rectangle(left, 0.0, width, 0.0));
				left += width;
				// A cell spanning rows starts a merge and is its own merged cell; a cell above can
				// replace this below.
				spanPart.SetRowSpan(tableCell.RowSpan);
				if (tableCell.RowSpan != 1)
				{
					spanPart.SetMergedCell(spanPart);
				}
				// Content height is the navigator height minus the row's top within it and the
				// row's top and bottom padding, floored at 0.
				double height = Math.Max(0.0, ((LayoutNode)navigator).Bounds().Height - navigatorBounds.Top - GetRowPadding().Top - GetRowPadding().Bottom);
				padding = spanPart.GetFormatting().CellPadding.Value;
				// Each side is inset by its cell padding or half the border width, whichever is
				// larger.
				double leftInset = Math.Max(padding.Left, spanPart.GetBorders()[0].Style == default ? 0.0 : (spanPart.GetBorders()[0].GetWidth() * 0.5));
				double rightInset = -0.01 + Math.Max(padding.Right, spanPart.GetBorders()[2].Style == default ? 0.0 : (spanPart.GetBorders()[2].GetWidth() * 0.5));
				((LayoutNode)spanPart.GetNestedRows()).Bounds(new Rectangle(leftInset, GetRowPadding().Top, width - leftInset - rightInset, height));
				if (Previous() != null)
				{
					// A cell above in the same column that is still inside a merge (remaining span
					// over 1) makes this cell continue that merge.
					CellLayout2 above = (Previous() as ContainerNode2).Descendants().FirstOrDefault(node => (node as CellLayout2).GetColumnIndex() == spanPart.GetColumnIndex()) as CellLayout2;
					if (above != null && above.GetMergedCell() != null && above.GetRowSpan() > 1)
					{
						// In the same fragment the nested rows object is shared. Across fragments
						// the earlier rows are linked forward so their content continues here. In
						// both cases the remaining span shrinks by one: 3 above becomes 2 here.
						if (spanPart.Group().Group() == above.Group().Group())
						{
							spanPart.SetNestedRows(above.GetNestedRows());
						}
						else
						{
							above.GetNestedRows().LinkNext(spanPart.GetNestedRows());
						}
						spanPart.SetMergedCell(above.GetMergedCell());
						spanPart.SetRowSpan(above.GetRowSpan() - 1);
					}
				}
			}
		}
		else
		{
			// A continued fragment of the same row copies each cell from its previous fragment. It
			// links their nested rows so the content flows on, and keeps position, width, merged
			// cell and span.
			ContainerNode2 previousRow = (ContainerNode2)PreviousAligned();
			ContentNavigator navigator = (ContentNavigator)((LayoutNode)this).EnumerateNext(false).First(node => node is ContentNavigator);
			Rectangle navigatorBounds = GetAbsoluteBounds(group => ReferenceEquals(group, navigator));
			foreach (CellLayout2 previousCell in previousRow.Descendants())
			{
				CellLayout2 cellLayout = new CellLayout2(this, (TableCell)((LayoutNode)previousCell).Element, context);
				cellLayout.SetRowSpan(1);
				AppendChild(cellLayout);
				previousCell.GetNestedRows().LinkNext(cellLayout.GetNestedRows());
				Rectangle previousBounds = ((LayoutNode)previousCell).Bounds();
				((LayoutNode)cellLayout).Bounds(new Rectangle(previousBounds.Left, 0.0, previousBounds.Width, 0.0));
				cellLayout.SetMergedCell(previousCell.GetMergedCell());
				cellLayout.SetRowSpan(previousCell.GetRowSpan());
				double height = Math.Max(0.0, ((LayoutNode)navigator).Bounds().Height - navigatorBounds.Top - GetRowPadding().Top - GetRowPadding().Bottom);
				padding = previousCell.GetFormatting().CellPadding.Value;
				double leftInset = 0.02 + Math.Max(padding.Left, previousCell.GetBorders()[0].Style == default ? 0.0 : (previousCell.GetBorders()[0].GetWidth() * 0.5));
				((LayoutNode)cellLayout.GetNestedRows()).Bounds(new Rectangle(leftInset, GetRowPadding().Top, ((LayoutNode)previousCell.GetNestedRows()).Bounds().Width, height));
			}
		}
		LayoutResult result = LayoutResult.Complete;
		foreach (CellLayout2 cell in Descendants())
		{
			// Only cells in their last row of a merge (span 1) are placed here, and only when the
			// relevant Direction is the default. Interrupted or DoesNotFit from any cell ends the
			// row at once.
			if ((cell.GetFormatting().Direction.Value == default || cell.GetMergedCell() != null) && cell.GetRowSpan() == 1 && (cell.GetMergedCell() == null || cell.GetMergedCell().GetFormatting().Direction.Value == default))
			{
				LayoutResult cellResult = cell.GetPlacement(context);
				if (cellResult == LayoutResult.Interrupted)
				{
					return LayoutResult.Interrupted;
				}
				if (cellResult == LayoutResult.Continued)
				{
					if (cell.GetRowSpan() <= 1)
					{
						result = cellResult;
					}
				}
				else if (cellResult == LayoutResult.DoesNotFit)
				{
					return LayoutResult.DoesNotFit;
				}
			}
		}
		if (context.IsFinished)
		{
			Rectangle bounds = ((LayoutNode)this).Bounds();
			((LayoutNode)this).Bounds(new Rectangle(bounds.Left, bounds.Top, Descendants().Sum(node => ((LayoutNode)(CellLayout2)node).Bounds().Width), 0.0));
		}
		EnumerateNext(false);
		// The overflow check is skipped while the context is locked or must keep content together.
		if (!context.IsLocked && !context.KeepTogether && ExceedsAvailableHeight(context))
		{
			return LayoutResult.DoesNotFit;
		}
		if (PreviousInGroup() != null)
		{
			// The width is then matched to the previous row's right edge.
			double width = PreviousInGroup().Bounds().Right;
			Rectangle bounds = ((LayoutNode)this).Bounds();
			((LayoutNode)this).Bounds(new Rectangle(bounds.Left, bounds.Top, width, bounds.Height));
		}
		return result;
	}

	public override double GetPadding()
	{
		double rightBorder = 0.0;
		if (Descendants().Last() is CellLayout2)
		{
			// The padding reaches past the row's right edge by the width of the last cell's
			// borders[2].
			rightBorder = ((CellLayout2)Descendants().Last()).GetBorders()[2].GetWidth();
		}
		return ((LayoutNode)this).Bounds().Right + rightBorder;
	}

	public override void Render(Canvas canvas, RenderOptions renderOptions, Matrix transform)
	{
		// The transform is cloned so the caller's matrix keeps its value after the row's offset is
		// applied.
		transform = transform.Clone();
		transform.Translate(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
		base.Render(canvas, renderOptions, transform);
	}
}
