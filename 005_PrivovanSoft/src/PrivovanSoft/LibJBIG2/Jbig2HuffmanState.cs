/*
 * Huffman bit-reader state: two buffered words, a bit offset, a byte offset, a limit and the
 * source stream.
 */
namespace PrivovanSoft.LibJBIG2
{
    /* static state for huffman decoding */
    class Jbig2HuffmanState
    {
        public uint this_word;
        public uint next_word;
        public int offset_bits;

        public int offset;
        public int offset_limit;
        public Jbig2DataStream stream;
    }
}
