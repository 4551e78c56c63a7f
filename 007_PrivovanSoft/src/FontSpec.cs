/// <summary>
/// Mutable holder for five values: font, size, leading, label and format. Each has a plain getter
/// and setter that store the input without checks. The copy constructor copies the five field
/// values one by one, so calling a setter later on either instance leaves the other's fields
/// unchanged. Nothing is cloned beyond that field copy.
/// </summary>
internal sealed class FontSpec
{
    private mG font;

    private float size;

    private float leading;

    private string label;

    private eG format;

    public FontSpec(mG font, float size, float leading, string label, eG format)
    {
        this.font = font;
        this.size = size;
        this.leading = leading;
        this.label = label;
        this.format = format;
    }

    public FontSpec(FontSpec other)
    {
        font = other.font;
        size = other.size;
        leading = other.leading;
        label = other.label;
        format = other.format;
    }

    public mG GetFont()
    {
        return font;
    }

    public void SetFont(mG value)
    {
        font = value;
    }

    public float GetSize()
    {
        return size;
    }

    public void SetSize(float value)
    {
        size = value;
    }

    public float GetLeading()
    {
        return leading;
    }

    public void SetLeading(float value)
    {
        leading = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public eG GetFormat()
    {
        return format;
    }

    public void SetFormat(eG value)
    {
        format = value;
    }
}
