/*
 * Converts tint components to a display color. The constructor sizes the component count from
 * array entry 1 (one if that entry is not an array) and builds the base color space and function
 * from entries 2 and 3. GetColor runs that function and hands its result to the base space.
 */
using Drawing = System.Drawing;


namespace PrivovanSoft.Document.Pdf.Reader {
    class SeparationColorSpace : BaseColorSpace {

        private BaseColorSpace baseCS;
        private PdfFunction func;

        public SeparationColorSpace(PdfArray csa) {
            PdfArray names = csa.GetAsArray(1);
            if (names != null) {
                ccn = names.Size;
            } else {
                ccn = 1;
            }
            defaultDecode = new float[ccn, 2];
            for (int k = 0; k < ccn; ++k) {
                defaultDecode[k, 0] = 0;
                defaultDecode[k, 1] = 1;
            }
            baseCS = CreateColorSpace(csa.GetDirectObject(2));
            func = PdfFunction.CreateFunction(csa.GetDirectObject(3));
        }

        public override Drawing.Color GetColor(float[] components) {
            float[] cs = func.Evaluate(components);
            return baseCS.GetColor(cs);
        }

        public override Drawing.Color GetColor(byte[] palette, int index) {
            index *= ccn;
            float[] c = new float[ccn];
            // Each palette entry holds ccn bytes, so with two components index 3 reads bytes 6 and
            // 7, and byte 255 becomes 1.
            for (int k = 0; k < ccn; ++k) c[k] = (palette[index + k] & 0xff) / 255f;
            return GetColor(c);
        }
    }
}
