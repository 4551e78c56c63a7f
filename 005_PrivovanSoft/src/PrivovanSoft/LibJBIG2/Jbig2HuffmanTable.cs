/*
 * Pairs an array of Huffman entries with a log table size value.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2HuffmanTable
    {
        public int log_table_size;
        public Jbig2HuffmanEntry[] entries;
    }
}
