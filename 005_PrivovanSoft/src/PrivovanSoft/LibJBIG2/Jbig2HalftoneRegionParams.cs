namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// Grid size, origin and step for placing halftone patterns on the region.
    /// </summary>
    class Jbig2HalftoneRegionParams
    {
        /* decoding procedure control */
        public byte flags;
        public int HGW, HGH;            /* size of gray-scale image HBPP - set with flags */
        public int HGX, HGY;            /* location of gray-scale image in target image */
        /// <summary>
        /// Vector used to step from one grid cell to the next.
        /// </summary>
        public int HRX, HRY;            /* position of next grayscale pixel vector */
        /*parameters used for arithmetic decoding */
        public bool HMMR;                /* use MMR encoding? */
        public int HTEMPLATE;            /* GB template to use for MMR */
        public bool HENABLESKIP;         /* do region segmentation */
        public Jbig2ComposeOp op;              /* operator used to combine patterns onto page */
        public bool HDEFPIXEL;           /* initial pixel value */
    }
}
