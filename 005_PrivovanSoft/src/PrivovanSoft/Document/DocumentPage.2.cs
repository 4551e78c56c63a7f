/*
 * Lists the laid-out frames on a page that enclose content, as ElementFrame records carrying the
 * page number, owning element, content range and bounds, optionally filtered by element type.
 */
using PrivovanSoft.Document.Drawing;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Pagination;


namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a page in Page Layout model
    /// </summary>
    internal sealed partial class DocumentPage
    {
        public IEnumerable<ElementFrame> GetElementFrames(params ElementType[] searchedElementTypes)
        {
            foreach (var frame in pageFrame.GetChildFrames(true).Where(contentFrame => contentFrame.EnclosedContent.Length > 0))
            {
                // An empty type list means no filter; otherwise a frame is kept only when its
                // parent element's type is listed.
                if (searchedElementTypes.Length != 0 && !searchedElementTypes.Contains(frame.ParentElement.ElementType))
                    continue;
                yield return new ElementFrame(
                    pageNumber: this.PageNumber, parentElement: frame.ParentElement, position: new ContentRange(GetStartPosition(frame), GetEndPosition(frame)),
                    bounds: frame.GetRelativeBounds(pageFrame => pageFrame is MarginFrame));
            }
        }
    }
}
