using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace PrivovanSoft.Document
{
    ///<summary>
    /// Specifies the character formatting for an element to which it is applied.
    ///</summary>
    internal sealed class CharacterFormat : Format
    {
        private CharacterFormatData directData;

        private ThreadLocal<CharacterFormatData> inheritedData = new ThreadLocal<CharacterFormatData>();

        private ThreadLocal<bool> inheritedDataHasMetrics = new ThreadLocal<bool>();

        ///<exclude/>
        public CharacterFormat()
        {
            directData = new CharacterFormatData();
        }

        internal CharacterFormatData GetDirectData()
        {
            return directData;
        }

        internal void SetDirectData(CharacterFormatData a)
        {
            directData = a;
            EnforceCache();
        }

        internal CharacterFormatData GetInheritedData(bool a = true, bool b = true)
        {
            CharacterFormatData c;
            if (a)
            {
                if (inheritedData.IsValueCreated && (b == false || inheritedDataHasMetrics.Value))
                    return inheritedData.Value;

                c = new CharacterFormatData();
                inheritedData.Value = c;
                inheritedDataHasMetrics.Value = b;
            }
            else
            {
                c = new CharacterFormatData();
            }

            c.AllCaps = AllCaps;
            c.BackgroundColor = BackgroundColor;
            c.Bold = Bold;
            c.Border = Border;
            c.DoubleStrikethrough = DoubleStrikethrough;
            c.FontColor = FontColor;
            c.FontNameASCII = FontASCII;
            c.FontNameComplexScript = FontComplexScript;
            c.FontNameEastAsian = FontEastAsian;
            c.FontNameHighANSI = FontHighANSI;
            c.FontHint = FontHint;
            c.Hidden = Hidden;
            c.HighlightColor = HighlightColor;
            c.Italic = Italic;
            c.Kerning = Kerning;
            CultureInfo d = Language;
            c.Language = d == null ? string.Empty : d.Name;
            c.Outline = Outline;
            c.Position = Position;
            c.RightToLeft = RightToLeft;
            c.Scaling = Scaling;
            c.Size = Size;
            c.SmallCaps = SmallCaps;
            c.Spacing = Spacing;
            c.Strikethrough = Strikethrough;
            c.Subscript = Subscript;
            c.Superscript = Superscript;
            c.UnderlineColor = UnderlineColor;
            c.UnderlineStyle = UnderlineStyle;

            if (b == true)
            {
                FontCollection e = Document != null ? Document.EmbeddedFonts : null;

                c.ASCIIMetrics = CharMetrics.Calc(c.FontNameASCII, c, false, true, e);
                c.ComplexScriptMetrics = CharMetrics.Calc(c.FontNameComplexScript, c, false, true, e);
                c.EastAsianMetrics = CharMetrics.Calc(c.FontNameEastAsian, c, false, true, e);
                c.HighANSIMetrics = CharMetrics.Calc(c.FontNameHighANSI, c, false, true, e);
            }

            return c;
        }

        ///<summary>
        /// Gets or sets a <see cref="PrivovanSoft.Document.CharacterStyle">character style</see> of the object.
        ///</summary>
        public CharacterStyle Style
        {
            get
            {
                return _style as CharacterStyle;
            }
            set
            {
                SetStyle(value);
            }
        }

        ///<summary>
        /// Gets or sets a value which specifies whether the font should be displayed in all capital letters.
        ///</summary>
        public bool AllCaps
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.AllCaps;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.AllCaps = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).AllCaps = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the character shading's background <see cref="Color"/>.
		///</summary>
		public Color BackgroundColor
        {
            get
            {
                return GetProperty(delegate (Format a, out Color? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.BackgroundColor;
                    return b != null;
                })
#if !NET35
				?? Color.Empty;
#else
				.GetValueOrDefault(Color.Empty);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.BackgroundColor = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).BackgroundColor = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which specifies whether the text is bold.
		///</summary>
		public bool Bold
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Bold;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Bold = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Bold = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
        /// Gets or sets a characters <see cref="SingleBorder">border</see>.
        ///</summary>
        public SingleBorder Border
        {
            get
            {
                return GetProperty(delegate (Format a, out SingleBorder? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Border;
                    return b != null;
                })
#if !NET35
				?? SingleBorder.None;
#else
				.GetValueOrDefault(SingleBorder.None);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Border = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Border = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which specifies whether the text should be struck out.
		///</summary>
		public bool DoubleStrikethrough
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.DoubleStrikethrough;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.DoubleStrikethrough = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).DoubleStrikethrough = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the font <see cref="Color"/>.
		///</summary>
		public Color FontColor
        {
            get
            {
                return GetProperty(delegate (Format a, out Color? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.FontColor;
                    return b != null;
                })
#if !NET35
				?? Color.Empty;
#else
				.GetValueOrDefault(Color.Empty);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.FontColor = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontColor = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the font name for the ASCII characters.
		///</summary>
		public string FontASCII
        {
            get
            {
                string value = GetProperty(delegate (Format a, out string b, object[] c)
				{
                    b = ((CharacterFormat)a).directData.FontNameASCII;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (directData.Owner == null)
                {
                    directData.FontNameASCII = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontNameASCII = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the font name for the complex script characters.
		///</summary>
		public string FontComplexScript
        {
            get
            {
                string value = GetProperty(delegate (Format a, out string b, object[] c)
				{
                    b = ((CharacterFormat)a).directData.FontNameComplexScript;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (directData.Owner == null)
                {
                    directData.FontNameComplexScript = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontNameComplexScript = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the font name for the East Asian characters.
		///</summary>
		public string FontEastAsian
        {
            get
            {
                string value = GetProperty(delegate (Format a, out string b, object[] c)
				{
                    b = ((CharacterFormat)a).directData.FontNameEastAsian;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (directData.Owner == null)
                {
                    directData.FontNameEastAsian = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontNameEastAsian = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the font name for the extended ASCII characters, which are A0 to FF.
		///</summary>
		public string FontHighANSI
        {
            get
            {
                string value = GetProperty(delegate (Format a, out string b, object[] c)
				{
                    b = ((CharacterFormat)a).directData.FontNameHighANSI;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (directData.Owner == null)
                {
                    directData.FontNameHighANSI = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontNameHighANSI = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
        /// Gets or sets the font name.
        ///</summary>
        public string FontName
        {
            get
            {
                return FontASCII;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (directData.Owner == null)
                {
                    directData.FontNameASCII = value;
                    directData.FontNameComplexScript = value;
                    directData.FontNameEastAsian = value;
                    directData.FontNameHighANSI = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontNameASCII = value;
                    directData.FontNameComplexScript = value;
                    directData.FontNameEastAsian = value;
                    directData.FontNameHighANSI = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<exclude />
        internal FontHint FontHint
        {
            get
            {
                return GetDirectProperty(delegate (Format a, out FontHint? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.FontHint;
                    return b != null;
                })
#if !NET35
				?? FontHint.HighAnsi;
#else
				.GetValueOrDefault(FontHint.HighAnsi);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.FontHint = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).FontHint = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value indicating whether the text is hidden.
		///</summary>
		public bool Hidden
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Hidden;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Hidden = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Hidden = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the text highlighting color.
		///</summary>
		public Color HighlightColor
        {
            get
            {
                return GetProperty(delegate (Format a, out Color? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.HighlightColor;
                    return b != null;
                })
#if !NET35
				?? Color.Empty;
#else
				.GetValueOrDefault(Color.Empty);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.HighlightColor = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).HighlightColor = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which indicates whether this text is italic.
		///</summary>
		public bool Italic
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Italic;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Italic = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Italic = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the minimum font size, in points, at which character pair kerning occurs.
		///</summary>
		public double Kerning
        {
            get
            {
                return GetProperty(delegate (Format a, out double? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Kerning;
                    return b != null;
                })
#if !NET35
				?? 0;
#else
				.GetValueOrDefault(0);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Kerning = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Kerning = Math.Max(0, Math.Min(1638, value));
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the language of the text. The default is <see cref="CultureInfo.InvariantCulture"/>.
		///</summary>
		public CultureInfo Language
        {
            get
            {
                string value = GetProperty(delegate (Format a, out string b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Language;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (string.IsNullOrEmpty(value))
                    return CultureInfo.InvariantCulture;

                try
                {
                    return new CultureInfo(value);
                }
                catch (Exception)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Language = value == null ? string.Empty : value.Name;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Language = value == null ? string.Empty : value.Name;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which specifies whether the text in this container should be displayed with an
		/// outline border around each character, giving the appearance of an embossed element printed on the
		/// document’s media.
		///</summary>
		public bool Outline
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Outline;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Outline = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Outline = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the vertical position of the text, in points, relative to the base line.
		///</summary>
		public double Position
        {
            get
            {
                return GetProperty(delegate (Format a, out double? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Position;
                    return b != null;
                })
#if !NET35
				?? 0;
#else
				.GetValueOrDefault(0);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Position = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Position = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which specifies whether the characters have right-to-left characteristics.
		///</summary>
		public bool RightToLeft
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.RightToLeft;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.RightToLeft = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).RightToLeft = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the amount to scale the horizontal spacing by.
		///</summary>
		public int Scaling
        {
            get
            {
                return GetProperty(delegate (Format a, out int? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Scaling;
                    return b != null;
                })
#if !NET35
				?? 100;
#else
				.GetValueOrDefault(100);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Scaling = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Scaling = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
        /// Gets or sets the font size, in points.
        ///</summary>
        public double Size
        {
            get
            {
                return GetProperty(delegate (Format a, out double? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Size;
                    return b != null;
                })
#if !NET35
				?? 10;
#else
				.GetValueOrDefault(10);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Size = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Size = Math.Max(1, value);
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which specifies whether the text should be displayed in all small capital letters.
		///</summary>
		public bool SmallCaps
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.SmallCaps;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.SmallCaps = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).SmallCaps = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the arbitrary amount of space which should be put between each character, relative to the
		/// default spacing.
		///</summary>
		public double Spacing
        {
            get
            {
                return GetProperty(delegate (Format a, out double? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Spacing;
                    return b != null;
                })
#if !NET35
				?? 0;
#else
				.GetValueOrDefault(0);
#endif
			}
            set
            {
                if (directData.Owner == null)
                {
                    directData.Spacing = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Spacing = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets a value which specifies whether the text should be struck out.
		///</summary>
		public bool Strikethrough
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Strikethrough;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Strikethrough = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Strikethrough = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
        /// Gets or sets a value which specifies whether the text should be displayed as a subscript.
        ///</summary>
        public bool Subscript
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Subscript;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Subscript = value;
                    if (value == true)
                        directData.Superscript = false;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Subscript = value;
                    if (value == true)
                        directData.Superscript = false;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
        /// Gets or sets a value which specifies whether the text should be displayed as a superscript.
        ///</summary>
        public bool Superscript
        {
            get
            {
                return GetToggleProperty(delegate (Format a, out bool? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.Superscript;
                    return b != null;
                })
#if !NET35
				?? false;
#else
				.GetValueOrDefault(false);
#endif
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.Superscript = value;
                    if (value == true)
                        directData.Subscript = false;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).Superscript = value;
                    if (value == true)
                        directData.Subscript = false;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the color of the underline.
		///</summary>
		public Color UnderlineColor
        {
            get
            {
                Color? value = GetProperty(delegate (Format a, out Color? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.UnderlineColor;
                    return b != null;
                });

                if (value != null)
                    return value.Value;
                else 
                    return FontColor;
            }
            set
            {
                if (directData.Owner == null)
                {
                    directData.UnderlineColor = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).UnderlineColor = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
		/// Gets or sets the <see cref="UnderlineType"/> style of the text.
		///</summary>
		public UnderlineType UnderlineStyle
        {
            get
            {
                return GetProperty(delegate (Format a, out UnderlineType? b, object[] c)
                {
                    b = ((CharacterFormat)a).directData.UnderlineStyle;
                    return b != null;
                })
#if !NET35
				?? UnderlineType.None;
#else
				.GetValueOrDefault(UnderlineType.None);
#endif
			}
            set
            {
                if (directData.Owner == null)
                {
                    directData.UnderlineStyle = value;
                }
                else
                {
                    FormatData a = directData;
                    (directData = directData.Clone()).UnderlineStyle = value;
                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
        }

        ///<summary>
        /// Creates a copy of this object.
        ///</summary>
        public CharacterFormat Clone()
        {
            return new CharacterFormat
            {
                Style = Style,
                directData = directData.Clone()
            };
        }

        /// <exclude/>
        public override void ClearFormatting()
        {
            base.ClearFormatting();

            directData.DeleteRef();
            directData = new CharacterFormatData();
            EnforceCache();
        }

        ///<exclude/>
        public override bool Equals(object obj)
        {
            if (obj is CharacterFormat == false)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            CharacterFormat b = (CharacterFormat)obj;

            if (b.directData.Equals(directData) == false)
                return false;

            if (ReferenceEquals(Style, b.Style))
                return true;

            if (Style != null)
                return Style.Equals(b.Style);

            return false;
        }

        internal override void EnforceCache()
        {
            if (Document != null)
            {
                if (directData.Owner == null)
                {
                    (directData = (CharacterFormatData)Document.FormatCache.Character.GetOrAdd(directData)).AddRef();
                }
                else
                {
                    FormatData a = directData;

                    (directData = (CharacterFormatData)a.Owner.GetOrAdd(directData)).AddRef();
                    a.DeleteRef();
                }
            }
            else
            {
                directData.DeleteRef();
                directData = directData.Clone();
            }
        }

        internal override Format Export(ImportSession a)
        {
            CharacterFormat e = new CharacterFormat();

            if (Style != null)
            {
                e.Style = (CharacterStyle)a.GetOrAddStyle(Style);
            }
            else if ((Resolving is Inline || Resolving is Paragraph))
            {
                CharacterStyle b = a.SourceDocument.GetDefaultStyle<CharacterStyle>(StyleType.Character);

                if (b != null)
                {
                    CharacterStyle d = a.DestinationDocument.GetDefaultStyle<CharacterStyle>(StyleType.Character);

                    if (b.Equals(d) == false)
                        e.Style = (CharacterStyle)a.GetOrAddStyle(b);
                }
            }
            e.directData = directData.Clone();

            string[] fonts = new string[]
            {
                directData.FontNameASCII,
                this.directData.FontNameComplexScript,
                this.directData.FontNameEastAsian,
                this.directData.FontNameHighANSI
            };

            DocumentFont font;
            foreach (string f in fonts)
            {
                font = a.SourceDocument.EmbeddedFonts.FindOrDefault(f, false, false, false, false, null, null);
                if (font != null)
                    a.DestinationDocument.EmbeddedFonts.Add(font, false, false, false);

                font = a.SourceDocument.EmbeddedFonts.FindOrDefault(f, false, true, false, false, null, null);
                if (font != null)
                    a.DestinationDocument.EmbeddedFonts.Add(font, false, true, false);

                font = a.SourceDocument.EmbeddedFonts.FindOrDefault(f, true, false, false, false, null, null);
                if (font != null)
                    a.DestinationDocument.EmbeddedFonts.Add(font, true, false, false);

                font = a.SourceDocument.EmbeddedFonts.FindOrDefault(f, true, true, false, false, null, null);
                if (font != null)
                    a.DestinationDocument.EmbeddedFonts.Add(font, true, true, false);
            }

            return e;
        }

        ///<exclude/>
        ~CharacterFormat()
        {
            if (directData != null)
            {
                directData.DeleteRef();
                directData = null;
            }
        }
    }
}
