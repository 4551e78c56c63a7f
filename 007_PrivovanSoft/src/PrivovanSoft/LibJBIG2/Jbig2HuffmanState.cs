namespace PrivovanSoft.LibJBIG2
{
    // The state of the current Huffman decoder
    internal class Jbig2HuffmanState
    {
        /// <summary>
        /// Plain decoder state. The Huffman decoder owns and advances every field.
        /// </summary>
        public uint this_word;
        public uint next_word;
        public int offset_bits;
        public int offset;
        public int offset_limit;
        public Jbig2DataStream stream;
    }
}
