namespace PrivovanSoft.LibJBIG2
{
    // An internal representation of a Huffman table
    internal class Jbig2HuffmanTable
    {
        /// <summary>
        /// This is stored separately, and nothing here checks it against entries.Length.
        /// </summary>
        public int log_table_size;
        public Jbig2HuffmanEntry[] entries;
    }
}
