/*
 * Holds the running state for one run of text or graphics in a page content stream: font code and
 * size, two six-value matrices, colors, line and text positions, and drawing flags. A new instance
 * either takes its font code from the page's last resources entry or copies most state from a
 * previous StreamWord. This carries state forward from word to word, while text, artext, the width
 * fields, slide, arEx and isCode start fresh. Only the first two constructors link the instance to
 * a StreamText.
 */
namespace cyvera
{
    using System.Collections;

    public class StreamWord : StuObject
    {
        public ArrayList artext;
        public bool arEx;
        public byte[] CsX;
        /// <summary>
        /// matrixA to matrixF start at 1,0,0,1,0,0, and the ctm fields follow the same pattern.
        /// Both sets are copied unchanged into each derived StreamWord.
        /// </summary>
        public float matrixA = 1f;
        public float matrixB;
        public float matrixC;
        public float matrixD = 1f;
        public float matrixE;
        public float matrixF;
        public float ctmA = 1f;
        public float ctmB;
        public float ctmC;
        public float ctmD = 1f;
        public float ctmE;
        public float ctmF;
        public float _X;
        public float _Y;
        public float _Z;
        public bool ClipArea;
        public bool EndClips;
        public bool filledfF;
        /// <summary>
        /// fontSize, fontWidth, posX and posY start at -1. The copies keep fontSize, posX and posY
        /// from their source but set fontWidth back to -1.
        /// </summary>
        public float fontSize = -1f;
        public float fontWidth = -1f;
        public bool isCode;
        public float lineDX;
        public float lineDY;
        public float lineX;
        public float lineXcp1;
        public float lineXcp2;
        public float lineY;
        public float lineYcp1;
        public float lineYcp2;
        public float posX = -1f;
        public float posY = -1f;
        public float r = 1f;
        public float g = 1f;
        public float b = 1f;
        public float R;
        public float G;
        public float B;
        public int rotated;
        public byte[] text;
        public float Tc;
        public float TcfontWidth;
        public float TD_X;
        public float TD_Y;
        public float TL;
        public float Tw;
        public float TwfontWidth;
        public bool slide;
        public bool strokedS;
        public bool strokedfilledB;
        public bool typeFigureIsEnd;
        public bool Start4Clip;
        public bool End4Clip;
        /// <summary>
        /// Field initializers run in every constructor. Fields the copy constructors skip, such as
        /// evenoddrule, Tc, Tw, the control-point fields and the fill and stroke flags, therefore
        /// return to these defaults in each copy.
        /// </summary>
        public bool evenoddrule = true;
        public StreamText _streamText;
        public byte[] fontCod;
        public float w = 1f;
        public eTypeStreamWord typeStream;

        /// <summary>
        /// Takes fontCod from the last Font in the last Fonts of the page's last Resources entry.
        /// With no Resources entries it falls back to the bytes of "F0". If an entry exists but its
        /// font lists are empty, fontCod stays null. streamText and its _streamPage._page chain
        /// must be non-null.
        /// </summary>
        public StreamWord(StreamText streamText)
        {
            this._streamText = streamText;
            this.text = null;
            this.artext = new ArrayList();
            if (this.fontCod == null)
            {
                int index = streamText._streamPage._page.arResources.Count - 1;
                if (index >= 0)
                {
                    int num2 = ((Resources)streamText._streamPage._page.arResources[index]).arFonts.Count - 1;
                    if (num2 >= 0)
                    {
                        int num3 = ((Fonts)((Resources)streamText._streamPage._page.arResources[index]).arFonts[num2]).arFont.Count - 1;
                        if (num3 >= 0)
                        {
                            this.fontCod = ((Font)((Fonts)((Resources)streamText._streamPage._page.arResources[index]).arFonts[num2]).arFont[num3]).fontCod;
                        }
                    }
                }
                else
                {
                    this.fontCod = global::System.Text.Encoding.Default.GetBytes("F0");
                }
            }
        }

