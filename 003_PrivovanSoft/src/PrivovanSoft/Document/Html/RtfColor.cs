using System.Drawing;
using System.Text;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// One colour in RTF Colors table
    /// </summary>
    internal class RtfColor : RtfRenderable 
    {
        private Color color;
        internal int number;

        /// <summary>
        /// Colour number for reference in the document
        /// </summary>
        public int Number
        {
            get { return number; }
            set { number = value; }
        }
        
        /// <summary>
        /// System.Drawing.Color object represented
        /// </summary>
        public Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// Initializes new instance of RtfColor class
        /// </summary>
        /// <param name="number">Colour number for reference in the document</param>
        /// <param name="color">Colour</param>
        internal RtfColor(int number, Color color)
        {
            this.number = number;
            this.color = color;
        }
               
        internal override void Render(RtfState state,StringBuilder sb)
        {
            // Each entry is written as its red, green and blue values; the caller adds the
            // separating semicolon.
            RtfKeyword.kw_red.Render(sb,this.color.R,true);
            RtfKeyword.kw_green.Render(sb,this.color.G,true);
            RtfKeyword.kw_blue.Render(sb,this.color.B,true);
        }
    }
}
