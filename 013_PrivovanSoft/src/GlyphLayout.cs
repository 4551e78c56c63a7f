/*
 * Shapes a span of code points with the WPF TextFormatter and turns the result into GlyphRunInfo
 * clusters. FormatGlyphs resolves the input's typeface through ResolveTypeface, wraps it in
 * RunProperties, feeds the characters through CharacterSource, and formats one unwrapped line
 * described by ParagraphProperties. For each TypefaceKey, ResolveTypeface caches the WPF Typeface
 * and whether it exposes a character-to-glyph map. When it does not, FormatGlyphs takes glyph
 * indices and advance widths from the key's own source instead of from the formatter. The render
 * mode is only stored and returned, and it starts as WPF.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

internal sealed class GlyphLayout : GlyphProvider
{
	/// <summary>
	/// Fixes one typeface, size and culture for every run. Rendering and hinting use the same size,
	/// and decorations, brushes, effects, typography and number substitution are all null.
	/// </summary>
	private sealed class RunProperties : TextRunProperties
	{
		private readonly Typeface typeface;

		private readonly double fontSize;

		private readonly CultureInfo culture;

		public override Typeface Typeface => typeface;

		public override double FontRenderingEmSize => fontSize;

		public override double FontHintingEmSize => fontSize;

		public override TextDecorationCollection TextDecorations => null;

		public override Brush ForegroundBrush => null;

		public override Brush BackgroundBrush => null;

		public override System.Windows.BaselineAlignment BaselineAlignment => System.Windows.BaselineAlignment.Baseline;

		public override CultureInfo CultureInfo => culture;

		public override TextRunTypographyProperties TypographyProperties => null;

		public override TextEffectCollection TextEffects => null;

		public override NumberSubstitution NumberSubstitution => null;

		public RunProperties(Typeface typeface, double fontSize, CultureSource culture)
		{
			this.typeface = typeface;
			this.fontSize = fontSize;
			this.culture = culture.ToCultureInfo();
		}
	}

	/// <summary>
	/// Converts the code point slice to chars once, in the constructor, and serves it to the
	/// formatter as one run followed by an end of paragraph.
	/// </summary>
	private sealed class CharacterSource : TextSource
	{
		private readonly RunProperties runProperties;

		private readonly char[] characters;

		public CharacterSource(RunProperties runProperties, int[] codePoints, int start, int length)
		{
			this.runProperties = runProperties;
			characters = Enumerable.ToArray(CharClassifier2.ToChars(codePoints, start, length));
			PixelsPerDip = 300.0;
		}

		/// <summary>
		/// No text before the slice is offered to the formatter.
		/// </summary>
		public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
		{
			return new TextSpan<CultureSpecificCharacterBufferRange>(0, new CultureSpecificCharacterBufferRange(null, System.Windows.Media.TextFormatting.CharacterBufferRange.Empty));
		}

		public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
		{
			return 0;
		}

		/// <summary>
		/// An index at or past the end gives a one-character end of paragraph; any other index gets
		/// one run from that index to the end. For example, with 5 chars, index 2 yields a run of
		/// 3.
		/// </summary>
		public override TextRun GetTextRun(int textSourceCharacterIndex)
		{
			if (textSourceCharacterIndex >= characters.Length)
			{
				return new TextEndOfParagraph(1);
			}
			return new TextCharacters(characters, textSourceCharacterIndex, characters.Length - textSourceCharacterIndex, runProperties);
		}
	}

	/// <summary>
	/// Left-aligned, with no wrapping and zero indents and line height, so the whole slice lays out
	/// on one line; only the direction varies.
	/// </summary>
	private sealed class ParagraphProperties : TextParagraphProperties
	{
		private readonly TextRunProperties defaultRunProperties;

		private readonly FlowDirection flowDirection;

		public override FlowDirection FlowDirection => flowDirection;

		public override System.Windows.TextAlignment TextAlignment => System.Windows.TextAlignment.Left;

		public override bool FirstLineInParagraph => false;

		public override bool AlwaysCollapsible => false;

		public override TextRunProperties DefaultTextRunProperties => defaultRunProperties;

		public override System.Windows.TextWrapping TextWrapping => System.Windows.TextWrapping.NoWrap;

		public override double LineHeight => 0.0;

		public override double Indent => 0.0;

		public override TextMarkerProperties TextMarkerProperties => null;

		public override double ParagraphIndent => 0.0;

		public ParagraphProperties(TextRunProperties defaultRunProperties, bool rightToLeft)
		{
			this.defaultRunProperties = defaultRunProperties;
			flowDirection = (rightToLeft ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight);
		}
	}

	/// <summary>
	/// Cache keyed by TypefaceKey, where Item2 tells whether the typeface has a character-to-glyph
	/// map. Entries are added on first use and never removed.
	/// </summary>
	private readonly Dictionary<TypefaceKey, (Typeface Item1, bool Item2)> typefaces;

	private RenderMode2 mode;

	public GlyphLayout()
	{
		typefaces = new Dictionary<TypefaceKey, (Typeface, bool)>();
		mode = RenderMode2.WPF;
	}

	/// <summary>
	/// Looks the key up in the cache and builds the entry on a miss; the out flag comes from the
	/// cached tuple on both paths.
	/// </summary>
	private Typeface ResolveTypeface(TypefaceKey key, out bool hasGlyphMap)
	{
		FontWeight weight;
		FontStretch stretch;
		string text;
		(Typeface, bool) value;
		if (!typefaces.TryGetValue(key, out value))
		{
			FontFamily fontFamily;
			// A source with a URI is loaded from it directly. Otherwise the best match among the
			// cataloged fonts is tried, and only when nothing matches is the source stream copied
			// to a temp file.
			if (key.GetSource().GetUri() != null)
			{
				fontFamily = new FontFamily(key.GetSource().GetUri(), key.GetFamilyName());
			}
			else
			{
				FontFaceInfo face = FontMatcher.Match(FontCatalog.GetFonts(), key.GetFamilyName(), key.IsSymbolic(), key.GetSlant(), key.GetWeight(), key.GetStretch(), true);
				if (face != null)
				{
					fontFamily = new FontFamily(face.GetKey().GetSource().GetUri(), face.GetKey().GetFamilyName());
				}
				else
				{
					// New GUID names are drawn until one names no existing file; CreateNew still
					// throws if that file appears before it is opened.
					do
					{
						text = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".tmp");
					}
					while (System.IO.File.Exists(text));
					FileStream fileStream = new FileStream(text, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
					try
					{
						Stream stream = key.GetSource().OpenStream();
						try
						{
							stream.CopyTo(fileStream);
						}
						finally
						{
							if (stream != null)
							{
								((IDisposable)stream).Dispose();
							}
						}
					}
					finally
					{
						((IDisposable)fileStream).Dispose();
					}
					// The temp file is kept until the process exits, since the font is read from it
					// lazily, and a failed delete is ignored.
					try
					{
						fontFamily = new FontFamily(new Uri(text), key.GetFamilyName());
					}
					finally
					{
						string tempPath = text;
						AppDomain.CurrentDomain.ProcessExit += delegate
						{
							try
							{
								System.IO.File.Delete(tempPath);
							}
							catch
							{
							}
						};
					}
				}
			}
			// Slant, weight and stretch are mapped value by value, and any value without a case,
			// such as a normal slant, keeps the Normal default.
			FontStyle style = FontStyles.Normal;
			switch (key.GetSlant())
			{
			case FontSlant.Oblique:
				style = FontStyles.Oblique;
				break;
			case FontSlant.Italic:
				style = FontStyles.Italic;
				break;
			}
			weight = FontWeights.Normal;
			switch (key.GetWeight())
			{
			case FontWeightKind.Thin:
				weight = FontWeights.Thin;
				break;
			case FontWeightKind.ExtraLight:
				weight = FontWeights.ExtraLight;
				break;
			case FontWeightKind.Light:
				weight = FontWeights.Light;
				break;
			case FontWeightKind.Medium:
				weight = FontWeights.Medium;
				break;
			case FontWeightKind.SemiBold:
				weight = FontWeights.SemiBold;
				break;
			case FontWeightKind.Bold:
				weight = FontWeights.Bold;
				break;
			case FontWeightKind.ExtraBold:
				weight = FontWeights.ExtraBold;
				break;
			case FontWeightKind.Black:
				weight = FontWeights.Black;
				break;
			}
			stretch = FontStretches.Normal;
			switch (key.GetStretch())
			{
			case FontStretchKind.UltraCondensed:
				stretch = FontStretches.UltraCondensed;
				break;
			case FontStretchKind.ExtraCondensed:
				stretch = FontStretches.ExtraCondensed;
				break;
			case FontStretchKind.Condensed:
				stretch = FontStretches.Condensed;
				break;
			case FontStretchKind.SemiCondensed:
				stretch = FontStretches.SemiCondensed;
				break;
			case FontStretchKind.SemiExpanded:
				stretch = FontStretches.SemiExpanded;
				break;
			case FontStretchKind.Expanded:
				stretch = FontStretches.Expanded;
				break;
			case FontStretchKind.ExtraExpanded:
				stretch = FontStretches.ExtraExpanded;
				break;
			case FontStretchKind.UltraExpanded:
				stretch = FontStretches.UltraExpanded;
				break;
			}
			Typeface typeface = new Typeface(fontFamily, style, weight, stretch);
			GlyphTypeface glyphTypeface = default(GlyphTypeface);
			// True only when WPF yields a GlyphTypeface and its CharacterToGlyphMap is non-null.
			value = (typeface, typeface.TryGetGlyphTypeface(out glyphTypeface) && glyphTypeface.CharacterToGlyphMap != null);
			typefaces.Add(key, value);
		}
		hasGlyphMap = value.Item2;
		return value.Item1;
	}

	[SpecialName]
	public override RenderMode2 GetMode()
	{
		return mode;
	}

	public void SetMode(RenderMode2 value)
	{
		mode = value;
	}

	/// <summary>
	/// Bit 0 of flags selects right-to-left, and the flags are passed through to every
	/// GlyphRunInfo. Results come back in the order the line yields its glyph runs, with one entry
	/// per cluster.
	/// </summary>
	private GlyphRunInfo[] FormatGlyphs(TextFormatter formatter, TextRunInput input, int[] codePoints, int start, int length, int flags)
	{
		List<GlyphRunInfo> runs = new List<GlyphRunInfo>();
		// Scratch lists reused for each cluster. They are cleared per cluster and copied by
		// ToArray, so earlier results are not affected.
		List<int> clusterChars = new List<int>(5);
		List<GlyphEntry> glyphs = new List<GlyphEntry>(5);
		bool hasGlyphMap;
		RunProperties runProperties = new RunProperties(ResolveTypeface(input.GetTypefaceKey(), out hasGlyphMap), input.GetFontSize(), input.GetCulture());
		CharacterSource source = new CharacterSource(runProperties, codePoints, start, length);
		bool rightToLeft = (flags & 1) != 0;
		ParagraphProperties paragraphProperties = new ParagraphProperties(runProperties, rightToLeft);
		using TextLine textLine = formatter.FormatLine(source, 0, 3579139.0, paragraphProperties, null);
		foreach (IndexedGlyphRun indexedGlyphRun in textLine.GetIndexedGlyphRuns())
		{
			GlyphRun glyphRun = indexedGlyphRun.GlyphRun;
			// A run without glyphs adds nothing.
			if (glyphRun.GlyphIndices.Count == 0)
			{
				continue;
			}
			// Without a cluster map, every character becomes its own GlyphRunInfo. With a glyph
			// map, it takes the formatter's glyph, advance and offset at the same index. Without
			// one, it uses the source's glyph index (0 when null) and that glyph's advance width
			// times the font size; for example, 0.5 at size 12 gives 6.0.
			if (glyphRun.ClusterMap == null || glyphRun.ClusterMap.Count == 0)
			{
				for (int i = 0; i < glyphRun.Characters.Count; i++)
				{
					if (hasGlyphMap)
					{
						double offsetX = 0.0;
						double offsetY = 0.0;
						if (glyphRun.GlyphOffsets != null)
						{
							Point point = glyphRun.GlyphOffsets[i];
							offsetX = point.X;
							point = glyphRun.GlyphOffsets[i];
							offsetY = point.Y;
						}
						runs.Add(new GlyphRunInfo(new GlyphEntry[1] { new GlyphEntry(glyphRun.GlyphIndices[i], glyphRun.AdvanceWidths[i], offsetX, offsetY) }, new int[1] { glyphRun.Characters[i] }, input, flags, glyphRun.AdvanceWidths[i], 0.0));
						continue;
					}
					int glyphIndex = input.GetTypefaceKey().GetSource().GetGlyphIndex(glyphRun.Characters[i]) ?? 0;
					double advance = (input.GetTypefaceKey().GetSource().GetAdvanceWidth(glyphIndex) ?? 0.0) * input.GetFontSize();
					runs.Add(new GlyphRunInfo(new GlyphEntry[1] { new GlyphEntry(glyphIndex, advance, 0.0, 0.0) }, new int[1] { glyphRun.Characters[i] }, input, flags, advance, 0.0));
				}
				continue;
			}
			// Groups characters that share a cluster map entry. A cluster's glyphs run from that
			// entry to one before the next character's entry, or to the run's last glyph. For
			// example, map [0,0,1,3] with 4 glyphs gives chars 0-1 with glyph 0, char 2 with
			// glyphs 1-2, and char 3 with glyph 3.
			int j = 0;
			while (j < glyphRun.Characters.Count)
			{
				clusterChars.Clear();
				clusterChars.Add((int)glyphRun.Characters[j]);
				ushort glyphStart = glyphRun.ClusterMap[j];
				int glyphEnd = glyphRun.GlyphIndices.Count - 1;
				while (++j < glyphRun.Characters.Count)
				{
					if (glyphRun.ClusterMap[j] != glyphStart)
					{
						glyphEnd = glyphRun.ClusterMap[j] - 1;
						break;
					}
					clusterChars.Add((int)glyphRun.Characters[j]);
				}
				glyphs.Clear();
				double clusterWidth = 0.0;
				// Only a one-char, one-glyph cluster is replaced from the source when there is no
				// glyph map; larger clusters keep the formatter's glyphs.
				if (!hasGlyphMap && glyphStart == glyphEnd && clusterChars.Count == 1)
				{
					int glyphIndex = input.GetTypefaceKey().GetSource().GetGlyphIndex(clusterChars[0]) ?? 0;
					clusterWidth = (input.GetTypefaceKey().GetSource().GetAdvanceWidth(glyphIndex) ?? 0.0) * input.GetFontSize();
					glyphs.Add(new GlyphEntry(glyphIndex, clusterWidth, 0.0, 0.0));
				}
				else
				{
					while (glyphStart <= glyphEnd)
					{
						double offsetX = 0.0;
						double offsetY = 0.0;
						if (glyphRun.GlyphOffsets != null)
						{
							Point point;
							// Horizontal offsets are negated for right-to-left text, while
							// vertical offsets are kept.
							if (!rightToLeft)
							{
								point = glyphRun.GlyphOffsets[glyphStart];
								offsetX = point.X;
							}
							else
							{
								point = glyphRun.GlyphOffsets[glyphStart];
								offsetX = 0.0 - point.X;
							}
							point = glyphRun.GlyphOffsets[glyphStart];
							offsetY = point.Y;
						}
						double advance = glyphRun.AdvanceWidths[glyphStart];
						glyphs.Add(new GlyphEntry(glyphRun.GlyphIndices[glyphStart], advance, offsetX, offsetY));
						clusterWidth += advance;
						glyphStart = (ushort)(glyphStart + 1);
					}
				}
				// The cluster width is the sum of the glyph advances added above.
				runs.Add(new GlyphRunInfo(glyphs.ToArray(), clusterChars.ToArray(), input, flags, clusterWidth, 0.0));
			}
		}
		return runs.ToArray();
	}
}
