internal sealed class ContainsTextFilter : TextFilter2
{
    private readonly string text;

    public ContainsTextFilter(string name, string text, string tag) : base(name, tag)
    {
        this.text = text;
    }

    public override bool Matches(string value, System.Text.Encoding encoding)
    {
        // False when no text is stored; otherwise a case-sensitive search for value inside the
        // text.
        return this.text != null && this.text.Contains(value);
    }

    public override void Accept(FilterVisitor visitor)
    {
        visitor.Visit(this, this.text);
    }
}
