/*
 * Huffman entry record: a range start, prefix and range lengths, a flag byte and an optional
 * extension table. The parameterless constructor leaves every field zero or null.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2HuffmanEntry
    {
        public int RANGELOW;
        public Jbig2HuffmanTable ext_table;

        public int PREFLEN;
        public int RANGELEN;
        public byte flags;
        public Jbig2HuffmanEntry()
        {
        }
        public Jbig2HuffmanEntry(int RANGELOW, int PREFLEN, byte flags)
        {
            this.RANGELOW = RANGELOW;
            this.PREFLEN = PREFLEN;
            this.flags = flags;
        }
    }

}
