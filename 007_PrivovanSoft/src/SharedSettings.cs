/*
 * Process-wide settings reached through Instance(), which returns one static object created when
 * the type is first used; the public constructor can still make separate instances. The settings
 * hold the line separator, a font profile, an indent style and a default style, plus a width
 * measured from the profile's font. That width is cached until the profile changes.
 */
using System;

internal sealed class SharedSettings
{
    private static readonly SharedSettings instance = new SharedSettings();
    private Rectangle? mode;
    private FontMatch profile;
    private double? measuredWidth;
    private char[] lineSeparator;
    private IndentKind indentStyle;
    private StyleKind defaultStyle;

    public SharedSettings()
    {
        this.lineSeparator = Environment.NewLine.ToCharArray();
        this.SetProfile(FontMatch.TimesRoman);
        this.SetIndentStyle(default(IndentKind));
        this.SetDefaultStyle(StyleKind.Standard);
    }

    public static SharedSettings Instance()
    {
        return instance;
    }

    public Rectangle? GetMode()
    {
        return this.mode;
    }

    public void SetMode(Rectangle? value)
    {
        this.mode = value;
    }

    public FontMatch GetProfile()
    {
        return this.profile;
    }

    public void SetProfile(FontMatch value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747249));
        }
        this.profile = value;
        // Clearing the cache makes the next MeasureWidth call measure the new font instead of
        // returning the old profile's width.
        this.measuredWidth = null;
    }

    internal double MeasureWidth()
    {
        if (!this.measuredWidth.HasValue)
        {
            // Measured at most once per profile: the width the font metrics report for character
            // code 32, kept until SetProfile replaces the profile.
            this.measuredWidth = this.profile.GetFontFace().GetMetrics().GetCharWidth(32);
        }
        return this.measuredWidth.GetValueOrDefault(0d);
    }

    public string GetLineSeparator()
    {
        return new string(this.lineSeparator);
    }

    public void SetLineSeparator(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747262));
        }
        this.lineSeparator = value.ToCharArray();
    }

    internal char[] GetLineSeparatorChars()
    {
        // Returns the stored array itself, not a copy, so writing into it changes the separator
        // that every later call sees.
        return this.lineSeparator;
    }

    public IndentKind GetIndentStyle()
    {
        return this.indentStyle;
    }

    public void SetIndentStyle(IndentKind value)
    {
        this.indentStyle = value;
    }

    public StyleKind GetDefaultStyle()
    {
        return this.defaultStyle;
    }

    public void SetDefaultStyle(StyleKind value)
    {
        this.defaultStyle = value;
    }
}
