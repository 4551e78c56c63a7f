/*
 * Base for shading patterns: its constructor reads the entries shared by every shading dictionary,
 * and CreateShading chooses the subclass from ShadingType. The color space is resolved first
 * because the Background array is converted through it.
 */
using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal abstract class BaseShading : BasePattern
    {
        protected BaseColorSpace colorSpace;

        internal GraphicsState extGState;

        internal Color background;

        internal RectangleF bBox;

        /// <summary>
        /// Stays false when the dictionary has no AntiAlias entry.
        /// </summary>
        internal bool antiAlias;

        protected BaseShading(PdfDictionary dict)
            : base()
        {
            PdfObject obj = dict.GetDirectObject(PdfName.COLORSPACE);
            colorSpace = BaseColorSpace.CreateColorSpace(obj);

            this.extGState = new GraphicsState();

            PdfArray arr = dict.GetAsArray(PdfName.BACKGROUND);
            // Background components go through BaseColorSpace.GetColor(PdfArray), so each is
            // clamped to [0, 1]; without the entry, background is Color.Empty.
            if (arr != null)
                background = colorSpace.GetColor(arr);
            else
                background = Color.Empty;

            arr = dict.GetAsArray(PdfName.BBOX);
            if (arr != null)
                bBox = PdfContentReader.GetNormalizedRectangle(arr);
            else
                bBox = System.Drawing.RectangleF.Empty;

            PdfBoolean antiAliasBool = dict.GetAsBoolean(PdfName.ANTIALIAS);
            if (antiAliasBool != null)
                antiAlias = antiAliasBool.BooleanValue;
        }

        public static BaseShading CreateShading(PdfDictionary dict)
        {
            PdfNumber shadingType = dict.GetAsNumber(PdfName.SHADINGTYPE);

            // Only type 2 (axial) and type 3 (radial) are built; any other type returns null.
            switch (shadingType.IntValue)
            {
                case 2:
                    return new AxialShading(dict);
                case 3:
                    return new RadialShading(dict);
                default: return null;
            }
        }
    }
}
