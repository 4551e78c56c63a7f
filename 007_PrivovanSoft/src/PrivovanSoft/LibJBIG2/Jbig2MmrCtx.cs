/*
 * MMR decoding state: image dimensions, source stream, byte and bit positions, buffered word and
 * size.
 */
namespace PrivovanSoft.LibJBIG2
{
    internal class Jbig2MmrCtx
    {
        public int width;
        public int height;
        public Jbig2DataStream stream = null;
        public int data_index = 0;
        public int bit_index = 0;
        public uint word = 0;
        public int size;
    }
}
