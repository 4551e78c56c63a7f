/*
 * Converts between raw bytes and Ascii85 text. Encode packs each four input bytes big-endian into
 * a uint and, through WriteGroup, emits five base-85 digits offset by '!', or a single 'z' for an
 * all-zero group; a final partial group of n bytes emits n+1 digits. Decode reverses this: it
 * skips whitespace, stops at the first '~', and turns a trailing partial group of n digits into
 * n-1 bytes.
 */
using System.IO;
using System.Linq;

internal sealed class Ascii85Codec : FilterBase2
{
	private protected override byte[] Decode(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream();
		int num = 0;
		int[] array = new int[5];
		for (int i = 0; i < data.Length; i++)
		{
			int num2 = data[i];
			if (num2 == 126)
			{
				break;
			}
			if (TokenReader.IsWhitespace(num2, true))
			{
				continue;
			}
			// A 'z' counts only at the start of a group, where it stands for four zero bytes;
			// inside a group 122 falls outside the accepted range below and throws.
			if (num2 == 122 && num == 0)
			{
				memoryStream.WriteByte(0);
				memoryStream.WriteByte(0);
				memoryStream.WriteByte(0);
				memoryStream.WriteByte(0);
				continue;
			}
			if (num2 < 33 || num2 > 117)
			{
				throw new IOException(EmbeddedStrings.GetString(-1351749710));
			}
			// Digits are stored minus 33, so each lies in 0..84; five of them complete a group.
			array[num] = num2 - 33;
			num++;
			if (num != 5)
			{
				continue;
			}
			num = 0;
			int num3 = 0;
			for (int j = 0; j < 5; j++)
			{
				// Five digits can exceed int range, but in C#'s default unchecked arithmetic the
				// wrap leaves the low 32 bits intact, and those are the only bits the four byte
				// writes take.
				num3 = num3 * 85 + array[j];
			}
			memoryStream.WriteByte((byte)(num3 >> 24));
			memoryStream.WriteByte((byte)(num3 >> 16));
			memoryStream.WriteByte((byte)(num3 >> 8));
			memoryStream.WriteByte((byte)num3);
		}
		// Leftover digits form a partial group: 2, 3 or 4 digits give 1, 2 or 3 bytes taken from
		// the top of a value whose missing positions are filled in, and a single leftover digit
		// yields nothing.
		int num4 = 0;
		if (num == 2)
		{
			num4 = array[0] * 85 * 85 * 85 * 85 + array[1] * 85 * 85 * 85 + 85 * 85 * 85 + 85 * 85 + 85;
			memoryStream.WriteByte((byte)(num4 >> 24));
		}
		else if (num == 3)
		{
			num4 = array[0] * 85 * 85 * 85 * 85 + array[1] * 85 * 85 * 85 + array[2] * 85 * 85 + 85 * 85 + 85;
			memoryStream.WriteByte((byte)(num4 >> 24));
			memoryStream.WriteByte((byte)(num4 >> 16));
		}
		else if (num == 4)
		{
			num4 = array[0] * 85 * 85 * 85 * 85 + array[1] * 85 * 85 * 85 + array[2] * 85 * 85 + array[3] * 85 + 85;
			memoryStream.WriteByte((byte)(num4 >> 24));
			memoryStream.WriteByte((byte)(num4 >> 16));
			memoryStream.WriteByte((byte)(num4 >> 8));
		}
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Fills all five digit slots from least to most significant, then emits only the first count,
	/// so a partial group keeps its high-order digits; digits is scratch space reused across calls.
	/// </summary>
	private void WriteGroup(ByteBuffer2 buffer, uint value, byte[] digits, int count)
	{
		for (int num = digits.Length - 1; num >= 0; num--)
		{
			digits[num] = (byte)(value % 85 + 33);
			value /= 85u;
		}
		for (int i = 0; i < count; i++)
		{
			buffer.Add(digits[i]);
		}
	}

	public override FilterType GetKind()
	{
		return default(FilterType);
	}

	internal override Symbol GetName()
	{
		return Symbol.VA;
	}

	private protected override byte[]
		Encode(byte[] data)
	{
		ByteBuffer2 j1 = new ByteBuffer2();
		int num;
		byte[] array = new byte[5];
		num = 0;
		uint num2 = 0u;
		for (int i = 0; i < data.Length; i++)
		{
			// num counts bytes already packed into num2; the fourth byte goes into the low 8 bits
			// and completes the group. Example: 01 02 03 04 packs to 0x01020304 and is written as
			// five digits.
			byte b = data[i];
			if (num >= 3)
			{
				num2 |= b;
				if (num2 == 0)
				{
					j1.Add(122);
				}
				else
				{
					WriteGroup(j1, num2, array, array.Length);
				}
				num2 = 0u;
				num = 0;
			}
			else
			{
				num2 |= (uint)(b << 24 - num * 8);
				num++;
			}
		}

		// One to three leftover bytes sit in the high bytes of num2 with zeros below; num+1 digits
		// are written, e.g. two digits for a single trailing byte, and the 'z' shortcut never
		// applies here.
		if (num > 0)
		{
			WriteGroup(j1, num2, array, num + 1);
		}
		return j1.ToArray();
	}
}
