/// <summary>
/// A context that keeps the HandlerFlags given at construction and returns them from GetSource.
/// </summary>
internal sealed class ValueHolder : ContextBase
{
    private HandlerFlags flags;
    internal ValueHolder(RenderState state, HandlerFlags flags) : base(state)
    {
        this.flags = flags;
    }

    public HandlerFlags GetSource()
    {
        return flags;
    }
}
