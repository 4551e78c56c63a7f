/// <summary>
/// Substream type codes held in a ushort, ranging from workbook globals at 5 to workspace file at
/// 256.
/// </summary>
internal enum SubstreamType : ushort {
 WorkbookGlobals = 5,
 VisualBasic = 6,
 WorksheetDialogSheet = 16,
 Chart = 32,
 MacroSheet = 64,
 WorkspaceFile = 256
}
