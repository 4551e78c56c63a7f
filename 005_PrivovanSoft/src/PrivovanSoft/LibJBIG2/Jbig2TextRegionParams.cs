namespace PrivovanSoft.LibJBIG2
{   
    /// <summary>
    /// Settings for placing symbol instances in a text region.
    /// </summary>
    class Jbig2TextRegionParams
    {
        // public accessors
        public bool SBHUFF;              /* 1 = use huffman coding, 0 = use arithmetic coding */
        public bool SBREFINE;            /* if true then symbols are refined */
        public bool SBDEFPIXEL;          /* initial pixel color */
        public Jbig2ComposeOp SBCOMBOP;        /* how to draw a synbol onto a region */
        public bool TRANSPOSED;          /* if true then first coord is Y */
        public Jbig2RefCorner REFCORNER;       /* the rectangle corner to place reference point */
        public int SBDSOFFSET;           /* an additional offset for the TI S co-ordinates */
        public int SBNUMINSTANCES;       /* the number of symbol instances in this bitmap */
        public int LOGSBSTRIPS;          /* the (log) strip size - replace with STRIPSIZE? */
        /// <summary>
        /// SBSTRIPS is stored apart from LOGSBSTRIPS, and nothing here keeps it equal to 1 shifted
        /// left by LOGSBSTRIPS.
        /// </summary>
        public int SBSTRIPS;             /* the (actual) strip size (1,2,4,8) */
        
        /* huffman coding tables */
        public Jbig2HuffmanTable SBHUFFFS;
        /// <summary>
        /// Huffman tables used when SBHUFF is set.
        /// </summary>
        public Jbig2HuffmanTable SBHUFFDS;
        public Jbig2HuffmanTable SBHUFFDT;
        public Jbig2HuffmanTable SBHUFFRDW;
        public Jbig2HuffmanTable SBHUFFRDH;
        public Jbig2HuffmanTable SBHUFFRDX;
        public Jbig2HuffmanTable SBHUFFRDY;
        public Jbig2HuffmanTable SBHUFFRSIZE;

        /* arithmetic coding flags */
        public byte[] IADT;              /* integer arithmetic coding contexts */
        /// <summary>
        /// Integer decoding contexts, one array per decoded quantity.
        /// </summary>
        public byte[] IAFS;
        public byte[] IADS;
        public byte[] IAIT;

        /* symbol ID coding contexts */
        public Jbig2ArithIaidCtx IAID;

        /// <summary>
        /// Context for the refinement flag of each instance.
        /// </summary>
        public byte[] IARI;

        /* refinement arithmetic coding contexts */
        public byte[] IARDW;
        /// <summary>
        /// Contexts for the refinement deltas, used when SBREFINE is set.
        /// </summary>
        public byte[] IARDH;
        public byte[] IARDX;
        public byte[] IARDY;

        /* arithmetic refinement */
        public bool SBRTEMPLATE;
        /// <summary>
        /// Four signed AT offsets for the refinement template.
        /// </summary>
        public sbyte[] sbrat = new sbyte[4];
    }
}
