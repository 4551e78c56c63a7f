namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Specifies format ofthe file.
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// Specifies XLSX format.
        /// </summary>
        Xlsx,

        /// <summary>
        /// Specifies XLS format.
        /// </summary>
        Xls,

        /// <summary>
        /// Specifies CSV format.
        /// </summary>
        Csv,
    }
}
