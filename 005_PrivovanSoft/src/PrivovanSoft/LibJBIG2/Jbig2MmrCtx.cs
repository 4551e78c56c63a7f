/*
 * MMR decoder state: image size, source stream, read positions, a buffered word and a size.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2MmrCtx
    {
        public int width;
        public int height;

        public Jbig2DataStream stream;
        public int data_index;
        public int bit_index;
        public uint word;
        public int size;
    }
}
