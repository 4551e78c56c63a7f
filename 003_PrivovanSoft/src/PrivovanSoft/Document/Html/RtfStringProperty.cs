/*
 * Shape property holding a plain string, set through SetString and written by RenderValue exactly
 * as stored.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
    internal class RtfStringProperty : RtfProperty
    {
        private string value;

        /// <summary>
        /// Gets string value;
        /// </summary>
        protected override string GetString()
        {
            return value;
        }

        /// <summary>
        /// Sets string value;
        /// </summary>
        protected override void SetString(string value)
        {
            this.value = value;
        }
        protected internal override void RenderValue(StringBuilder sb)
        {
            // No escaping is applied, and a null value appends nothing, as StringBuilder.Append
            // does for null strings.
            sb.Append(value);
        }

        public RtfStringProperty(string name)
            : base(name)
        {
            type = RtfPropertyType.String;
        }
    }
}
