namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// Arithmetic decoder registers C, A and CT, plus the lookahead word read from the stream.
    /// </summary>
    class Jbig2ArithState
    {
        public uint C;
        public int A;
        public int CT;

        /* these two fields used for inlined byteIn */
        public uint next_word;
        public int next_word_bytes;
        public int offset;

        public Jbig2DataStream stream;
    }
}
