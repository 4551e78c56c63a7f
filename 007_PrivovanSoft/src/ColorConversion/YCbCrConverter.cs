/*
 * Converts rows of interleaved pixel bytes into separate per-component output planes. The
 * conversion is chosen once, in the constructor, from the input and target color models in
 * ColorInfo. The constructor checks the component counts, reports mismatches or unsupported pairs
 * through ReportError, and sets at most one mode flag. Prepare must run before Convert in the
 * RGB-to-gray, RGB-to-YCbCr and CMYK-to-YCCK modes, because only BuildTable allocates the lookup
 * table those modes read.
 */
using pjrqRaNjKVqYyQKvd8M;

namespace ColorConversion
{
	internal class YCbCrConverter
	{
		private const int ScaleBits = 16;

		/// <summary>
		/// Equals 128 &lt;&lt; 16: the midpoint 128 that Cb and Cr are centered on, in 16-bit fixed
		/// point.
		/// </summary>
		private const int CbCrOffset = 8388608;

		/// <summary>
		/// Half a unit (1 &lt;&lt; 15), added before the final &gt;&gt; 16 so results round to
		/// nearest instead of truncating.
		/// </summary>
		private const int OneHalf = 32768;

		/// <summary>
		/// Each offset starts a 256-entry slice of the lookup table, one slice per pair of input
		/// color and output component; 8 slices make the 2048 entries.
		/// </summary>
		private const int RYOffset = 0;

		private const int GYOffset = 256;

		private const int BYOffset = 512;

		private const int RCbOffset = 768;

		private const int GCbOffset = 1024;

		private const int BCbOffset = 1280;

		/// <summary>
		/// Has the same start as the blue-to-Cb slice because both coefficients are 0.5, so one
		/// slice serves both.
		/// </summary>
		private const int RCrOffset = 1280;

		private const int GCrOffset = 1536;

		private const int BCrOffset = 1792;

		private const int TableSize = 2048;

		private ColorInfo info;

		private bool skipTable;

		/// <summary>
		/// Mode flags. The constructor sets at most one of them, and Convert tests them in a fixed
		/// order.
		/// </summary>
		private bool cmykToYcckMode;

		private bool grayscaleMode;

		private bool nullConvertMode;

		private bool rgbToGrayMode;

		private bool rgbToYccMode;

		private int[] rgbYccTable;

		public YCbCrConverter(ColorInfo cinfo)
		{
			info = cinfo;
			// Starts true so the table-free modes never build the table; only the three
			// table-driven branches below clear it.
			skipTable = true;
			ColorModels.ColorModel inColorSpace = cinfo.InColorSpace;
			switch (inColorSpace)
			{
			case ColorModels.ColorModel.Grayscale:
				if (cinfo.InputComponents != 1)
				{
					cinfo.ReportError(Errors.ErrorCode.BadInColorSpace);
				}
				break;
			case ColorModels.ColorModel.RGB:
			case ColorModels.ColorModel.YCbCr:
				if (cinfo.InputComponents != 3)
				{
					cinfo.ReportError(Errors.ErrorCode.BadInColorSpace);
				}
				break;
			case ColorModels.ColorModel.CMYK:
			case ColorModels.ColorModel.YCCK:
				if (cinfo.InputComponents != 4)
				{
					cinfo.ReportError(Errors.ErrorCode.BadInColorSpace);
				}
				break;
			default:
				if (cinfo.InputComponents < 1)
				{
					cinfo.ReportError(Errors.ErrorCode.BadInColorSpace);
				}
				break;
			}
			ResetModes();
			ColorModels.ColorModel jpegColorSpace = cinfo.JpegColorSpace;
			switch (jpegColorSpace)
			{
			case ColorModels.ColorModel.Grayscale:
				if (cinfo.NumComponents != 1)
				{
					cinfo.ReportError(Errors.ErrorCode.BadJpegColorSpace);
				}
				if (cinfo.InColorSpace == ColorModels.ColorModel.Grayscale)
				{
					grayscaleMode = true;
				}
				else if (cinfo.InColorSpace == ColorModels.ColorModel.RGB)
				{
					skipTable = false;
					rgbToGrayMode = true;
				}
				else if (cinfo.InColorSpace == ColorModels.ColorModel.YCbCr)
				{
					// YCbCr input converted to grayscale keeps only the first (Y) component, which
					// ConvertGrayscale picks out by stepping over the others.
					grayscaleMode = true;
				}
				else
				{
					cinfo.ReportError(Errors.ErrorCode.ConversionNotImplemented);
				}
				break;
			case ColorModels.ColorModel.RGB:
				if (cinfo.NumComponents != 3)
				{
					cinfo.ReportError(Errors.ErrorCode.BadJpegColorSpace);
				}
				if (cinfo.InColorSpace == ColorModels.ColorModel.RGB)
				{
					nullConvertMode = true;
				}
				else
				{
					cinfo.ReportError(Errors.ErrorCode.ConversionNotImplemented);
				}
				break;
			case ColorModels.ColorModel.YCbCr:
				if (cinfo.NumComponents != 3)
				{
					cinfo.ReportError(Errors.ErrorCode.BadJpegColorSpace);
				}
				if (cinfo.InColorSpace == ColorModels.ColorModel.RGB)
				{
					skipTable = false;
					rgbToYccMode = true;
				}
				else if (cinfo.InColorSpace == ColorModels.ColorModel.YCbCr)
				{
					nullConvertMode = true;
				}
				else
				{
					cinfo.ReportError(Errors.ErrorCode.ConversionNotImplemented);
				}
				break;
			case ColorModels.ColorModel.CMYK:
				if (cinfo.NumComponents != 4)
				{
					cinfo.ReportError(Errors.ErrorCode.BadJpegColorSpace);
				}
				if (cinfo.InColorSpace == ColorModels.ColorModel.CMYK)
				{
					nullConvertMode = true;
				}
				else
				{
					cinfo.ReportError(Errors.ErrorCode.ConversionNotImplemented);
				}
				break;
			case ColorModels.ColorModel.YCCK:
				if (cinfo.NumComponents != 4)
				{
					cinfo.ReportError(Errors.ErrorCode.BadJpegColorSpace);
				}
				if (cinfo.InColorSpace == ColorModels.ColorModel.CMYK)
				{
					skipTable = false;
					cmykToYcckMode = true;
				}
				else if (cinfo.InColorSpace == ColorModels.ColorModel.YCCK)
				{
					nullConvertMode = true;
				}
				else
				{
					cinfo.ReportError(Errors.ErrorCode.ConversionNotImplemented);
				}
				break;
			default:
				// An unlisted target model passes through unchanged, so it must match the input
				// model and the component count.
				if (cinfo.JpegColorSpace != cinfo.InColorSpace || cinfo.NumComponents != cinfo.InputComponents)
				{
					cinfo.ReportError(Errors.ErrorCode.ConversionNotImplemented);
				}
				nullConvertMode = true;
				break;
			}
		}

