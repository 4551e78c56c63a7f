/*
 * Implements an ICC-based color space by picking a device space from the stream's N entry: 1 gives
 * gray, 3 gives RGB, and any other count gives CMYK. Colors and the default decode come from that
 * device space. The profile bytes are only parsed into an ICC_Profile and kept for GetICCProfile.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class ICCBasedColorSpace : BaseColorSpace
    {
        private BaseColorSpace cs;
        private ICC_Profile pfile;

        public ICCBasedColorSpace(PRStream stream)
        {
            ccn = stream.GetAsNumber(PdfName.N).IntValue;
            switch (ccn)
            {
                case 1:
                    cs = BaseColorSpace.DeviceGray;
                    break;
                case 3:
                    cs = BaseColorSpace.DeviceRGB;
                    break;
                default:
                    cs = BaseColorSpace.DeviceCMYK;
                    break;
            }
            defaultDecode = cs.GetDefaultDecode();

            // The profile is built from the raw stream bytes through GetInstance(byte[]), which
            // does not check the header signature.
            pfile = ICC_Profile.GetInstance(PdfContentReader.GetStreamBytes(stream));
        }

        public override System.Drawing.Color GetColor(float[] values)
        {
            return cs.GetColor(values);
        }

        public override System.Drawing.Color GetColor(byte[] values, int offset)
        {
            return cs.GetColor(values, offset);
        }

        public ICC_Profile GetICCProfile()
        {
            return pfile;
        }

        public BaseColorSpace GetAlternate()
        {
            return cs;
        }
    }
}
