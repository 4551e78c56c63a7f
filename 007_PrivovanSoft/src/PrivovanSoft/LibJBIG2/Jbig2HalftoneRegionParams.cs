/*
 * Halftone region decoding settings: the HG* and HR* grid values, MMR and skip flags, template,
 * compose operator, default pixel and a raw flags byte.
 */
namespace PrivovanSoft.LibJBIG2
{
    // halftone region decoding procedure parameters
    internal class Jbig2HalftoneRegionParams
    {
        public byte flags;
        public int HGW;
        public int HGH;
        public int HGX;
        public int HGY;
        public int HRX;
        public int HRY;
        public bool HMMR;
        public int HTEMPLATE;
        public bool HENABLESKIP;
        public Jbig2ComposeOp op;
        public bool HDEFPIXEL;
    }
}