		public void Prepare()
		{
			if (!skipTable)
			{
				BuildTable();
			}
		}

		public void Convert(byte[][] inputBuffer, int inputRow, byte[][][] outputBuffers, int outputRow, int rowCount)
		{
			// If no flag was set, for example after an unsupported pair in the constructor, the
			// error is reported again at the end of this chain.
			if (cmykToYcckMode)
			{
				ConvertCmykToYcck(inputBuffer, inputRow, outputBuffers, outputRow, rowCount);
			}
			else if (grayscaleMode)
			{
				ConvertGrayscale(inputBuffer, inputRow, outputBuffers, outputRow, rowCount);
			}
			else if (rgbToGrayMode)
			{
				ConvertRgbToGray(inputBuffer, inputRow, outputBuffers, outputRow, rowCount);
			}
			else if (rgbToYccMode)
			{
				ConvertRgbToYcc(inputBuffer, inputRow, outputBuffers, outputRow, rowCount);
			}
			else if (nullConvertMode)
			{
				ConvertNull(inputBuffer, inputRow, outputBuffers, outputRow, rowCount);
			}
			else
			{
				info.ReportError(Errors.ErrorCode.ConversionNotImplemented);
			}
		}

		private void BuildTable()
		{
			// Each output component is the sum of three lookups, shifted right by 16. For white
			// (255, 255, 255), the Y coefficients give 19595, 38470 and 7471, which sum to 65536,
			// so Y = (65536 * 255 + 32768) >> 16 = 255.
			rgbYccTable = new int[2048];
			for (int num = 0; num <= 255; num++)
			{
				rgbYccTable[num] = Fix(0.299) * num;
				rgbYccTable[num + 256] = Fix(0.587) * num;
				rgbYccTable[num + 512] = Fix(0.114) * num + 32768;
				rgbYccTable[num + 768] = -Fix(0.16874) * num;
				rgbYccTable[num + 1024] = -Fix(0.33126) * num;
				// Both the midpoint and the rounding half are folded into this slice, minus 1. The
				// largest sum is then 32768 * 255 + 8388608 + 32767 = 16777215, which shifts to
				// 255. Without the -1 the sum would shift to 256, which becomes 0 in the byte
				// cast.
				rgbYccTable[num + 1280] = Fix(0.5) * num + 8388608 + 32768 - 1;
				rgbYccTable[num + 1536] = -Fix(0.41869) * num;
				rgbYccTable[num + 1792] = -Fix(0.08131) * num;
			}
		}

		private void ResetModes()
		{
			cmykToYcckMode = false;
			grayscaleMode = false;
			nullConvertMode = false;
			rgbToGrayMode = false;
			rgbToYccMode = false;
		}

		private static int Fix(double value)
		{
			// Rounds a coefficient to 16-bit fixed point. For example, 0.299 * 65536 + 0.5 =
			// 19595.76, which truncates to 19595.
			return (int)(value * 65536.0 + 0.5);
		}

