using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

    /// <summary>
    /// Text with its formatting.
    /// </summary>
    internal sealed class FormattedText : IDisposable
    {
        #region fields

        private static readonly Lazy<Dictionary<int, FontMatch2[]>> FallbackFonts = new Lazy<Dictionary<int, FontMatch2[]>>(BuildFallbackMap);

        private bool disposed;

        private DisposableBase shaper;

        private List<CharEntry> glyphs;

        private double? widthLimit;

        private double leading;

        private double[] advances;

        private Alignment6 alignment;

        private double tracking;

        private TextMeasurer style;

        private FontSlant weight;

        private FontWeight fontWidth;

        private FontStretch fontStyle;

        private Brush brush;

        private double opacity;

        private double offset;

        private ColorValue converter;

        #endregion fields

        #region constructors

        /// <summary>
        /// Initializes a new instance with the default font of size 12.
        /// </summary>
        public FormattedText()
        {
            // The default font is 12 units in size, and slant, weight and stretch start at Normal
            // so that the setters below match faces against a full set of axes.
            this.style = new TextMeasurer(FontMatch.ThirdRegular, 12);
            this.weight = FontSlant.Normal;
            this.fontWidth = FontWeight.Normal;
            this.fontStyle = FontStretch.Normal;
            this.brush = new Brush(EmbeddedStrings.GetString(-1351746556));
            this.opacity = 1;
            this.converter = PresetVectors.Default;
            // Zero is a value, not null, so layout stretches spacing with a limit of zero until
            // SetWidthLimit(null) clears it.
            this.widthLimit = 0;
            this.offset = 0;

            this.SetAlignment(Alignment6.Left);

            // The glyph list and shaper must exist before any append or layout call, and Dispose
            // releases only the shaper.
            glyphs = new List<CharEntry>();
            shaper = new HarfBuzzShaper();
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Gets the list with text parts data.
        /// </summary>
        /// <value>The text parts.</value>
        internal List<CharEntry> GetGlyphs()
        {
            return glyphs;
        }

        /// <summary>
        /// Gets the text shaping mode.
        /// </summary>
        public TextShapingMode GetEngine()
        {
            // The shaping mode is read from the current shaper, so it always matches the object
            // that ShapeGlyphs will use.
            return shaper.OnDispose();
        }

        /// <summary>
        /// Sets the text shaping mode.
        /// </summary>
        /// <param name="value">The text shaping mode.</param>
        public void SetEngine(TextShapingMode value)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            // If the mode is unchanged, the method returns early so that the live shaper is not
            // disposed and rebuilt for nothing.
            if (value == GetEngine())
            {
                return;
            }

            switch (value)
            {
                // The old shaper is disposed before it is replaced, because this class owns it and
                // Dispose frees only the current one.
                case TextShapingMode.None: shaper?.Dispose(); shaper = new CollectionBuilder(); break;
                case TextShapingMode.HarfBuzz: shaper?.Dispose(); shaper = new HarfBuzzShaper(); break;
                // Any mode other than None or HarfBuzz is rejected, and the current shaper is left
                // in place.
                default: throw ExceptionFactory.NotSupportedFormatted(new object[] { value, EmbeddedStrings.GetString(-1351746504) });
            }
        }

        /// <summary>
        /// Gets a value that forces all the characters in the text to have the same width.
        /// </summary>
        public double? GetWidthLimit()
        {
            return widthLimit;
        }

        /// <summary>
        /// Sets a value that forces all the characters in the text to have the same width.
        /// </summary>
        /// <param name="value">Forced character interval</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">when value is negative</exception>
        public void SetWidthLimit(double? value)
        {
            // Null is allowed and turns off equal-width spacing, but a negative value is rejected.
            if (value.HasValue && value.Value < 0)
            {
                throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
            }

            widthLimit = value;
        }

        /// <summary>
        /// Gets the line width used when no per-line widths are set.
        /// </summary>
        public double GetLeading()
        {
            return leading;
        }

        /// <summary>
        /// Sets the line width used when no per-line widths are set.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">when value is negative</exception>
        public void SetLeading(double value)
        {
            if (value < 0)
            {
                throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
            }

            leading = value;
        }

        /// <summary>
        /// Gets an array of widths for each line.
        /// </summary>
        /// <remarks>When there are more lines than values, the last value is used.</remarks>
        public double[] GetAdvances()
        {
            return advances;
        }

        /// <summary>
        /// Sets an array of widths for each line.
        /// </summary>
        /// <remarks>When there are more lines than values, the last value is used.</remarks>
        public void SetAdvances(double[] value)
        {
            // A null or empty array is rejected here, so that LayoutGlyphs can read values[^1]
            // without any check.
            if (value == null || value.Length == 0)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746468));
            }

            // Every width must be zero or more. For example, {100, -1} fails as a whole and the
            // stored array is left unchanged.
            if (value.Any(P => P < 0))
            {
                throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
            }

            advances = value;
        }

        /// <summary>
        /// Gets the alignment of the lines.
        /// </summary>
        public Alignment6 GetAlignment()
        {
            return alignment;
        }

        /// <summary>
        /// Sets the alignment of the lines.
        /// </summary>
        public void SetAlignment(Alignment6 value)
        {
            alignment = value;
        }

        /// <summary>
        /// Gets an additional value that adjusts the space between characters in a text.
        /// </summary>
        public double GetTracking()
        {
            return this.tracking;
        }

        /// <summary>
        /// Sets an additional value that adjusts the space between characters in a text.
        /// </summary>
        /// <param name="value">An additional character spacing</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">when value is negative</exception>
        public void SetTracking(double value)
        {
            if (value < 0)
            {
                throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
            }

            this.tracking = value;
        }

        /// <summary>
        /// Gets the font and size of the text.
        /// </summary>
        public TextMeasurer GetStyle()
        {
            return style;
        }

        /// <summary>
        /// Sets the font and size of the text.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">when value is null</exception>
        public void SetStyle(TextMeasurer value)
        {
            // The axis fields are synced from the new font, so that later axis setters keep
            // whatever the caller chose here.
            style = value ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746477));
            weight = value.Font().GetStyle();
            fontWidth = value.Font().GetWeight();
            fontStyle = value.Font().GetStretch();
        }

        /// <summary>
        /// Gets the font of the text.
        /// </summary>
        public FontMatch GetFamily()
        {
            return GetStyle().Font();
        }

        /// <summary>
        /// Sets the font of the text, keeping the size.
        /// </summary>
        public void SetFamily(FontMatch value)
        {
            SetStyle(new TextMeasurer(value, GetSize()));
        }

        /// <summary>
        /// Gets the size of the text.
        /// </summary>
        /// <value>A font size</value>
        public double GetSize()
        {
            return GetStyle().FontSize();
        }

        /// <summary>
        /// Sets the size of the text.
        /// </summary>
        /// <param name="value">A font size</param>
        public void SetSize(double value)
        {
            // Only the size changes here; the stored slant, weight and stretch stay as they were.
            style = new TextMeasurer(GetFamily(), value);
        }

        /// <summary>
        /// Gets the font family of the text.
        /// </summary>
        public FontMatch2 GetFallbackGlyph()
        {
            return GetStyle().Font().GetFamily();
        }

        /// <summary>
        /// Sets the font family of the text.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">when value is null</exception>
        public void ApplyGlyph(FontMatch2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746490));
            }

            // The lookup first tries the current slant, weight and stretch, then falls back to an
            // all-Normal face; if neither exists, the font is not changed.
            if (value.TryMatch(GetWeight(), GetFontWidth(), GetFontStyle(), out var font) ||
                value.TryMatch(FontSlant.Normal, FontWeight.Normal, FontStretch.Normal, out font))
            {
                SetFamily(font);
            }
        }

        /// <summary>
        /// Gets the slant of the text.
        /// </summary>
        public FontSlant GetWeight()
        {
            return weight;
        }

        /// <summary>
        /// Sets the slant of the text.
        /// </summary>
        public void SetWeight(FontSlant value)
        {
            // The requested slant is stored even when no face matches, so that later matches ask
            // for it. The font changes only on a match.
            if (GetFamily().GetFamily().TryMatch(value, GetFontWidth(), GetFontStyle(), out var font))
            {
                style = new TextMeasurer(font, GetSize());
            }

            weight = value;
        }

        /// <summary>
        /// Gets the weight of the text.
        /// </summary>
        public FontWeight GetFontWidth()
        {
            return fontWidth;
        }

        /// <summary>
        /// Sets the weight of the text.
        /// </summary>
        public void SetFontWidth(FontWeight value)
        {
            // As with slant, the weight is stored whether or not the family has a matching face.
            if (GetFamily().GetFamily().TryMatch(GetWeight(), value, GetFontStyle(), out var font))
            {
                style = new TextMeasurer(font, GetSize());
            }

            fontWidth = value;
        }

        /// <summary>
        /// Gets the stretch of the text.
        /// </summary>
        public FontStretch GetFontStyle()
        {
            return fontStyle;
        }

        /// <summary>
        /// Sets the stretch of the text.
        /// </summary>
        public void SetFontStyle(FontStretch value)
        {
            // As with slant, the stretch is stored whether or not the family has a matching face.
            if (GetFamily().GetFamily().TryMatch(GetWeight(), GetFontWidth(), value, out var font))
            {
                style = new TextMeasurer(font, GetSize());
            }

            fontStyle = value;
        }

        /// <summary>
        /// Gets the brush of the text.
        /// </summary>
        public Brush GetBrush()
        {
            return brush;
        }

        /// <summary>
        /// Sets the brush of the text.
        /// </summary>
        public void SetBrush(Brush value)
        {
            brush = value;
        }

        /// <summary>
        /// Gets the opacity of the text.
        /// </summary>
        public double GetOpacity()
        {
            return opacity;
        }

        /// <summary>
        /// Sets the opacity of the text.
        /// </summary>
        /// <exception cref="T:System.ArgumentOutOfRangeException">when value is smaller than 0 or greater than 1</exception>
        public void SetOpacity(double value)
        {
            // Non-finite values are checked before the range test, since NaN would pass a check
            // that uses only < and >.
            NumericValue.ValidateFinite(value);

            if (value is < 0 or > 1)
            {
                throw ExceptionFactory.OutOfRangeIndexed(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0, 1 });
            }

            opacity = value;
        }

        /// <summary>
        /// Gets the colour of the text.
        /// </summary>
        public ColorValue GetConverter()
        {
            return converter;
        }

        /// <summary>
        /// Sets the colour of the text.
        /// </summary>
        /// <remarks>Only gray, RGB and CMYK colours are accepted.</remarks>
        public void SetConverter(ColorValue value)
        {
            // Only gray, RGB and CMYK spaces pass; any other colour space throws and the old
            // colour is kept.
            if (!(value.GetColorSpace() is GrayColorSpace || value.GetColorSpace() is DeviceRgbColorSpace || value.GetColorSpace() is CmykColorSpace))
            {
                throw ExceptionFactory.ArgumentDefault();
            }

            converter = value;
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Gets the number of glyphs in the text.
        /// </summary>
        public int GetGlyphCount()
        {
            return GetGlyphs().Count;
        }

        /// <summary>
        /// Gets the greatest line offset of the laid out text.
        /// </summary>
        public double GetMaxWidth()
        {
            TextLine2[] lines = LayoutGlyphs();
            // An empty layout gives 0, because Max would throw on an empty sequence.
            return lines.Length == 0 ? 0 : lines.Max(z => z.Offset());
        }

        /// <summary>
        /// Gets the total height of the laid out lines.
        /// </summary>
        public double GetTotalAdvance()
        {
            return LayoutGlyphs().Sum(u => u.Height());
        }

        /// <summary>
        /// Gets the vertical offset of the text.
        /// </summary>
        public double GetOffset()
        {
            return offset;
        }

        /// <summary>
        /// Sets the vertical offset of the text.
        /// </summary>
        public void SetOffset(double value)
        {
            NumericValue.ValidateFinite(value);

            offset = value;
        }

        /// <summary>
        /// Appends the characters of a string, choosing a fallback font where the current font lacks them.
        /// </summary>
        /// <param name="value">String containing all glyphs.</param>
        /// <exception cref="T:System.ArgumentNullException">when value is null</exception>
        /// <returns>This</returns>
        public FormattedText AppendText(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746435));
            }

            char[] chars = value.ToCharArray();

            // The symbol and dingbat faces are matched by reference, not by name, and each has its
            // own single-byte encoding.
            CMapType encoding = ReferenceEquals(style.Font().GetFontFace(), FontMatch.SymbolFont.GetFontFace())
                ? CMapType.GetSymbolEncoding()
                : ReferenceEquals(style.Font().GetFontFace(), FontMatch.DingbatFont.GetFontFace())
                    ? CMapType.GetDingbatEncoding()
                    : null;

            if (encoding != null)
            {
                for (int j = 0; j < chars.Length; j++)
                {
                    int character = chars[j];
                    int code = character;
                    FontFace face = style.Font().GetFontFace();
                    // Each character is encoded alone, and only the first byte is kept as the
                    // glyph code.
                    byte encoded = EncodingExtensions.GetBytes(encoding, new string((char) character, 1))[0];

                    // A zero byte means the encoding has no code for the character, so a face is
                    // looked up through the font's aliases. If no alias or face is found, the
                    // character is skipped.
                    if (encoded == 0)
                    {
                        if (!ValueAliasTable.TryGetAliases(face.GetAliasKey(), out string[] aliases))
                        {
                            continue;
                        }

                        face = FontFaceParser.FindBestFace(
                            aliases.Select(name => PackageLocator.GetPrimaryEntries()
                                    .FirstOrDefault(f => name.Equals(f.FamilyName(), StringComparison.InvariantCultureIgnoreCase)))
                                .OfType<FontMatch2>().SelectMany(f => f.GetFaces()),
                            face.IsFixedPitch(), face.GetSlant(), face.GetWeight(), face.GetStretch());

                        if (face is null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // When the character is found, its encoded byte is used as the code, while
                        // the original character is still stored for ToString.
                        code = encoded;
                    }

                    GetGlyphs().Add(new CharEntry(character, code,
                        new GlyphFormat(face, GetSize(), GetBrush(), GetConverter(), GetOpacity(), 0, GetOffset())));
                }
            }
            else
            {
                for (int index = 0; index < chars.Length; index++)
                {
                    int num = chars[index];

                    // A surrogate pair becomes one code point and uses one glyph entry. A lone
                    // surrogate stays as its own value.
                    if (Char.IsHighSurrogate((char) num) && index + 1 < chars.Length &&
                        Char.IsLowSurrogate(chars[index + 1]))
                    {
                        num = TextIterators.FromSurrogatePair((char) num, chars[index + 1]);
                        index++;
                    }

                    // A character that belongs to no known Unicode block is dropped without any
                    // error.
                    if (UnicodeBlocks.TryGetBlock(num, out int block))
                    {
                        FontMatch font = style.Font();

                        // A standard font is swapped for an alias face only for characters outside
                        // 32..255. For example, 'A' (65) keeps the standard font, while U+2022
                        // looks up an alias.
                        if (font.GetFontFace().IsStandard() && num is > 255 or < 32 &&
                            ValueAliasTable.TryGetAliases(font.GetFontFace().GetAliasKey(), out string[] aliases))
                        {
                            font = FontFaceParser.FindBestFace(
                                aliases.Select(name => PackageLocator.GetPrimaryEntries()
                                        .FirstOrDefault(f => name.Equals(f.FamilyName(), StringComparison.InvariantCultureIgnoreCase)))
                                    .OfType<FontMatch2>().SelectMany(f => f.GetFaceInfos()),
                                font.GetFontFace().IsFixedPitch(), font.GetStyle(), font.GetWeight(), font.GetStretch());
                        }

                        // A fallback font is needed when the alias lookup failed, or when the
                        // chosen face lists Unicode ranges that leave out this block. A face with
                        // no listed ranges is taken to cover every block.
                        if (font is null || font.GetFontFace().GetFontSource().HasUnicodeRanges() &&
                            !font.GetFontFace().GetFontSource().GetUnicodeRanges().Any(range => range == block))
                        {
                            // If a block has no fallback fonts, its characters are dropped.
                            if (!FallbackFonts.Value.TryGetValue(block, out var fallbacks))
                            {
                                continue;
                            }

                            font = FontFaceParser.FindBestFace(fallbacks.SelectMany(f => f.GetFaceInfos()),
                                style.Font().GetFontFace().IsFixedPitch(), style.Font().GetStyle(),
                                style.Font().GetWeight(),
                                style.Font().GetStretch());

                            if (font is null)
                            {
                                continue;
                            }
                        }

                        // If the style asks for a slant but the chosen face is upright, the glyph
                        // is skewed by the source font's italic skew to fake the slant.
                        double skew = style.Font().GetStyle() > 0 && font.GetStyle() == 0
                            ? style.Font().GetFontFace().GetFontSource().GetItalicSkew()
                            : 0;

                        GetGlyphs().Add(new CharEntry(num,
                            new GlyphFormat(font.GetFontFace(), GetSize(), GetBrush(), GetConverter(), GetOpacity(), skew, GetOffset())));
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Adds a line break at the end of the text.
        /// </summary>
        /// <returns>This</returns>
        public FormattedText AppendLineBreak()
        {
            // U+2028 (line separator) marks a line break. It carries no skew and a zero vertical
            // offset, unlike the glyphs from AppendText.
            GetGlyphs().Add(new CharEntry('\u2028',
                new GlyphFormat(style.Font().GetFontFace(), GetSize(), GetBrush(), GetConverter(), GetOpacity(), 0, 0)));
            return this;
        }

        /// <summary>
        /// Adds a text and a line break.
        /// </summary>
        /// <param name="value">A text to add</param>
        /// <returns>This</returns>
        public FormattedText AppendLine(string value)
        {
            AppendText(value);
            GetGlyphs().Add(new CharEntry('\u2028',
                new GlyphFormat(style.Font().GetFontFace(), GetSize(), GetBrush(), GetConverter(), GetOpacity(), 0, 0)));
            return this;
        }

        /// <summary>
        /// Clears the text.
        /// </summary>
        public FormattedText Clear2()
        {
            GetGlyphs().Clear();
            return this;
        }

        /// <summary>
        /// Lays out the glyphs starting at a specific position into a single line of the given width.
        /// </summary>
        /// <param name="value">A position of glyph in the text</param>
        /// <param name="size">A line width</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">when position is greater than count of glyphs or smaller than zero</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">when size is negative</exception>
        public TextLine2 ApplyFormatAt(int value, double size)
        {
            // The position must point at an existing glyph, so an empty text always throws here.
            if (value < 0 || value >= GetGlyphs().Count)
            {
                throw ExceptionFactory.OutOfRangeIndexed(new object[] { EmbeddedStrings.GetString(-1351746448), value, 0, GetGlyphs().Count - 1 });
            }

            if (size < 0)
            {
                throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1351746403), size, 0 });
            }

            // Only the first shaped line is kept, and it is shaped against one width.
            TextLine2 line = shaper.ShapeGlyphs(GetGlyphs(), value, GetTracking(), new[] { size }).First();

            // Left is taken as the shaper's natural placement, so it is not realigned here.
            if (GetAlignment() != Alignment6.Left)
            {
                line.Align(GetAlignment(), size);
            }

            if (GetWidthLimit().HasValue)
            {
                line.StretchSpacing(GetWidthLimit().Value);
            }

            return line;
        }

        #endregion methods

        #region internal methods

        /// <summary>
        /// Lays out the glyphs of the text into lines.
        /// </summary>
        internal TextLine2[] LayoutGlyphs()
        {
            // Per-line widths win over the single leading width. For example, if no widths are set
            // and leading is 200, every line is 200 wide.
            double[] values = GetAdvances() != null && GetAdvances().Length != 0
                ? GetAdvances()
                : new[] { GetLeading() };

            TextLine2[] array = shaper.ShapeGlyphs(GetGlyphs(), 0, GetTracking(), values).ToArray();

            for (int j = 0; j < array.Length; j++)
            {
                // Lines beyond the array reuse the last width. For example, widths {100, 80} give
                // a third line a width of 80.
                double v = j < values.Length
                    ? values[j]
                    : values[^1];

                // With Justify, the last line is not aligned, so it keeps its natural spacing
                // instead of being stretched to full width.
                if (GetAlignment() != Alignment6.Justify || j < array.Length - 1)
                {
                    array[j].Align(GetAlignment(), v);
                }

                if (GetWidthLimit().HasValue)
                {
                    array[j].StretchSpacing(GetWidthLimit().Value);
                }
            }

            return array;
        }

        /// <summary>
        /// Family names with no installed match are dropped, so a block may map to an empty array,
        /// which yields no face later.
        /// </summary>
        private static Dictionary<int, FontMatch2[]> BuildFallbackMap()
        {
            Dictionary<int, FontMatch2[]> map = new Dictionary<int, FontMatch2[]>();

            foreach (KeyValuePair<int, FontMatch2[]> entry in FallbackFontTable.GetEntries().Select(pair =>
                         new KeyValuePair<int, FontMatch2[]>(pair.Key, pair.Value
                             .Select(name => PackageLocator.GetPrimaryEntries()
                                 .FirstOrDefault(f => name.Equals(f.FamilyName(), StringComparison.InvariantCultureIgnoreCase)))
                             .OfType<FontMatch2>().ToArray())))
            {
                // Add throws on a duplicate block key, so the table must list each block only
                // once.
                map.Add(entry.Key, entry.Value);
            }

            return map;
        }

        #endregion internal methods

        #region IDisposable Members

        /// <summary>
        /// Frees all resources.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            // The disposed flag is set after the shaper is freed, so if shaper.Dispose throws, a
            // later Dispose call will try again.
            shaper.Dispose();

            disposed = true;
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members

        /// <summary>
        /// A string from text characters.
        /// </summary>
        public override string ToString()
        {
            // Glyph codes are turned back into UTF-16 characters, and a line break comes out as
            // U+2028.
            return new string(TextIterators.ToCharSequence(GetGlyphs().Select(ppz => ppz.CharCode())).ToArray());
        }
    }
