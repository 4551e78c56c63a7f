namespace PrivovanSoft.Document
{
    /// <summary>
    /// Scanbeam linked list node.
    /// </summary>
    class Scanbeam
    {
        /// <summary>
        /// Nodes form a singly linked list; next is null at the tail.
        /// </summary>
        public long Y;
        public Scanbeam next;
    };
}
