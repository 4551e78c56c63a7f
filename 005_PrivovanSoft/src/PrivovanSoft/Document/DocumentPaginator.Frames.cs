/*
 * Flattens the element frames of every page, in page order, into one lazily produced sequence; the
 * type filter goes to each page unchanged, so passing no types yields all frames.
 */
using PrivovanSoft.Document.Drawing;
using System.Collections.Generic;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Splits a document into a collection of pages
    /// </summary>
    internal sealed partial class DocumentPaginator
    {
        public IEnumerable<ElementFrame> GetFrames(params ElementType[] searchedElementTypes)
        {
            foreach (var page in Pages)
            {
                foreach (ElementFrame elementFrame in page.GetElementFrames(searchedElementTypes))
                    yield return elementFrame;
            }
        }
    }
}
