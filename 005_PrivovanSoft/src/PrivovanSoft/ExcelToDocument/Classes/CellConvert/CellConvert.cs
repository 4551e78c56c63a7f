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
				for (int j = 0; j < t.Rows[i].Cells.Count; j++)
				{
					// Table row i and column j map back to the sheet by offset from the range
					// start, e.g. start (5,3) with i=1, j=2 reads sheet cell (6,5).
					int excelRow = r.Start.Row + i;
					int excelColumn = r.Start.Column + j;
					CellHelper.SetBordersFromOpenXml(excelWorksheet.Cells[excelRow, excelColumn].Style.Border, t.Rows[i].Cells[j].CellFormat.Borders, null, 1);
					CellHelper.ExcelCellValueToTableCell(excelWorksheet.Cells[excelRow, excelColumn], t.Rows[i].Cells[j], scaleFactor);
				}
			}
		}
	}
}
