namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// Refines an area against reference, offset by DX and DY.
    /// </summary>
    class Jbig2RefinementRegionParams
    {
        public bool GRTEMPLATE;          /* if TRUE, reference context is a 3x2 template, else it's 2x2 */
        public Jbig2Image reference;           /* reference bitmap beyond the area to be refined */
        public int DX, DY;               /* offsets of reference bitmap with respect to this area */
        public bool TPGRON;              /* enable typical prediction mode for arithmetic coding */
        /// <summary>
        /// Four signed AT offsets.
        /// </summary>
        public sbyte[] grat= new sbyte[4];          /* AT pixel locations for template 0 only */
    }
}
