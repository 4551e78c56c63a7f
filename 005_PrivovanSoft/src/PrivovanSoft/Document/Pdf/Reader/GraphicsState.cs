using System.Drawing;
using System.Drawing.Drawing2D;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Region = System.Drawing.Region;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// An object representing the graphics state.
    /// </summary>
    internal class GraphicsState
    {
        /// <summary>
        /// Constructs a new graphics state.
        /// </summary>
        public GraphicsState()
        {
            // initialize to the defaults per spec
            ctm = new Matrix();
            // Defaults are no extra character or word spacing, horizontal scaling 1 (unscaled), no
            // rise, and no font.
            characterSpacing = 0f;
            wordSpacing = 0f;
            horizontalScaling = 1f;
            leading = 0f;
            font = null;
            fontSize = 0f;
            renderMode = 0;
            rise = 0f;
            knockout = true;
            if (clippingRegion == null)
            {
                clippingRegion = new Region();
            }
            if (clippingPath == null)
            {
                clippingPath = new GraphicsPath();
            }

            // Colours default to black in DeviceGray, fully opaque with alpha 255, and lines
            // default to width 1 with no dashes.
            this.strokingColorSpace = BaseColorSpace.DeviceGray;
            this.nonstrokingColorSpace = BaseColorSpace.DeviceGray;
            this.strokingColor = Color.Black;
            this.nonstrokingColor = Color.Black;
            this.strokingAlphaConstant = 255;
            this.nonstrokingAlphaConstant = 255;
            this.lineWidth = 1f;
            this.lineCap = 0;
            this.lineJoin = 0;
            this.miterLimit = 0f;
            this.dashArray = null;
            this.dashPhase = 0f;
            this.blendMode = EBlendMode.Normal;
        }
        /// <summary>
        /// Constructs a new graphics state from the argument state.
        /// </summary>
        /// <param name="source">the state to copy from</param>
        public GraphicsState(GraphicsState source)
        {
            // The clipping region, clipping path and dash array are cloned, so clipping or dashing
            // the copy leaves the source unchanged. Other reference members, such as font and
            // colour spaces, are shared.
            ctm = source.ctm;
            characterSpacing = source.characterSpacing;
            wordSpacing = source.wordSpacing;
            horizontalScaling = source.horizontalScaling;
            leading = source.leading;
            font = source.font;
            fontSize = source.fontSize;
            renderMode = source.renderMode;
            rise = source.rise;
            knockout = source.knockout;
            clippingRegion = source.clippingRegion.Clone();
            clippingPath = (GraphicsPath)source.clippingPath.Clone();
            strokingColorSpace = source.strokingColorSpace;
            nonstrokingColorSpace = source.nonstrokingColorSpace;
            strokingColor = source.strokingColor;
            nonstrokingColor = source.nonstrokingColor;
            strokingAlphaConstant = source.strokingAlphaConstant;
            nonstrokingAlphaConstant = source.nonstrokingAlphaConstant;
            lineWidth = source.lineWidth;
            lineCap = source.lineCap;
            lineJoin = source.lineJoin;
            miterLimit = source.miterLimit;
            dashArray = source.dashArray == null ? null : (float[])source.dashArray.Clone();
            dashPhase = source.dashPhase;
            blendMode = source.blendMode;
        }

        /// <summary>
        /// Gets stroking color as System.Drawing.Color.
        /// </summary>
        public Color GetStrokingColor()
        {
            // An empty colour, which a pattern colour space uses, is returned without the alpha
            // constant. Otherwise the alpha constant replaces the colour's alpha and must stay
            // within 0 to 255 for Color.FromArgb.
            if (strokingColor.IsEmpty)
                return strokingColor;

            return Color.FromArgb(strokingAlphaConstant, strokingColor);
        }

        /// <summary>
        /// Gets non-stroking color as System.Drawing.Color.
        /// </summary>
        public Color GetNonStrokingColor()
        {
            if (nonstrokingColor.IsEmpty)
                return nonstrokingColor;

            return Color.FromArgb(nonstrokingAlphaConstant, nonstrokingColor);
        }

        /// <summary>
        /// Determines whether this state has a pattern in non-stroking color space. Patterns in parts of the picture
        /// handled as images and not as vectors.
        /// </summary>
        /// <returns>If non-stroking color space contains pattern returns <c>true</c>; otherwise <c>false</c>.</returns>
        public bool PatternNonStrokingColorSpace
        {
            get
            {
                // A pattern space counts only while the colour is empty; once a colour is set it
                // is treated as not patterned.
                return (nonstrokingColorSpace is PatternColorSpace) && this.nonstrokingColor.IsEmpty;
            }
        }

        /// <summary>
        /// Determines whether this state has a pattern in stroking color space. Patterns in parts of the picture
        /// handled as images and not as vectors.
        /// </summary>
        /// <returns>If stroking color space contains pattern returns <c>true</c>; otherwise <c>false</c>.</returns>
        public bool PatternStrokingColorSpace
        {
            get
            {
                return (strokingColorSpace is PatternColorSpace) && this.strokingColor.IsEmpty;
            }
        }

        /// <summary>
        /// Gets the scaled line width based on the current CTM.
        /// </summary>
        /// <returns>the scaled line width as a float</returns>
        public float GetScaledLineWidth()
        {
            // Only the x scale of the CTM is used. For example, width 0.5 under an x scale of 4
            // gives 2, whatever the y scale.
            float scale = ctm.GetXScale();
            return lineWidth * scale;
        }

        /// <summary>
        /// Gets the CTM.
        /// </summary>
        /// <value>The CTM.</value>
        public System.Drawing.Drawing2D.Matrix GetCTM()
        {
            // Entries 0, 1, 3, 4, 6 and 7 of the stored matrix become the six affine values. A new
            // Matrix is built on each call and belongs to the caller to dispose.
            return new System.Drawing.Drawing2D.Matrix(ctm[0], ctm[1],
                                        ctm[3], ctm[4],
                                        ctm[6], ctm[7]);
        }

        internal Matrix ctm;
        internal float characterSpacing;
        internal float wordSpacing;
        internal float horizontalScaling;
        internal float leading;
        internal PdfDocumentFont font;
        internal float fontSize;
        internal int renderMode;
        internal float rise;
        internal bool knockout;
        internal Region clippingRegion;
        internal GraphicsPath clippingPath;
        internal BaseColorSpace strokingColorSpace;
        internal BaseColorSpace nonstrokingColorSpace;
        internal Color strokingColor;
        internal Color nonstrokingColor;
        internal int strokingAlphaConstant;
        internal int nonstrokingAlphaConstant;
        internal float lineWidth;
        internal int lineCap;
        internal int lineJoin;
        internal float miterLimit;
        internal float[] dashArray;
        internal float dashPhase;
        internal EBlendMode blendMode;
    }
}
