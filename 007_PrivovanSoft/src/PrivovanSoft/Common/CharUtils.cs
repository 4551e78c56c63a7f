/*
 * Splits a 64-bit value into 16-bit chars, highest chunk first, skipping leading chunks only while
 * the value is small enough to fit below them.
 */
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Common
{
	internal static class CharUtils
	{
		public static IEnumerable<char> ParseUtf8(ulong buffer)
		{
			if (buffer > 0xFFFFFFFFFFFF)
				yield return (char)(buffer >> 48);

			if (buffer > 0xFFFFFFFF)
				yield return (char)(buffer >> 32);

			if (buffer > 0xFFFF)
				yield return (char)(buffer >> 16);

			// The cast keeps the low 16 bits, so 0x410042 yields 'A' then 'B'.
			yield return (char)(buffer);
		}
	}
}
