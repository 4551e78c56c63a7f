namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Formatted text value of a cell; as plain text it is its characters.
    /// </summary>
    public sealed class RichText
    {
        private string text;

        public RichText(string text)
        {
            this.text = text ?? string.Empty;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
