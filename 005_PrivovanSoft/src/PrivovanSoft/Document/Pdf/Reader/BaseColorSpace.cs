/*
 * Base for colour spaces, plus the factory that maps a ColorSpace entry, given as a name or as an
 * array led by a name, to an instance. The device spaces are shared singletons, calibrated gray
 * and RGB fall back to them, and the other families are built from the array's operands.
 * Subclasses fill ccn and defaultDecode and override the GetColor overloads, which otherwise
 * return Color.Empty.
 */
using System;
using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal abstract class BaseColorSpace
	{
		public static readonly BaseColorSpace DeviceGray = new GrayColorSpace();
		public static readonly BaseColorSpace DeviceRGB = new RGBColorSpace();
		public static readonly BaseColorSpace DeviceCMYK = new CMYKColorSpace();

		protected BaseColorSpace()
		{
		}

		public int ColorNum { get { return ccn; } }
		public bool IsDeviceColorSpace { get { return this is GrayColorSpace || this is RGBColorSpace || this is CMYKColorSpace; } }
		protected float Clip(float v, float a, float b)
		{
			return Math.Min(Math.Max(v, a), b);
		}

		/// <summary>
		/// A missing entry counts as DeviceGray. A bare name other than a device or Pattern name
		/// gives null, because the other families read their parameters from the array; an unknown
		/// family also gives null.
		/// </summary>
		public static BaseColorSpace CreateColorSpace(PdfObject colorspace)
		{
			PdfArray ar = null;
			if (colorspace == null) return DeviceGray;
			if (colorspace.IsArray())
			{
				ar = (PdfArray)colorspace;
				colorspace = ar.GetDirectObject(0);
			}
			PdfName pdfName = (PdfName)colorspace;
			if (PdfName.DEVICEGRAY.Equals(pdfName) || PdfName.DEFAULTGRAY.Equals(pdfName))
			{
				return DeviceGray;
			}
			if (PdfName.G.Equals(pdfName))
			{
				return DeviceGray;
			}
			if (PdfName.DEVICERGB.Equals(pdfName) || PdfName.DEFAULTRGB.Equals(pdfName) || PdfName.RGB.Equals(pdfName))
			{
				return DeviceRGB;
			}
			if (PdfName.DEVICECMYK.Equals(pdfName) || PdfName.DEFAULTCMYK.Equals(pdfName) || PdfName.CMYK.Equals(pdfName))
			{
				return DeviceCMYK;
			}
			if (PdfName.PATTERN.Equals(pdfName))
			{
				if (ar != null)
					return new PatternColorSpace(ar);
				return new PatternColorSpace();
			}
			if (null == ar) // if this is null then it means that we still don't know this colorspace
			{
				return null;
			}
			if (PdfName.CALGRAY.Equals(pdfName))
			{
				return DeviceGray;
			}
			if (PdfName.CALRGB.Equals(pdfName))
			{
				return DeviceRGB;
			}
			if (PdfName.LAB.Equals(pdfName))
			{
				return new LabColorSpace(ar);
			}
			if (PdfName.ICCBASED.Equals(pdfName))
			{
				PRStream prs = (PRStream)ar.GetDirectObject(1);
				return new ICCBasedColorSpace(prs);
			}
			if (PdfName.INDEXED.Equals(pdfName) || PdfName.I.Equals(pdfName))
			{
				return new IndexedColorSpace(ar);
			}
			if (PdfName.SEPARATION.Equals(pdfName) || PdfName.DEVICEN.Equals(pdfName))
			{
				return new SeparationColorSpace(ar);
			}
			if (PdfName.PANTONE.Equals(pdfName))
			{
				return new PantoneColorSpace(ar);
			}
			return null;
		}
		public virtual System.Drawing.Color GetColor(float[] v)
		{
			return Color.Empty;
		}
		/// <summary>
		/// Each component is clamped to 0..1 before the float overload runs, so 1.2 becomes 1 and
		/// -0.1 becomes 0.
		/// </summary>
		public System.Drawing.Color GetColor(PdfArray converted)
		{
			float[] pData = new float[converted.Length];
			for (int i = 0; i < converted.Length; i++)
			{
				float f = ((PdfNumber)converted[i]).FloatValue;
				if (f < 0) f = 0;
				else if (f > 1) f = 1;
				pData[i] = f;
			}
			return GetColor(pData);
		}
		public virtual System.Drawing.Color GetColor(byte[] v, int start)
		{
			return Color.Empty;
		}
		/// <summary>
		/// Returns the field itself, so callers share the subclass's array.
		/// </summary>
		public float[,] GetDefaultDecode() { return defaultDecode; }
		protected int ccn;
		protected float[,] defaultDecode;
	}
}
