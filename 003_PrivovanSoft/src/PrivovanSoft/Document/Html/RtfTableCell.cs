/*
 * Represents one table cell as text content whose formatting lives in its row's format, at the
 * cell's index in the per-cell list. Content added to the cell is tagged as table content with the
 * table's nesting level, and nested tables get one more level. Rendering writes the in-table
 * markers only when the shared state lacks them.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
	//###############################################
	//##          Table cell
	//###############################################
	
	internal class RtfTableCell : RtfTextContent
	{
		//==============================================
		//	friendly members
		//==============================================
		
		private int cellindex;
		private RtfTableRow row;

		public int CellIndex
		{
			get
			{
				return cellindex;
			}
		}

		public RtfCellFormat Format
		{
			get
			{
				// Null when the row's format list has no entry for this index.
				if (cellindex > row.format.cells.Count - 1)
					return null;
				return row.format.cells[cellindex];
			}
		}

		protected override int GetTextWidth()
		{
			// Inner width is the cell's right boundary, minus the previous cell's boundary (or the
			// row's left edge for the first cell), minus both paddings. Example: boundaries 1000
			// and 3000 with 100 padding on each side give 1800.
			return this.Format._cellx - 
					(cellindex > 0 ? row.Format.cells[cellindex - 1]._cellx : row.Format.Left) -
					this.Format.PaddingLeft - this.Format.PaddingRight;
		}

		//==============================================
		// Methods
		//==============================================
		
		//==============================================
		//! Adds a new paragraph to the end of the text.		
		//==============================================
		
		public override RtfParagraph AddParagraph()
		{
			RtfParagraph paragraph = base.AddParagraph();
			// Paragraphs in a cell are marked as in a table at the table's level, which RTF uses
			// to keep them inside the cell.
			paragraph.Format._itap = row.table.NestedLevel;
			paragraph.Format._intbl = true;
			return paragraph;
		}
		
		//==============================================
		//! Adds a new nested table to the end of the text.		
		//==============================================
		
		public override RtfTable AddTable(int RowCount, int ColCount, int[] RowHeights, int[] ColWidths)
		{
			// A table inside a cell is one level deeper than the table that holds this cell.
			RtfTable table = new RtfTable(row.table.NestedLevel + 1, RowCount, ColCount, RowHeights, ColWidths);
			AddItem(table);
			return table;
		}

		public override RtfTable AddTable()
		{
			RtfTable table = new RtfTable(row.table.NestedLevel + 1);
			AddItem(table);
			return table;
		}
		
		//==============================================
		//	Constructors
		//==============================================

		internal RtfTableCell(RtfTableRow row, int cellindex)
		{
			objectType = RtfObjectType.Cell;
			this.row = row;			
			this.cellindex = cellindex;
		}
		
		//#####################################################
		//###################### PARSE END ####################
		//###################### R-E-N-D-E-R ##################
		//#####################################################
		
		//============================================================
		//! Renders the object.
		//============================================================
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			base.Render(state, sb);
            // Checked after the cell content is written, just before the row closes the cell.
            // Updating the state lets a repeated check skip markers that are already in effect.
            if (!state.ParagraphFormat.InTable)
			{
                RtfKeyword.kw_intbl.Render(sb);
				state.ParagraphFormat._intbl = true;
			}
            if (state.ParagraphFormat.NestedLevel != row.table.NestedLevel)
			{
                RtfKeyword.kw_itap.Render(sb, row.table.NestedLevel);
				state.ParagraphFormat._itap = row.table.NestedLevel;
			}
		}
	}
}
