/*
 * Provides lazy, flattened walks. The first yields the render items of the requested kinds from
 * every page returned by Z(), in page order. The second yields a chain of block layouts that stops
 * at null or at the first sibling that is not a BlockLayout.
 */
using System.Collections.Generic;

internal sealed partial class TreeWalker
{
    internal IEnumerable<RenderItem> FindByKind(xW[] kinds)
    {
        // Loop through the pages.
        foreach (PathBuilder2 page in Z())
        {
            // Loop through the elements of the current page.
            foreach (RenderItem item in page.FindByKind(kinds))
            {
                yield return item;
            }
        }
    }

    internal static IEnumerable<BlockLayout> Siblings(BlockLayout first)
    {
        BlockLayout current = first;

        while (current != null)
        {
            yield return current;
            current = current.GetNextSibling() as BlockLayout;
        }
    }
}
