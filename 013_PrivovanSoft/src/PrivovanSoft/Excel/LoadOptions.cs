namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Options for loading a document.
    /// </summary>
    public class LoadOptions
    {
        public LoadOptions()
        {
            CsvTryParseNumbers = true;
            Format = FileFormat.Xlsx;
            InputFilePath = string.Empty;
        }

        /// <summary>
        /// Dates count from 1904 instead of 1900.
        /// </summary>
        public bool Use1904DateSystem { get; set; }

        /// <summary>
        /// CSV fields that read as numbers become numbers.
        /// </summary>
        public bool CsvTryParseNumbers { get; set; }

        /// <summary>
        /// Format of a document loaded from a stream.
        /// </summary>
        public FileFormat Format { get; set; }

        /// <summary>
        /// Path kept with a document loaded from a stream.
        /// </summary>
        public string InputFilePath { get; set; }

        /// <summary>
        /// CSV separator; '+' has it detected from the file.
        /// </summary>
        internal char CsvSeparator = '+';
    }
}
