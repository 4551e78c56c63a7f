namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// The Huffman tables are used when SDHUFF is set, and the template fields otherwise.
    /// </summary>
    class Jbig2SymbolDictParams
    {
        public bool SDHUFF;              /* set if arithmetic coding is not used */
        public bool SDREFAGG;            /* set if refinement/aggreagete coding is not used */
        /// <summary>
        /// Count of imported symbols.
        /// </summary>
        public int SDNUMINSYMS;
        public Jbig2SymbolDict SDINSYMS;     /* imported symbols */
        public int SDNUMNEWSYMS, SDNUMEXSYMS; /* number of new symbols, number exported */
        public Jbig2HuffmanTable SDHUFFDH, SDHUFFDW; /* main huffman tables for DH, DW */
        public Jbig2HuffmanTable SDHUFFBMSIZE, SDHUFFAGGINST; /* symbol map and aggregate tables */
        public int SDTEMPLATE;           /* arithmetic ctx template, if not huffman */
        /// <summary>
        /// Refinement template selector, with sdrat giving its AT offsets.
        /// </summary>
        public bool SDRTEMPLATE;         /* arithmetic refinement template */
        /// <summary>
        /// Eight signed offsets for the generic template.
        /// </summary>
        public sbyte[] sdat= new sbyte[8];            /* arithmetic template offsets */
        public sbyte[] sdrat = new sbyte[4];          /* arithmetic refinement template offsets */
    }
}
