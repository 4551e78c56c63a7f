namespace PrivovanSoft.LibJBIG2
{
    // A bitmap. The 1 bit of image data are packed into the high bits
    // of each byte, and each row is padded to fill out a byte.
    // Therefore the sequence of bytes of data `01100110 11000000' is
    // an image containing six pixels like so:
    //
    // .##..#
    // ##....

    internal class Jbig2Image
    {
        public int width;
        public int height;
        /// <summary>
        /// Bytes per row. With rows padded to whole bytes, a 9-pixel row needs at least 2.
        /// </summary>
        public int stride;
        public byte[] data;
        /// <summary>
        /// This class never updates it. Code that shares an image must maintain it.
        /// </summary>
        public int refcount;
    }
}
