/*
 * Tracks which characters and glyph ids a font has been used for and, on Flush, writes that usage
 * into up to two font dictionaries: a single-byte writer cached in hyh and a composite writer
 * cached in y. ResolveEncoding routes each request to one path or the other, and each path creates
 * its writer lazily on first use. Recording a new character or glyph sets dirty. Flush rebuilds
 * names, widths and CMap streams only while dirty is set, then clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal sealed partial class FontSubsetter
{
	/// <summary>
	/// Maps a glyph id to the characters it stands for. The single-byte path stores an empty array,
	/// which WriteCMap skips. The keys decide which glyphs go into a subset font file.
	/// </summary>
	private readonly Dictionary<int, char[]> glyphChars;
	/// <summary>
	/// Holds the character codes used through the single-byte path; only these get real entries in
	/// the width array.
	/// </summary>
	private readonly HashSet<char> usedChars;
	/// <summary>
	/// Set whenever either collection gains an entry; Flush does nothing while it is false.
	/// </summary>
	private bool dirty;
	private bool subset;
	private bool embed;
	private readonly FontFace font;
	private readonly FontDescriptor descriptor;
	/// <summary>
	/// Without subsetting, every code from 32 to 255 is marked used up front, so the single-byte
	/// widths cover that whole range.
	/// </summary>
	public FontSubsetter(FontFace font, bool embed, bool subset)
	{
		this.usedChars = new HashSet<char>();
		this.glyphChars = new Dictionary<int, char[]>();
		this.embed = embed;
		this.subset = subset;
		if (!subset)
		{
			for (int i = 32; i < 256; i++)
			{
				this.usedChars.Add((char)i);
			}
		}
		this.font = font;
		this.descriptor = font.GetDescriptor().CloneDescriptor();
	}
	public FontFace GetFont()
	{
		return this.font;
	}
	public FontDescriptor GetMetrics()
	{
		return this.descriptor;
	}
	/// <summary>
	/// Example: codes [65] with one glyph take the single-byte path, while codes [65, 66] or a
	/// single code of 300 take the composite path.
	/// </summary>
	public StyleBase ResolveEncoding(int[] codes, GlyphPlacement[] glyphs)
	{
		if (codes.Length != 1 || glyphs.Length != 1 || codes[0] < 32 || codes[0] >= 256)
		{
			return this.GetCompositeEncoding(codes, glyphs);
		}
		return this.GetSimpleEncoding(codes, glyphs);
	}
	public FontBase GetSimpleEncoding(int[] codes, GlyphPlacement[] glyphs)
	{
		// HashSet.Add returns false for a repeat, so a repeated character leaves dirty unchanged.
		if (this.usedChars.Add((char)codes[0]))
		{
			this.dirty = true;
		}
		// The first mapping recorded for a glyph id is kept, so a glyph first seen here keeps an
		// empty array even if the composite path meets it later.
		if (!this.glyphChars.ContainsKey(glyphs[0].Z()))
		{
			this.glyphChars.Add(glyphs[0].Z(), new char[0]);
			this.dirty = true;
		}
		// Collections get a TextEncodingMap writer and other fonts a TextBlock; the result is
		// cached, so later calls return the same object.
		return this.hyh ?? (this.hyh = (this.GetFont().IsCollection() ? TextEncodingMap.CreateFromSource(this) : TextBlock.CreateDefault(this)));
	}
	public FontBase GetOrCreateWriter()
	{
		return this.hyh ?? (this.hyh = (this.GetFont().IsCollection() ? TextEncodingMap.CreateFromSource(this) : TextBlock.CreateDefault(this)));
	}
	public TrueTypeFont GetCompositeEncoding(int[] codes, GlyphPlacement[] glyphs)
	{
		foreach (GlyphPlacement glyph in glyphs)
		{
			if (!this.glyphChars.ContainsKey(glyph.Z()))
			{
				// Each glyph not yet known is mapped to the characters of the whole code sequence,
				// so with several glyphs each one gets the same full text.
				this.glyphChars.Add(glyph.Z(), TextIterators.ToCharSequence(codes).ToArray<char>());
				this.dirty = true;
			}
		}
		return this.y ?? (this.y = TrueTypeFont.CreateFromRequest(this));
	}
	public TrueTypeFont GetDefaultEncoding()
	{
		return this.y ?? (this.y = TrueTypeFont.CreateFromRequest(this));
	}
	/// <summary>
	/// Turns subsetting off for good: the used set becomes every code from 32 to 255, and the next
	/// Flush loads the whole font file. Does nothing once subsetting is already off.
	/// </summary>
	public void ResetAllowedChars()
	{
		if (!this.subset)
		{
			return;
		}
		this.usedChars.Clear();
		for (int i = 32; i < 256; i++)
		{
			this.usedChars.Add((char)i);
		}
		this.dirty = true;
		this.subset = false;
	}
	/// <summary>
	/// Overwrites the stream's decoded content as ASCII. It writes fixed header text and the count
	/// of non-empty entries, then one entry per key in ascending order, then fixed trailer text.
	/// The key and each character code are formatted with the same format string.
	/// </summary>
	private static void WriteCMap(PdfStreamObject target, IDictionary<int, char[]> map)
	{
		using (Stream stream = target.OpenStream(StreamMode.Write, StreamAccess.Decoded))
		{
			using (StreamWriter streamWriter = new StreamWriter(stream, Encoding.ASCII))
			{
				streamWriter.Write(EmbeddedStrings.GetString(-1351747522));
				streamWriter.Write(EmbeddedStrings.GetString(-1351747416));
				KeyValuePair<int, char[]>[] array =
					(from k in map
					 where k.Value.Length != 0
					 select k).OrderBy((KeyValuePair<int, char[]> k) => k.Key).ToArray<KeyValuePair<int, char[]>>();
				streamWriter.Write(string.Concat(EmbeddedStrings.GetString(-1352016235), array.Length.ToString(), EmbeddedStrings.GetString(-1351746723)));
				foreach (KeyValuePair<int, char[]> keyValuePair in array)
				{
					streamWriter.Write(string.Concat(
						EmbeddedStrings.GetString(-1351913285),
						keyValuePair.Key.ToString(EmbeddedStrings.GetString(-1351926151)),
						EmbeddedStrings.GetString(-1351746743),
						string.Join(string.Empty, from ch in keyValuePair.Value
						                          select ((int)ch).ToString(EmbeddedStrings.GetString(-1351926151))),
						EmbeddedStrings.GetString(-1351746690)));
				}
				streamWriter.Write(EmbeddedStrings.GetString(-1351746697));
				streamWriter.Write(EmbeddedStrings.GetString(-1351746650));
			}
		}
	}
	public void Flush()
	{
		if (!this.dirty)
		{
			return;
		}
		// A font file is loaded when embedding is requested, and also whenever the composite
		// writer exists, even with embedding off.
		bool flag = this.embed || this.y != null;
		string text;
		if (this.GetFont().IsCollection())
		{
			if (!this.GetFont().GetFamilyName() && flag)
			{
				this.GetMetrics().LoadFontFile(this.GetFont().GetFontSource());
			}
		}
		else if (flag)
		{
			// When subsetting, only the recorded glyph ids are passed to build the font file;
			// otherwise the full source is used.
			this.GetMetrics().LoadFontFile((this.subset ? this.GetFont().GetFontSource().Z(new HashSet<int>(this.glyphChars.Keys)) : this.GetFont().GetFontSource()));
		}
		// When GetFamilyName is true the name comes from the metrics; otherwise a name is built
		// here and stored back into them.
		if (this.GetFont().GetFamilyName())
		{
			text = this.GetMetrics().FontName();
		}
		else
		{
			if (this.subset && flag)
			{
				// A loaded subset gets six random capitals and a fixed separator before the base
				// name, so that different subsets of one font get different names. Next excludes
				// its upper bound, so the letters come from codes 65 to 89.
				Random random = new Random();
				text = string.Concat(new string[]
				{
					string.Join(string.Empty, from i in Enumerable.Range(0, 6)
					                           select ((char)random.Next(65, 90)).ToString()),
					EmbeddedStrings.GetString(-1352011427),
					this.GetFont().GetFontSource().y()
				});
			}
			else
			{
				text = this.GetFont().GetFontSource().y();
			}
			this.GetMetrics().FontName(text);
		}
		if (this.hyh != null)
		{
			HashDictionary fontDict = ElementExtensions2.AsYhElement(this.hyh);
			fontDict[Symbol.yh] = Symbol.FromText(text);
			// An existing width array is cleared and refilled in place rather than replaced.
			NodeList2 widths = DictionaryChain.GetResolvedValue(fontDict, Symbol.dd, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
			if (widths == null)
			{
				widths = NodeList2.GetEmpty();
				fontDict[Symbol.dd] = widths.WithReadOnly(true);
			}
			else
			{
				widths.Clear();
			}
			CMapType encoding;
			if (this.GetFont().HasFeatureTable())
			{
				// Only the two fonts from FontMatch get an extra CMap built from their own
				// encoding.
				CMapType symbolEncoding = (this.GetFont() == FontMatch.SymbolFont.GetFontFace()) ? CMapType.M() : ((this.GetFont() == FontMatch.DingbatFont.GetFontFace()) ? CMapType.m() : null);
				if (symbolEncoding != null)
				{
					IEnumerable<char> source = from c in this.usedChars
					                           where c >= ' ' && c < 'Ā'
					                           select c;
					// Each used code from 32 to 255 maps to the text its byte decodes to. If no
					// code decodes to anything, the stream entry is removed instead.
					Dictionary<int, char[]> dictionary = source.ToDictionary((char c) => (int)c, (char c) => EncodingExtensions.GetString(symbolEncoding, new byte[] { (byte)c }).ToCharArray());
					if (dictionary.Any((KeyValuePair<int, char[]> k) => k.Value.Length != 0))
					{
						PdfStreamObject toUnicode = DictionaryChain.GetResolvedValue(fontDict, Symbol.Sw, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
						if (toUnicode == null)
						{
							toUnicode = PdfStreamObject.CreateEmpty();
							toUnicode.GetFilters().Z(FilterType.FlateDecode);
							fontDict[Symbol.Sw] = toUnicode.WithReadOnly(true);
						}
						FontSubsetter.WriteCMap(toUnicode, dictionary);
					}
					else
					{
						fontDict.Remove(Symbol.Sw);
					}
				}
				encoding = CMapType.u();
			}
			else if (this.GetFont().GetFamilyName())
			{
				encoding = CMapType.y();
			}
			else
			{
				encoding = CMapType.y();
				fontDict[Symbol.QB] = Symbol.vd;
			}
			// The range written runs from the smallest to the largest byte the used characters
			// encode to. With no encodable characters, both ends are 0 and the widths stay empty.
			byte[] array = EncodingExtensions.GetBytes(encoding, new string(this.usedChars.ToArray<char>()));
			if (array.Length == 0)
			{
				fontDict[Symbol.GT] = IntegerValue.Create(0);
				fontDict[Symbol.y0] = IntegerValue.Create(0);
			}
			else
			{
				byte firstChar = array.Min<byte>();
				byte lastChar = array.Max<byte>();
				fontDict[Symbol.GT] = IntegerValue.Create((int)firstChar);
				fontDict[Symbol.y0] = IntegerValue.Create((int)lastChar);
				// This is the fallback width, taken from glyph 0, scaled by 1000 and rounded away
				// from zero; if glyph 0 has no width, 1.0 gives 1000.
				IntegerValue defaultWidth = IntegerValue.Create((int)Math.Round(this.GetFont().GetFontSource().kav(0).GetValueOrDefault(1.0) * 1000.0, MidpointRounding.AwayFromZero));
				// There is one width per byte from first to last: first 32 and last 122 give 91
				// entries. Unused characters get 0, and a used one gets its glyph width times
				// 1000, rounded, so 0.5556 becomes 556.
				foreach (char c2 in EncodingExtensions.GetString(encoding, Enumerable.Range((int)firstChar, lastChar - firstChar + 1).Select((int i) => (byte)i).ToArray<byte>()).ToCharArray())
				{
					if (!this.usedChars.Contains(c2))
					{
						widths.Add(IntegerValue.Create(0));
					}
					else
					{
						int? num = this.GetFont().GetFontSource().Z((int)c2);
						if (num != null)
						{
							double? num2 = this.GetFont().GetFontSource().kav(num.Value);
							if (num2 != null)
							{
								widths.Add(IntegerValue.Create((int)Math.Round(num2.Value * 1000.0, MidpointRounding.AwayFromZero)));
								continue;
							}
						}
						widths.Add(defaultWidth);
					}
				}
			}
			((StyleBase)this.hyh).Initialize();
		}
		if (this.y != null)
		{
			HashDictionary compositeDict = ElementExtensions2.AsYhElement(this.y);
			compositeDict[Symbol.yh] = Symbol.FromText(text);
			// The composite writer's root dictionary gets the same name as the outer one.
			HashDictionary descendantDict = this.y.GetRoot();
			descendantDict[Symbol.yh] = Symbol.FromText(text);
			descendantDict[Symbol.H9] = Symbol.Ix;
			NodeList2 glyphWidths = DictionaryChain.GetResolvedValue(descendantDict, Symbol.Md, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
			if (glyphWidths == null)
			{
				glyphWidths = NodeList2.GetEmpty();
				descendantDict[Symbol.Md] = glyphWidths.WithReadOnly(true);
			}
			else
			{
				glyphWidths.Clear();
			}
			// Glyph 0 is skipped, and glyphs without a width are left out. Each width is written
			// as the glyph id followed by a one-element array, keeping three decimals, so 0.5556
			// gives 555.6.
			foreach (KeyValuePair<int, char[]> keyValuePair in from k in this.glyphChars
			                                                   where k.Key > 0
			                                                   select k into k
			                                                   orderby k.Key
			                                                   select k)
			{
				double? num3 = this.GetFont().GetFontSource().kav(keyValuePair.Key);
				if (num3 != null)
				{
					glyphWidths.Add(IntegerValue.Create(keyValuePair.Key));
					glyphWidths.Add(NodeList2.FromArray(new NumericValue[] { NumericValue.FromDouble(Math.Round(num3.Value * 1000.0, 3, MidpointRounding.AwayFromZero)) }));
				}
			}
			// An empty width array is removed rather than written.
			if (glyphWidths.Count == 0)
			{
				descendantDict.Remove(Symbol.Md);
			}
			// The CMap is written only when some glyph has characters; glyphs with empty arrays
			// are skipped inside WriteCMap.
			if (this.glyphChars.Any((KeyValuePair<int, char[]> k) => k.Value.Length != 0))
			{
				PdfStreamObject toUnicode2 = DictionaryChain.GetResolvedValue(compositeDict, Symbol.Sw, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
				if (toUnicode2 == null)
				{
					toUnicode2 = PdfStreamObject.CreateEmpty();
					toUnicode2.GetFilters().Z(FilterType.FlateDecode);
					compositeDict[Symbol.Sw] = toUnicode2.WithReadOnly(true);
				}
				FontSubsetter.WriteCMap(toUnicode2, this.glyphChars);
			}
			else
			{
				compositeDict.Remove(Symbol.Sw);
			}
			((StyleBase)this.y).Initialize();
		}
		// This is cleared last, so a Flush that throws part way stays dirty and runs again on the
		// next call.
		this.dirty = false;
	}
}
