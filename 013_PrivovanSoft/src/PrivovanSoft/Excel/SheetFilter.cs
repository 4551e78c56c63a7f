namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Which sheets a package writer writes: null sheet indexes mean all of them.
    /// </summary>
    internal sealed class SheetFilter
    {
        private ExportFormat? format;
        private int[] sheets;

        internal void SetFormat(ExportFormat? format)
        {
            this.format = format;
        }

        internal void SetSheets(int[] sheets)
        {
            this.sheets = sheets;
        }

        internal int[] GetSheets()
        {
            return sheets;
        }

        internal ExportFormat? GetFormat()
        {
            return format;
        }

        /// <summary>
        /// A missing filter writes every sheet.
        /// </summary>
        internal static SheetFilter OrDefault(SheetFilter filter, string path)
        {
            return filter ?? new SheetFilter();
        }

        internal bool Includes(int sheetIndex)
        {
            return sheets == null || System.Array.IndexOf(sheets, sheetIndex) >= 0;
        }
    }
}
