namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// Pattern dictionary size and coding options; the number of patterns is GRAYMAX plus 1.
    /// </summary>
    class Jbig2PatternDictParams
    {
        public bool HDMMR;               /* use MMR encoding? */
        public int HDPW, HDPH;           /* width and height of bitmap */
        public int GRAYMAX;              /* # of patterns - 1 */
        public int HDTEMPLATE;           /* bitmap template, for MMR decoding */
    }
}
