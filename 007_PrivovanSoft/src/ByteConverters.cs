/*
 * Extension giving an S2 value's byte conversion as an int, 0 to 255.
 */
using System.Runtime.CompilerServices;

internal static class ByteConverters
{
	public static int ToByteAsInt(this S2 value)
	{
		return (byte)value;
	}
}
