/// <summary>
/// BoundedList of INode items, passing an optional initial array to the base.
/// </summary>
internal sealed class ValueGroup : BoundedList<INode>
{
    public ValueGroup(INode[] items = null)
        : base(items)
    {
    }
}
