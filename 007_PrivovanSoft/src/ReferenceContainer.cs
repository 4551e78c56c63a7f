/*
 * Yields this node, then hrb and all of hrb's descendants in pre-order. The walk past this node is
 * skipped when hrb is null or when aeoz() returns a node other than this one.
 */
using System.Collections.Generic;

internal sealed partial class ReferenceContainer : ContainerNode
{
    internal IEnumerable<TreeNode> ReferencedNodes(bool includeSelf = true)
    {
        if (includeSelf)
        {
            yield return this;
        }
        if (this.hrb == null || (this.aeoz() != null && this.aeoz() != this))
        {
            yield break;
        }
        yield return this.hrb;
        foreach (TreeNode node in this.hrb.hrg(false))
        {
            yield return node;
        }
    }
}
