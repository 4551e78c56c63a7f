/// <summary>
/// Pairs an IMeasurable context with a ParsedUri owner, both fixed at construction, and carries a
/// mutable label plus four independent boolean flags.
/// </summary>
internal sealed class Envelope
{
    private readonly IMeasurable context;

    private readonly ParsedUri owner;

    private string label;

    private bool flagged;

    private bool visited;

    private bool expanded;

    private bool changed;

    public Envelope(IMeasurable context, ParsedUri owner)
    {
        this.context = context;
        this.owner = owner;
        // The context is cast to CompletionOption to read the initial label, so a context of any
        // other type makes the constructor throw InvalidCastException.
        SetLabel(((CompletionOption)context).y.P);
        // All four flags start false. The setters store their values with no checks or side
        // effects.
        SetFlagged(false);
        SetVisited(false);
        SetChanged(false);
        SetExpanded(false);
    }

    public IMeasurable GetContext()
    {
        return context;
    }

    public ParsedUri GetOwner()
    {
        return owner;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool value)
    {
        flagged = value;
    }

    public bool IsVisited()
    {
        return visited;
    }

    public void SetVisited(bool value)
    {
        visited = value;
    }

    public bool IsExpanded()
    {
        return expanded;
    }

    public void SetExpanded(bool value)
    {
        expanded = value;
    }

    public bool IsChanged()
    {
        return changed;
    }

    public void SetChanged(bool value)
    {
        changed = value;
    }
}
