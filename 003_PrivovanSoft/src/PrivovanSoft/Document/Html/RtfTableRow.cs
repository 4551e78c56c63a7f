/*
 * Represents a table row: its cells are content items, and its format holds one cell format per
 * cell in the same order. AddCell keeps the two lists in step, and the cells read their formats
 * back through this row. Rendering follows RTF table syntax: top-level tables write row properties
 * before the cells, and nested ones write them after the cells in a nested-properties group.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
	//###############################################
	//##          Table row
	//###############################################
	
	internal class RtfTableRow : RtfContent
	{
		//==============================================
		//	private members
		//==============================================
		
		private int rowindex;
		internal RtfRowFormat format;
		internal RtfTable table;
		
		//==============================================
		//	Indexer
		//==============================================
		
		public RtfTableCell this[int c]
		{
			get
			{
				return GetCell(c);
			}
		}
		
		//==============================================
		//! Gets the row index.
		//==============================================
		
		public int RowIndex
		{
			get
			{
				return rowindex;
			}
		}

		//==============================================
		//! Gets or sets the current row format.
		//==============================================
		
		public RtfRowFormat Format
		{
			get
			{
				return format;
			}
			set
			{
				// Copies into the existing format object instead of replacing it, so the object
				// the row already holds stays in place.
				format.CopyFrom(value);
			}
		}
		
		//==============================================
		//! Adds a new cell to the end of this row.
		//==============================================
		
		public RtfTableCell AddCell(bool copyLast)
		{
			// The cell format is appended at the same position the new cell takes, which
			// RtfTableCell.Format relies on when it indexes the list by cell index.
			RtfCellFormat cellformat = new RtfCellFormat(format);
			// copyLast copies the previous cell's settings; on an empty row the new cell keeps
			// defaults.
			if (copyLast)
                if (ItemCount > 0)
                    cellformat.CopyFromInt(format.cells[ItemCount - 1]);
			format.cells.Add(cellformat);
			RtfTableCell cell = new RtfTableCell(this, ItemCount);
			AddItem(cell);
			return cell;
		}
		
		//==============================================
		//! Gets a cell by the index.
		//==============================================
		
		public RtfTableCell GetCell(int c)
		{
			return GetItem(c) as RtfTableCell;
		}
		
		internal RtfTableCell AddCell(int width)
		{
			// Boundaries are cumulative: the new right edge is the width plus the previous cell's
			// edge. Example: width 500 after a cell ending at 1200 gives 1700, and the first
			// cell's edge equals its width.
			int newCellX = width;
			if (ItemCount > 0)
				newCellX += this.Format.cells[ItemCount - 1]._cellx;
			RtfTableCell cell = AddCell(false);
			cell.Format._cellx = newCellX;
			return cell;
		}
		
		internal RtfTableCell GetCellByCellX(int cellx)
		{
			// Returns the first cell whose right boundary equals cellx exactly, or null.
			foreach (RtfTableCell c in content)
				if (c.Format._cellx == cellx)
					return c;
			return null;
		}

		//==============================================
		//! Constructors.		
		//==============================================		
		
		internal RtfTableRow(RtfTable table, int rowindex) : base()
		{
			objectType = RtfObjectType.Row;
			this.table = table;
			this.rowindex = rowindex;
			format = new RtfRowFormat();
		}
		
		//#####################################################
		//###################### PARSE END ####################
		//###################### R-E-N-D-E-R ##################
		//#####################################################
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			// Top-level rows write their properties before the cells. Each cell is then closed
			// with cell, or with nestcell when the table is nested.
			if (table.NestedLevel == 1)
				format.Render(state, sb);
			foreach (RtfRenderable obj in content)
			{
				((RtfTableCell)obj).Render(state, sb);
				if (table.NestedLevel == 1)
					RtfKeyword.kw_cell.Render(sb);
				else
					RtfKeyword.kw_nestcell.Render(sb);
			}
			// A top-level row ends with row. A nested row instead writes its properties in an
			// ignorable nesttableprops group ending with nestrow. It then writes a nonesttables
			// group with a paragraph break, which readers without nested-table support use in its
			// place.
			if (table.NestedLevel == 1)
				RtfKeyword.kw_row.Render(sb);
			else
			{
				RtfKeyword.kw_groupbegin.Render(sb);
				RtfKeyword.kw_star.Render(sb);
                RtfKeyword.kw_nesttableprops.Render(sb);
                format.Render(state, sb);
                RtfKeyword.kw_nestrow.Render(sb);
				RtfKeyword.kw_groupend.Render(sb);
                RtfKeyword.kw_groupbegin.Render(sb);
                RtfKeyword.kw_nonesttables.Render(sb);
                RtfKeyword.kw_par.Render(sb);
                RtfKeyword.kw_groupend.Render(sb);
			}
			sb.Append('\n');
		}
	}
}
