/// <summary>
/// Wraps another node, exposes it through Inner, and reports a fixed key name of its own.
/// </summary>
internal struct DelegatingKey : IWrapper, INode
{
    private readonly INode inner;

    public DelegatingKey(INode inner)
    {
        this.inner = inner;
    }

    public INode Inner()
    {
        return this.inner;
    }

    public string KeyName()
    {
        return EasingNames.g;
    }
}
