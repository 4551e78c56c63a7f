/// <summary>
/// Reports a fixed image format, keeps an optional numeric flag under CurveProperties.R9 in its
/// container, and turns a byte payload into a flat row buffer through ChunkSource. DecodeCore
/// always throws NotSupportedException.
/// </summary>
internal sealed class PayloadDecoder : ValueLocator
{
	public override ImageFormat Format
	{
		get
		{
			return (ImageFormat)4;
		}
	}

	internal override CurveProperties ResolveValue
	{
		get
		{
			return CurveProperties.dg;
		}
	}

	public bool? ReadEnabledFlag()
	{
		// Returns null when the entry is missing or is not an EmphasisKind; otherwise returns true
		// for any non-zero value.
		EmphasisKind flag = DictionaryAccess.C(base.EnsureContainer(false), CurveProperties.R9, DataTag.Number) as EmphasisKind;
		if (flag == null)
		{
			return null;
		}
		return flag.Z() != 0;
	}

	public void WriteEnabledFlag(bool? value)
	{
		if (!value.HasValue)
		{
			base.EnsureContainer(true).Remove(CurveProperties.R9);
		}
		else
		{
			base.EnsureContainer(true)[CurveProperties.R9] = EmphasisKind.Z(value.Value ? 1 : 0);
		}
	}

	private protected override byte[] EncodeCore(byte[] data)
	{
		// Needs two or more bytes with 255 as the first or second byte; when 255 is second, the
		// first byte is skipped.
		if (data.Length < 2)
		{
			throw new System.IO.IOException(StringTable.Z(-1806924784));
		}
		System.IO.MemoryStream input;
		if (data[0] == 255)
		{
			input = new System.IO.MemoryStream(data);
		}
		else
		{
			if (data[1] != 255)
			{
				throw new System.IO.IOException(StringTable.Z(-1806924784));
			}
			input = new System.IO.MemoryStream(data, 1, data.Length - 1);
		}
		ChunkSource decompressor = new ChunkSource(new lm());
		decompressor.Z(input);
		decompressor.hww(true);
		decompressor.hxc();
		// For example, hwz() 100 and e() 3 give 300-byte rows. Reading stops once p() reaches
		// hxa() or a read returns 0, and any unfilled rows stay zero.
		int rowSize = decompressor.hwz() * decompressor.e();
		int offset = 0;
		byte[] result = new byte[decompressor.hxa() * rowSize];
		byte[][] rows = new byte[1][] { new byte[rowSize] };
		while (decompressor.p() < decompressor.hxa())
		{
			if (decompressor.Z(rows, 1) == 0)
			{
				break;
			}
			System.Array.Copy(rows[0], 0, result, offset, rowSize);
			offset += rowSize;
		}
		decompressor.hxd();
		return result;
	}

	private protected override byte[] DecodeCore(byte[] data)
	{
		throw new System.NotSupportedException(StringTable.Z(-1806924683));
	}
}
