/*
 * Linked-list node: a long Y, two TEdge bounds and the next node.
 */
namespace PrivovanSoft.Document
{
    internal class LocalMinima
    {
        public long Y;
        public TEdge leftBound;
        public TEdge rightBound;
        public LocalMinima next;
    }
}
