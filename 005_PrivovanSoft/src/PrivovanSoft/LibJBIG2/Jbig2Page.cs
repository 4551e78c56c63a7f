/*
 * Page record: number, unsigned dimensions, resolutions, stripe settings, end row, flags and the
 * page image.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2Page
    {
        public int number;
        public uint height;
        public uint width;
        public int x_resolution;
        public int y_resolution;
        public int stripe_size;
        public bool striped;
        public int end_row;
        public byte flags;
     
        public Jbig2Image image;
    }
}
