/*
 * Represents a document section, an RtfContent that holds paragraphs and tables, with its own
 * RtfSectionFormat rendered ahead of that content.
 */
namespace cyvera.rtf
{
    using System.Text;

    public class RtfSection : RtfContent
    {
        RtfParagraph lastParagraph;
        RtfSectionFormat format;

        internal RtfSection()
        {
            this.objectType = RtfObjectType.Section;
            format = new RtfSectionFormat();
            lastParagraph = null;
        }

        public RtfSectionFormat Format
        {
            get
            {
                return format;
            }
        }

        public RtfParagraph LastParagraph
        {
            get
            {
                return lastParagraph;
            }
        }

        public RtfParagraph AddParagraph()
        {
            RtfParagraph paragraph = new RtfParagraph();
            base.AddItem(paragraph);
            // Only AddParagraph updates lastParagraph. AddTable leaves it pointing at the earlier
            // paragraph, or null if no paragraph has been added.
            lastParagraph = paragraph;

            return paragraph;
        }

        public RtfTable AddTable()
        {
            RtfTable table = new RtfTable(1);
            base.AddItem(table);

            return table;
        }

        internal override void Render(RtfState state, StringBuilder sb)
        {
            int length = sb.Length;
            format.Render(state, sb);
            // The format may write nothing, for example when it is already the state's current
            // section format. A space is appended only after real output, to end the last control
            // word before the content.
            if (sb.Length > length)
            {
                sb.Append(' ');
            }

            base.Render(state, sb);
        }
    }
}
