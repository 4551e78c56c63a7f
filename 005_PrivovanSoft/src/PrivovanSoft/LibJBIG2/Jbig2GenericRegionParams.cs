/*
 * Field bag for generic region decoding; gbat holds eight signed template offsets.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2GenericRegionParams
    {
        public bool MMR;
        public int GBTEMPLATE;
        public bool TPGDON;
        public bool USESKIP;
        public sbyte[] gbat= new sbyte[8];
    }
}
