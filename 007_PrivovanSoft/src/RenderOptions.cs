/*
 * Holds optional rendering settings. Each starts as null, and opacity starts at -1.0 because it is
 * a plain double. Every setter clears isClean. Relative and Absolute exclude each other only when
 * one of them is set to true.
 */
using SkiaSharp;
using PrivovanSoft.Excel;

internal sealed class RenderOptions
{
    bool? bold;
    bool? italic;
    SKColor? background;
    string label;
    string hint;
    bool? visible;
    double opacity;
    bool? relative;
    bool? absolute;
    UnderlineStyle? alignment;
    /// <summary>
    /// Starts true and turns false on any setter call, even one that stores null or the same value.
    /// Nothing in this class sets it back to true.
    /// </summary>
    internal bool isClean = true;

    public RenderOptions()
    {
        bold = null;
        italic = null;
        visible = null;
        relative = null;
        absolute = null;
        background = null;
        label = null;
        hint = null;
        opacity = -1.0;
        alignment = null;
    }

    public bool? Bold()
    {
        return bold;
    }

    /// <summary>
    /// This bool overload stores into bold, the value Bold returns; C# picks the overload by
    /// argument type.
    /// </summary>
    public void Alignment(bool? value)
    {
        bold = value;
        isClean = false;
    }

    public bool? Italic()
    {
        return italic;
    }

    public void Italic(bool? value)
    {
        italic = value;
        isClean = false;
    }

    public SKColor? Background()
    {
        return background;
    }

    /// <summary>
    /// This SKColor overload stores into background, which Background reads.
    /// </summary>
    public void Alignment(SKColor? value)
    {
        background = value;
        isClean = false;
    }

    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
        isClean = false;
    }

    public string Hint()
    {
        return hint;
    }

    public void Hint(string value)
    {
        hint = value;
        isClean = false;
    }

    public bool? Visible()
    {
        return visible;
    }

    public void Visible(bool? value)
    {
        visible = value;
        isClean = false;
    }

    public double Opacity()
    {
        return opacity;
    }

    public void Opacity(double value)
    {
        opacity = value;
        isClean = false;
    }

    public bool? Relative()
    {
        return relative;
    }

    public void Relative(bool? value)
    {
        relative = value;
        isClean = false;
        // Example: Absolute(true) then Relative(true) leaves relative true and absolute false.
        // Relative(false) or Relative(null) leaves absolute as it was.
        if (value == true) {
            absolute = false;
        }
    }

    public bool? Absolute()
    {
        return absolute;
    }

    public void Absolute(bool? value)
    {
        absolute = value;
        isClean = false;
        if (value == true) {
            relative = false;
        }
    }

    public UnderlineStyle? Alignment()
    {
        return alignment;
    }

    public void Alignment(UnderlineStyle? value)
    {
        alignment = value;
        isClean = false;
    }
}
