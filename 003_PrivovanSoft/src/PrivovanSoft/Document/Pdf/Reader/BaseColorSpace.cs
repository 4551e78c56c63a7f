/*
 * Maps PDF color space objects to reusable converters that turn component values into
 * System.Drawing colors. CreateColorSpace is the entry point: it reads either a bare name or the
 * first element of an array, then returns one of the three shared device instances or a new
 * subclass built from that array. Callers then pass a component array, or a palette and an index,
 * to the GetColor overloads. Subclasses override those overloads, and the base versions return
 * Color.Empty.
 */
using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal abstract class BaseColorSpace
    {
        /// <summary>
        /// Component count reported by ColorNum; nothing in this class assigns it, so it stays 0
        /// unless a subclass does.
        /// </summary>
        protected int ccn;

        /// <summary>
        /// GetDefaultDecode returns this array itself, so callers share it rather than receiving a
        /// copy; it stays null unless something assigns it.
        /// </summary>
        protected float[,] defaultDecode;

        /// <summary>
        /// Shared instances: CreateColorSpace returns these same objects for the device, default
        /// and abbreviated names, and also for CalGray and CalRGB.
        /// </summary>
        public static readonly BaseColorSpace DeviceGray = new GrayColorSpace();

        public static readonly BaseColorSpace DeviceRGB = new RGBColorSpace();

        public static readonly BaseColorSpace DeviceCMYK = new CMYKColorSpace();

        public int ColorNum
        {
            get { return this.ccn; }
        }

        public bool IsDeviceColorSpace
        {
            // These are type tests, so a subclass of any of the three device classes also counts
            // as a device space.
            get { return (this is GrayColorSpace || this is RGBColorSpace || this is CMYKColorSpace); }
        }

        protected float Clip(float x, float xmin, float xmax)
        {
            // Clamps x into [xmin, xmax], e.g. Clip(1.3f, 0f, 1f) gives 1 and Clip(-0.5f, 0f, 1f)
            // gives 0; if xmin exceeds xmax the result is xmax.
            return System.Math.Min(System.Math.Max(x, xmin), xmax);
        }
        public static BaseColorSpace CreateColorSpace(PdfObject csObj)
        {
            PdfArray array = null;

            // A missing color space falls back to gray.
            if (csObj == null)
            {
                return DeviceGray;
            }

            PdfName type;
            if (csObj.IsArray())
            {
                array = (PdfArray)csObj;
                type = (PdfName)array.GetDirectObject(0);
            }
            else
            {
                type = (PdfName)csObj;
            }
            if (PdfName.DEVICEGRAY.Equals(type) || PdfName.DEFAULTGRAY.Equals(type))
            {
                return DeviceGray;
            }
            else if (PdfName.G.Equals(type))
            {
                return DeviceGray;
            }
            else if (PdfName.DEVICERGB.Equals(type) || PdfName.DEFAULTRGB.Equals(type) || PdfName.RGB.Equals(type))
            {
                return DeviceRGB;
            }
            else if (PdfName.DEVICECMYK.Equals(type) || PdfName.DEFAULTCMYK.Equals(type) || PdfName.CMYK.Equals(type))
            {
                return DeviceCMYK;
            }
            else if (PdfName.PATTERN.Equals(type))
            {
                if (array != null)
                {
                    return new PatternColorSpace(array);
                }
                return new PatternColorSpace();
            }
            // CalGray, CalRGB, Lab, ICCBased, Indexed, Separation/DeviceN and Pantone are
            // recognised only in array form; a bare name for any of them, or any unknown name,
            // yields null.
            if (array == null) // the others need an array
            {
                return null;
            }
            // Calibrated spaces map to the matching device instance, and the array's calibration
            // parameters are never read.
            if (PdfName.CALGRAY.Equals(type))
            {
                return DeviceGray;
            }
            else if (PdfName.CALRGB.Equals(type))
            {
                return DeviceRGB;
            }
            else if (PdfName.LAB.Equals(type))
            {
                return new LabColorSpace(array);
            }
            else if (PdfName.ICCBASED.Equals(type))
            {
                // Element 1 of the array is taken as the ICC profile stream.
                return new ICCBasedColorSpace((PRStream)array.GetDirectObject(1));
            }
            else if (PdfName.INDEXED.Equals(type) || PdfName.I.Equals(type))
            {
                return new IndexedColorSpace(array);
            }
            else if (PdfName.SEPARATION.Equals(type) || PdfName.DEVICEN.Equals(type))
            {
                return new SeparationColorSpace(array);
            }
            else if (PdfName.PANTONE.Equals(type))
            {
                return new PantoneColorSpace(array);
            }
            return null;
        }

        public virtual Color GetColor(float[] components)
        {
            return Color.Empty;
        }

        public Color GetColor(PdfArray array)
        {
            // Each entry is cast to PdfNumber and clamped to [0, 1] before dispatch, so [1.5,
            // -0.2, 0.4] becomes [1, 0, 0.4]; the subclass's override of GetColor(float[]) then
            // does the conversion.
            float[] comps = new float[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                float n = ((PdfNumber)array[i]).FloatValue;
                if (n < 0) n = 0f;
                else if (n > 1) n = 1.0f;
                comps[i] = n;
            }
            return GetColor(comps);
        }

        public virtual Color GetColor(byte[] palette, int index)
        {
            return Color.Empty;
        }

        public float[,] GetDefaultDecode()
        {
            return this.defaultDecode;
        }
    }
}
