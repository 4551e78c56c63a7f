/*
 * Symbol dictionary whose count is read from the glyph list, so the two always agree.
 */
using System.Collections.Generic;

namespace PrivovanSoft.LibJBIG2
{
    class Jbig2SymbolDict
    {
        public int n_symbols
        {
            get
            {
                return this.glyphs.Count;
            }
        }

        public List<Jbig2Image> glyphs = new List<Jbig2Image>();

        /// <summary>
        /// Adds n empty images; a zero or negative n leaves the list empty.
        /// </summary>
        public Jbig2SymbolDict(int n)
        {
            for (; n > 0; n--)
            {
                this.glyphs.Add(new Jbig2Image());
            }
        }
    }
}
