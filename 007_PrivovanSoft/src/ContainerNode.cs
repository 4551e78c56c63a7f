/*
 * Walks a container's nodes in two ways: a recursive pre-order walk of aeyv() children, and a walk
 * along the gpv() links starting at jku.
 */
using System.Collections;
using System.Collections.Generic;

internal abstract partial class ContainerNode : TreeNode
{
    internal IEnumerable<TreeNode> hrg(bool includeSelf)
    {
        if (includeSelf)
        {
            yield return this;
        }
        foreach (TreeNode child in this.aeyv())
        {
            yield return child;
            // The recursion passes false because the nested container has just been yielded as a
            // child, so it would otherwise appear twice.
            if (child is ContainerNode)
            {
                foreach (TreeNode descendant in (child as ContainerNode).hrg(false))
                {
                    yield return descendant;
                }
            }
        }
    }
    internal IEnumerable<TreeNode> ChainedChildren()
    {
        // The walk stops at null or at the first node whose aeig() is not this container.
        for (TreeNode node = this.jku; node != null && node.aeig() == this; node = node.gpv())
        {
            yield return node;
        }
    }
}
