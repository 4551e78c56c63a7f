/*
 * Page record: number, dimensions, resolutions, stripe settings, end row, page-information flags
 * and the page image.
 */
namespace PrivovanSoft.LibJBIG2
{
    internal class Jbig2Page
    {
        public int number;
        public uint height;
        public uint width;
        public int x_resolution;
        public int y_resolution;
        public int stripe_size;
        public bool striped;
        public int end_row;
        public byte flags; /* from page info segment */
        public Jbig2Image image;
    }
}
