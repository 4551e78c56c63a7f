/*
 * Pairs two edges with a point; next chains nodes into a singly linked list.
 */
namespace PrivovanSoft.Document
{
    class IntersectNode
    {
        public TEdge edge1;
        public TEdge edge2;
        public IntPoint pt;
        public IntersectNode next;
    }
}
