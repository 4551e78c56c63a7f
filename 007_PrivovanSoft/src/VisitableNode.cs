/// <summary>
/// Abstract node visited by a ClonableNode or a BitPacker. By default it can merge and split and
/// resolves to itself, and GetEmpty returns one shared instance.
/// </summary>
internal abstract class VisitableNode
{
    public override abstract string ToString();
    internal abstract void Visit(ClonableNode node);
    internal abstract void Visit(BitPacker writer);
    protected VisitableNode() { }
    static readonly VisitableNode empty = new aH();
    public static VisitableNode GetEmpty() => empty;
    internal virtual bool CanMerge() => true;
    internal virtual bool CanSplit() => true;
    internal virtual VisitableNode Resolve() => this;
}
