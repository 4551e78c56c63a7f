/*
 * Pattern dictionary decoding settings: MMR flag, HDPW and HDPH, GRAYMAX and template.
 */
namespace PrivovanSoft.LibJBIG2
{
    // pattern dictionary decoding procedure parameters 
    internal class Jbig2PatternDictParams
    {
        public bool HDMMR;
        public int HDPW;
        public int HDPH;
        public int GRAYMAX;
        public int HDTEMPLATE;
    }
}
