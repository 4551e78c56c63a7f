/*
 * Symbol dictionary decoding settings: Huffman and refinement-aggregation flags, the input
 * dictionary and its count, new and exported symbol counts, four Huffman tables, two templates,
 * eight signed sdat and four signed sdrat entries.
 */
namespace PrivovanSoft.LibJBIG2
{
    // symbol dictionary decoding procedure parameters
    internal class Jbig2SymbolDictParams
    {
        public bool SDHUFF;
        public bool SDREFAGG;
        public int SDNUMINSYMS;
        public Jbig2SymbolDict SDINSYMS;
        public int SDNUMNEWSYMS;
        public int SDNUMEXSYMS;
        public Jbig2HuffmanTable SDHUFFDH;
        public Jbig2HuffmanTable SDHUFFDW;
        public Jbig2HuffmanTable SDHUFFBMSIZE;
        public Jbig2HuffmanTable SDHUFFAGGINST;
        public int SDTEMPLATE;
        public bool SDRTEMPLATE;
        public sbyte[] sdat = new sbyte[8];
        public sbyte[] sdrat = new sbyte[4];
    }
}
