/*
 * Declares what the formula code asks of its host: extern ids for books and sheets, name lookups,
 * sheet ranges, cell values and the date mode.
 */
namespace cyvera.Formula
{
	interface IExternalAccessor
	{
		int GetExternID(string sbook, string ssheet);
		int GetExternID(int iNameTabPos, int iSheetPos);
		int GetExternIDByNameID(int iNameID);
		int GetExternIDBySheetID(int wBook, int wSheet);
		/// <summary>
		/// The bool-returning methods deliver their results through out parameters, while
		/// GetCellValue reports through a CalcRetCode and passes the value out.
		/// </summary>
		bool GetSheetNames(int wBook, out string strNames);
        bool GetSheetIndexes(int iNameInternInd, out int minSheetID, out int maxSheetID, out int pos_chNameData);
		bool GetSheetIDs(int iNameInternInd, out int wMinSheetID, out int wMaxSheetID, out int pos_chNameData);
		CalcRetCode GetCellValue(int iNameTabPos, int iSheetPos, int iPtgID, out object aValue);
		bool GetSheetUsedRange(int wSheetID, out int rrow0, out int rcol0, out int nRows, out int nCols);
		int GetExternIndex(int iExternID);
		bool IsTheSameWorkbook(int iExternID);
        int GetNameStoreIndexByID(int iNameID);
        int GetNameIDByName(string strName, int iCrossExternID);
        string GetNameByID(int iNameID);
        int GetExcel5BookExternID();
        bool Date1904Mode();
	}
}
