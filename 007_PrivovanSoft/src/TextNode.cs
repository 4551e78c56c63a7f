/*
 * Immutable node that wraps one string and returns it unchanged from both GetDisplayName and
 * GetK9Text.
 */
using SkiaSharp;
using FontStyle = SkiaSharp.SKFontStyle;

internal sealed class TextNode : INamedValue, INode
{
    private readonly string text;

    public TextNode(string text)
    {
        this.text = text;
    }
    public string GetDisplayName()
    {
        return text;
    }

    public string GetK9Text()
    {
        return text;
    }
}
