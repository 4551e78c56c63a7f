/*
 * A color table entry whose two numbers start at 0 and whose color starts as opaque black.
 */
using System.Drawing;

namespace cyvera.HtmlToRtf
{
    public class RtfColor
    {
        public int num;
        public int newNum;
        public System.Drawing.Color color;

        public RtfColor() { num = 0; newNum = 0; color = new System.Drawing.Color(); color = System.Drawing.Color.FromArgb(0, 0, 0); }
    }
    // end of RtfColor
}
