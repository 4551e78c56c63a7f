using System;
namespace cyvera.Formula {
	/// <summary>
	/// Gives formula code access to the workbook: extern ids, sheet names and used ranges, defined
	/// names, cell values and the date system. The bool lookups hand their results back through out
	/// parameters. A cell read returns a CalcRetCode, so it can yield a sheet error code instead of
	/// a value.
	/// </summary>
	public interface IExternalAccessor
	{
		// returns ExternID from sheets pair names:
		int GetExternID(string Sheet1Name, string Sheet2Name);
		
		// returns ExternID from sheets pair Index:
		int GetExternID(int Sheet1Index, int Sheet2Index);
		
		// returns sheet extern id by NameID
		int GetExternIDByNameID(int NameID);
		
		// returns ExternID from sheets pair ID:
		int GetExternIDBySheetID(int Sheet1ID, int Sheet2ID);
		
		// return sheet names corresponded extern id:
		bool GetSheetNames(int ExternID, out string SheetNames);
		
		// return sheet index corresponded extern id:
		bool GetSheetIndexes(int ExternID, out int SupBookIndex, out int Sheet1Index, out int Sheet2Index);

		// return sheet id corresponded extern id:
		bool GetSheetIDs(int ExternID, out int SupBookIndex, out int Sheet1ID, out int Sheet2ID);

		// returns cell record with row and col and CalcValue structure with actual value of the cell row col:
		CalcRetCode GetCellValue(int SheetIndex, int row, int col, out System.Object Value);

		// returns sheet used range loaded from DIMENSIONS record of the sheet
		bool GetSheetUsedRange(int SheetIndex, out int row1, out int col1, out int row2, out int col2);

		// returns local supbook index
		int GetExternIndex(int ExternID);

		// checks does the extern table correspond own workbook:
		bool IsTheSameWorkbook(int ExternID);

		// returns 	NameStore index
		int GetNameStoreIndexByID(int NameID);

		// returns name ID by name and sheet id
		int GetNameIDByName(string Name, int SheetID);

		// returns name by ID
		string GetNameByID(int NameID);

		// returns local supbook index where Excel5 book is placed
		int GetExcel5BookExternID();

		// returns is 1904-Date system uses in workbook
		bool Date1904Mode();
	}
}
