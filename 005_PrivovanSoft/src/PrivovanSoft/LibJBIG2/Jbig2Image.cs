/*
 * Bitmap record: dimensions, row stride, pixel bytes and a reference count.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2Image
    {
        public int width;
        public int height;
        public int stride;
        public byte[] data;
        public int refcount;
    }
}
