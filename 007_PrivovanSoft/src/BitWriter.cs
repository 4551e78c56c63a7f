/*
 * Packs values into a growable byte array most significant bit first, with ByteIndex and
 * BitsRemaining marking the next free bit. When a byte fills and equals ByteHelper.Identity(255L),
 * the next byte gets only 7 bits, so its top bit is never written. WriteBit and WriteBits advance
 * this shared position. GetByteCount and CopyBytes count a partly filled byte as a whole one, and
 * Reset returns to an empty state.
 */
using System;

internal sealed class BitWriter
{
	internal byte[] Buffer;

	internal int ByteIndex;

	/// <summary>
	/// Free bits left in the current byte. It is 8 when the byte is untouched and 7 right after a
	/// full byte matched ByteHelper.Identity(255L).
	/// </summary>
	internal int BitsRemaining = 8;

	public BitWriter()
	{
		Buffer = new byte[32];
	}

	/// <summary>
	/// A partly written byte counts as a whole one. For example, ByteIndex 3 with BitsRemaining 5
	/// gives 4.
	/// </summary>
	public int GetByteCount()
	{
		if (BitsRemaining == 8)
		{
			return ByteIndex;
		}
		return ByteIndex + 1;
	}

	public byte[] GetBuffer()
	{
		return Buffer;
	}

	public void Reset()
	{
		ByteIndex = 0;
		BitsRemaining = 8;
		ArrayHelpers.Z(Buffer, 0);
	}

	/// <summary>
	/// bit must be 0 or 1, because it is shifted to position BitsRemaining-1 and ORed in unmasked.
	/// The first bit of a fresh byte lands in bit 7.
	/// </summary>
	public void WriteBit(int bit)
	{
		ref byte reference = ref Buffer[ByteIndex];
		byte b = reference;
		int num = bit;
		int num2 = --BitsRemaining;
		reference = (byte)(b | (byte)(num << num2));
		if (BitsRemaining <= 0)
		{
			if (Buffer[ByteIndex] != (byte)ByteHelper.Identity(255L))
			{
				BitsRemaining = 8;
			}
			else
			{
				BitsRemaining = 7;
			}
			ByteIndex++;
			// The buffer grows as soon as the index reaches its end, so the next call can index
			// Buffer[ByteIndex] without a check.
			if (ByteIndex == Buffer.Length)
			{
				byte[] array = Buffer;
				Buffer = new byte[array.Length + 16];
				Array.Copy(array, 0, Buffer, 0, array.Length);
			}
		}
	}

	/// <summary>
	/// value must have no set bits above its low count bits, since the first OR into the current
	/// byte is unmasked.
	/// </summary>
	public void WriteBits(int value, int count)
	{
		// Free bits are (bytes left × 8) − 8 + BitsRemaining. With length 32, ByteIndex 30 and
		// BitsRemaining 8 that is 16, so a count of 14 triggers one 16-byte growth.
		if ((Buffer.Length - ByteIndex << 3) - 8 + BitsRemaining <= count + 2)
		{
			byte[] array = Buffer;
			Buffer = new byte[array.Length + 16];
			Array.Copy(array, 0, Buffer, 0, array.Length);
		}
		if (count >= BitsRemaining)
		{
			count -= BitsRemaining;
			Buffer[ByteIndex] |= (byte)(value >> count);
			if (Buffer[ByteIndex] != (byte)ByteHelper.Identity(255L))
			{
				BitsRemaining = 8;
			}
			else
			{
				BitsRemaining = 7;
			}
			ByteIndex++;
			while (count >= BitsRemaining)
			{
				count -= BitsRemaining;
				// When only 7 bits are free, ~(1 << 7) clears bit 7, keeping that byte's top bit
				// unwritten.
				Buffer[ByteIndex] |= (byte)((value >> count) & ~(1 << BitsRemaining));
				if (Buffer[ByteIndex] != (byte)ByteHelper.Identity(255L))
				{
					BitsRemaining = 8;
				}
				else
				{
					BitsRemaining = 7;
				}
				ByteIndex++;
			}
		}
		// Leftover low bits go to the top of the free space. For example, value 0b10110 with count
		// 5 on a fresh byte sets BitsRemaining to 3 and ORs in 0xB0.
		if (count > 0)
		{
			BitsRemaining -= count;
			Buffer[ByteIndex] |= (byte)((value & ((1 << count) - 1)) << BitsRemaining);
		}
		if (BitsRemaining == 0)
		{
			if (Buffer[ByteIndex] != (byte)ByteHelper.Identity(255L))
			{
				BitsRemaining = 8;
			}
			else
			{
				BitsRemaining = 7;
			}
			ByteIndex++;
		}
	}

	/// <summary>
	/// A non-null target must hold at least GetByteCount() bytes. A null target gets an array of
	/// exactly that size.
	/// </summary>
	public byte[] CopyBytes(byte[] target)
	{
		if (target == null)
		{
			target = new byte[BitsRemaining == 8 ? ByteIndex : (ByteIndex + 1)];
		}
		Array.Copy(Buffer, 0, target, 0, BitsRemaining == 8 ? ByteIndex : (ByteIndex + 1));
		return target;
	}

	public override string ToString()
	{
		// The bit count is ByteIndex*8 plus the bits used in the current byte. ByteIndex 2 with
		// BitsRemaining 3 reports 21.
		return EmbeddedStrings.GetString(-1351877878) + (ByteIndex * 8 + (8 - BitsRemaining)) + EmbeddedStrings.GetString(-1351877836) + ByteIndex + EmbeddedStrings.GetString(-1351877853) + BitsRemaining;
	}
}
