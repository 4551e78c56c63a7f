/*
 * Splits a byte into three 3-bit values, high to low: 200 yields 3, 1, 0.
 */
using System.Collections.Generic;

internal partial class PdfObjectWriter
{
	private static IEnumerable<byte> ToByteSequence(byte value)
	{
		yield return (byte)(value >> 6 & 7);
		yield return (byte)(value >> 3 & 7);
		yield return (byte)(value & 7);
	}
}
