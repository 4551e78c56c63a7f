/*
 * Linked-list node that holds one scanbeam's Y boundary and the next node.
 */
namespace PrivovanSoft.Document
{
    class Scanbeam
    {
        public long Y; // scanbeam boundary
        public Scanbeam next;
    }
}
