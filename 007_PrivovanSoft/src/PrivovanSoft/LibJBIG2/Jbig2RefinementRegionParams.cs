/*
 * Refinement region decoding settings: a bool template choice, reference image, DX, DY, TPGRON and
 * four signed grat entries.
 */
namespace PrivovanSoft.LibJBIG2
{
    // refinement regions decoding procedure parameters 
    internal class Jbig2RefinementRegionParams
    {
        public bool GRTEMPLATE;
        public Jbig2Image reference;
        public int DX;
        public int DY;
        public bool TPGRON;
        public sbyte[] grat = new sbyte[4];
    }
}
