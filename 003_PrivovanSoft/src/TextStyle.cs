/*
 * TextStyle holds formatting values as nullable fields, where null means the style leaves that
 * property unset, plus family strings that start empty. Equality, hashing and cloning each cover
 * the same thirty fields, so styles can be compared and used as keys by value. ResolveFont picks
 * an embedded font for a size by searching the catalog's faces for the Italic and Hidden variant.
 * It falls back to plain variants and then to a shared default face, and lets FontSettings.Z
 * replace the choice. The nested ResolvedFonts resolves four faces from the family strings in
 * ResolveAll and serves them through the virtual getters, which return null on the base class.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;

internal class TextStyle : StyleBase
{
    /// <summary>
    /// Lifted comparisons treat null as distinct from false or zero, so Bold null and Bold false
    /// are different styles.
    /// </summary>
    public bool? Bold;
    public Color? HighlightColor;
    public bool? Italic;
    public SingleBorder? BorderStyle;
    public bool? Strikethrough;
    public Color? BackColor;
    public IndentKind? Position;
    public bool? AllCaps;
    public Color? BorderColor;
    public bool? Hidden;
    public double? Spacing;
    public double? Scaling;
    public bool? Shadow;
    public bool? Outline;
    public int? Weight;
    public double? Kerning;
    public bool? Emboss;
    public double? Offset;
    public bool? Engrave;
    public bool? DoubleStrike;
    public bool? Superscript;
    public Color? UnderlineColor;
    public UnderlineType? Underline;
    /// <summary>
    /// Keep these strings non-null, because GetHashCode calls GetHashCode on each of them directly.
    /// </summary>
    public string FontName = string.Empty;
    public string AsciiFamily = string.Empty;
    public string EastAsiaFamily = string.Empty;
    public string HighAnsiFamily = string.Empty;
    public string Locale = string.Empty;
    public string ScriptName = string.Empty;
    public string ThemeName = string.Empty;

    /// <summary>
    /// Looked up once when the class is first used and shared by every instance as the last
    /// fallback in ResolveFont and SelectFallback.
    /// </summary>
    private static readonly FontFace3 DefaultFace = FontCatalog.Z()[StringTable.Z(-1806867985)];

    public TextStyle()
    {
    }

    /// <summary>
    /// The base style has no resolved faces. Only ResolvedFonts overrides these four getters, and
    /// its values stay null until ResolveAll runs.
    /// </summary>
    public virtual BorderStyle3 RegularFont()
    {
        return null;
    }

    public virtual BorderStyle3 BoldFont()
    {
        return null;
    }

    public virtual BorderStyle3 ItalicFont()
    {
        return null;
    }

    public virtual BorderStyle3 BoldItalicFont()
    {
        return null;
    }

    /// <summary>
    /// Each nullable contributes both its HasValue and its value, and Position contributes its
    /// value only. A field added to the class must be added here, in Equals and in Clone, or equal
    /// styles may hash apart and clones may differ.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[]
        {
            Bold.HasValue.GetHashCode(), Bold.GetHashCode(),
            HighlightColor.HasValue.GetHashCode(), HighlightColor.GetHashCode(),
            Italic.HasValue.GetHashCode(), Italic.GetHashCode(),
            BorderStyle.HasValue.GetHashCode(), BorderStyle.GetHashCode(),
            Strikethrough.HasValue.GetHashCode(), Strikethrough.GetHashCode(),
            BackColor.HasValue.GetHashCode(), BackColor.GetHashCode(),
            FontName.GetHashCode(), AsciiFamily.GetHashCode(), EastAsiaFamily.GetHashCode(), HighAnsiFamily.GetHashCode(),
            Position.GetHashCode(),
            AllCaps.HasValue.GetHashCode(), AllCaps.GetHashCode(),
            BorderColor.HasValue.GetHashCode(), BorderColor.GetHashCode(),
            Hidden.HasValue.GetHashCode(), Hidden.GetHashCode(),
            Spacing.HasValue.GetHashCode(), Spacing.GetHashCode(),
            Locale.GetHashCode(), ScriptName.GetHashCode(), ThemeName.GetHashCode(),
            Scaling.HasValue.GetHashCode(), Scaling.GetHashCode(),
            Shadow.HasValue.GetHashCode(), Shadow.GetHashCode(),
            Outline.HasValue.GetHashCode(), Outline.GetHashCode(),
            Weight.HasValue.GetHashCode(), Weight.GetHashCode(),
            Kerning.HasValue.GetHashCode(), Kerning.GetHashCode(),
            Emboss.HasValue.GetHashCode(), Emboss.GetHashCode(),
            Offset.HasValue.GetHashCode(), Offset.GetHashCode(),
            Engrave.HasValue.GetHashCode(), Engrave.GetHashCode(),
            DoubleStrike.HasValue.GetHashCode(), DoubleStrike.GetHashCode(),
            Superscript.HasValue.GetHashCode(), Superscript.GetHashCode(),
            UnderlineColor.HasValue.GetHashCode(), UnderlineColor.GetHashCode(),
            Underline.HasValue.GetHashCode(), Underline.GetHashCode()
        });
    }

    public override bool Equals(object obj)
    {
        if ((object)this == obj)
            return true;
        // Because the cast uses as, a ResolvedFonts compares equal to a plain TextStyle with the
        // same thirty values, and its resolved faces take no part.
        TextStyle other = obj as TextStyle;
        if (other == null)
            return false;
        return Bold == other.Bold
            && HighlightColor == other.HighlightColor
            && Italic == other.Italic
            && BorderStyle == other.BorderStyle
            && Strikethrough == other.Strikethrough
            && BackColor == other.BackColor
            && string.Equals(FontName, other.FontName)
            && string.Equals(AsciiFamily, other.AsciiFamily)
            && string.Equals(EastAsiaFamily, other.EastAsiaFamily)
            && string.Equals(HighAnsiFamily, other.HighAnsiFamily)
            && Position == other.Position
            && AllCaps == other.AllCaps
            && BorderColor == other.BorderColor
            && Hidden == other.Hidden
            && Spacing == other.Spacing
            && string.Equals(Locale, other.Locale)
            && string.Equals(ScriptName, other.ScriptName)
            && string.Equals(ThemeName, other.ThemeName)
            && Scaling == other.Scaling
            && Shadow == other.Shadow
            && Outline == other.Outline
            && Weight == other.Weight
            && Kerning == other.Kerning
            && Emboss == other.Emboss
            && Offset == other.Offset
            && Engrave == other.Engrave
            && DoubleStrike == other.DoubleStrike
            && Superscript == other.Superscript
            && UnderlineColor == other.UnderlineColor
            && Underline == other.Underline;
    }

    /// <summary>
    /// Compares only twelve fields. Colors, borders, the four family strings, Bold, Shadow,
    /// Engrave, AllCaps and Strikethrough are ignored. A null argument gives false rather than
    /// throwing.
    /// </summary>
    public bool SameLayout(TextStyle other)
    {
        if (other == null)
            return false;
        return Italic == other.Italic
            && Hidden == other.Hidden
            && Outline == other.Outline
            && Weight == other.Weight
            && Kerning == other.Kerning
            && Emboss == other.Emboss
            && Offset == other.Offset
            && DoubleStrike == other.DoubleStrike
            && Superscript == other.Superscript
            && string.Equals(Locale, other.Locale)
            && string.Equals(ScriptName, other.ScriptName)
            && string.Equals(ThemeName, other.ThemeName);
    }

    /// <summary>
    /// Always builds a plain TextStyle, so cloning a ResolvedFonts drops its resolved faces and a
    /// clone's getters return null.
    /// </summary>
    public TextStyle Clone()
    {
        return new TextStyle
        {
            Bold = Bold,
            HighlightColor = HighlightColor,
            Italic = Italic,
            BorderStyle = BorderStyle,
            Strikethrough = Strikethrough,
            BackColor = BackColor,
            FontName = FontName,
            AsciiFamily = AsciiFamily,
            EastAsiaFamily = EastAsiaFamily,
            HighAnsiFamily = HighAnsiFamily,
            Position = Position,
            AllCaps = AllCaps,
            BorderColor = BorderColor,
            Hidden = Hidden,
            Spacing = Spacing,
            Locale = Locale,
            ScriptName = ScriptName,
            ThemeName = ThemeName,
            Scaling = Scaling,
            Shadow = Shadow,
            Outline = Outline,
            Weight = Weight,
            Kerning = Kerning,
            Emboss = Emboss,
            Offset = Offset,
            Engrave = Engrave,
            DoubleStrike = DoubleStrike,
            Superscript = Superscript,
            UnderlineColor = UnderlineColor,
            Underline = Underline
        };
    }

    /// <summary>
    /// The font argument supplies only the family name passed to the selection event; the face
    /// itself comes from the catalog lookup by size. For example, with Italic true and no italic
    /// variant carrying this size, the second search retries each face's plain variant before
    /// falling back to DefaultFace.lhd().
    /// </summary>
    public BorderStyle3 ResolveFont(BorderStyle3 font, int size)
    {
        EmbeddedFont handle = null;
        FontFace3[] faces;
        // This lookup reports success through its return value; on false there are no candidate
        // faces, and the default face is used directly.
        if (FontCatalog.Z(size, out faces))
        {
            // OfType drops faces that yield no variant, and FirstOrDefault keeps the first variant
            // whose Z(size) has a value, so catalog order decides between matches.
            handle = faces
                .Select(face => face.Z(Italic.GetValueOrDefault(), Hidden.GetValueOrDefault()))
                .OfType<EmbeddedFont>()
                .FirstOrDefault(f => f.Z(size).HasValue);
            if (handle == null)
            {
                // The retry is skipped when both flags are off, since it would repeat the first
                // search exactly.
                if (Italic.GetValueOrDefault() || Hidden.GetValueOrDefault())
                {
                    handle = faces
                        .Select(face => face.Z(false, false))
                        .OfType<EmbeddedFont>()
                        .FirstOrDefault(f => f.Z(size).HasValue);
                }
            }
            if (handle == null)
                handle = DefaultFace.lhd();
        }
        else
        {
            handle = DefaultFace.lhd();
        }
        // Unset Italic and Hidden are passed as false, matching how the search above treats null.
        FontFileSelectionEventArgs args = new FontFileSelectionEventArgs(font.Z().u(), Italic.GetValueOrDefault(), Hidden.GetValueOrDefault(), size, new FontFile(handle));
        // Handlers may replace args.SelectedFont, so the handle is read back from the args instead
        // of reusing the candidate.
        FontSettings.Z(this, args);
        handle = args.SelectedFont.GetHandle();
        return new BorderStyle3(handle, this);
    }

    /// <summary>
    /// Caches four faces resolved from FontName and the three other family strings. ResolveAll must
    /// be called first, and again after any of those strings change.
    /// </summary>
    public sealed class ResolvedFonts : TextStyle
    {
        private BorderStyle3 regularFont;
        private BorderStyle3 boldFont;
        private BorderStyle3 italicFont;
        private BorderStyle3 boldItalicFont;

        public ResolvedFonts()
        {
        }

        public override BorderStyle3 RegularFont()
        {
            return regularFont;
        }

        public override BorderStyle3 BoldFont()
        {
            return boldFont;
        }

        public override BorderStyle3 ItalicFont()
        {
            return italicFont;
        }

        public override BorderStyle3 BoldItalicFont()
        {
            return boldItalicFont;
        }

        /// <summary>
        /// Requires Italic and Hidden to have values, because .Value throws
        /// InvalidOperationException on an unset one. Tries the named face's variant, then the
        /// default face's variant, then DefaultFace.lhd(). It passes -1 as the size to the
        /// selection event, unlike ResolveFont.
        /// </summary>
        private EmbeddedFont SelectFallback(string fontName)
        {
            EmbeddedFont candidate = null;
            FontFace3 face;
            if (FontCatalog.Z(fontName, out face))
                candidate = face.Z(Italic.Value, Hidden.Value);
            if (candidate == null)
                candidate = DefaultFace.Z(Italic.Value, Hidden.Value) ?? DefaultFace.lhd();
            FontFileSelectionEventArgs args = new FontFileSelectionEventArgs(fontName, Italic.Value, Hidden.Value, -1, new FontFile(candidate));
            FontSettings.Z(this, args);
            return args.SelectedFont.GetHandle();
        }

        private BorderStyle3 ResolveFace(DocumentCore document, string fontName)
        {
            // A null document skips the document's own faces and goes straight to the global
            // catalog, trying the indexer first and then u.
            FontFace3 face = document?.jgo()[fontName];
            if (face == null)
                face = FontCatalog.Z()[fontName] ?? FontCatalog.Z().u(fontName);
            EmbeddedFont handle;
            if (face == null)
            {
                handle = SelectFallback(fontName);
            }
            else
            {
                // A face that lacks the requested variant also goes through SelectFallback, which
                // looks the name up in the catalog again.
                handle = face.Z(Italic.Value, Hidden.Value);
                if (handle == null)
                    handle = SelectFallback(fontName);
            }
            return new BorderStyle3(handle, this);
        }

        public void ResolveAll(DocumentCore document)
        {
            // Regular is resolved first because the other three reuse that same instance when
            // their family string equals FontName. For example, if AsciiFamily equals FontName,
            // BoldFont returns the regular face object and no second resolution runs.
            regularFont = ResolveFace(document, FontName);
            // The italic slot is filled from EastAsiaFamily, bold italic from HighAnsiFamily, and
            // bold from AsciiFamily.
            italicFont = string.Equals(FontName, EastAsiaFamily) ? regularFont : ResolveFace(document, EastAsiaFamily);
            boldItalicFont = string.Equals(FontName, HighAnsiFamily) ? regularFont : ResolveFace(document, HighAnsiFamily);
            boldFont = string.Equals(FontName, AsciiFamily) ? regularFont : ResolveFace(document, AsciiFamily);
        }
    }
}
