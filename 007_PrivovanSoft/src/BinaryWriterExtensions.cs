/*
 * Lets any Vp value write itself to a BinaryWriter through its VpFgZ method.
 */
using System.IO;

internal static class BinaryWriterExtensions
{
	public static void WriteValue<T>(this BinaryWriter writer, T value) where T : Vp
	{
		value.VpFgZ(writer);
	}
}