		/// <summary>
		/// Reads three bytes per pixel and writes Y, Cb and Cr to planes 0, 1 and 2. For a gray
		/// pixel (v, v, v), the negative Cb terms 11059 and 21709 cancel the 32768 blue term,
		/// leaving Cb = (8388608 + 32767) &gt;&gt; 16 = 128.
		/// </summary>
		private void ConvertRgbToYcc(byte[][] inputBuffer, int inputRow, byte[][][] outputBuffers, int outputRow, int rowCount)
		{
			int imageWidth = info.ImageWidth;
			for (int i = 0; i < rowCount; i++)
			{
				int pixel = 0;
				for (int j = 0; j < imageWidth; j++)
				{
					int num = inputBuffer[inputRow + i][pixel];
					int num2 = inputBuffer[inputRow + i][pixel + 1];
					int num3 = inputBuffer[inputRow + i][pixel + 2];
					pixel += 3;
					outputBuffers[0][outputRow][j] = (byte)(rgbYccTable[num] + rgbYccTable[num2 + 256] + rgbYccTable[num3 + 512] >> 16);
					outputBuffers[1][outputRow][j] = (byte)(rgbYccTable[num + 768] + rgbYccTable[num2 + 1024] + rgbYccTable[num3 + 1280] >> 16);
					outputBuffers[2][outputRow][j] = (byte)(rgbYccTable[num + 1280] + rgbYccTable[num2 + 1536] + rgbYccTable[num3 + 1792] >> 16);
				}
				// Input rows are addressed as inputRow + i while outputRow itself advances, so
				// both move one row per iteration.
				outputRow++;
			}
		}

		private void ConvertRgbToGray(byte[][] inputBuffer, int inputRow, byte[][][] outputBuffers, int outputRow, int rowCount)
		{
			int imageWidth = info.ImageWidth;
			for (int i = 0; i < rowCount; i++)
			{
				int pixel = 0;
				for (int j = 0; j < imageWidth; j++)
				{
					int num = inputBuffer[inputRow + i][pixel];
					int num2 = inputBuffer[inputRow + i][pixel + 1];
					int num3 = inputBuffer[inputRow + i][pixel + 2];
					pixel += 3;
					outputBuffers[0][outputRow][j] = (byte)(rgbYccTable[num] + rgbYccTable[num2 + 256] + rgbYccTable[num3 + 512] >> 16);
				}
				outputRow++;
			}
		}

		private void ConvertCmykToYcck(byte[][] inputBuffer, int inputRow, byte[][][] outputBuffers, int outputRow, int rowCount)
		{
			int imageWidth = info.ImageWidth;
			for (int i = 0; i < rowCount; i++)
			{
				int pixel = 0;
				for (int j = 0; j < imageWidth; j++)
				{
					// Cyan, magenta and yellow are inverted (255 - value) and converted like red,
					// green and blue; black goes unchanged to plane 3.
					int num = 255 - inputBuffer[inputRow + i][pixel];
					int num2 = 255 - inputBuffer[inputRow + i][pixel + 1];
					int num3 = 255 - inputBuffer[inputRow + i][pixel + 2];
					outputBuffers[3][outputRow][j] = inputBuffer[inputRow + i][pixel + 3];
					pixel += 4;
					outputBuffers[0][outputRow][j] = (byte)(rgbYccTable[num] + rgbYccTable[num2 + 256] + rgbYccTable[num3 + 512] >> 16);
					outputBuffers[1][outputRow][j] = (byte)(rgbYccTable[num + 768] + rgbYccTable[num2 + 1024] + rgbYccTable[num3 + 1280] >> 16);
					outputBuffers[2][outputRow][j] = (byte)(rgbYccTable[num + 1280] + rgbYccTable[num2 + 1536] + rgbYccTable[num3 + 1792] >> 16);
				}
				outputRow++;
			}
		}

		/// <summary>
		/// Copies the first byte of every pixel, stepping by InputComponents. With three components
		/// and a width of 2, it reads offsets 0 and 3.
		/// </summary>
		private void ConvertGrayscale(byte[][] inputBuffer, int inputRow, byte[][][] outputBuffers, int outputRow, int rowCount)
		{
			int imageWidth = info.ImageWidth;
			int inputComponents = info.InputComponents;
			for (int i = 0; i < rowCount; i++)
			{
				int num = 0;
				for (int j = 0; j < imageWidth; j++)
				{
					outputBuffers[0][outputRow][j] = inputBuffer[inputRow + i][num];
					num += inputComponents;
				}
				outputRow++;
			}
		}

		/// <summary>
		/// De-interleaves without changing any value: component j of pixel k comes from offset k *
		/// NumComponents + j. With 3 components, plane 1 gets offsets 1, 4, 7 and so on.
		/// </summary>
		private void ConvertNull(byte[][] inputBuffer, int inputRow, byte[][][] outputBuffers, int outputRow, int rowCount)
		{
			int numComponents = info.NumComponents;
			int imageWidth = info.ImageWidth;
			for (int i = 0; i < rowCount; i++)
			{
				for (int j = 0; j < numComponents; j++)
				{
					int num = 0;
					for (int k = 0; k < imageWidth; k++)
					{
						outputBuffers[j][outputRow][k] = inputBuffer[inputRow + i][num + j];
						num += numComponents;
					}
				}
				outputRow++;
			}
		}
	}
}
