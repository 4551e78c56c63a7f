namespace cyvera
{
    /// <summary>
    /// Formula Compiler settings
    /// </summary>
    internal class FormulaCompilerSettings
    {
        /// <summary>
        /// culture info
        /// </summary>
        private System.Globalization.CultureInfo culture;

        /// <summary>
        /// Decimal separator
        /// </summary>
        private char decimalSeparator = '.';

        /// <summary>
        /// List separator
        /// </summary>
        private char listSeparator = ';';


        /// <summary>
        /// Constructor
        /// </summary>
        internal FormulaCompilerSettings()
        {
            // The culture is created from a fixed name, and its decimal separator is then set to
            // the default point.
            culture = new System.Globalization.CultureInfo(t.ani(-1437979685));
            culture.NumberFormat.NumberDecimalSeparator = decimalSeparator.ToString();
        }

        /// <summary>
        /// Decimal separator
        /// </summary>
        public char DecimalSeparator
        {
            get { return decimalSeparator; }
            set
            {
                decimalSeparator = value;
                // Setting the separator also changes the culture object that parsers hold, so
                // number parsing follows it at once.
                culture.NumberFormat.NumberDecimalSeparator = value.ToString();
            }
        }
        /// <summary>
        /// Culture Info
        /// </summary>
        public System.Globalization.CultureInfo cultureInfo
        {
            get { return culture; }
        }


        /// <summary>
        /// Get/set list separator
        /// </summary>
        public char ListSeparator
        {
            // The list separator is only stored; it is not applied to the culture.
            set { listSeparator = value; }
            get { return listSeparator; }
        }
    }
}
