using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class ParagraphMarkFrame : InlineFrame
    {
        #region Fields

        private Paragraph _paragraph;
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets element's parent container.
        /// </summary>
        public override Element ParentElement
        {
            get { return _paragraph; }
        }

        /// <summary>
        /// Check if it's the end of flow or not.
        /// </summary>
        public override bool IsTermination
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calculates element dimensions based on information specified in the current context.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            double left = 0.0;
            // The mark follows the last frame before it that is not floating; the search assumes
            // that frame is an InlineFrame.
            var last = SiblingsBefore(false).FirstOrDefault(f => !(f is FloatingFrame));
            if (last != null)
                left = last.Bounds.Right + (last as InlineFrame).CharacterFormat.Border.Value.RenderedWidth;

            // The mark takes no space; it only marks a position.
            Bounds = new Rectangle(left, 0, 0, 0);
            return FormatResult.Done;
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            //don't need to do anything with component
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ParagraphMarkFrame class.
        /// </summary>
        public ParagraphMarkFrame(FramesContainer parent, Paragraph paragraph):
            base(parent, paragraph.CharacterFormatForParagraphMark, InlineFlags.None)
        {
            _paragraph = paragraph;
        }
    }
}
