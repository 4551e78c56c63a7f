namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// Region size, page placement and how it is combined with the page.
    /// </summary>
    class Jbig2RegionSegmentInfo
    {
        public int width, height;        /* dimensions of the image */
        public int x, y;                 /* location in the page */
        /// <summary>
        /// Combination operator applied at x, y.
        /// </summary>
        public Jbig2ComposeOp op;              /* the combination operator */
        public byte flags;               /* flags for external combination */
    }
}
