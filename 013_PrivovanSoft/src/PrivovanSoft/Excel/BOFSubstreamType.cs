namespace PrivovanSoft.Excel
{
    /// <summary>
    /// This enum specifies the type of part in a Compound Document File.
    /// </summary>
    internal enum BOFSubstreamType : ushort
    {
        /// <summary>
        /// Workbook Globals
        /// </summary>
        WorkbookGlobals = 0x0005,

        /// <summary>
        /// Visual Basic Module
        /// </summary>
        VisualBasic = 0x0006,

        /// <summary>
        /// Worksheet or dialog sheet
        /// </summary>
        WorksheetDialogSheet = 0x0010,

        /// <summary>
        /// Chart
        /// </summary>
        Chart = 0x0020,

        /// <summary>
        /// Excel 4.0 Macro sheet
        /// </summary>
        MacroSheet = 0x0040,

        /// <summary>
        /// Workspace file
        /// </summary>
        WorkspaceFile = 0x0100,
    }
}
