/*
 * Symbol dictionary whose glyph list alone determines n_symbols.
 */
using System.Collections.Generic;

namespace PrivovanSoft.LibJBIG2
{
    // a symbol dictionary
    internal class Jbig2SymbolDict
    {
        public List<Jbig2Image> glyphs = new List<Jbig2Image>();

        /// <summary>
        /// Pre-fills nsymbols empty images, so 3 gives three blank glyphs; zero or negative leaves
        /// the list empty.
        /// </summary>
        public Jbig2SymbolDict(int nsymbols)
        {
            while (nsymbols-- > 0)
            {
                glyphs.Add(new Jbig2Image());
            }
        }

        public int n_symbols
        {
            get { return glyphs.Count; }
        }
    }
}
