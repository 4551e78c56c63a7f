/*
 * Wraps a composite font dictionary that reaches its glyphs through one descendant font
 * dictionary, and turns byte strings into character codes. EnumerateCodes splits the bytes. With
 * no codeSpaceMap it reads fixed acog-byte big-endian codes. Otherwise it tries each length from
 * acog down to acof against codeSpaceMap. The text method runs those tuples through one
 * RangeClosure, choosing acou or acov depending on whether GetLayout returns a value. Create
 * builds the descendant dictionary and nests it as the only element of the parent's ibp array,
 * which GetDescendantFonts reads back at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

internal sealed partial class CMapFont : StyledElement
{
	private sealed partial class RangeClosure
	{
		public RangeClosure()
		{ }
	}

	private CMapFont(ChainedHashMap map, ala font) : base(map, font) => __nff3701561fac5f1a7bbaf64a();

	internal override ro GetToUnicodeMap()
	{
		// Looks up igf in the descendant dictionary, not in this one; a missing or non-dictionary
		// value yields null.
		if (!(PropertyLookup.acds(GetDescendantFonts(), PropertyKey.igf, true, ValueKind.Dictionary) is ChainedHashMap map))
		{
			return null;
		}

		return ro.joo(map);
	}

	/// <summary>
	/// The casts expect the layout Create writes: an ibp array whose element 0 is a dictionary.
	/// </summary>
	internal ChainedHashMap GetDescendantFonts() => (ChainedHashMap)TagHelpers.mht((TokenArray)PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.ibp, ValueKind.Array), 0, ValueKind.Dictionary);

	private IEnumerable<(int offset, int code, int length, int glyph)> EnumerateCodes(byte[] bytes)
	{
		int position = 0;
		if (codeSpaceMap == null)
		{
			while (position < bytes.Length)
			{
				int start = position;
				int code = 0;
				// Without a code-space map each code is acog bytes read big-endian; e.g. acog 2
				// and bytes 0x01 0x41 give code 0x0141.
				for (int i = 0; i < acog && position < bytes.Length; i++)
				{
					code <<= 8;
					code += bytes[position] & 0xFF;
					position++;
				}

				yield return (start, code, acog, code);
			}

			yield break;
		}

		while (position < bytes.Length)
		{
			int matchedCode = 0;
			int matchedLength = 0;

			// Lengths run from longest to shortest and each hit overwrites the previous one, so
			// the shortest matching length is kept; near the end a candidate may hold fewer bytes
			// than length.
			for (int length = acog; length >= acof; length--)
			{
				int candidate = 0;
				for (int j = 0; j < length && position + j < bytes.Length; j++)
				{
					candidate <<= 8;
					candidate += bytes[position + j] & 0xFF;
				}

				if (codeSpaceMap.utu(candidate))
				{
					matchedCode = candidate;
					matchedLength = length;
				}
			}

			int offset = position;
			int glyph;
			// With no match matchedCode is still 0, so the next acof bytes become the code and the
			// glyph is the map's entry for code 0.
			if (matchedLength > 0)
			{
				glyph = codeSpaceMap[matchedCode];
				position += matchedLength;
			}
			else
			{
				for (int k = 0; k < acof && position < bytes.Length; k++)
				{
					matchedCode <<= 8;
					matchedCode += bytes[position] & 0xFF;
					position++;
				}

				glyph = codeSpaceMap[0];
				matchedLength = acof;
			}

			yield return (offset, matchedCode, matchedLength, glyph);
		}
	}

	/// <summary>
	/// One closure carries the owner and the bytes for both selectors; without a layout, the
	/// selector is the first cmap found among the pairs (3,10), (3,1) and (0,3).
	/// </summary>
	internal override csz[] __n3c2ea8425fbc5e8243ce2ccd(StringValue text)
	{
		RangeClosure closure = new RangeClosure();
		closure.owner = this;
		closure.bytes = text.akqr();
		if (GetLayout() != null)
		{
			return EnumerateCodes(closure.bytes).Select(closure.acou).ToArray();
		}

		dps layout = GetCachedLayout();
		closure.selector = layout.acnu().qul(3, 10) ?? layout.acnu().qul(3, 1) ?? layout.acnu().qul(0, 3);

		return EnumerateCodes(closure.bytes).Select(closure.acov).ToArray();
	}

	internal override StringValue FormatText(params char[] chars)
	{
		// Each char becomes two big-endian bytes; e.g. 'A' (0x0041) yields 0x00 0x41.
		byte[] array = new byte[chars.Length * 2];
		for (int i = 0; i < chars.Length; i++)
		{
			array[i * 2] = (byte)((uint)chars[i] >> 8);
			array[(i * 2) + 1] = (byte)chars[i];
		}

		return StringValue.pjm(array, NameFlags.None);
	}

	/// <summary>
	/// Keeps only entries whose value expands to exactly one code point, and the first entry seen
	/// for a code point wins; keys go through cidMap when present, and glyph 0 is never stored.
	/// </summary>
	public CmapTable BuildCharacterMap()
	{
		var additionalSymbolicCmap = new CmapTable();
		foreach (var entry in cmapTables.SelectMany(table => table))
		{
			int[] codePoints = CodePointHelpers.eze(entry.Value.Item2, 0).ToArray();
			if (codePoints.Length == 1 && !additionalSymbolicCmap.utu(codePoints[0]))
			{
				int glyph = cidMap != null ? cidMap[entry.Key] : entry.Key;
				if (glyph != 0)
				{
					additionalSymbolicCmap[codePoints[0]] = glyph;
				}
			}
		}

		return additionalSymbolicCmap;
	}

	public static CMapFont Create(ala font)
	{
		// The descendant is built first so it can be embedded as the lone element of the parent's
		// ibp array.
		ChainedHashMap descendant = ChainedHashMap.CreateEmpty();
		descendant[PropertyKey.izt] = PropertyKey.igd;
		descendant[PropertyKey.ixk] = (font.mqd().acnu().albw() ? PropertyKey.hze : PropertyKey.hzf);
		descendant[PropertyKey.hwr] = PropertyKey.jhc(font.mqd().__nf1eca928c162f0831a8d7178());
		descendant[PropertyKey.igf] = PropertyAccess.mfh(font.akft()).__nf4d0480e335075e9089aa0a7(true);
		// idl is written only when acnw differs from 1.0, scaled by 1000; e.g. 0.5 gives 500.
		if (font.mqd().acnw() != 1.0)
		{
			descendant[PropertyKey.idl] = NumberValue.alld(font.mqd().acnw() * 1000.0);
		}

		ChainedHashMap systemInfo = ChainedHashMap.CreateEmpty();
		systemInfo[PropertyKey.itd] = StringValue.pjm(Messages.qrh(-835488397));
		systemInfo[PropertyKey.ipj] = StringValue.pjm(Messages.qrh(-835488446));
		systemInfo[PropertyKey.ixm] = AlignmentCode.pmw(0);
		descendant[PropertyKey.hzh] = systemInfo;
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		map.__n1018aae38f822837bed0cb59();
		map[PropertyKey.izt] = PropertyKey.igd;
		map[PropertyKey.ixk] = PropertyKey.izu;
		map[PropertyKey.hwr] = PropertyKey.jhc(font.mqd().__nf1eca928c162f0831a8d7178());
		map[PropertyKey.idw] = PropertyKey.iix;
		map[PropertyKey.ibp] = TokenArray.CreateFromArray<PdfNode>(new PdfNode[] { descendant.__nf4d0480e335075e9089aa0a7(true) });
		return new CMapFont(map, font);
	}
}
