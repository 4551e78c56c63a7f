/*
 * Lists a node and its ancestors. It follows GetParent() from a start node up to the first null
 * parent, and can include the start node first. The sequence is lazy and is walked again on each
 * enumeration, so it reflects the parent links at that time.
 */
using System.Collections;
using System.Collections.Generic;

internal abstract class PdfNode : DataValue
{
    private sealed class NodeChainEnumerator : IEnumerable<PdfNode>
    {
        private readonly PdfNode start;
        private readonly bool includeStart;

        public NodeChainEnumerator(PdfNode start, bool includeStart)
        {
            this.start = start;
            this.includeStart = includeStart;
        }
        public IEnumerator<PdfNode> GetEnumerator()
        {
            if (includeStart)
            {
                yield return start;
            }
            // The first node yielded is the start node's parent, then its parent, until
            // GetParent() returns null.
            for (var node = ((DataValue)start).GetParent(); node != null; node = ((DataValue)node).GetParent())
            {
                yield return node;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
