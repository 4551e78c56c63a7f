/*
 * Lazily yields one frame per printable layout element on this page, optionally filtered by
 * element type, pairing each element with its content range and absolute bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    public sealed partial class DocumentPage
    {
        public IEnumerable<ElementFrame> ElementFrames(params ElementType[] elementTypes)
        {
            IEnumerable<LayoutNode> nodes = GetLayoutRoot().EnumerateNext(true).Where((LayoutNode candidate) => candidate.GetElement().IsPrintable);
            foreach (LayoutNode node in nodes)
            {
                // An empty type list means no filtering, so every printable element is yielded.
                if (elementTypes.Length != 0 && !elementTypes.Contains(node.GetElement().ElementType))
                {
                    continue;
                }
                int pageIndex = PageIndex;
                Element element = node.GetElement();
                ContentRange range = new ContentRange(GetRangeStart(node), GetRangeEnd(node));
                // The bounds predicate accepts only groups whose visibility is not Hidden.
                yield return new ElementFrame(pageIndex, element, range, node.GetAbsoluteBounds(new Predicate<ElementGroup>((ElementGroup group) => group.GetVisibility() != PctType.Hidden)));
            }
        }
    }
}
