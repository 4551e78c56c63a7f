/*
 * A font table entry with its number, a second number that starts at 0, and the font bytes.
 */
namespace cyvera.HtmlToRtf
{
    public class RtfFont
    {
        public int num;
        public int newNum;
        public ByteClass fontElement;

        public RtfFont() { num = 0; newNum = 0; fontElement = new ByteClass(); }
        /// <summary>
        /// Copies fElement's bytes into a new buffer instead of keeping the passed object.
        /// </summary>
        public RtfFont(int n, ByteClass fElement) { num = n; newNum = 0; fontElement = new ByteClass(); fontElement.Add(fElement); }
        public RtfFont(int n) { num = n; newNum = 0; fontElement = new ByteClass(); }

    }
    // end of RtfFont
}
