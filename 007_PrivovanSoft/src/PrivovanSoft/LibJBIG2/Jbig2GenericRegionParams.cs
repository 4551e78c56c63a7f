/*
 * Generic region decoding settings: MMR and skip flags, template, TPGDON, and eight signed gbat
 * entries.
 */
namespace PrivovanSoft.LibJBIG2
{
    // generic region decoding procedure parameters
    internal class Jbig2GenericRegionParams
    {
        public bool MMR;
        public int GBTEMPLATE;
        public bool TPGDON;
        public bool USESKIP;
        public sbyte[] gbat = new sbyte[8];
    }
}
