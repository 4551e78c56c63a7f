/*
 * Holds one Huffman table line as a prefix length, a range length and a range start. The
 * parameterless constructor sets all three to zero explicitly.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2HuffmanLine
    {
        public int PREFLEN;
        public int RANGELEN;
        public int RANGELOW;        
        public Jbig2HuffmanLine(int PREFLEN, int RANGELEN, int RANGELOW)
        {
            this.PREFLEN = PREFLEN;
            this.RANGELEN = RANGELEN;
            this.RANGELOW = RANGELOW; 
        }
        public Jbig2HuffmanLine()
        {
            this.PREFLEN = 0;
            this.RANGELEN = 0;
            this.RANGELOW = 0;
        }
    }
}
