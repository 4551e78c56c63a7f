/*
 * Text region decoding settings: flags for Huffman coding, refinement, default pixel and
 * transposition, a compose operator, reference corner, offset and instance count, strip values,
 * eight Huffman tables, arithmetic-context byte arrays with the IAID pair, and a refinement
 * template with four sbrat entries.
 */
namespace PrivovanSoft.LibJBIG2
{
    // text region decoding procedure parameters
    internal class Jbig2TextRegionParams
    {
        public bool SBHUFF;
        public bool SBREFINE;
        public bool SBDEFPIXEL;
        public Jbig2ComposeOp SBCOMBOP;
        public bool TRANSPOSED;
        public Jbig2RefCorner REFCORNER;
        public int SBDSOFFSET;
        public int SBNUMINSTANCES;
        /// <summary>
        /// LOGSBSTRIPS and SBSTRIPS are stored separately; nothing in this class keeps SBSTRIPS
        /// equal to 1 shifted left by LOGSBSTRIPS.
        /// </summary>
        public int LOGSBSTRIPS;
        public int SBSTRIPS;
        public Jbig2HuffmanTable SBHUFFFS;
        public Jbig2HuffmanTable SBHUFFDS;
        public Jbig2HuffmanTable SBHUFFDT;
        public Jbig2HuffmanTable SBHUFFRDW;
        public Jbig2HuffmanTable SBHUFFRDH;
        public Jbig2HuffmanTable SBHUFFRDX;
        public Jbig2HuffmanTable SBHUFFRDY;
        public Jbig2HuffmanTable SBHUFFRSIZE;
        public byte[] IADT;
        public byte[] IAFS;
        public byte[] IADS;
        public byte[] IAIT;
        public Jbig2ArithIaidCtx IAID;
        public byte[] IARI;
        public byte[] IARDW;
        public byte[] IARDH;
        public byte[] IARDX;
        public byte[] IARDY;
        public bool SBRTEMPLATE;
        public sbyte[] sbrat = new sbyte[4];
    }
}
