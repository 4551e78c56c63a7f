/*
 * Walks from head through next siblings, ending at the first sibling that is null or not a
 * ChainNode.
 */
using System.Collections.Generic;

internal sealed partial class NodeChain
{
    public IEnumerable<ChainNode> GetNodes()
    {
        var node = head;
        while (node != null)
        {
            yield return node;
            node = node.GetNextSibling() as ChainNode;
        }
    }
}
