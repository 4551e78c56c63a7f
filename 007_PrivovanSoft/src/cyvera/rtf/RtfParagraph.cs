/*
 * Models one paragraph as a list of content items (text runs and pictures) plus its own
 * RtfParagraphFormat. When written out, the format goes first, then a separating space if the
 * format emitted anything, then the items through the base class, and finally the optional
 * paragraph mark and page break.
 */
namespace cyvera.rtf
{
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Text;

    public class RtfParagraph : RtfContent
    {
        /// <summary>
        /// Set only through PageBreak. When true, a page break keyword is written after the
        /// paragraph mark.
        /// </summary>
        private bool pageBreak;
        /// <summary>
        /// Defaults to true. It is internal, so other code in the assembly can leave out the
        /// closing paragraph mark.
        /// </summary>
        internal bool writeParMark;
        internal RtfParagraphFormat format;
        static RtfParagraph()
        {
        }

        internal RtfParagraph()
        {
            base.objectType = RtfObjectType.Paragraph;
            this.format = new RtfParagraphFormat();
            this.writeParMark = true;
            this.pageBreak = false;
        }

        public RtfText AddText(string text)
        {
            RtfText rtfText = new RtfText(text);
            base.AddItem(rtfText);
            return rtfText;
        }

        public RtfPicture AddPicture(Image image)
        {
            RtfPicture rtfPicture = new RtfPicture(image);
            base.AddItem(rtfPicture);
            return rtfPicture;
        }

        internal override void blr(RtfState state, StringBuilder sb)
        {
            // The length is recorded so the code can tell afterwards whether format.blr appended
            // anything. It writes nothing when the state already holds this very format object.
            int length = sb.Length;
            this.format.blr(state, sb);
            // A space ends the last control word so that it does not run into the paragraph's
            // first text. The space is added only when the format wrote something, so no stray
            // space follows nothing.
            if (sb.Length > length)
            {
                sb.Append(' ');
            }
            base.blr(state, sb);
            if (this.writeParMark)
            {
                RtfKeyword.kw_par.bne(sb);
            }
            // The page keyword goes after the paragraph mark, so the break falls after this
            // paragraph's content.
            if (this.pageBreak)
            {
                RtfKeyword.kw_page.bne(sb);
            }
        }

        public RtfParagraphFormat Format
        {
            get
            {
                return this.format;
            }
        }

        public bool PageBreak
        {
            get
            {
                return this.pageBreak;
            }
            set
            {
                this.pageBreak = value;
            }
        }
    }
}
