/*
 * An element's placement on one page: its page index, the element, the content range placed there
 * and its bounds. All four are fixed once the constructor runs.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
    internal sealed class ElementFrame
    {
        readonly int pageIndex;
        readonly Element element;
        readonly ContentRange content;
        readonly Rectangle bounds;

        internal ElementFrame(int pageIndex, Element element, ContentRange content, Rectangle bounds)
        {
            this.pageIndex = pageIndex;
            this.element = element;
            this.content = content;
            this.bounds = bounds;
        }

        /// <summary>
        /// Gets the index of the page for the position.
        /// </summary>
        public int PageIndex
        {
            get { return this.pageIndex; }
        }

        public Element Element
        {
            get { return this.element; }
        }

        public ContentRange Content
        {
            get { return this.content; }
        }

        public Rectangle Bounds
        {
            get { return this.bounds; }
        }
    }
}
