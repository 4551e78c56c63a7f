/*
 * Builds and reads a per-instance table, gqg, that maps single-byte character codes to an optional
 * code (Item1), a text, a glyph number and a width. Initialize creates the table and fills codes
 * 0–255 through LoadEncoding from the encoding entry. It then passes any differences array to
 * isFgZ and overwrites texts from an attached stream's entries. ApplyWidths and Cached rewrite
 * widths and glyphs in entries already present. Decode turns a string's bytes into one TextToken
 * per byte from the table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal abstract partial class FontBase : StyleBase
{
	private protected FontBase(HashDictionary dictionary, FontSubsetter subsetter)
		: base(dictionary, subsetter)
	{
	}

	internal override FontDescriptor Descriptor
	{
		get
		{
			// A missing Symbol.BT entry, or one that isn't a dictionary, yields null. LoadEncoding
			// then falls back to HasFeatureTable.
			if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.BT, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary descriptor))
			{
				return null;
			}
			return FontDescriptor.Create(descriptor);
		}
	}

	internal override string FontName
	{
		get
		{
			// Symbol.Hg is used when the entry is absent, and the result goes through GetEmpty().
			return DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.yh, Symbol.Hg).GetEmpty();
		}
	}

	private protected virtual void LoadEncoding(Symbol encodingName)
	{
		char[] chars;
		// The descriptor's symbolic flag wins, and without a descriptor the face's HasFeatureTable
		// result decides.
		bool symbolic = Descriptor?.IsSymbolic() ?? GetEffective().HasFeatureTable();
		if (Symbol.vd.Equals(encodingName))
		{
			// Each branch decodes bytes 0–255 through one codec, and chars[i] below relies on that
			// giving 256 characters.
			chars = EncodingExtensions.GetString((ICodec)CMapType.y(), Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 256), (int code) => (byte)code))).ToCharArray();
		}
		else if (Symbol.f0.Equals(encodingName))
		{
			chars = EncodingExtensions.GetString((ICodec)CMapType.U(), Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 256), (int code) => (byte)code))).ToCharArray();
		}
		else if (Symbol.V0.Equals(encodingName))
		{
			chars = EncodingExtensions.GetString((ICodec)CMapType.b(), Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 256), (int code) => (byte)code))).ToCharArray();
		}
		else
		{
			// An unmatched or null name picks codec D for non-symbolic fonts, while a symbolic
			// font gets null so the block below runs.
			chars = ((!symbolic) ? EncodingExtensions.GetString((ICodec)CMapType.D(), Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 256), (int code) => (byte)code))).ToCharArray() : null);
		}
		if (chars == null)
		{
			// Symbolic fonts without a matched name take their text from codec y and keep the raw
			// code as Item1, so code 65 gets Item1 65.
			chars = EncodingExtensions.GetString((ICodec)CMapType.y(), Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 256), (int code) => (byte)code))).ToCharArray();
			for (int i = 0; i < 256; i++)
			{
				gqg[i] = (i, new char[1] { chars[i] }, 0, 0.0);
			}
		}
		else
		{
			for (int j = 0; j < 256; j++)
			{
				// Item1 holds the code only for symbolic fonts and stays null otherwise. Glyph and
				// width start at 0 here.
				gqg[j] = (symbolic ? j : ((int?)null), new char[1] { chars[j] }, 0, 0.0);
			}
		}
	}

	private protected virtual void ApplyWidths()
	{
		int index;
		NodeList2 widths = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.dd, true, new ValueKind[1] { ValueKind.Array });
		IntegerValue firstChar = (IntegerValue)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.GT, true, new ValueKind[1] { ValueKind.Number });
		IntegerValue lastChar = (IntegerValue)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.y0, true, new ValueKind[1] { ValueKind.Number });
		// All three entries must resolve, but lastChar only gates the update, and the widths array
		// length alone bounds the loop.
		if (widths != null && firstChar != null && lastChar != null)
		{
			int first = firstChar.GetEmpty();
			for (index = 0; index < widths.Count; index++)
			{
				int key = first + index;
				if (gqg.TryGetValue(key, out var value))
				{
					// Widths are divided by 1000, so first = 32 with widths[0] = 500 sets code
					// 32's width to 0.5. Keys the table lacks, such as codes past 255, are
					// skipped.
					gqg[key] = (value.Item1, value.Item2, value.Item3, ((NumericValue)ValueHelpers.C(widths, index, new ValueKind[1] { ValueKind.Number })).GetEmpty() / 1000.0);
				}
			}
		}
	}

	private protected void Cached()
	{
		FontFace face = GetEffective();
		IntKeyHashMap cmap = face.GetFontSource().Z(3, 0);
		IntKeyHashMap symbolCmap = face.GetFontSource().Z(1, 0);
		// The Z(3, 0) map is searched by raw code (Item1). The Z(1, 0) map is used this way only
		// when no Z(3, 0) map exists and the descriptor reports symbolic.
		if (cmap != null || (symbolCmap != null && Descriptor != null && Descriptor.IsSymbolic()))
		{
			if (cmap == null)
			{
				cmap = symbolCmap;
			}
			for (int i = 0; i < 256; i++)
			{
				// Codes with no Item1 keep their current glyph and width in this mode.
				if (!gqg.TryGetValue(i, out (int?, char[], int, double) value) || !value.Item1.HasValue)
				{
					continue;
				}
				int glyph;
				(int, char[], int, double) entry = ((!cmap.TryGetValue(value.Item1.Value, out glyph)) ? (value.Item1.Value, value.Item2, 0, face.GetScale()) : (value.Item1.Value, value.Item2, glyph, face.GetFontSource().kav(glyph) ?? face.GetScale()));
				gqg[i] = (entry.Item1, entry.Item2, entry.Item3, entry.Item4);
			}
			return;
		}
		// Otherwise the first map found among (3, 10), (3, 1) and (0, 3) is searched by each
		// code's text instead of its code.
		cmap = face.GetFontSource().Z(3, 10) ?? face.GetFontSource().Z(3, 1) ?? face.GetFontSource().Z(0, 3);
		if (cmap != null)
		{
			for (int j = 0; j < 256; j++)
			{
				if (!gqg.TryGetValue(j, out var value2) || value2.Item2.Length == 0)
				{
					continue;
				}
				if (!cmap.TryGetValue(value2.Item2[0], out var glyph2))
				{
					// When the first char alone isn't found, a text forming exactly one code point
					// is retried whole, as with a surrogate pair. Anything else keeps its old
					// glyph and width.
					int[] codePoints = TextIterators.EnumerateCodePoints(value2.Item2, 0).ToArray();
					if (codePoints.Length != 1 || !cmap.TryGetValue(codePoints[0], out glyph2))
					{
						continue;
					}
				}
				gqg[j] = (value2.Item1, value2.Item2, glyph2, face.GetFontSource().kav(glyph2) ?? face.GetScale());
			}
			return;
		}
		if (symbolCmap != null)
		{
			// As a last resort, the text of codes 0–255 (or '\0' where there is none) is
			// re-encoded with codec U, and each byte is looked up in the Z(1, 0) map. Position k
			// matches code k only while the codec writes one byte per character.
			string text = new string(Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 256), (Func<int, char>)GetCharAt)));
			byte[] codes = EncodingExtensions.GetBytes((ICodec)CMapType.U(), text);
			for (int k = 0; k < codes.Length; k++)
			{
				if (gqg.TryGetValue(k, out (int?, char[], int, double) value3))
				{
					gqg[k] = (symbolCmap.TryGetValue(codes[k], out var glyph3) ? (value3.Item1, value3.Item2, glyph3, face.GetFontSource().kav(glyph3) ?? face.GetScale()) : (value3.Item1, value3.Item2, 0, face.GetScale()));
				}
			}
		}
	}

	internal override void Initialize()
	{
		base.Initialize();
		// The table is rebuilt on each call, so entries from earlier calls are dropped.
		gqg = new Dictionary<int, (int?, char[], int, double)>();
		VisitableNode encoding = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.QB, true, new ValueKind[2] { ValueKind.Name, ValueKind.Dictionary });
		// A dictionary supplies a base name (Symbol.Empty when absent) before its differences
		// array, if any, goes to isFgZ. A plain name is passed straight on.
		if (encoding is HashDictionary encodingDictionary)
		{
			LoadEncoding(DictionaryChain.GetValueOrDefault<Symbol>(encodingDictionary, Symbol.Uh, Symbol.Empty));
			if (DictionaryChain.GetResolvedValue(encodingDictionary, Symbol.Vg, true, new ValueKind[1] { ValueKind.Array }) is NodeList2 differences)
			{
				isFgZ(differences);
			}
		}
		else
		{
			LoadEncoding((Symbol)encoding);
		}
		// Without this stream, the table keeps the texts set by the encoding steps.
		if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Sw, true, new ValueKind[1] { ValueKind.Stream }) is PdfStreamObject toUnicode))
		{
			return;
		}
		using Stream stream = toUnicode.OpenStream(default(StreamMode), default(StreamAccess));
		ElementReader2 reader = new ElementReader2(stream);
		CMapType fallbackEncoding = null;
		string faceName = FontFaceParser.ParseFaceName(FontName, out FontSlant? _, out FontWeight? _);
		// A face whose name equals the symbol font's family (ignoring case), or contains the
		// dingbat font's family, gets a codec that rebuilds Item1 from the new text.
		if (string.Equals(faceName, FontMatch.SymbolFont.GetFamily().Z(), StringComparison.OrdinalIgnoreCase))
		{
			fallbackEncoding = CMapType.M();
		}
		else if (faceName.IndexOf(FontMatch.DingbatFont.GetFamily().Z(), StringComparison.OrdinalIgnoreCase) >= 0)
		{
			fallbackEncoding = CMapType.m();
		}
		if (fallbackEncoding != null)
		{
			// Only entries whose second value is at most 4 are applied, and only to codes already
			// in the table.
			foreach (var item in reader.CurrentKind().Where<(int, int, long)>(((int, int, long) entry) => entry.Item2 <= 4))
			{
				char[] chars = TextIterators.CodePointToChars(item.Item3).ToArray();
				if (gqg.TryGetValue(item.Item1, out var value))
				{
					// Item1 becomes the first byte the codec gives for the new text, or null when
					// that byte is 0. Glyph and width are kept.
					byte b = EncodingExtensions.GetBytes((ICodec)fallbackEncoding, new string(chars))[0];
					gqg[item.Item1] = (((b != 0) ? new int?(b) : ((int?)null)), chars, value.Item3, value.Item4);
				}
			}
			return;
		}
		// For other faces, only the text is replaced.
		foreach (var item2 in reader.CurrentKind().Where<(int, int, long)>(((int, int, long) entry) => entry.Item2 <= 4))
		{
			if (gqg.TryGetValue(item2.Item1, out var value2))
			{
				gqg[item2.Item1] = (value2.Item1, TextIterators.CodePointToChars(item2.Item3).ToArray(), value2.Item3, value2.Item4);
			}
		}
	}

	internal override TextToken[] Decode(StringValue text)
	{
		// A known byte yields the table's glyph, Item1, text and width. An unknown byte yields
		// glyph 0, no text and the face's GetScale() width.
		byte[] bytes = text.jlh();
		TextToken[] tokens = new TextToken[bytes.Length];
		for (int i = 0; i < bytes.Length; i++)
		{
			tokens[i] = (gqg.TryGetValue(bytes[i], out (int?, char[], int, double) value) ? new TextToken(value.Item3, bytes[i], 1, value.Item1, value.Item2, value.Item4, 1.0) : new TextToken(0, bytes[i], 1, (int?)null, Array.Empty<char>(), GetEffective().GetScale(), 1.0));
		}
		return tokens;
	}

	private char GetCharAt(int code)
	{
		// A code with no entry or empty text gives '\0', so Cached's string always has 256
		// characters.
		if (!gqg.TryGetValue(code, out (int?, char[], int, double) value) || value.Item2.Length == 0)
		{
			return '\0';
		}
		return value.Item2[0];
	}
}
