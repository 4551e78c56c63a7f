/*
 * Builds a byte lookup table mapping each index to maxValue times the normalized index raised to a
 * gamma exponent.
 */
using System;

internal sealed class GammaCurve : ByteBuffer3
{
	public GammaCurve(ArrayShape shape, int length, byte maxValue)
		: base(shape, length, maxValue)
	{
		double gamma = ArrayShape.u(shape.mla(0));
		for (int i = 0; i < length; i++)
		{
			// Rounds to nearest; e.g. length 256, gamma 2, maxValue 255: index 128 gives 0.502
			// squared times 255 = 64.25, stored as 64.
			data[i] = (byte)Math.Floor(Math.Pow((double)i / (double)(length - 1), gamma) * (double)maxValue + 0.5);
		}
	}
}
