/*
 * Huffman table entry holding a range start, prefix and range lengths, flags and an optional
 * nested table; the three-argument constructor leaves RANGELEN at 0 and ext_table null.
 */
namespace PrivovanSoft.LibJBIG2
{
    // A single entry in a Huffman decoding table
    internal class Jbig2HuffmanEntry
    {
        public int RANGELOW;
        public Jbig2HuffmanTable ext_table;
        public int PREFLEN;
        public int RANGELEN;
        public byte flags;

        public Jbig2HuffmanEntry()
        {
        }

        public Jbig2HuffmanEntry(int rangelow, int prefixLength, byte flags)
        {
            this.RANGELOW = rangelow;
            this.PREFLEN = prefixLength;
            this.flags = flags;
        }

    }
}
