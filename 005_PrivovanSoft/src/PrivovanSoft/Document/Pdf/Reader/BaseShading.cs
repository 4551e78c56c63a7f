/*
 * Reads the entries every shading shares (ColorSpace, Background, BBox and AntiAlias), while
 * CreateShading picks the subclass from ShadingType: 2 gives axial, 3 gives radial, and any other
 * type gives null.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal abstract class BaseShading : BasePattern
	{
		protected BaseColorSpace colorSpace;
		internal GraphicsState extGState;

		internal Color background;
		internal RectangleF bBox;
		internal bool antiAlias;

		protected BaseShading(PdfDictionary dic)
		{
			PdfObject obj = dic.GetDirectObject(PdfName.COLORSPACE);
			// Set before Background is read, since the background array is converted through this
			// colour space; with no ColorSpace entry it is DeviceGray.
			colorSpace = BaseColorSpace.CreateColorSpace(obj);

			extGState = new GraphicsState();
			PdfArray back = dic.GetAsArray(PdfName.BACKGROUND);
			if (back != null)
				background = colorSpace.GetColor(back);
			else
				background = Color.Empty;

			PdfArray bbox = dic.GetAsArray(PdfName.BBOX);
			if (bbox != null)
			{
				bBox = PdfContentReader.GetNormalizedRectangle(bbox);
			}
			else
				bBox = RectangleF.Empty;
			// Without an AntiAlias entry, antiAlias stays false.
			PdfBoolean aa = dic.GetAsBoolean(PdfName.ANTIALIAS);
			if (aa != null)
			{
				antiAlias = aa.BooleanValue;
			}
		}

		public static BaseShading CreateShading(PdfDictionary dic)
		{
			PdfNumber shadingType = (PdfNumber)dic.GetAsNumber(PdfName.SHADINGTYPE);
			switch (shadingType.IntValue)
			{
				case 2:
					return new AxialShading(dic);
				case 3:
					return new RadialShading(dic);
			}
			return null;
		}
	}
}
