/*
 * Supplies lazy traversals from a node: filtered children and descendants gathered from each child
 * group of a ContainerNode4, plus walks up parents and along next and previous links. Each method
 * is an iterator, so no work happens until it is enumerated. Select and Descendants yield nothing
 * for a node that is not a ContainerNode4.
 */
using System.Collections.Generic;

internal abstract partial class TreeNode2 : Context
{
    public IEnumerable<TreeNode2> Select(bool deep, params NodeKind[] kinds)
    {
        if (this is ContainerNode4 container)
        {
            foreach (ChildCollection2 group in container.ChildGroups())
            {
                foreach (TreeNode2 node in group.GetFilteredDescendants(deep, kinds))
                {
                    yield return node;
                }
            }
        }
    }

    public IEnumerable<TreeNode2> Descendants(bool deep)
    {
        if (this is ContainerNode4 container)
        {
            foreach (ChildCollection2 group in container.ChildGroups())
            {
                foreach (TreeNode2 node in group.GetDescendants(deep))
                {
                    yield return node;
                }
            }
        }
    }

    public IEnumerable<TreeNode2> Ancestors(bool includeSelf)
    {
        if (includeSelf)
        {
            yield return this;
        }

        // Follows ParentOwner until it returns null, yielding the nearest parent first.
        for (TreeNode2? node = ParentOwner(); node is not null; node = node.ParentOwner())
        {
            yield return node;
        }
    }

    public IEnumerable<TreeNode2> Siblings(bool includeSelf)
    {
        // Follows next links forward, starting at this node or at the one after it.
        for (TreeNode2? node = includeSelf ? this : next; node is not null; node = node.next)
        {
            yield return node;
        }
    }

    public IEnumerable<TreeNode2> Leaves(bool includeSelf)
    {
        // Follows previous links backward, starting at this node or at the one before it.
        for (TreeNode2? node = includeSelf ? this : previous; node is not null; node = node.previous)
        {
            yield return node;
        }
    }
}
