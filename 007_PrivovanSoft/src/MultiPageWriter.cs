/*
 * Encodes a sequence of SkiaSharp bitmaps into a stream laid out in GIF's block structure. Start
 * or StartInMemory writes the header string. Each AddFrame then fits the frame to the fixed size,
 * turns it into three bytes per pixel, builds a palette and an index per pixel, and writes the
 * blocks. The first frame also writes the screen descriptor, the global color table and an
 * optional repeat block. Finish writes the trailer and resets the per-run state, so calls must go
 * Start, AddFrame, then Finish.
 */
using System;
using System.IO;
using SkiaSharp;

internal sealed class MultiPageWriter : IDisposable
{
	protected int Width;

	protected int Height;

	protected int TransparentIndex;

	protected SKColor TransparentColor = SKColor.Empty;

	/// <summary>
	/// A value of -1 leaves out the repeat block; SetRepeatCount accepts only values of zero or
	/// more.
	/// </summary>
	protected int RepeatCount = -1;

	/// <summary>
	/// Stored in hundredths of a second.
	/// </summary>
	protected int FrameDelay;

	protected bool IsStarted;

	protected Stream OutputStream;

	protected SKBitmap Bitmap;

	protected byte[] PixelBytes;

	protected byte[] IndexedPixels;

	/// <summary>
	/// Marks the palette indices used by the current frame; FindColorIndex only picks marked
	/// entries.
	/// </summary>
	protected bool[] UsedColors = new bool[256];

	protected int ColorDepth;

	protected byte[] ColorTable;

	/// <summary>
	/// A size field of 7 declares 2^(7+1) = 256 entries, which matches the 768-byte padded table.
	/// </summary>
	protected int ColorTableBits = 7;

	/// <summary>
	/// At -1, WriteGraphicControl derives the disposal from transparency; otherwise only the low
	/// three bits are written.
	/// </summary>
	protected int DisposalMethod = -1;

	protected bool IsMemoryOutput;

	protected bool IsFirstFrame = true;

	protected bool HasSize;

	protected int Quality = 10;

	public void SetFrameDelay(int milliseconds)
	{
		// Example: 250 ms becomes round(25.0) = 25 hundredths, and 4 ms rounds to 0.
		FrameDelay = (int)Math.Round((float)milliseconds / 10f);
	}

	public void SetDisposal(int code)
	{
		if (code >= 0)
		{
			DisposalMethod = code;
		}
	}

	public void SetRepeatCount(int count)
	{
		if (count >= 0)
		{
			RepeatCount = count;
		}
	}

	public void SetTransparentColor(SKColor color)
	{
		TransparentColor = color;
	}

