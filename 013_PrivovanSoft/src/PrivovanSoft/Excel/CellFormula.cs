namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Formula of a cell with its last computed value. The text is kept as written, with its
    /// leading "=".
    /// </summary>
    internal sealed class CellFormula
    {
        private string text;
        private ExcelWorksheet worksheet;
        private object value;

        internal CellFormula(string text, ExcelWorksheet worksheet)
        {
            this.text = text;
            this.worksheet = worksheet;
        }

        internal string GetFormulaText()
        {
            return text;
        }

        internal string GetText()
        {
            return text;
        }

        internal object GetValue()
        {
            return value;
        }

        internal void SetValue(object value)
        {
            this.value = value;
        }

        internal ExcelWorksheet GetWorksheet()
        {
            return worksheet;
        }
    }
}
