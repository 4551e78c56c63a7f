/*
 * Lists the layout frames on this page that belong to a document element, optionally limited to
 * certain element types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed partial class DocumentPage
    {
        /// <summary>
        /// An empty typesAllowed array lets every type through. Each result carries the page
        /// _position, a range from the frame's start and end positions, and bounds from
        /// GetRelativeBounds with a predicate that accepts non-null parents whose type is not
        /// Block.
        /// </summary>
        private IEnumerable<ElementFrame> _GetElementFrames(params ElementType[] typesAllowed)
        {
            var frames = _blocksRoot.GetChildFrames(true).Where(f => f.ParentElement != null);

            foreach (var frame in frames)
            {
                if (typesAllowed.Length != 0 && !typesAllowed.Contains(frame.ParentElement.ElementType))
                {
                    continue;
                }

                yield return new ElementFrame(_position, frame.ParentElement, new ContentRange(_GetStartPosition(frame), _GetEndPosition(frame)), frame.GetRelativeBounds(parent => parent is not null && parent.ElementType != ElementType.Block));
            }
        }
    }
}
