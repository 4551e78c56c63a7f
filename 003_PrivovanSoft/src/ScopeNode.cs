/*
 * Walks a node's child list from firstChild through next siblings, stopping at the first sibling
 * whose parent is not this node; GetDescendants and EnumerateTree build depth-first, pre-order
 * walks on that rule.
 */
using System.Collections.Generic;

internal abstract partial class ScopeNode : TreeNode
{
    public IEnumerable<TreeNode> GetChildren()
    {
        var node = firstChild;
        while (node != null && ReferenceEquals(node.GetParent(), this))
        {
            yield return node;
            node = node.GetNextSibling();
        }
    }

    public IEnumerable<TreeNode> GetDescendants(bool deep)
    {
        var node = firstChild;
        while (node != null && ReferenceEquals(node.GetParent(), this))
        {
            yield return node;
            if (deep)
            {
                if (node is ScopeNode scope)
                {
                    foreach (var descendant in scope.GetDescendants(deep))
                        yield return descendant;
                }
                // A BlockNode is also a ScopeNode, so it yields its own descendants and then those
                // under its body; the body node itself is not yielded here.
                if (node is BlockNode block)
                {
                    foreach (var descendant in block.GetBody().GetDescendants(deep))
                        yield return descendant;
                }
            }
            node = node.GetNextSibling();
        }
    }

    public virtual IEnumerable<TreeNode> EnumerateTree(bool includeSelf)
    {
        if (includeSelf)
            yield return this;

        foreach (var child in GetChildren())
        {
            yield return child;
            if (child is ScopeNode scope)
            {
                // The call dispatches virtually, so a BlockNode child contributes its body and the
                // body's tree through its override rather than its own children.
                foreach (var node in scope.EnumerateTree(false))
                    yield return node;
            }
        }
    }
}
