using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Class that represents Device Gray color space.
    /// </summary>
    internal class GrayColorSpace : BaseColorSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GrayColorSpace"/> class.
        /// </summary>
        public GrayColorSpace()
        {
            // One component, with a default decode range of 0 to 1.
            this.ccn = 1;
            this.defaultDecode = new[,] { { 0, 1f } };
        }

        /// <summary>
        /// Gets the color according component values.
        /// </summary>
        /// <param name="values">The component values</param>
        /// <returns>Composed color</returns>
        public override Color GetColor(float[] values)
        {
            // The value is clipped first. For example, 0.5 gives (int)127.5 = 127, and 1.7 gives
            // 255.
            int g = (int)(0xff * PdfFunction.Clip(values[0], 0f, 1f));
            return Color.FromArgb(g, g, g);
        }

        /// <summary>
        /// Gets the color according component values.
        /// </summary>
        /// <param name="values">The component values</param>
        /// <param name="offset">Offset in array</param>
        /// <returns>Composed color</returns>
        public override Color GetColor(byte[] values, int offset)
        {
            // The byte is the grey level itself; offset must lie inside values.
            byte g = values[offset];
            return Color.FromArgb(g, g, g);
        }
    }
}
