/*
 * Converts YCbCr samples to RGB through precomputed tables. BuildTables must run before
 * ConvertPixel. It fills a clamp table and per-channel contribution tables in 16.16 fixed point,
 * using the luma coefficients and the reference black/white pairs. ConvertPixel then adds the luma
 * value and the channel offsets and clamps each sum through the clamp table.
 */
using System;
using SkiaSharp;

internal sealed class YCbCrConverter
{
	private byte[] clampTable;

	private int[] crToRed;

	private int[] cbToBlue;

	private int[] crToGreen;

	private int[] cbToGreen;

	private int[] luma;

	public YCbCrConverter()
	{
		clampTable = new byte[1024];
		crToRed = new int[256];
		cbToBlue = new int[256];
		crToGreen = new int[256];
		cbToGreen = new int[256];
		luma = new int[256];
	}

	/// <summary>
	/// Clamp table layout: entries 0–255 hold 0, entries 256–511 hold the identity, and entries
	/// 512–1023 hold 255. Index 256+v thus clamps any v from -256 to 767. Example: v = -10 reads
	/// index 246 and gives 0; v = 300 reads index 556 and gives 255.
	/// </summary>
	public void BuildTables(float[] coefficients, float[] reference)
	{
		Array.Clear(clampTable, 0, 256);
		for (int i = 0; i < 256; i++)
		{
			clampTable[256 + i] = (byte)i;
		}
		int start = 512;
		int end = start + 512;
		for (int k = start; k < end; k++)
		{
			clampTable[k] = byte.MaxValue;
		}
		float lumaRed = coefficients[0];
		float lumaGreen = coefficients[1];
		float lumaBlue = coefficients[2];
		// Example: Kr = 0.299 gives a factor of 1.402, and ToFixed turns that into 91881. The
		// green terms are negated because Cr and Cb subtract from green.
		float redFactor = 2f - 2f * lumaRed;
		int crRed = ToFixed(redFactor);
		int crGreen = -ToFixed(lumaRed * redFactor / lumaGreen);
		float blueFactor = 2f - 2f * lumaBlue;
		int cbBlue = ToFixed(blueFactor);
		int cbGreen = -ToFixed(lumaBlue * blueFactor / lumaGreen);
		int j = 0;
		int value = -128;
		while (j < 256)
		{
			int cr = Scale(value, reference[4] - 128f, reference[5] - 128f, 127f);
			int cb = Scale(value, reference[2] - 128f, reference[3] - 128f, 127f);
			// Adding 32768 before the 16-bit shift rounds to nearest. The green terms stay
			// unshifted, are summed in ConvertPixel and shifted once there; only the Cb table
			// carries the rounding constant.
			crToRed[j] = crRed * cr + 32768 >> 16;
			cbToBlue[j] = cbBlue * cb + 32768 >> 16;
			crToGreen[j] = crGreen * cr;
			cbToGreen[j] = cbGreen * cb + 32768;
			luma[j] = Scale(value + 128, reference[0], reference[1], 255f);
			j++;
			value++;
		}
	}

	/// <summary>
	/// Cb and Cr are clamped to 0–255 and Y is capped at 255, so each lookup stays within a
	/// 256-entry table.
	/// </summary>
	public void ConvertPixel(int y, int cb, int cr, out int red, out int green, out int blue)
	{
		y = Min(y, 255);
		cb = Clamp(cb, 0, 255);
		cr = Clamp(cr, 0, 255);
		red = clampTable[256 + luma[y] + crToRed[cr]];
		green = clampTable[256 + luma[y] + (cbToGreen[cb] + crToGreen[cr] >> 16)];
		blue = clampTable[256 + luma[y] + cbToBlue[cb]];
	}

	private static int ToFixed(float value)
	{
		return (int)(value * 65536f + 0.5);
	}

	/// <summary>
	/// Maps a value from the black–white span onto 0..range. When the integer span is 0, the
	/// divisor falls back to 1.
	/// </summary>
	private static int Scale(int value, float black, float white, float range)
	{
		return (int)((value - (int)black) * range / ((int)(white - black) != 0 ? (white - black) : 1f));
	}

	private static int Clamp(int value, int min, int max)
	{
		if (value >= min)
		{
			if (value <= max)
			{
				return value;
			}
			return max;
		}
		return min;
	}

	private static int Min(int value, int max)
	{
		if (value <= max)
		{
			return value;
		}
		return max;
	}
}
