/*
 * Adds two BinaryReader helpers: one creates a record of type T and lets it read its own fields,
 * the other moves the stream forward.
 */
using System;
using System.IO;

#nullable disable

internal static class BinaryReaderExtensions
{
	public static T ReadRecord<T>(this BinaryReader reader) where T : Vp
	{
		T result = Activator.CreateInstance<T>();
		result.VpFgZ(reader);
		return result;
	}

	internal static void Skip(this BinaryReader reader, int count)
	{
		// A zero or negative count leaves the position unchanged, so this never seeks backward.
		if (count > 0)
		{
			reader.BaseStream.Seek((long)count, SeekOrigin.Current);
		}
	}
}
