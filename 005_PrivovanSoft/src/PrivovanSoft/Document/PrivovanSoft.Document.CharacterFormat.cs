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
        private CharacterFormatData mqv;

        private ThreadLocal<CharacterFormatData> mqw = new ThreadLocal<CharacterFormatData>();

        private ThreadLocal<bool> mqx = new ThreadLocal<bool>();

        ///<exclude/>
        public CharacterFormat()
        {
            mqv = new CharacterFormatData();
        }

        internal CharacterFormatData GetDirectData()
        {
            return mqv;
        }

        internal void SetDirectData(CharacterFormatData a)
        {
            mqv = a;
            EnforceCache();
        }

        internal CharacterFormatData GetInheritedData(bool a = true, bool b = true)
        {
            CharacterFormatData c;
            if (a)
            {
                if (mqw.IsValueCreated && (b == false || mqx.Value))
                    return mqw.Value;

                c = new CharacterFormatData();
                mqw.Value = c;
                mqx.Value = b;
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
                    b = ((CharacterFormat)a).mqv.AllCaps;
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
                if (mqv.Owner == null)
                {
                    mqv.AllCaps = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).AllCaps = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.BackgroundColor;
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
                if (mqv.Owner == null)
                {
                    mqv.BackgroundColor = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).BackgroundColor = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Bold;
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
                if (mqv.Owner == null)
                {
                    mqv.Bold = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Bold = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Border;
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
                if (mqv.Owner == null)
                {
                    mqv.Border = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Border = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.DoubleStrikethrough;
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
                if (mqv.Owner == null)
                {
                    mqv.DoubleStrikethrough = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).DoubleStrikethrough = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.FontColor;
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
                if (mqv.Owner == null)
                {
                    mqv.FontColor = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontColor = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.FontNameASCII;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (mqv.Owner == null)
                {
                    mqv.FontNameASCII = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontNameASCII = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.FontNameComplexScript;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (mqv.Owner == null)
                {
                    mqv.FontNameComplexScript = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontNameComplexScript = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.FontNameEastAsian;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (mqv.Owner == null)
                {
                    mqv.FontNameEastAsian = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontNameEastAsian = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.FontNameHighANSI;
                    return string.IsNullOrWhiteSpace(b) == false;
                });

                if (value == null)
                    return string.Empty;

                return value;
            }
            set
            {
                value = string.IsNullOrWhiteSpace(value) ? string.Empty : value;

                if (mqv.Owner == null)
                {
                    mqv.FontNameHighANSI = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontNameHighANSI = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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

                if (mqv.Owner == null)
                {
                    mqv.FontNameASCII = value;
                    mqv.FontNameComplexScript = value;
                    mqv.FontNameEastAsian = value;
                    mqv.FontNameHighANSI = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontNameASCII = value;
                    mqv.FontNameComplexScript = value;
                    mqv.FontNameEastAsian = value;
                    mqv.FontNameHighANSI = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.FontHint;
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
                if (mqv.Owner == null)
                {
                    mqv.FontHint = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).FontHint = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Hidden;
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
                if (mqv.Owner == null)
                {
                    mqv.Hidden = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Hidden = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.HighlightColor;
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
                if (mqv.Owner == null)
                {
                    mqv.HighlightColor = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).HighlightColor = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Italic;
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
                if (mqv.Owner == null)
                {
                    mqv.Italic = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Italic = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Kerning;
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
                if (mqv.Owner == null)
                {
                    mqv.Kerning = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Kerning = Math.Max(0, Math.Min(1638, value));
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Language;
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
                if (mqv.Owner == null)
                {
                    mqv.Language = value == null ? string.Empty : value.Name;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Language = value == null ? string.Empty : value.Name;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Outline;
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
                if (mqv.Owner == null)
                {
                    mqv.Outline = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Outline = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Position;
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
                if (mqv.Owner == null)
                {
                    mqv.Position = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Position = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.RightToLeft;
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
                if (mqv.Owner == null)
                {
                    mqv.RightToLeft = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).RightToLeft = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Scaling;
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
                if (mqv.Owner == null)
                {
                    mqv.Scaling = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Scaling = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Size;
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
                if (mqv.Owner == null)
                {
                    mqv.Size = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Size = Math.Max(1, value);
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.SmallCaps;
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
                if (mqv.Owner == null)
                {
                    mqv.SmallCaps = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).SmallCaps = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Spacing;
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
                if (mqv.Owner == null)
                {
                    mqv.Spacing = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Spacing = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Strikethrough;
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
                if (mqv.Owner == null)
                {
                    mqv.Strikethrough = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Strikethrough = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Subscript;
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
                if (mqv.Owner == null)
                {
                    mqv.Subscript = value;
                    if (value == true)
                        mqv.Superscript = false;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Subscript = value;
                    if (value == true)
                        mqv.Superscript = false;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.Superscript;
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
                if (mqv.Owner == null)
                {
                    mqv.Superscript = value;
                    if (value == true)
                        mqv.Subscript = false;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).Superscript = value;
                    if (value == true)
                        mqv.Subscript = false;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.UnderlineColor;
                    return b != null;
                });

                if (value != null)
                    return value.Value;
                else 
                    return FontColor;
            }
            set
            {
                if (mqv.Owner == null)
                {
                    mqv.UnderlineColor = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).UnderlineColor = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                    b = ((CharacterFormat)a).mqv.UnderlineStyle;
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
                if (mqv.Owner == null)
                {
                    mqv.UnderlineStyle = value;
                }
                else
                {
                    FormatData a = mqv;
                    (mqv = (CharacterFormatData)mqv.Clone()).UnderlineStyle = value;
                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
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
                mqv = (CharacterFormatData)mqv.Clone()
            };
        }

        /// <exclude/>
        public override void ClearFormatting()
        {
            base.ClearFormatting();

            mqv.DeleteRef();
            mqv = new CharacterFormatData();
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

            if (b.mqv.Equals(mqv) == false)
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
                if (mqv.Owner == null)
                {
                    (mqv = (CharacterFormatData)Document.FormatCache.Character.GetOrAdd(mqv)).AddRef();
                }
                else
                {
                    FormatData a = mqv;

                    (mqv = (CharacterFormatData)a.Owner.GetOrAdd(mqv)).AddRef();
                    a.DeleteRef();
                }
            }
            else
            {
                mqv.DeleteRef();
                mqv = mqv.Clone();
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
            e.mqv = (CharacterFormatData)mqv.Clone();

            string[] fonts = new string[]
            {
                mqv.FontNameASCII,
                this.mqv.FontNameComplexScript,
                this.mqv.FontNameEastAsian,
                this.mqv.FontNameHighANSI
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
            if (mqv != null)
            {
                mqv.DeleteRef();
                mqv = null;
            }
        }
    }
}
