internal sealed class Marker
{
    private char symbol;
    private string label;

    public char GetSymbol() => this.symbol;

    public void SetSymbol(char value)
    {
        this.symbol = value;
    }

    public string GetLabel() => this.label;

    public void SetLabel(string value)
    {
        this.label = value;
    }

    /// <summary>
    /// A shallow copy. The fields are a char and an immutable string, so the clone does not share
    /// mutable state.
    /// </summary>
    internal Marker CloneMarker() => (Marker)this.MemberwiseClone();
}
