/*
 * Holds one set of character formatting values, where a nullable field left null means the value
 * was not set, and compares, hashes and copies those values. Equals and GetHashCode both treat an
 * unset field as different from a field set to its type's default value. GetMetrics picks the
 * CharMetrics for one code point. It checks the direction first, then fixed code ranges, then
 * whether the high-ANSI font has metrics for it. If it does not, it falls back to named fonts and
 * to the font hint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrivovanSoft.Document.Rtf;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Equals and GetHashCode cover every nullable field plus the four font names and Language. The
	/// four CharMetrics fields take no part in Equals, GetHashCode or Clone, so two instances that
	/// differ only in metrics compare equal.
	/// </summary>
	internal sealed class CharacterFormatData : FormatData
	{
		/// <summary>
		/// Compared with string.Equals and hashed by calling its own GetHashCode, so it must not be
		/// assigned null or GetHashCode throws.
		/// </summary>
		public string Language;

		public bool? AllCaps;

		public Color? BackgroundColor;

		public bool? Bold;

		public double? Kerning;

		/// <summary>
		/// Like the other three font names, it is hashed by calling GetHashCode on the string
		/// directly, so it must stay non-null.
		/// </summary>
		public string FontNameHighANSI;

		public string FontNameASCII;

		public string FontNameComplexScript;

		public string FontNameEastAsian;

		/// <summary>
		/// GetMetrics reads this only in its last fallback, when the high-ANSI font has no metrics
		/// for a code point outside the fixed symbol ranges. There it reads .Value, so it must be
		/// set.
		/// </summary>
		public FontHint? FontHint;

		public Color? FontColor;

		public bool? Hidden;

		public Color? HighlightColor;

		public bool? Italic;

		public SingleBorder? Border;

		/// <summary>
		/// GetMetrics returns this for code points below 128 when RightToLeft is false.
		/// </summary>
		public CharMetrics ASCIIMetrics;

		/// <summary>
		/// GetMetrics probes its font for each code point that reaches the fallback test. It is
		/// also the result when nothing more specific applies.
		/// </summary>
		public CharMetrics HighANSIMetrics;

		/// <summary>
		/// GetMetrics returns this for every code point when RightToLeft is true, and in the
		/// fallback when FontHint is ComplexScript.
		/// </summary>
		public CharMetrics ComplexScriptMetrics;

		/// <summary>
		/// Used only in the EastAsian-hint fallback, and only if its font has metrics for the code
		/// point; otherwise MS Gothic metrics are built instead.
		/// </summary>
		public CharMetrics EastAsianMetrics;

		public bool? DoubleStrikethrough;

		public double? Position;

		public bool? Outline;

		/// <summary>
		/// GetMetrics reads .Value before anything else, so this must be set before GetMetrics is
		/// called.
		/// </summary>
		public bool? RightToLeft;

		public int? Scaling;

		public double? Size;

		public bool? SmallCaps;

		public double? Spacing;

		public bool? Strikethrough;

		public bool? Subscript;

		public bool? Superscript;

		public Color? UnderlineColor;

		public UnderlineType? UnderlineStyle;

		/// <summary>
		/// Starts the five string fields empty rather than null so GetHashCode can call GetHashCode
		/// on them. Every nullable field starts unset.
		/// </summary>
		public CharacterFormatData()
		{
           FontNameHighANSI = string.Empty;
           FontNameASCII = string.Empty;
           FontNameComplexScript = string.Empty;
           FontNameEastAsian = string.Empty;
           Language = string.Empty;
		}

		/// <summary>
		/// HasValue flags are mixed in beside the value hashes because
		/// Nullable&lt;T&gt;.GetHashCode gives 0 when unset. Bold null feeds the pair (0, 0), while
		/// Bold false feeds (1, 0), so the two states give different inputs to CombineHashCodes.
		/// </summary>
		public override int GetHashCode()
        {
			var hash = HashUtils.CombineHashCodes(AllCaps.HasValue.GetHashCode(), AllCaps.GetHashCode(),
                BackgroundColor.HasValue.GetHashCode(), BackgroundColor.GetHashCode(),
                Bold.HasValue.GetHashCode(), Bold.GetHashCode(),
                Border.HasValue.GetHashCode(), Border.GetHashCode(),
                DoubleStrikethrough.HasValue.GetHashCode(), DoubleStrikethrough.GetHashCode(),
                FontColor.HasValue.GetHashCode(), FontColor.GetHashCode(),
                FontNameASCII.GetHashCode(), FontNameHighANSI.GetHashCode(),
                FontNameComplexScript.GetHashCode(), FontNameEastAsian.GetHashCode(),
                FontHint.GetHashCode(),
                Hidden.HasValue.GetHashCode(), Hidden.GetHashCode(),
                HighlightColor.HasValue.GetHashCode(), HighlightColor.GetHashCode(),
                Italic.HasValue.GetHashCode(), Italic.GetHashCode(),
                Kerning.HasValue.GetHashCode(), Kerning.GetHashCode(),
                Language.GetHashCode(),
                Position.HasValue.GetHashCode(), Position.GetHashCode(),
                Outline.GetHashCode(),
                RightToLeft.HasValue.GetHashCode(), RightToLeft.GetHashCode(),
                Scaling.HasValue.GetHashCode(), Scaling.GetHashCode(),
                Size.HasValue.GetHashCode(), Size.GetHashCode(),
                SmallCaps.HasValue.GetHashCode(), SmallCaps.GetHashCode(),
                Spacing.HasValue.GetHashCode(), Spacing.GetHashCode(),
                Strikethrough.HasValue.GetHashCode(), Strikethrough.GetHashCode(),
                Subscript.HasValue.GetHashCode(), Subscript.GetHashCode(),
                Superscript.HasValue.GetHashCode(), Superscript.GetHashCode(),
                UnderlineColor.HasValue.GetHashCode(), UnderlineColor.GetHashCode(),
                UnderlineStyle.HasValue.GetHashCode(), UnderlineStyle.GetHashCode());
            return hash;
        }

		/// <summary>
		/// Compares field by field and returns false at the first mismatch, so the result is true
		/// only if every compared field matches.
		/// </summary>
		public override bool Equals(object a)
        {
            // A is typed object, so this is a reference comparison; the same instance is equal at
            // once.
            if (this == a)
            {
                return true;
            }
           // Null or any other type yields false.
           CharacterFormatData characterFormatData = a as CharacterFormatData;
            if (characterFormatData == null)
            {
                return false;
            }
            bool? allCaps = AllCaps;
            bool? allCaps1 = characterFormatData.AllCaps;
            // Each test is true when the values differ or only one side has a value. Example:
            // AllCaps null against false gives equal defaults (false) but HasValue false against
            // true, so false is returned.
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            System.Drawing.Color? backgroundColor = BackgroundColor;
            System.Drawing.Color? nullable = characterFormatData.BackgroundColor;
            // Color's equality also compares name and known-color state, so a named color and the
            // same ARGB value built with Color.FromArgb count as different here.
            if ((backgroundColor.GetValueOrDefault() == nullable.GetValueOrDefault() ? backgroundColor.HasValue != nullable.HasValue : true))
            {
                return false;
            }
            allCaps = Bold;
            allCaps1 = characterFormatData.Bold;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            SingleBorder? border = Border;
            SingleBorder? nullable1 = characterFormatData.Border;
            if ((border.GetValueOrDefault() == nullable1.GetValueOrDefault() ? border.HasValue != nullable1.HasValue : true))
            {
                return false;
            }
            allCaps = DoubleStrikethrough;
            allCaps1 = characterFormatData.DoubleStrikethrough;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            nullable = FontColor;
            backgroundColor = characterFormatData.FontColor;
            if ((nullable.GetValueOrDefault() == backgroundColor.GetValueOrDefault() ? nullable.HasValue != backgroundColor.HasValue : true))
            {
                return false;
            }
            // String.Equals is ordinal and treats two nulls as equal; a difference in any of the
            // four font names ends the check.
            if ((!string.Equals(FontNameASCII, characterFormatData.FontNameASCII) ? true : !string.Equals(FontNameHighANSI, characterFormatData.FontNameHighANSI)) || !string.Equals(FontNameComplexScript, characterFormatData.FontNameComplexScript) || !string.Equals(FontNameEastAsian, characterFormatData.FontNameEastAsian))
            {
                return false;
            }
            FontHint? fontHint = FontHint;
            FontHint? nullable2 = characterFormatData.FontHint;
            if ((fontHint.GetValueOrDefault() == nullable2.GetValueOrDefault() ? fontHint.HasValue != nullable2.HasValue : true))
            {
                return false;
            }
            allCaps = Hidden;
            allCaps1 = characterFormatData.Hidden;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            backgroundColor = HighlightColor;
            nullable = characterFormatData.HighlightColor;
            if ((backgroundColor.GetValueOrDefault() == nullable.GetValueOrDefault() ? backgroundColor.HasValue != nullable.HasValue : true))
            {
                return false;
            }
            allCaps = Italic;
            allCaps1 = characterFormatData.Italic;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            double? kerning = Kerning;
            double? nullable3 = characterFormatData.Kerning;
            // Kerning and Language share one test; a difference in either gives false.
            if ((kerning.GetValueOrDefault() == nullable3.GetValueOrDefault() ? kerning.HasValue != nullable3.HasValue : true) || !string.Equals(Language, characterFormatData.Language))
            {
                return false;
            }
            nullable3 = Position;
            kerning = characterFormatData.Position;
            if ((nullable3.GetValueOrDefault() == kerning.GetValueOrDefault() ? nullable3.HasValue != kerning.HasValue : true))
            {
                return false;
            }
            allCaps = Outline;
            allCaps1 = characterFormatData.Outline;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            allCaps = RightToLeft;
            allCaps1 = characterFormatData.RightToLeft;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            int? scaling = Scaling;
            int? nullable4 = characterFormatData.Scaling;
            if ((scaling.GetValueOrDefault() == nullable4.GetValueOrDefault() ? scaling.HasValue != nullable4.HasValue : true))
            {
                return false;
            }
            nullable3 = Size;
            kerning = characterFormatData.Size;
            if ((nullable3.GetValueOrDefault() == kerning.GetValueOrDefault() ? nullable3.HasValue != kerning.HasValue : true))
            {
                return false;
            }
            allCaps = SmallCaps;
            allCaps1 = characterFormatData.SmallCaps;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            kerning = Spacing;
            nullable3 = characterFormatData.Spacing;
            if ((kerning.GetValueOrDefault() == nullable3.GetValueOrDefault() ? kerning.HasValue != nullable3.HasValue : true))
            {
                return false;
            }
            allCaps = Strikethrough;
            allCaps1 = characterFormatData.Strikethrough;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            allCaps = Subscript;
            allCaps1 = characterFormatData.Subscript;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            allCaps = Superscript;
            allCaps1 = characterFormatData.Superscript;
            if ((allCaps.GetValueOrDefault() == allCaps1.GetValueOrDefault() ? allCaps.HasValue != allCaps1.HasValue : true))
            {
                return false;
            }
            nullable = UnderlineColor;
            backgroundColor = characterFormatData.UnderlineColor;
            if ((nullable.GetValueOrDefault() == backgroundColor.GetValueOrDefault() ? nullable.HasValue != backgroundColor.HasValue : true))
            {
                return false;
            }
            UnderlineType? underlineStyle = UnderlineStyle;
            UnderlineType? nullable5 = characterFormatData.UnderlineStyle;
            // The last field returns its result directly: true only if UnderlineStyle matches in
            // both value and HasValue.
            return underlineStyle.GetValueOrDefault() == nullable5.GetValueOrDefault() ? underlineStyle.HasValue == nullable5.HasValue : false;
        }

		/// <summary>
		/// Copies every field that Equals compares, so the clone equals the original. The four
		/// CharMetrics fields are not copied and keep the defaults a new instance gets.
		/// </summary>
		public CharacterFormatData Clone()
		{
            CharacterFormatData characterFormatData = new CharacterFormatData()
            {
                AllCaps = AllCaps,
                BackgroundColor = BackgroundColor,
                Bold = Bold,
                Border = Border,
                DoubleStrikethrough = DoubleStrikethrough,
                FontColor = FontColor,
                FontNameASCII = FontNameASCII,
                FontNameHighANSI = FontNameHighANSI,
                FontNameComplexScript = FontNameComplexScript,
                FontNameEastAsian = FontNameEastAsian,                
                FontHint = FontHint,
                Hidden = Hidden,
                HighlightColor = HighlightColor,
                Italic = Italic,
                Kerning = Kerning,
                Language = Language,
                Position = Position,
                Outline = Outline,
                RightToLeft = RightToLeft,
                Scaling = Scaling,
                Size = Size,
                SmallCaps = SmallCaps,
                Spacing = Spacing,
                Strikethrough = Strikethrough,
                Subscript = Subscript,
                Superscript = Superscript,
                UnderlineColor = UnderlineColor,
                UnderlineStyle = UnderlineStyle
            };
            return characterFormatData;
        }

        /// <summary>
        /// Takes a code point as an int and tests it against decimal ranges in a fixed order; the
        /// first match decides the result.
        /// </summary>
        public CharMetrics GetMetrics(int a)
        {
            // Right-to-left text takes the complex-script metrics for every character, before any
            // range test. Reading .Value throws InvalidOperationException if RightToLeft is unset.
            if (RightToLeft.Value)
            {
                return ComplexScriptMetrics;
            }
            // Example: a = 65 with RightToLeft false returns ASCIIMetrics.
            if (a < 128)
            {
                return ASCIIMetrics;
            }
            // CharUtils.IsEastAsian gates the Korean, Chinese and Japanese split, so the range
            // tests inside see only code points it accepts. Anything it accepts that lies in
            // neither list goes to Japanese.
            if (CharUtils.IsEastAsian(a))
            {
                // Example: a = 44032 lies in the first range, so Korean metrics are chosen.
                if (a >= 44032 && a <= 55203 || a >= 4352 && a <= 4607 || a >= 12592 && a <= 12687 || a >= 43360 && a <= 43391 || a >= 55216 && a <= 55295)
                {
                    return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Korean, a, this);
                }
                // Example: a = 20000 falls in 19968–40908, so Chinese metrics are chosen.
                if (a >= 11904 && a <= 12245 || a >= 12688 && a <= 12703 || a >= 13312 && a <= 19903 || a >= 19968 && a <= 40908 || a >= 63744 && a <= 64173)
                {
                    return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Chinese, a, this);
                }
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Japanese, a, this);
            }
            // The single-script ranges from here down do not overlap one another, so their order
            // only matters against the East Asian test above. Example: a = 2350 reaches Devanagari
            // unless IsEastAsian accepted it first.
            if (a >= 2304 && a <= 2431)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Devanagari, a, this);
            }
            if (a >= 6144 && a <= 6319)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Mongolian, a, this);
            }
            if (a >= 5760 && a <= 5791)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Ogham, a, this);
            }
            if (a >= 5792 && a <= 5887)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Runic, a, this);
            }
            if (a >= 2944 && a <= 3071)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Tamil, a, this);
            }
            if (a >= 3584 && a <= 3711)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Thai, a, this);
            }
            if (a >= 3840 && a <= 4095)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Tibetan, a, this);
            }
            if (a >= 5120 && a <= 5759)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.UnifiedCanadianAboriginalSyllabics, a, this);
            }
            if (a >= 10240 && a <= 10495)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Braille, a, this);
            }
            if (a >= 2432 && a <= 2559)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Bengali, a, this);
            }
            if (a >= 4096 && a <= 4255)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Burma, a, this);
            }
            if (a >= 5024 && a <= 5119)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Cherokee, a, this);
            }
            if (a >= 2688 && a <= 2815)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Gujarati, a, this);
            }
            if (a >= 4256 && a <= 4351)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Georgian, a, this);
            }
            // 66352–66383 lies above 65535, so Gothic is reached only when a holds a full code
            // point rather than a single UTF-16 unit.
            if (a >= 66352 && a <= 66383)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Gothic, a, this);
            }
            if (a >= 4608 && a <= 4991)
            {
                return FontSettings.GetNonStandardCharMetrics(WrittingLanguages.Ethiopic, a, this);
            }
            // The fallback runs only when the high-ANSI font returns no metrics for a. Otherwise
            // HighANSIMetrics is returned at the end.
            if (HighANSIMetrics.Font.GetMetrics(a) == null)
            {
                if (CharUtils.IsGeneralPunctuation(a))
                {
                    // General punctuation and the three ranges after it all switch to Segoe UI
                    // Symbol, whose metrics CharMetrics.Calc builds from the font name and this
                    // format.
                    return CharMetrics.Calc("Segoe UI Symbol", this, (bool?)false, (bool?)true, null);
                }
                if (a >= 9728 && a <= 9983)
                {
                    return CharMetrics.Calc("Segoe UI Symbol", this, (bool?)false, (bool?)true, null);
                }
                if (a >= 9984 && a <= 10175)
                {
                    return CharMetrics.Calc("Segoe UI Symbol", this, (bool?)false, (bool?)true, null);
                }
                if (a >= 10176 && a <= 10223)
                {
                    return CharMetrics.Calc("Segoe UI Symbol", this, (bool?)false, (bool?)true, null);
                }
                // Example: a = 8600 lies in 8592–8703, so Arial Unicode MS is used.
                if (a >= 8592 && a <= 8703)
                {
                    return CharMetrics.Calc("Arial Unicode MS", this, (bool?)false, (bool?)true, null);
                }
                // Example: a = 65200 lies in 65136–65279, so the font named Script is used.
                if (a >= 65136 && a <= 65279)
                {
                    return CharMetrics.Calc("Script", this, (bool?)false, (bool?)true, null);
                }
                // Reached only for code points outside every range above; FontHint must have a
                // value here or .Value throws. Hints other than ComplexScript and EastAsian leave
                // the switch and get HighANSIMetrics.
                switch (this.FontHint.Value)
                {
                    case PrivovanSoft.Document.FontHint.ComplexScript:
                        {
                            return ComplexScriptMetrics;
                        }
                    case PrivovanSoft.Document.FontHint.EastAsian:
                        {
                            // EastAsianMetrics is used only if its font has metrics for a;
                            // otherwise MS Gothic metrics are built for this format.
                            if (EastAsianMetrics.Font.GetMetrics(a) != null)
                            {
                                return EastAsianMetrics;
                            }
                            return CharMetrics.Calc("MS Gothic", this, (bool?)false, (bool?)true, null);
                        }
                }
            }
            // Returned both when the high-ANSI font has metrics for a and when the fallback found
            // nothing more specific.
            return HighANSIMetrics;
        }
    }
}
