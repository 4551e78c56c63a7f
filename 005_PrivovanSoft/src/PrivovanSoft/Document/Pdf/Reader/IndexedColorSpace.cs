using System;
using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Class that represents Device Indexed color space.
    /// </summary>
    internal class IndexedColorSpace : BaseColorSpace
    {
        private BaseColorSpace baseCs;
        private int hival;
        private byte[] lookup;

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedColorSpace"/> class.
        /// </summary>
        /// <param name="properties">Properties of Device Indexed</param>
        public IndexedColorSpace(PdfArray properties)
        {
            PdfNumber num = properties.GetAsNumber(2);
            // A missing high value leaves hival at 0, which gives a one-entry palette.
            if (num != null)
                hival = num.IntValue;
            // the highest palette index lies between 0 and 255
            if (hival < 0)
                hival = 0;
            else if (hival > 255)
                hival = 255;
            PdfObject lk = properties.GetDirectObject(3);
            // lookup stays null when entry 3 is neither a string nor a stream; PadLookup then
            // supplies zeros.
            if (lk is PdfString)
                lookup = ((PdfString)lk).GetBytes();
            else if (lk is PRStream)
                lookup = PdfContentReader.GetStreamBytes((PRStream)lk);

            PdfObject baseObj = properties.GetDirectObject(1);
            baseCs = CreateColorSpace(baseObj);
            // A palette in any other base space is converted once to RGB, three bytes per entry,
            // so later lookups read only RGB.
            if (baseCs != DeviceRGB)
            { // convert the lookup table to RGB
                float[,] baseDecode = baseCs.GetDefaultDecode();
                int baseComponents = baseDecode != null ? Math.Max(baseDecode.GetLength(0), 1) : 1;
                // Short tables are padded with zeros up to hival + 1 entries; longer ones are kept
                // as they are.
                lookup = PadLookup(lookup, (hival + 1) * baseComponents);
                byte[] newLookup = new byte[(hival + 1) * 3];
                for (int i = 0; i <= hival; ++i)
                {
                    Color c = baseCs.GetColor(lookup, i);
                    newLookup[i * 3] = c.R;
                    newLookup[i * 3 + 1] = c.G;
                    newLookup[i * 3 + 2] = c.B;

                }
                baseCs = DeviceRGB;
                lookup = newLookup;
            }
            else
                lookup = PadLookup(lookup, (hival + 1) * 3);

            ccn = 1;
            // One component, an index from 0 to hival. For example, hival 3 gives a decode range
            // of 0 to 3 and a 12-byte RGB palette.
            defaultDecode = new[,] { { 0, (float)hival } };
        }

        /// <summary>
        /// Gets the base color space.
        /// </summary>
        /// <value>The base.</value>
        public BaseColorSpace Base
        {
            get { return baseCs; }
        }

        /// <summary>
        /// Gets the high value.
        /// </summary>
        /// <value>The high value.</value>
        public int HiValue
        {
            get { return hival; }
        }

        /// <summary>
        /// Gets the color according component values.
        /// </summary>
        /// <param name="values">The component values</param>
        /// <returns>Composed color</returns>
        public override Color GetColor(float[] values)
        {
            // The index is truncated and clamped. For example, 7.9 with hival 3 picks entry 3, and
            // -1 picks entry 0.
            int idx = (int)values[0];
            if (idx > hival)
                idx = hival;
            if (idx < 0)
                idx = 0;
            return baseCs.GetColor(lookup, idx);
        }

        private static byte[] PadLookup(byte[] table, int length)
        {
            if (table == null)
                return new byte[length];
            if (table.Length >= length)
                return table;
            byte[] padded = new byte[length];
            Array.Copy(table, padded, table.Length);
            return padded;
        }

        /// <summary>
        /// Gets the palette bytes.
        /// </summary>
        /// <returns>The palette.</returns>
        public byte[] GetPalette()
        {
            return lookup;
        }
    }
}
