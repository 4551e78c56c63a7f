namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Extra output written beside a saved package.
    /// </summary>
    internal enum ExportFormat
    {
        None
    }
}
