namespace PrivovanSoft.Excel
{
    /// <summary>
    /// This enum specify the type of sheet in a BOUNDSHEET record
    /// </summary>
    internal enum BoundSheetSheetType : byte
    {
        /// <summary>
        /// Worksheet or dialog sheet
        /// </summary>
        WorksheetOrDialogSheet = 0x00,

        /// <summary>
        /// Excel 4.0 macro sheet
        /// </summary>
        MSExcel40MacroSheet = 0x01,

        /// <summary>
        /// Chart
        /// </summary>
        Chart = 0x02,

        /// <summary>
        /// Visual Basic Module
        /// </summary>
        VisualBasicModule = 0x06
    }
}
