/*
 * Pattern dictionary: a pattern count, the pattern width and height, and the pattern images.
 */
using System.Collections.Generic;

namespace PrivovanSoft.LibJBIG2
{
    class Jbig2PatternDict
    {
        public int n_patterns;
        public int HPW, HPH;            /* width, height of pattern bitmaps */
        public List<Jbig2Image> patterns = new List<Jbig2Image>();
    }
}
