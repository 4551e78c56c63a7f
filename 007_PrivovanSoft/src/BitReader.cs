/*
 * Reads values bit by bit, most significant bit first, from either a MemoryStream or a
 * BinaryStreamBase chosen by the constructor. A new byte is pulled only when BitsLeft reaches
 * zero. After a byte equal to 255, the following byte is read ahead into NextByte, and only its
 * low 7 bits are consumed later.
 */
using System.IO;

internal sealed class BitReader
{
	internal BinaryStreamBase Source;

	internal MemoryStream Stream;

	internal bool UsingStream;

	internal int CurrentByte;

	internal int BitsLeft;

	internal int NextByte;

	internal BitReader(BinaryStreamBase source)
	{
		this.Source = source;
		this.UsingStream = false;
	}

	internal BitReader(MemoryStream stream)
	{
		this.Stream = stream;
		this.UsingStream = true;
	}

	internal int ReadBit()
	{
		if (BitsLeft == 0)
		{
			if (CurrentByte != 255)
			{
				if (UsingStream)
				{
					CurrentByte = Stream.ReadByte();
				}
				else
				{
					CurrentByte = Source.kMFgZ();
				}
				BitsLeft = 8;
				if (CurrentByte == 255)
				{
					if (UsingStream)
					{
						NextByte = Stream.ReadByte();
					}
					else
					{
						NextByte = Source.kMFgZ();
					}
				}
			}
			else
			{
				CurrentByte = NextByte;
				BitsLeft = 7;
			}
		}
		int num = CurrentByte;
		int num2 = --BitsLeft;
		return (num >> num2) & 1;
	}

	internal int ReadBits(int count)
	{
		if (count <= BitsLeft)
		{
			// Example: with CurrentByte 0xB5, BitsLeft 5 and count 3, this gives (0xB5 >> 2) & 7 =
			// 5 and leaves BitsLeft at 2.
			return (CurrentByte >> (BitsLeft -= count)) & ((1 << count) - 1);
		}
		int num = 0;
		do
		{
			num <<= BitsLeft;
			count -= BitsLeft;
			num |= ReadBits(BitsLeft);
			if (CurrentByte != 255)
			{
				if (UsingStream)
				{
					CurrentByte = Stream.ReadByte();
				}
				else
				{
					CurrentByte = Source.kMFgZ();
				}
				BitsLeft = 8;
				if (CurrentByte == 255)
				{
					if (UsingStream)
					{
						NextByte = Stream.ReadByte();
					}
					else
					{
						NextByte = Source.kMFgZ();
					}
				}
			}
			else
			{
				CurrentByte = NextByte;
				BitsLeft = 7;
			}
		}
		while (count > BitsLeft);
		num <<= count;
		num |= (CurrentByte >> (BitsLeft -= count)) & ((1 << count) - 1);
		return num;
	}

	internal void Reset()
	{
		// Setting CurrentByte to 0, which is not 255, makes the next refill read a fresh byte
		// instead of reusing NextByte.
		CurrentByte = 0;
		BitsLeft = 0;
	}

	internal void ResetWithSource(BinaryStreamBase source)
	{
		// UsingStream keeps the value the constructor set.
		Source = source;
		CurrentByte = 0;
		BitsLeft = 0;
	}

	internal void ResetWithStream(MemoryStream stream)
	{
		Stream = stream;
		CurrentByte = 0;
		BitsLeft = 0;
	}
}
