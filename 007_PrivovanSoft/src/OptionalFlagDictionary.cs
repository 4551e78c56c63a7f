/*
 * Represents a filter whose dictionary may carry an optional integer flag under one key, and whose
 * data can be decoded but not encoded. GetFlag and SetFlag expose that entry as a nullable bool.
 * DecodeData strips a leading marker byte, reads rows through a DeviceContext, and joins them into
 * one flat array.
 */
using System.IO;

internal sealed class OptionalFlagDictionary : FilterBase2
{
	public OptionalFlagDictionary()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override FilterType GetFilterType()
	{
		return FilterType.u;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Symbol GetFormatId()
	{
		return Symbol.dg;
	}

	public bool? GetFlag()
	{
		// If the entry is missing or is not an integer, the result is null; any nonzero integer
		// reads as true.
		if (!(DictionaryChain.GetResolvedRequiredValue(base.Z(false), Symbol.R9, new ValueKind[] { ValueKind.Number }) is IntegerValue integerValue))
		{
			return null;
		}
		return integerValue.GetEmpty() != 0;
	}

	public void SetFlag(bool? value)
	{
		// A null value removes the key instead of storing anything, so GetFlag returns null
		// afterwards.
		if (!value.HasValue)
		{
			base.Z(true).Remove(Symbol.R9);
		}
		else
		{
			base.Z(true)[Symbol.R9] = IntegerValue.Create(value.Value ? 1 : 0);
		}
	}

	private protected override byte[] DecodeData(byte[] data)
	{
		System.IO.Stream stream;
		// Input needs at least two bytes. If the first byte is 0xFF the whole array is read.
		// Otherwise the second byte must be 0xFF, and reading starts at it, skipping one leading
		// byte.
		if (data.Length >= 2)
		{
			if (data[0] != byte.MaxValue)
			{
				if (data[1] != byte.MaxValue)
				{
					throw new IOException(EmbeddedStrings.GetString(-1351749965));
				}
				stream = new MemoryStream(data, 1, data.Length - 1);
			}
			else
			{
				stream = new MemoryStream(data);
			}
		}
		else
		{
			throw new IOException(EmbeddedStrings.GetString(-1351749965));
		}
		DeviceContext bm = new DeviceContext(new lm());
		bm.Z(stream);
		bm.jil(true);
		bm.jir();
		// Row length is the product of two values read from the decoder, and the total is that
		// times a third. Computing both in long and checking them against Array.MaxLength keeps
		// oversized header values from overflowing the allocation.
		long rowLength = (long)bm.jio() * bm.e();
		long totalLength = (long)bm.jip() * rowLength;
		if (rowLength < 0 || totalLength < 0 || totalLength > System.Array.MaxLength)
		{
			throw new IOException(EmbeddedStrings.GetString(-1351749965));
		}
		int num = (int)rowLength;
		byte[] array = new byte[totalLength];
		byte[][] array2 = new byte[1][];
		array2[0] = new byte[num];
		byte[][] array3 = array2;
		int num2 = 0;
		// Rows are copied one at a time until the decoder's row counter reaches the row count or a
		// read returns zero, so a short stream leaves the remaining bytes zero.
		while (bm.p() < bm.jip() && bm.Z(array3, 1) != 0)
		{
			System.Array.Copy(array3[0], 0, array, num2, num);
			num2 += num;
		}
		bm.jis();
		return array;
	}

	private protected override byte[] EncodeData(byte[] data)
	{
		throw new System.NotSupportedException(EmbeddedStrings.GetString(-1351749930));
	}
}