	/// <summary>
	/// Pixels and palette must be ready before any block is written, because the header and color
	/// table use them. Only IOException turns into false; other exceptions propagate.
	/// </summary>
	public bool AddFrame(SKBitmap frame)
	{
		if (frame == null || !IsStarted)
		{
			return false;
		}
		bool result = true;
		try
		{
			if (!HasSize)
			{
				SetSize(frame.Width, frame.Height);
			}
			Bitmap = frame;
			ConvertPixels();
			BuildPalette();
			if (IsFirstFrame)
			{
				WriteLogicalHeader();
				WriteColorTable();
				if (RepeatCount >= 0)
				{
					WriteAppExtension();
				}
			}
			WriteGraphicControl();
			WriteImageDescriptor();
			// Later frames carry a local color table right after their descriptor, because each
			// frame gets its own palette.
			if (!IsFirstFrame)
			{
				WriteColorTable();
			}
			WritePixelData();
			IsFirstFrame = false;
		}
		catch (IOException)
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Writes the trailer and flushes but does not close the stream. Width, Height and HasSize are
	/// not reset, so a later run keeps the previous size.
	/// </summary>
	public bool Finish()
	{
		if (!IsStarted)
		{
			return false;
		}
		bool result = true;
		IsStarted = false;
		try
		{
			OutputStream.WriteByte(59);
			OutputStream.Flush();
		}
		catch (IOException)
		{
			result = false;
		}
		TransparentIndex = 0;
		Bitmap = null;
		PixelBytes = null;
		IndexedPixels = null;
		ColorTable = null;
		IsMemoryOutput = false;
		IsFirstFrame = true;
		return result;
	}

	public void SetFrameRate(float framesPerSecond)
	{
		// Converts the rate to hundredths: 15 fps gives round(100/15) = 7. A rate of zero is
		// ignored.
		if (framesPerSecond != 0f)
		{
			FrameDelay = (int)Math.Round(100f / framesPerSecond);
		}
	}

	public void SetQuality(int quality)
	{
		if (quality < 1)
		{
			quality = 1;
		}
		Quality = quality;
	}

	public void SetSize(int width, int height)
	{
		// The size is fixed once the first frame is written. Values below 1 fall back to 320 by
		// 240.
		if (IsStarted && !IsFirstFrame)
		{
		}
		else
		{
			Width = width;
			Height = height;
			if (Width < 1)
			{
				Width = 320;
			}
			if (Height < 1)
			{
				Height = 240;
			}
			HasSize = true;
		}
	}

	public bool Start(Stream stream)
	{
		if (stream == null)
		{
			return false;
		}
		bool result = true;
		IsMemoryOutput = false;
		OutputStream = stream;
		try
		{
			WriteString(EmbeddedStrings.GetString(-1351901400));
		}
		catch (IOException)
		{
			result = false;
		}
		return IsStarted = result;
	}

	public bool StartInMemory()
	{
		bool result = true;
		try
		{
			// IsMemoryOutput is set after Start, because Start clears it.
			result = Start(new MemoryStream(10240));
			IsMemoryOutput = true;
		}
		catch (IOException)
		{
			result = false;
		}
		return IsStarted = result;
	}

	protected void BuildPalette()
	{
		int length = PixelBytes.Length;
		// With three bytes per pixel, a 320x240 frame gives 230400 bytes and 76800 indices.
		int pixelCount = length / 3;
		IndexedPixels = new byte[pixelCount];
		// The table from man() becomes the palette, and the value Z returns for each pixel's three
		// bytes is stored as that pixel's index and marked used.
		a6 quantizer = new a6(PixelBytes, length, Quality);
		ColorTable = quantizer.man();
		int offset = 0;
		for (int i = 0; i < pixelCount; i++)
		{
			int index = quantizer.Z(PixelBytes[offset++] & 0xFF, PixelBytes[offset++] & 0xFF, PixelBytes[offset++] & 0xFF);
			UsedColors[index] = true;
			IndexedPixels[i] = (byte)index;
		}
		// The pixel bytes are dropped once indexed; WritePixelData needs only IndexedPixels.
		PixelBytes = null;
		ColorDepth = 8;
		ColorTableBits = 7;
		if (TransparentColor != SKColor.Empty)
		{
			TransparentIndex = quantizer.Z(TransparentColor.Blue, TransparentColor.Green, TransparentColor.Red);
		}
	}

	/// <summary>
	/// Returns -1 before any palette exists. Otherwise it returns the nearest marked entry by
	/// squared distance, or 0 if none is marked. The start value 16777216 exceeds the largest
	/// possible distance, 3*255^2 = 195075.
	/// </summary>
	protected int FindColorIndex(SKColor color)
	{
		if (ColorTable == null)
		{
			return -1;
		}
		int best = 0;
		int bestDistance = 16777216;
		int red = color.Red;
		int green = color.Green;
		int blue = color.Blue;
		int length = ColorTable.Length;
		for (int i = 0; i < length; i++)
		{
			int deltaRed = red - (ColorTable[i++] & 0xFF);
			int deltaGreen = green - (ColorTable[i++] & 0xFF);
			int deltaBlue = blue - (ColorTable[i] & 0xFF);
			int distance = deltaRed * deltaRed + deltaGreen * deltaGreen + deltaBlue * deltaBlue;
			// The body advances i twice, so each pass reads one triple and i ends on its third
			// byte: i = 5 gives entry 1.
			int index = i / 3;
			if (UsedColors[index] && distance < bestDistance)
			{
				bestDistance = distance;
				best = index;
			}
		}
		return best;
	}

	protected void ConvertPixels()
	{
		int width = Bitmap.Width;
		int height = Bitmap.Height;
		// A frame of another size is drawn at the origin onto a bitmap of the configured size, so
		// a larger frame is cropped, not scaled.
		if (width != Width || height != Height)
		{
			SKBitmap resized = new SKBitmap(new SKImageInfo(Width, Height));
			SKCanvas canvas = new SKCanvas(resized);
			canvas.DrawBitmap(Bitmap, 0f, 0f);
			Bitmap = resized;
			canvas.Dispose();
		}
		PixelBytes = new byte[3 * Bitmap.Width * Bitmap.Height];
		byte[] bytes = Bitmap.Bytes;
		int source = 0;
		int target = 0;
		// Takes offsets 2, 1 and 0 of each four-byte source pixel in that order and drops the
		// fourth byte.
		while (source < bytes.Length)
		{
			PixelBytes[target] = bytes[source + 2];
			target++;
			PixelBytes[target] = bytes[source + 1];
			target++;
			PixelBytes[target] = bytes[source];
			target++;
			source += 4;
		}
	}

	protected void WriteGraphicControl()
	{
		OutputStream.WriteByte(33);
		OutputStream.WriteByte(249);
		OutputStream.WriteByte(4);
		int transparency;
		int disposal;
		if (TransparentColor == SKColor.Empty)
		{
			transparency = 0;
			disposal = 0;
		}
		else
		{
			transparency = 1;
			disposal = 2;
		}
		// Example: with a transparent color and DisposalMethod at -1, disposal 2 shifts to 8 and
		// the packed byte is 8 | 1 = 9.
		if (DisposalMethod >= 0)
		{
			disposal = DisposalMethod & 7;
		}
		disposal <<= 2;
		OutputStream.WriteByte(Convert.ToByte(0 | disposal | transparency));
		WriteShort(FrameDelay);
		OutputStream.WriteByte(Convert.ToByte(TransparentIndex));
		OutputStream.WriteByte(0);
	}

	protected void WriteImageDescriptor()
	{
		OutputStream.WriteByte(44);
		WriteShort(0);
		WriteShort(0);
		WriteShort(Width);
		WriteShort(Height);
		// The first frame uses the global table (flags 0). Later frames set the local-table bit
		// with size 7: 128 | 7 = 135.
		if (IsFirstFrame)
		{
			OutputStream.WriteByte(0);
		}
		else
		{
			OutputStream.WriteByte(Convert.ToByte(128 | ColorTableBits));
		}
	}

	protected void WriteLogicalHeader()
	{
		WriteShort(Width);
		WriteShort(Height);
		// 240 | 7 = 247 sets the global-table flag, color resolution 7 and table size 7. The two
		// zero bytes that follow are the background index and the aspect ratio.
		OutputStream.WriteByte(Convert.ToByte(240 | ColorTableBits));
		OutputStream.WriteByte(0);
		OutputStream.WriteByte(0);
	}

	protected void WriteAppExtension()
	{
		OutputStream.WriteByte(33);
		OutputStream.WriteByte(byte.MaxValue);
		OutputStream.WriteByte(11);
		WriteString(EmbeddedStrings.GetString(-1351901347));
		OutputStream.WriteByte(3);
		OutputStream.WriteByte(1);
		WriteShort(RepeatCount);
		OutputStream.WriteByte(0);
	}

	protected void WriteColorTable()
	{
		OutputStream.Write(ColorTable, 0, ColorTable.Length);
		// The palette may hold fewer than 256 entries, so zero bytes pad it to 768 to match the
		// declared size.
		int padding = 768 - ColorTable.Length;
		for (int i = 0; i < padding; i++)
		{
			OutputStream.WriteByte(0);
		}
	}

	protected void WritePixelData()
	{
		LzwEncoder encoder = new LzwEncoder(Width, Height, IndexedPixels, ColorDepth);
		encoder.Encode(OutputStream);
	}

	protected void WriteShort(int value)
	{
		// Writes the value little-endian: 320 goes out as 64 and then 1.
		OutputStream.WriteByte(Convert.ToByte(value & 0xFF));
		OutputStream.WriteByte(Convert.ToByte((value >> 8) & 0xFF));
	}

	protected void WriteString(string text)
	{
		char[] array = text.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			// Each char is cut to its low byte, so only single-byte characters are written intact.
			OutputStream.WriteByte((byte)array[i]);
		}
	}

	public void Dispose()
	{
	}
}
