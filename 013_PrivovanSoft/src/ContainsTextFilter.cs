internal sealed class ContainsTextFilter : TextFilter2
{
    private readonly string text;

    public ContainsTextFilter(string name, string text, string tag) : base(name, tag)
    {
        this.text = text;
    }

    public override bool Matches(string value, System.Text.Encoding encoding)
    {
        // False when no text is stored or no value is given; otherwise a case-sensitive search
        // for the text inside value.
        return this.text != null && value != null && value.Contains(this.text);
    }

    public override void Accept(FilterVisitor visitor)
    {
        visitor.Visit(this, this.text);
    }
}
