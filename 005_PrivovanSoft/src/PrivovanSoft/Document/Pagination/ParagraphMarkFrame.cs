/*
 * A zero-size inline that ends a paragraph. It places itself right after the nearest earlier
 * sibling that is not a paragraph mark, past that sibling's character border width, and it draws
 * nothing.
 */
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class ParagraphMarkFrame : InlineFrame
    {
        private Paragraph paragraph;

        public ParagraphMarkFrame(FramesContainer parent, Paragraph paragraph, FormatState state)
            : base(parent, paragraph.CharacterFormatForParagraphMark, InlineFlags.None, state)
        {
            this.paragraph = paragraph;
        }

        public override Element ParentElement
        {
            get
            {
                return this.paragraph;
            }
        }

        public override bool IsTermination
        {
            get
            {
                return true;
            }
        }

        public override FormatResult Format(FormatState state)
        {
            double x = 0.0;
            FrameBase frameBase = Enumerable.FirstOrDefault<FrameBase>(base.SiblingsBefore(false), (FrameBase c) => !(c is ParagraphMarkFrame));
            if (frameBase != null)
            {
                // The border width is added so the mark sits past the preceding inline's border,
                // not on it.
                x = frameBase.Bounds.Right + (frameBase as InlineFrame).CharacterFormat.Border.Value.RenderedWidth;
            }
            base.Bounds = new Rectangle(x, 0.0, 0.0, 0.0);
            return FormatResult.Done;
        }

        /// <summary>
        /// Left empty so the mark takes part in layout but produces no output.
        /// </summary>
        public override void Render(IRenderer r, RenderState state, Matrix m)
        {
        }
    }
}
