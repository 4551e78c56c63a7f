/// <summary>
/// A rule that matches an element when StringUtil.EqualsIgnoreCase accepts the stored text against
/// the element's LocalName, and describes and writes itself as that same text.
/// </summary>
internal sealed class TextMatcher : IRule
{
    private readonly string text;

    public TextMatcher(string text)
    {
        this.text = text;
    }

    public PackedVector4 Category
    {
        get
        {
            return PackedVector4.UnitW;
        }
    }

    public string Description
    {
        get
        {
            return text;
        }
    }

    public void Write(ElementWriter writer)
    {
        writer.Write(text);
    }

    public bool Matches(IMeasurable element, IMeasurable root)
    {
        // The text is the first argument and the element's local name the second.
        return StringUtil.EqualsIgnoreCase(text, element.LocalName);
    }
}
