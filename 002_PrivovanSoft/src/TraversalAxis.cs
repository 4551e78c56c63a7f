/*
 * Walks child chains that start at tca and follow kvg(), stopping at null or at the first node
 * whose aemr() is not this object. GetChildren yields that chain alone. GetNodes can also descend
 * into TraversalAxis children and into the afsr() contents of cbs nodes. GetDescendants instead
 * follows afog() depth first. Every method is a lazy iterator, and each level of nesting adds
 * another nested iterator.
 */
using System.Collections.Generic;

internal abstract partial class TraversalAxis : aiq
{
    public IEnumerable<aiq> GetDescendants(bool includeSelf)
    {
        // Pre-order: each node is yielded before its own descendants, and recursion passes false
        // so a nested node is not yielded twice.
        if (includeSelf)
            yield return this;

        foreach (var n in afog())
        {
            yield return n;

            if (n is TraversalAxis o)
                foreach (var ao in o.GetDescendants(false))
                    yield return ao;
        }
    }

    public IEnumerable<aiq> GetNodes(bool includeNested)
    {
        var cursor = tca;
        // Only nodes whose aemr() is this object are yielded, so the walk ends at the first node
        // that belongs to another parent.
        while (cursor != null && cursor.aemr() == this)
        {
            yield return cursor;

            if (includeNested)
            {
                // A node is yielded before its nested nodes, and a node that is both TraversalAxis
                // and cbs yields both nested sets, its own chain first.
                if (cursor is TraversalAxis axis)
                    foreach (var node in axis.GetNodes(includeNested))
                        yield return node;

                if (cursor is cbs container)
                    foreach (var node in container.afsr().GetNodes(includeNested))
                        yield return node;
            }

            cursor = cursor.kvg();
        }
    }

    public IEnumerable<aiq> GetChildren()
    {
        var cursor = tca;
        while (cursor != null && cursor.aemr() == this)
        {
            yield return cursor;
            cursor = cursor.kvg();
        }
    }
}
