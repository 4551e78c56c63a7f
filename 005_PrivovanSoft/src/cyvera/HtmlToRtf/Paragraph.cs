/*
 * A paragraph record whose alignment defaults to left, whose tag name starts undefined and whose
 * child list starts empty.
 */
using System.Collections;

namespace cyvera.HtmlToRtf
{
    public class Paragraph
    {
        public eAlign align;
        public eTagName tagName;
        public ArrayList paragraphs;

        public Paragraph()
        {
            align = eAlign.Left;
            tagName = eTagName.undefined;
            paragraphs = new ArrayList();
        }
    }
    // end of Paragraph
}