        /// <summary>
        /// Carries over from sw the font, colors, CsX, clip flag, _X/_Y/_Z, rotation, both
        /// matrices, line and leading positions, posX/posY and w. The fontCod and CsX arrays are
        /// shared with sw by reference.
        /// </summary>
        public StreamWord(StreamWord sw, StreamText streamText)
        {
            this._streamText = streamText;
            this.text = null;
            this.artext = new ArrayList();
            this.fontSize = sw.fontSize;
            this.fontCod = sw.fontCod;
            this.fontWidth = -1f;
            this.TwfontWidth = 0f;
            this.TcfontWidth = 0f;
            this.slide = false;
            this.r = sw.r;
            this.g = sw.g;
            this.b = sw.b;
            this.R = sw.R;
            this.G = sw.G;
            this.B = sw.B;
            this.CsX = sw.CsX;
            this.ClipArea = sw.ClipArea;
            this._X = sw._X;
            this._Y = sw._Y;
            this._Z = sw._Z;
            this.arEx = false;
            this.isCode = false;
            this.rotated = sw.rotated;
            this.matrixA = sw.matrixA;
            this.matrixB = sw.matrixB;
            this.matrixC = sw.matrixC;
            this.matrixD = sw.matrixD;
            this.matrixE = sw.matrixE;
            this.matrixF = sw.matrixF;
            this.ctmA = sw.ctmA;
            this.ctmB = sw.ctmB;
            this.ctmC = sw.ctmC;
            this.ctmD = sw.ctmD;
            this.ctmE = sw.ctmE;
            this.ctmF = sw.ctmF;
            this.lineX = sw.lineX;
            this.lineY = sw.lineY;
            this.lineDX = sw.lineDX;
            this.lineDY = sw.lineDY;
            this.TL = sw.TL;
            this.TD_X = sw.TD_X;
            this.TD_Y = sw.TD_Y;
            this.posX = sw.posX;
            this.posY = sw.posY;
            this.w = sw.w;
        }

        /// <summary>
        /// Copies the same fields as the constructor above, but never sets _streamText, which stays
        /// null.
        /// </summary>
        public StreamWord(StreamWord sw)
        {
            this.text = null;
            this.artext = new ArrayList();
            this.fontSize = sw.fontSize;
            this.fontCod = sw.fontCod;
            this.fontWidth = -1f;
            this.TwfontWidth = 0f;
            this.TcfontWidth = 0f;
            this.slide = false;
            this.r = sw.r;
            this.g = sw.g;
            this.b = sw.b;
            this.R = sw.R;
            this.G = sw.G;
            this.B = sw.B;
            this.CsX = sw.CsX;
            this.ClipArea = sw.ClipArea;
            this._X = sw._X;
            this._Y = sw._Y;
            this._Z = sw._Z;
            this.arEx = false;
            this.isCode = false;
            this.rotated = sw.rotated;
            this.matrixA = sw.matrixA;
            this.matrixB = sw.matrixB;
            this.matrixC = sw.matrixC;
            this.matrixD = sw.matrixD;
            this.matrixE = sw.matrixE;
            this.matrixF = sw.matrixF;
            this.ctmA = sw.ctmA;
            this.ctmB = sw.ctmB;
            this.ctmC = sw.ctmC;
            this.ctmD = sw.ctmD;
            this.ctmE = sw.ctmE;
            this.ctmF = sw.ctmF;
            this.lineX = sw.lineX;
            this.lineY = sw.lineY;
            this.lineDX = sw.lineDX;
            this.lineDY = sw.lineDY;
            this.TL = sw.TL;
            this.TD_X = sw.TD_X;
            this.TD_Y = sw.TD_Y;
            this.posX = sw.posX;
            this.posY = sw.posY;
            this.w = sw.w;
        }

        /// <summary>
        /// Leaves every field at its initializer, so artext stays null here, unlike in the other
        /// constructors.
        /// </summary>
        public StreamWord()
        {
        }

        /// <summary>
        /// Returns 0 without reading or changing any field.
        /// </summary>
        public int CreateStreamWord()
        {
            return 0;
        }
    }
}
