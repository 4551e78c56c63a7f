namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Pivot tables of a document; none are read or written in this build.
    /// </summary>
    public sealed class PivotTableCollection
    {
        private ExcelDocument document;

        internal PivotTableCollection(ExcelDocument document)
        {
            this.document = document;
        }
    }
}
