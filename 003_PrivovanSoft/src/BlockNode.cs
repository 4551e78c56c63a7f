/*
 * Lists a block lazily: itself first if asked, then its body and the body's whole tree, skipping
 * the body when it is absent or owned elsewhere.
 */
using System.Collections.Generic;

internal sealed partial class BlockNode : ScopeNode
{
    public override IEnumerable<TreeNode> EnumerateTree(bool includeSelf)
    {
        if (includeSelf)
            yield return this;

        if (body == null || GetBodyOwner() != null && !ReferenceEquals(GetBodyOwner(), this))
            yield break;

        yield return body;
        foreach (var node in body.EnumerateTree(false))
            yield return node;
    }
}
