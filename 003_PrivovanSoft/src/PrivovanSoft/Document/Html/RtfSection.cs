/*
 * Represents a section whose output is its format followed by its text content. Its text width is
 * the page width minus both side margins.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
    internal class RtfSection : RtfTextContent
    {
        private RtfSectionFormat format;
        public RtfSectionFormat Format
        {
            get { return format; }
            // The setter copies into the existing format object and does not replace it.
            set { format.CopyFrom(value); }
        }

        protected override int GetTextWidth()
        {
            // For example, 12240 - 1440 - 1440 gives 9360.
            return (Format.PageWidth
                        - Format.MarginLeft
                        - Format.MarginRight);
        }

        internal RtfSection()
        {
            objectType = RtfObjectType.Section;
            format = new RtfSectionFormat();
        }

        internal override void Render(RtfState state, StringBuilder sb)
        {
            format.Render(state, sb);

            // Character formatting is reset between the section format and the content.
            state.CharFormat.Reset();

            base.Render(state, sb);
        }
    }
}
