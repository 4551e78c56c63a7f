/*
 * Renders document pages to raster images and writes them to a stream, either as a single image in
 * the requested format or as a multi-page TIFF. The stream overload first calls the bitmap
 * overload, which uses the document's paginator to rasterize the pages chosen by the save options
 * at the current Dpi and Background. For TIFF output the bitmaps are then encoded frame by frame
 * into a MemoryStream with the GDI+ multi-frame save sequence, and that buffer is copied to the
 * caller's stream. Dpi, Background and CompressionType are read at save time, so set them before
 * calling SaveDocument.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace PrivovanSoft.Document
{
	using ImageFormat = System.Drawing.Imaging.ImageFormat;

	internal class ImageWriter : IDocumentWriter
	{
		/// <summary>
		/// Resolution passed to page rasterization; 72 unless changed through Dpi.
		/// </summary>
		int dpi = 72;
		Color background = Color.White;
		/// <summary>
		/// Passed as the TIFF Compression encoder parameter on every frame; it does not affect
		/// non-TIFF formats.
		/// </summary>
		System.Drawing.Imaging.EncoderValue compressionType = EncoderValue.CompressionNone;

		#region properties

		public int Dpi
		{
			get { return dpi; }
			set { dpi = value; }
		}

		public Color Background
		{
			get { return background; }
			set { background = value; }
		}

		public EncoderValue CompressionType
		{
			get { return compressionType; }
			set { compressionType = value; }
		}
		#endregion

		#region public methods

		public void SaveDocument(DocumentCore dc, Stream stream, SaveOptions options)
		{
			// The cast throws InvalidCastException unless options is an ImageSaveOptions.
			ImageSaveOptions imageOptions = (ImageSaveOptions)options;
			
			// TIFF is the only path that writes more than one page; every other format writes just
			// the first rendered bitmap.
			if (imageOptions.ImageFormat == System.Drawing.Imaging.ImageFormat.Tiff)
			{
				Bitmap[] bitmaps;
				SaveDocument(dc, out bitmaps, options);
				// The MemoryStream is null when no page was rendered, and then nothing is written;
				// WriteTo copies the whole buffer regardless of its current position.
				MemoryStream result = GetStreamFromBitmaps(bitmaps);
				if (result != null)
					result.WriteTo(stream);
			}
			else
			{
				Bitmap[] bitmaps;
				SaveDocument(dc, out bitmaps, options);
				
				// The single slot stays null when the requested page index is outside the page
				// range, so nothing is written.
				if (bitmaps[0] == null)
					return;

				bitmaps[0].Save(stream, imageOptions.ImageFormat);
			}
		}

		/// <summary>
		/// Array size: one slot for non-TIFF formats, one per selected page when SelectedPages is
		/// non-empty, otherwise PageCount pages, or with PageCount 0 every page from PageIndex to
		/// the end (10 pages, PageIndex 3 gives 7 slots).
		/// </summary>
		public void SaveDocument(DocumentCore dc, out System.Drawing.Bitmap[] bitmaps, SaveOptions options)
		{
			DocumentPaginator dp = dc.GetPaginator();

			ImageSaveOptions opts = (ImageSaveOptions)options;

			if (opts.ImageFormat != System.Drawing.Imaging.ImageFormat.Tiff)
				bitmaps = new Bitmap[1];
			else if (opts.SelectedPages != null && opts.SelectedPages.Length > 0)
				bitmaps = new Bitmap[opts.SelectedPages.Length];
			else if (opts.PageCount == 0)
				bitmaps = new Bitmap[dp.Pages.Count - opts.PageIndex];
			else
				bitmaps = new Bitmap[opts.PageCount];

			for (int count = 0, pageNumber = opts.PageIndex; 
					 count < bitmaps.Length; 
					 count++)
			{
				// With selected pages the running pageNumber is overwritten each pass, so the
				// increment below only matters for a PageIndex-based range.
				if (opts.SelectedPages != null && opts.SelectedPages.Length > 0)
					pageNumber = opts.SelectedPages[count]; //user's pages

				// Page numbers outside the paginator's range leave a null slot instead of
				// throwing.
				if (pageNumber >= 0 && pageNumber < dp.Pages.Count)
				{
					Bitmap bmp = dp.Pages[pageNumber].Rasterize(Dpi, Background);

					bitmaps[count] = bmp;
				}

				// Non-TIFF output needs only the first page, so the loop stops after one pass.
				if(opts.ImageFormat != System.Drawing.Imaging.ImageFormat.Tiff)
					break;

				pageNumber++; //pageNumber is position in bitmaps.
			}
		}
		#endregion

		#region private methods

		MemoryStream GetStreamFromBitmaps(Bitmap[] bitmaps)
		{
			if (bitmaps == null)
				return null;

			System.Drawing.Bitmap bitmap = null;
			System.Drawing.Imaging.EncoderParameters encoderParams = null;
			System.Drawing.Imaging.EncoderParameter encoderParam = null;
			System.Drawing.Imaging.ImageCodecInfo encoderInfo = GetEncoderInfo("image/tiff");
			MemoryStream result = new MemoryStream();


			// If we have only one page.
			if (bitmaps.Length == 1)
			{
				// A lone page is saved as a plain TIFF with only the compression parameter; no
				// multi-frame flags are needed.
				bitmap = bitmaps[0];

				if (bitmap == null)
					return null;

				// Params for saving. See MSDN.
				encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
				encoderParam = new System.Drawing.Imaging.EncoderParameter(
					System.Drawing.Imaging.Encoder.Compression, 
					(long)CompressionType);
				encoderParams.Param[0] = encoderParam;

				bitmap.Save(result, encoderInfo, encoderParams);

				//No need to close this structure.

				return result;
			}

			// If we have more then 1 pages.

			int i = 0;
			// The first non-null bitmap becomes the frame that owns the multi-frame save; null
			// slots before it are skipped.
			for (; i < bitmaps.Length; i++)
			{
				bitmap = bitmaps[i];

				if (bitmap != null)
					break;
			}

			// Moves i past the chosen first frame so the frame loop below starts at the next slot.
			i++;

			if (bitmap == null)
				return null;

			// Prepare to save multiply images.

			encoderParams = new System.Drawing.Imaging.EncoderParameters(2);

			// The first frame is saved with Compression plus SaveFlag MultiFrame, which opens the
			// multi-frame TIFF in result.
			encoderParam = new System.Drawing.Imaging.EncoderParameter(
				System.Drawing.Imaging.Encoder.Compression, 
				(long)CompressionType);
			encoderParams.Param[0] = encoderParam;

			encoderParam = new System.Drawing.Imaging.EncoderParameter(
				System.Drawing.Imaging.Encoder.SaveFlag, 
				(long)System.Drawing.Imaging.EncoderValue.MultiFrame);
			encoderParams.Param[1] = encoderParam;

			bitmap.Save(result, encoderInfo, encoderParams);

			// Save each image.
			for (; i < bitmaps.Length; i++)
			{
				// Each later frame is appended with SaveFlag FrameDimensionPage and the same
				// compression.
				System.Drawing.Imaging.EncoderParameters encoderParams_i = new EncoderParameters(2);

				System.Drawing.Imaging.EncoderParameter encoderParam_i = 
					new System.Drawing.Imaging.EncoderParameter(
					System.Drawing.Imaging.Encoder.SaveFlag, 
					(long)EncoderValue.FrameDimensionPage); //value for next frame
				
				System.Drawing.Imaging.EncoderParameter encoderParam_compression =
					new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, 
					(long)CompressionType);

				encoderParams_i.Param[0] = encoderParam_compression;
				encoderParams_i.Param[1] = encoderParam_i;


				// Null slots (out-of-range pages) are skipped, so the TIFF holds only rendered
				// pages.
				if (bitmaps[i] != null)
					bitmap.SaveAdd(bitmaps[i], encoderParams_i);
			}

			// Save and close file.

			System.Drawing.Imaging.EncoderParameter encoderParam_flush =
					new EncoderParameter(
					System.Drawing.Imaging.Encoder.SaveFlag,
					(long)EncoderValue.Flush);

			System.Drawing.Imaging.EncoderParameters encoderParams_flush =
				new EncoderParameters(1);
			
			encoderParams_flush.Param[0] = encoderParam_flush;

			// The Flush flag finishes the multi-frame sequence; without it the TIFF in result is
			// incomplete.
			bitmap.SaveAdd(encoderParams_flush);

			return result;
		}

		/// <summary>
		/// Returns the encoder whose FormatID matches the format's Guid, or null if no encoder
		/// matches.
		/// </summary>
		static ImageCodecInfo GetEncoderInfo(ImageFormat imgFormat)
		{
			if (imgFormat == null) 
				throw new ArgumentNullException(nameof(imgFormat));

			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

			foreach (ImageCodecInfo ice in encoders)
			{
				if (ice.FormatID.Equals(imgFormat.Guid))
					return ice;
			}

			return null;
		}


		/// <summary>
		/// Linear search of the installed encoders by exact MIME string; returns null when none
		/// matches.
		/// </summary>
		static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			ImageCodecInfo[] encoders;

			encoders = ImageCodecInfo.GetImageEncoders();

			for (int j = 0; j < encoders.Length; j++)
			{
				if (encoders[j].MimeType == mimeType)
					return encoders[j];
			}

			return null;
		}
		#endregion
	}
}
