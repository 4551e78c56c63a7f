/*
 * Walks a CompletionOption tree depth-first, yielding the non-null, unflagged ElementFlags3
 * targets of stream-kind reference holders; DistinctNames then reduces such items to their
 * first-seen non-empty names.
 */
using System.Collections.Generic;

internal static class CollectionExtensions2
{
    internal static IEnumerable<ElementFlags3> EnumerateItems(CompletionOption owner)
    {
        foreach (CompletionOption current in owner.C)
        {
            // Children of any other kind are skipped whole, so their subtrees are never searched.
            if (current.m != ElementKind.Stream)
            {
                continue;
            }
            if (current is ReferenceHolder holder)
            {
                ElementFlags3 target = holder.Z;
                if (target == null || target.b)
                {
                    continue;
                }
                yield return target;
                continue;
            }
            // A stream child that is not a holder is searched recursively.
            foreach (ElementFlags3 item in EnumerateItems(current))
            {
                yield return item;
            }
        }
    }

    internal static IEnumerable<string> DistinctNames(IEnumerable<ElementFlags3> items)
    {
        List<string> seen = new List<string>();
        foreach (ElementFlags3 item in items)
        {
            string name = item.y;
            if (string.IsNullOrEmpty(name) || seen.Contains(name))
            {
                continue;
            }
            seen.Add(name);
            yield return name;
        }
    }
}
