/*
 * Lazily chains the element frames of every page in Pages order, passing the same type filter to
 * each page.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PrivovanSoft.Document
{
    internal sealed partial class DocumentPaginator
    {
        public IEnumerable<ElementFrame> GetElementFrames(params ElementType[] typesAllowed)
        {
            foreach (var page in Pages)
            {
                foreach (var frame in page.GetElementFrames(typesAllowed))
                {
                    yield return frame;
                }
            }
        }
    }
}
