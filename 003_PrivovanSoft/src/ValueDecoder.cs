/*
 * Decodes items from a stream or a byte array on top of PJ. DecodeItem skips balanced groups
 * opened by code 6 and closed by code 7, then builds an item from the next code. It returns null
 * whenever PJFgu reports false.
 */
using System.IO;

internal sealed class ValueDecoder : PJ
{
	public ValueDecoder(Stream stream)
		: base(stream)
	{
	}

	public ValueDecoder(byte[] data)
		: this((Stream)new MemoryStream(data))
	{
	}

	protected override CurvePoint DecodeItem(DK context)
	{
		if (!PJFgu())
		{
			return null;
		}
		// Depth counting skips nested groups: codes 6, 6, 7, 7 take depth to 2 and back to 0
		// before the next code is read.
		while (base.Z() == (abq)6)
		{
			int depth = 1;
			while (depth > 0)
			{
				if (!PJFgu())
				{
					return null;
				}
				if (base.Z() == (abq)6)
				{
					depth++;
				}
				else if (base.Z() == (abq)7)
				{
					depth--;
				}
			}
			if (!PJFgu())
			{
				return null;
			}
		}
		switch (base.Z())
		{
		case (abq)0:
			return FillSpec.Z(izs());
		case (abq)1:
			return ObjectNode.Z(izr(), (vK)(v ? 0 : 1));
		case (abq)2:
			return CurveProperties.u(izr());
		case (abq)11:
			return CurveProperties.Z(izr());
		case (abq)4:
			return izy(context);
		default:
			return null;
		}
	}

	private static long ToNumber(CurvePoint item)
	{
		ObjectNode node = item as ObjectNode;
		if (node != null)
		{
			if (node.Z() == vK.Z)
			{
				return AccumulateBytes(node);
			}
		}
		else if (item is CurveProperties properties)
		{
			return CodePageTable.Lookup(properties.Z());
		}
		return 0L;
	}

	private static long AccumulateBytes(ObjectNode node)
	{
		// Bytes combine big-endian, so 0x01, 0x02 gives (1 << 8) + 2 = 258.
		return System.Linq.Enumerable.Aggregate(node.ibf(), 0L, (long total, byte value) => (total << 8) + value);
	}
}
