namespace PrivovanSoft.LibJBIG2
{
    // A line in an output table used to construct a Huffman table
    internal class Jbig2HuffmanLine
    {
        public int PREFLEN;
        public int RANGELEN;
        public int RANGELOW;

        /// <summary>
        /// The argument order is prefix length, range length, range low. Jbig2HuffmanEntry takes
        /// rangelow first.
        /// </summary>
        public Jbig2HuffmanLine(int prefixLength, int rangeLength, int rangeLow)
        {
            this.PREFLEN = prefixLength;
            this.RANGELEN = rangeLength;
            this.RANGELOW = rangeLow;
        }

        /// <summary>
        /// Equivalent to passing three zeros.
        /// </summary>
        public Jbig2HuffmanLine()
        {
            this.PREFLEN = 0;
            this.RANGELEN = 0;
            this.RANGELOW = 0;
        }
    }
}
