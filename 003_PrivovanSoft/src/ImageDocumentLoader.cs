/*
 * Builds a DocumentCore from an image stream in one of two ways. With OCR enabled and a Method
 * supplied, the image bytes go to that Method and the bytes it returns are loaded as a PDF with
 * invisible text shown. With OCR mode 0, the image becomes a single floating picture centred on
 * the page of a new one-section document. Any other combination returns null.
 */
using System;
using System.IO;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class ImageDocumentLoader : DocumentLoaderBase
{
	public ImageDocumentLoader()
	{
	}

	public DocumentCore LoadImage(Stream stream, LoadOptions options)
	{
		ImageLoadOptions imageLoadOptions = (ImageLoadOptions)options;
		DocumentCore result = null;
		if ((int)imageLoadOptions.OCROptions.OCRMode != 0 && imageLoadOptions.OCROptions.Method != null)
		{
			byte[] imageBytes = null;
			if (stream is MemoryStream)
			{
				// MemoryStream.ToArray copies the whole buffer whatever the stream's Position is,
				// so any bytes before the current position are also passed to the OCR method.
				imageBytes = ((MemoryStream)stream).ToArray();
			}
			else
			{
				using MemoryStream memoryStream = new MemoryStream();
				stream.CopyTo(memoryStream);
				imageBytes = memoryStream.ToArray();
			}
			MemoryStream pdfStream = new MemoryStream(imageLoadOptions.OCROptions.Method(imageBytes));
			try
			{
				result = DocumentCore.Load(pdfStream, new PdfLoadOptions
				{
					ShowInvisibleText = true
				});
			}
			finally
			{
				pdfStream.Dispose();
			}
		}
		else if ((int)imageLoadOptions.OCROptions.OCRMode == 0)
		{
			result = new DocumentCore();
			result.Sections.Add(new Section(result));
			Picture picture = new Picture(result, stream);
			Size size = picture.ImageData.jgt();
			// The scale never drops below 1, so images are only shrunk, never enlarged. For
			// example, a 1200 × 800 image on a 600 × 800 page gets scale 2, becomes 600 × 400, and
			// is placed at left 0, top 200.
			double scale = Math.Max(1.0, size.Width / result.Sections[result.Sections.Count - 1].PageSetup.PageWidth);
			scale = Math.Max(scale, size.Height / result.Sections[result.Sections.Count - 1].PageSetup.PageHeight);
			double width = size.Width / scale;
			double height = size.Height / scale;
			double left = (result.Sections[result.Sections.Count - 1].PageSetup.PageWidth - width) / 2.0;
			double top = (result.Sections[result.Sections.Count - 1].PageSetup.PageHeight - height) / 2.0;
			picture.Layout = Layout.Floating(new HorizontalPosition(left, LengthUnit.Point, HorizontalPositionAnchor.Page), new VerticalPosition(top, LengthUnit.Point, VerticalPositionAnchor.Page), new Size(width, height));
			picture.ImageData.FillMode = PictureFillMode.Stretch;
			result.Content.End.Insert(picture.Content);
		}
		return result;
	}
}
