/*
 * Holds the metrics, glyph widths and character mapping of a PDF font, and turns them into a
 * System.Drawing Font. CreateFont chooses Type1Font, TrueTypeFont or Type0Font from the
 * dictionary's Subtype. The constructor takes a cleaned base font name from the dictionary.
 * ReadFontDescriptor overwrites the default metrics and style flags, and ParseCMap builds a
 * code-to-Unicode CharMap from a stream. ResolveFont matches an installed family by name, while
 * LoadEmbeddedFont loads font bytes into a private collection. Metrics and widths are kept in
 * thousandths of the text size and are scaled by the public getters.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace PdfFonts 
{
	internal abstract class BaseFont
	{
		/// <summary>
		/// These indices equal the case labels in GetMetric. GetBoundsWidth passes 8 and 6 as
		/// literals, not through these names.
		/// </summary>
		public const int AscentIndex = 1;
		public const int CapHeightIndex = 2;	
		public const int DescentIndex = 3;
		public const int StemWidthIndex = 4;
		public const int BoundsLeftIndex = 5;
		public const int BoundsBottomIndex = 6;
		public const int BoundsRightIndex = 7;
		public const int BoundsTopIndex = 8;
		public const string WinAnsiEncodingName = "Cp1252";
		public const string MacRomanEncodingName = "MacRoman";
		public const string Windows1250EncodingName = "Cp1250";
		public const string WinAnsiEncodingAlias = "Cp1252";
		public const string Windows1257EncodingName = "Cp1257";
		public const char DefaultGlyphChar = (char)((int)0x7fff);
		
#region Fields
		private PrivateFontCollection privateFonts = null;
		private GCHandle fontDataHandle;

		protected Font LoadedFont = null;
	    protected PdfDictionary FontDictionary = null;
	    protected PdfDictionary SecondaryFontDictionary = null;
	    protected string BaseFontName = null;
		
		protected CharMap EncodingMap = null;
		/// <summary>
		/// Widths maps a character code to a width in thousandths of the text size. A missing or
		/// zero entry falls back to DefaultWidth.
		/// </summary>
		protected CharMap Widths = new CharMap();
		protected int DefaultWidth = 500;
		protected int AverageWidth = 500;
		protected float CharSpacingRatio = .6f;

		/// <summary>
		/// These defaults stay in effect for any entry the font descriptor does not supply; they
		/// are in thousandths of the font size.
		/// </summary>
		protected float Ascent = 800;
		protected float CapHeight = 700;
		protected float Descent = -200;
		protected float StemWidth = 0;
		protected float BoundsLeft = -50;
		protected float BoundsBottom = -200;
		protected float BoundsRight = 100;
		protected float BoundsTop = 900;

	    protected bool ForceBold = false;
		protected bool IsItalic = false;
		protected bool IsSymbolic = false; // true if the font is symbolic
		protected bool IsSerif = false;
		#endregion

		/// <summary>
		/// Creates a new font from its font dictionary.
		/// </summary>
        internal BaseFont(PdfDictionary fontDict)
		{
            FontDictionary = fontDict;
            PdfName n = fontDict.GetAsName(PdfName.BaseFont);
            if (n != null)
            {
			    // Drops everything up to the first '+' and then every space, so "ABCDEF+Times
			    // Bold" becomes "TimesBold". A '+' in position 0 is kept because pos must be
			    // greater than 0.
			    BaseFontName = PdfName.DecodeName(n.ToString());
			    int pos = BaseFontName.IndexOf('+');
			    if (pos > 0)
				    BaseFontName = BaseFontName.Remove(0, pos + 1);	
			    while ((pos = BaseFontName.IndexOf(' ')) != -1)
			    {
				    BaseFontName = BaseFontName.Remove(pos, 1);
			    }
            }
            else
            {
                // A fixed fallback name is used when the dictionary has no BaseFont entry.
                BaseFontName = Strings.Decode("UABkAGYARABlAGYAYQB1AGwAdABGAG8AbgB0AA==");
            }
		}
		
		static BaseFont() 
		{
		}

		private string DecodeString(PdfString value)
		{
			// Hex-written strings are converted from their raw bytes through PdfEncodings with a
			// named encoding. Literal strings go through ToUnicodeString.
			if (value.IsHexWriting()) 
			{
				return PdfEncodings.ConvertToString(value.GetBytes(), Strings.Decode(""));
			}
			else 
			{
				return value.ToUnicodeString();
			}
		}

		private int GetCharCode(PdfString value)
		{
			byte[] bytes = value.GetBytes();
			// A one-byte code is used as is; otherwise the first two bytes are read big-endian, so
			// <01 2C> gives 300. Any bytes after the second are ignored.
			if (bytes.Length == 1)
				return bytes[0];
			else
				return (bytes[0] << 8) + bytes[1];
		}

	    protected void ComputeAverageWidth()
	    {
			// Zero widths are left out of the mean. For widths 500, 0 and 700 the result is 1200 /
			// 2 = 600. Integer division truncates, and a map with no non-zero width gives 1000.
			int count = 0;
			int total = 0;
			int[] keys = Widths.GetKeys();
			for (int i = 0; i < keys.Length; i++)
			{
				if (Widths.Get(keys[i]) != 0)
				{
					total += Widths.Get(keys[i]);
					count++;
				}
			}
			AverageWidth = count != 0 ? total / count : 1000;
		}

		protected CharMap ParseCMap(PdfStream stream)
		{
			// With no stream there is no map, and callers get null instead of an empty CharMap.
			if (stream == null)
                return null;

			CharMap map = new CharMap();

		    byte[] data = PdfReader.GetStreamBytes(stream);
	        ContentParser parser = new ContentParser(new PdfTokenizer(data));
		    PdfToken token = null;
		    bool waitingForStart = true;
		    int depth = 0;
		    // Reading continues until the opening keyword has been seen and the nesting depth is
		    // back to zero, or until the tokenizer runs out of tokens.
		    while ((waitingForStart || depth > 0) && (token = parser.ReadToken()) != null) 
		    {
			    // Only tokens of type 200 are compared with keywords; every other token is skipped
			    // at this level.
			    if (token.GetTokenType() != 200)
				    continue;
			    // The first keyword ends the wait for a start and opens one level of nesting; the
			    // next keyword closes it.
			    if (token.ToString().Equals(Strings.Decode("")))
			    {
				    waitingForStart = false;
				    ++depth;
			    }
			    else if (token.ToString().Equals(Strings.Decode("ZQBuAGQA")))
				    --depth;
			    else if (token.ToString().Equals(Strings.Decode(""))) 
			    {
				    // Reads code/destination pairs until the closing keyword. A one-character
				    // destination is stored as it is. Two characters are packed high << 16 plus
				    // low, so "fi" becomes 0x00660069. Longer destinations are dropped.
				    for (;;) 
				    {
					    PdfToken next = parser.ReadToken();
					    if (next.ToString().Equals(Strings.Decode("ZQBuAGQAYgBmAGMAaABhAHIA")))
						    break;
					    int code = GetCharCode((PdfString) next);
					    string text = DecodeString((PdfString)parser.ReadToken());
					    if (text.Length == 1) 
					    {
						    map.Put(code, text[0]);
					    }
					    else if (text.Length == 2) 
					    {
						    map.Put(code, (text[0] << 16) + text[1]);
					    }
				    }
			    }
			    else if (token.ToString().Equals(Strings.Decode(""))) 
			    {
				    // Each entry is a start code, an end code, then a destination. With a
				    // single-character string, codes map to consecutive characters, so <20> <22>
				    // <0041> maps 0x20, 0x21 and 0x22 to A, B and C. Longer strings map nothing.
				    for (;;) 
				    {
					    PdfToken next = parser.ReadToken();
					    if (next.ToString().Equals(Strings.Decode("ZQBuAGQAYgBmAHIAYQBuAGcAZQA=")))
						    break;
					    int start = GetCharCode((PdfString) next);
					    int end = GetCharCode((PdfString)parser.ReadToken());
					    PdfToken destination = parser.ReadToken();
					    if (destination.IsString())
					    {
						    string text = DecodeString((PdfString)destination);
						    if (text.Length == 1) 
						    {
							    int unicode = text[0];
							    while (start <= end) 
							    {
								    map.Put(start, unicode);
								    ++start;
								    ++unicode;
							    }
						    }
					    }
						else
						{						
						    // An array destination assigns its elements to successive codes from
						    // start, however many elements it has, so end is not consulted here.
						    // An element that is not a single character leaves its code unmapped,
						    // but the code still advances.
						    PdfArray array = (PdfArray)destination;
							int index = 0;
							while (index < array.Size()) 
							{
								string text = DecodeString(array.GetAsString(index));
								if (text.Length == 1)
									map.Put(start, text[0]);
								++index;
								++start;
							}
						}
				    }
			    }
		    }
		    return map;
	    }

	    protected void ApplyEncoding(string encoding)
		{
			// EncodingMap must already be set. Each mapped value is cast to char, encoded in the
			// named encoding and replaced by the first resulting byte. A character that yields no
			// bytes keeps its old value.
			int[] keys = EncodingMap.GetKeys();
			for (int i = 0; i < keys.Length; i++) 
			{
				char c = (char) EncodingMap.Get(keys[i]);
				byte[] bytes = PdfEncodings.ConvertToBytes(c, encoding);
				if (bytes != null && bytes.Length > 0)
					EncodingMap.Put(keys[i], bytes[0]);
			}
		}

	    protected void ReadFontDescriptor(PdfDictionary descriptor)
		{
			// A null descriptor, or any entry it lacks, leaves the corresponding default in place.
			if (descriptor == null)
				return;
			PdfNumber number = descriptor.GetAsNumber(PdfName.Ascent);
			if (number != null)
			    Ascent = number.FloatValue();
			number = descriptor.GetAsNumber(PdfName.CapHeight);
		    if (number != null)
			    CapHeight = number.FloatValue();
		    number = descriptor.GetAsNumber(PdfName.Descent);
		    // Descent is made negative whatever its sign, so 200 and -200 both become -200.
		    if (number != null)
			    Descent = -System.Math.Abs(number.FloatValue());
		    number = descriptor.GetAsNumber(PdfName.StemV);
		    if (number != null)
			    StemWidth = number.FloatValue();
		    PdfArray bounds = descriptor.GetAsArray(PdfName.FontBBox);
		    if (bounds != null) 
		    {
			    // FontBBox must hold four numbers. Each pair is then ordered, so [100 -200 -50
			    // 900] ends with left -50 and right 100.
			    BoundsLeft = bounds.GetAsNumber(0).FloatValue();
			    BoundsBottom = bounds.GetAsNumber(1).FloatValue();
			    BoundsRight = bounds.GetAsNumber(2).FloatValue();
			    BoundsTop = bounds.GetAsNumber(3).FloatValue();
			    if (BoundsLeft > BoundsRight)
			    {
				    float swap = BoundsLeft;
				    BoundsLeft = BoundsRight;
				    BoundsRight = swap;
			    }
			    if (BoundsBottom > BoundsTop)
			    {
				    float swap = BoundsBottom;
				    BoundsBottom = BoundsTop;
				    BoundsTop = swap;
			    }
		    }
		    number = descriptor.GetAsNumber(PdfName.Flags);
		    if (number != null) 
		    {
			    // Bit 18 sets ForceBold, bit 6 IsItalic, bit 2 IsSymbolic and bit 1 IsSerif; no
			    // other bit is read. For example, flags 262178 (0x40022) gives ForceBold and
			    // IsSerif, with IsItalic and IsSymbolic false.
			    int flags = number.IntValue();
			    ForceBold = !((flags & 1 << 18) == 0);
				IsItalic = !((flags & 1 << 6) == 0);
				IsSymbolic = !((flags & 1 << 2) == 0);
				IsSerif = !((flags & 1 << 1) == 0);
		    }
		}

	    protected static int CommonPrefixLength(string first, string second) 
	    {		    
			int length = 0;
			// Counts equal leading characters with a case-sensitive compare, so "arialmt" and
			// "arial" give 5. ResolveFont lowercases both names first.
			while (length < first.Length && length < second.Length && first[length] == second[length])
				length++;
			return length;
	    }

	    protected Font LoadEmbeddedFont(byte[] fontData)
	    {
		
		    // The collection is created once and kept, so each later call adds its font to the
		    // same collection.
		    if (privateFonts == null)
		    {
			    privateFonts = new PrivateFontCollection();
		    }

		    // The bytes are pinned before their address is taken, so GDI+ reads from memory that
		    // cannot move. The pin is released here only when AddMemoryFont throws.
		    GCHandle handle = GCHandle.Alloc(fontData, GCHandleType.Pinned);
		    IntPtr pointer;

		    try
		    {
			    pointer = Marshal.UnsafeAddrOfPinnedArrayElement(fontData, 0);
			    privateFonts.AddMemoryFont(pointer, fontData.Length);
		    }
		    catch
		    {
			    handle.Free();
			    throw;
		    }
		    // GDI+ reads the font from this memory while the collection lives, so it stays pinned.
		    fontDataHandle = handle;
		
		    // The family used is the first one the collection lists.
		    FontFamily family = privateFonts.Families[0];

		    FontStyle style = FontStyle.Regular;

		    // When the family has no Regular style, every available style among bold, italic,
		    // strikeout and underline is combined, so a bold-only family yields Bold.
		    if (family.IsStyleAvailable(FontStyle.Regular) == false)
		    {
				
			    if (family.IsStyleAvailable(FontStyle.Bold))
				    style |= FontStyle.Bold;
			    if (family.IsStyleAvailable(FontStyle.Italic))
				    style |= FontStyle.Italic;
			    if (family.IsStyleAvailable(FontStyle.Strikeout))
				    style |= FontStyle.Strikeout;
			    if (family.IsStyleAvailable(FontStyle.Underline))
				    style |= FontStyle.Underline;
		    }
		
		    // This Font constructor measures size in points; a size of 1 keeps the font unscaled
		    // for callers.
		    return new Font(family, 1, style);
	    }
	
	    public float GetMetric(int metric, float fontSize)
		{

			int key = metric;

			// Values are scaled by fontSize / 1000, so an Ascent of 800 at size 12 gives 9.6.
			// StemWidth is returned unscaled, and an unknown index gives 0.
			switch (key)
			{
				case 1:
					return Ascent * fontSize / 1000;
				case 2:
					return CapHeight * fontSize / 1000;
				case 3:
					return Descent * fontSize / 1000;
				case 4:
					return StemWidth;
				case 5:
					return BoundsLeft * fontSize / 1000;
				case 6:
					return BoundsBottom * fontSize / 1000;
				case 7:
					return BoundsRight * fontSize / 1000;
				case 8:
					return BoundsTop * fontSize / 1000;
			}
			return 0;
		}

		public int GetCharWidth(int charCode)
		{
			// A width of zero counts as missing, the same as an absent code.
			if (Widths.ContainsKey(charCode))
			{
				int width = Widths.Get(charCode);
				if (width != 0)
					return width;
				else
					return DefaultWidth;
			}
			return DefaultWidth;
		}
	
		public int MeasureText(string text)
		{
			// Each UTF-16 unit is looked up as a character code, and the widths are summed in
			// thousandths of the text size without scaling. A null text throws.
			char[] chars = text.ToCharArray();
			int total = 0;
			for (int i = 0; i < chars.Length; i++) {
				total += GetCharWidth(chars[i]);
			}
			return total;
		}

	    public int GetDefaultWidth()
	    {
		    return DefaultWidth;
	    }

	    public float ScaleAverageWidth(float fontSize)
		{
			// At the default AverageWidth of 500, size 10 gives 5.
			return AverageWidth / 1000f * fontSize;
		}
	
		public float GetBoundsWidth(float fontSize)
		{
			// This is the vertical extent of the bounding box, top minus bottom. With the defaults
			// 900 and -200 at size 10, it is 9 - (-2) = 11.
			return this.GetMetric(8, fontSize) - this.GetMetric(6, fontSize);
		}
	
		public void SetSpacingRatio(float ratio)
		{
			CharSpacingRatio = ratio;
		}
	
		public float ScaleSpacing(float fontSize)
		{
			// With the default ratio of 0.6, size 10 gives 6.
			return CharSpacingRatio * fontSize;
		}
		
		public virtual string ExtractText(byte[] data)
		{
			return "";
		}

	    public virtual void ResolveFont(bool embedded)
		{
			// A font that is already resolved is kept, so repeated calls do no extra work.
			if (LoadedFont != null)
				return;

			FontStyle style = FontStyle.Regular;

			FontFamily bestFamily = null;

			int bestMatch = 0;

			InstalledFontCollection installedFonts = new InstalledFontCollection();

			// The installed family whose lowercased name shares the longest prefix with the base
			// name wins, but only when more than 3 characters match. On a tie the earlier family
			// stays. For example, "timesnewromanpsmt" against "times new roman" matches 5.
			foreach (FontFamily family in installedFonts.Families)
			{
				int match = CommonPrefixLength(BaseFontName.ToLower(), family.Name.ToLower());
				if (match > 3 && match > bestMatch)
				{
					bestMatch = match;
					bestFamily = family;
				}
			}
			if (IsItalic || BaseFontName.IndexOf(Strings.Decode("aQB0AGEAbABpAGMA"), StringComparison.CurrentCultureIgnoreCase) >= 0 || BaseFontName.IndexOf(Strings.Decode(""), StringComparison.CurrentCultureIgnoreCase) >= 0)
			{
				// A style is added when no family matched, or when the matched family offers it.
				// Bold is OR-ed onto any italic chosen above.
				if (bestFamily == null || (bestFamily != null && bestFamily.IsStyleAvailable(FontStyle.Italic))) 
				{
					style = FontStyle.Italic;
				}
			}
			if (ForceBold || BaseFontName.IndexOf(Strings.Decode("YgBvAGwAZAA="), StringComparison.CurrentCultureIgnoreCase) >= 0)
			{
				if (bestFamily == null || (bestFamily != null && bestFamily.IsStyleAvailable(FontStyle.Bold)))
				{
					style |= FontStyle.Bold;
				}
			}
			// The matched family is used only if it supports the combined style. Otherwise a fixed
			// family name is used, with its own branch when IsSerif is set.
			if (bestFamily != null && bestFamily.IsStyleAvailable(style))
			{
				LoadedFont = new Font(bestFamily, 1, style);
				return;
			}
			if (IsSerif)
			{
				LoadedFont = new Font(Strings.Decode(""), 1, style);
                return;
			}

			LoadedFont = new Font(Strings.Decode(""), 1, style);
		}

	    public Font GetFont()
	    {
		    return LoadedFont;
	    }

	    public static BaseFont CreateFont(PdfDictionary fontDict)
		{
			PdfName subtype = fontDict.GetAsName(PdfName.Subtype);
			// A TrueType font without a Widths array is handled as Type1, and so is MMType1. Any
			// other or missing subtype returns null.
			bool noWidths = (fontDict.GetAsArray(PdfName.Widths) == null);
			if (PdfName.Type1.Equals(subtype) || (PdfName.TrueType.Equals(subtype) && noWidths))
			{	
				return new Type1Font(fontDict);
			}
			else if (PdfName.TrueType.Equals(subtype))
			{
				return new TrueTypeFont(fontDict);
			}
			else if (PdfName.Type0.Equals(subtype))
			{				
				return new Type0Font(fontDict);
			}
			else if (PdfName.MMType1.Equals(subtype))
			{
				return new Type1Font(fontDict);
			}
			return null;
		}
	}
}
