/*
 * Decides whether first comes no later than last in document order by comparing their paths from
 * the root, level by level, as (collection, index) pairs.
 */
namespace PrivovanSoft.Document
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal static partial class ContentRangeValidator
    {
        public static bool Validate(Element first, Element last)
        {
            if (first == last)
                return true;

            var left = new Stack<ElementCollectionIndex>();
            for (; first != null && first.ParentCollection != null; first = first.Parent)
            {
                var col = first.ParentCollection;
                left.Push(new ElementCollectionIndex
                {
                    collection = col,
                    index = col.IndexOf(first)
                });
            }

            var right = new Stack<ElementCollectionIndex>();
            for (; last != null && last.ParentCollection != null; last = last.Parent)
            {
                var col = last.ParentCollection;
                right.Push(new ElementCollectionIndex
                {
                    collection = col,
                    index = col.IndexOf(last)
                });
            }

            // An element with no parent collection has no path, so such a pair is rejected unless
            // both arguments are the same element.
            if (left.Count == 0 || right.Count == 0)
                return false;

            do
            {
                var lind = left.Pop();
                var rind = right.Pop();
                // Pairs are popped root-first, and equal indexes go one level deeper. Example:
                // paths (body,2),(para,0) and (body,2),(para,3) pass, while (body,2) against
                // (body,1) fails. If one path runs out first, one element contains the other and
                // the pair is accepted.
                if (lind.collection != rind.collection || lind.index > rind.index)
                    return false;
                else if (lind.index < rind.index)
                    break; // lind.first definitely < rind.first
            } while (left.Count > 0 && right.Count > 0);

            return true;
        }

        private sealed partial class ElementCollectionIndex
        {
            public int index;
            public ElementCollection collection;
        }
    }
}
