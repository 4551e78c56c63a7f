/*
 * Holds a character and an optional font name that UpdateContent writes for a checked or unchecked
 * box. Clone is a shallow copy, which is enough because the fields are a char and an immutable
 * string.
 */
namespace PrivovanSoft.Document.CustomMarkups
{
    internal sealed class CheckBoxSymbol
    {
        private char symbol;
        private string font;

        public CheckBoxSymbol()
        {
        }

        public char Character
        {
            get => 
                this.symbol;
            set
            {
                this.symbol = value;
            }
        }

        public string FontName
        {
            get => 
                this.font;
            set
            {
                this.font = value;
            }
        }

        internal CheckBoxSymbol Clone() =>
            (CheckBoxSymbol)MemberwiseClone();
    }
}
