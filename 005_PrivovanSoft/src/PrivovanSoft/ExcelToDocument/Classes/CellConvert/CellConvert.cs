using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.ExcelToDocument.Helpers;
using System;
using System.Linq;

namespace PrivovanSoft.ExcelToDocument.Classes.CellConvert
{
	class CellConvert : BaseCellConvert
	{
		internal CellConvert(DocumentCore doc) : base(doc)
		{
		}

		internal override void Convert(ExcelWorksheet excelWorksheet, Section section, CellsRange r, double scaleFactor)
		{
			// Only the first table in the section is filled, so each section is expected to hold
			// exactly one page table built before this call.
			Table t = section.Blocks.FirstOrDefault(b => b is Table) as Table;
			if (t == null)
			{
				throw new Exception($"We didn't find Table for convert cells from ExcelWorksheet: {excelWorksheet.Name}");
			}

			for (int i = 0; i < t.Rows.Count; i++)
			{
				int excelColumn = r.Start.Column;
				for (int j = 0; j < t.Rows[i].Cells.Count; j++)
				{
					// Table row i maps back to the sheet by offset from the range start. The table
					// keeps one cell per merged range in each row the range covers (the other cells
					// were removed), so after a cell in a merged range the sheet column moves on past
					// the merge's last column, or the table's if that comes first; e.g. start (5,3)
					// with i=1 and C6:D7 merged reads sheet cell (6,5) for j=1.
					int excelRow = r.Start.Row + i;
					CellHelper.SetBordersFromOpenXml(excelWorksheet.Cells[excelRow, excelColumn].Style.Border, t.Rows[i].Cells[j].CellFormat.Borders, null, 1);
					CellHelper.ExcelCellValueToTableCell(excelWorksheet.Cells[excelRow, excelColumn], t.Rows[i].Cells[j], scaleFactor);
					string mergedAddress = excelWorksheet.MergedCells[excelRow, excelColumn];
					excelColumn = mergedAddress == null ? excelColumn + 1 : Math.Min(new ExcelAddress(mergedAddress).End.Column, r.End.Column) + 1;
				}
			}
		}
	}
}
