/// <summary>
/// Holds an enabled flag, a hidden flag and a predicate over ClientRequest, each with a getter and
/// setter. The flags start false and the predicate starts null.
/// </summary>
internal sealed class FilterState
{
    private bool enabled;

    private bool hidden;

    private System.Predicate<ClientRequest> filter;

    public FilterState()
    {
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool GetHidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        hidden = value;
    }

    public System.Predicate<ClientRequest> GetFilter()
    {
        return filter;
    }

    public void SetFilter(System.Predicate<ClientRequest> value)
    {
        filter = value;
    }

}
