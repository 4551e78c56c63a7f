/*
 * Arithmetic-decoder state: register fields, a buffered next word with its byte count, and a
 * stream read offset.
 */
namespace PrivovanSoft.LibJBIG2
{
    internal class Jbig2ArithState
    {
        public uint C;
        public int A;
        public int CT;
        public uint next_word;
        public int next_word_bytes;
        public int offset;
        public Jbig2DataStream stream;    
    }
}
