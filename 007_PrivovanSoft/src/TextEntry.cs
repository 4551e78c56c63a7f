/// <summary>
/// Plain holder for a named text value with a label and a hint; the constructor always sets
/// IsEnabled to true.
/// </summary>
internal sealed class TextEntry
{
    public string Name;

    public string Value;

    public string Label;

    public string Hint;

    public bool IsEnabled;

    public TextEntry(string name, string value, string label, string hint)
    {
        this.Name = name;
        this.Value = value;
        this.Label = label;
        this.Hint = hint;
        this.IsEnabled = true;
    }
}
