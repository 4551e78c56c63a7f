internal sealed partial class DisplayOption
{
    private string text;

    private DisplayOption.OptionKind kind;

    /// <summary>
    /// A new option takes its text from the embedded string table and starts as OptionKind.Default.
    /// Both values can be changed through the paired setters.
    /// </summary>
    public DisplayOption()
    {
        this.text = EmbeddedStrings.GetString(-1351972363);
        this.kind = DisplayOption.OptionKind.Default;
    }

    public DisplayOption.OptionKind Kind()
    {
        return this.kind;
    }

    public void Kind(DisplayOption.OptionKind value)
    {
        this.kind = value;
    }

    public string Text()
    {
        return this.text;
    }

    public void Text(string value)
    {
        this.text = value;
    }
}
