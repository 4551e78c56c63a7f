/*
 * Keeps an attribute's text in a plain field, returns it unchanged from GetText and appends it as
 * is to a StringBuilder. The constructor sets SYYV0KmSw5 from Asn1Tags.StringTag.ImeStDVfY.
 */
using System.Text;

namespace TextAttributes
{
    internal class TextAttribute : NamedAttribute
    {
        private string text;
        public TextAttribute(string name)
            : base(name)
        {
            this.SYYV0KmSw5= Asn1Tags.StringTag.ImeStDVfY;
        }
        protected override string GetText()
        {
            return this.text;
        }

        protected override void SetText(string value)
        {
            this.text = value;
        }

        protected internal override void AppendText(StringBuilder builder)
        {
            builder.Append(this.text);
        }
    }
}
