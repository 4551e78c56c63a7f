/*
 * Region segment information: width, height, x and y, a compose operator and a flags byte.
 */
namespace PrivovanSoft.LibJBIG2
{
    // A region segment information field
    internal class Jbig2RegionSegmentInfo
    {
        public int width;
        public int height;
        public int x;
        public int y;
        public Jbig2ComposeOp op;
        public byte flags;
    }
}
