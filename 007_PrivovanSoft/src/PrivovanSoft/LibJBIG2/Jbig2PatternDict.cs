/*
 * Pattern dictionary: a list of pattern images, a separate n_patterns count, and HPW and HPH.
 */
using System.Collections.Generic;

namespace PrivovanSoft.LibJBIG2
{
    // a pattern dictionary
    internal class Jbig2PatternDict
    {
        public List<Jbig2Image> patterns = new List<Jbig2Image>();
        public int n_patterns;
        public int HPW;
        public int HPH;
    }
}
