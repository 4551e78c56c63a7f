/// <summary>
/// Abstract node base that requires subclasses to define equality and hashing, returns null from
/// CanMerge and does nothing in Visit.
/// </summary>
internal abstract class ReferenceBase : VisitableNode
{
    public override abstract bool Equals(object obj);

    public override abstract int GetHashCode();

    internal override ClonableNode CanMerge()
    {
        return null;
    }

    internal override void Visit(ClonableNode node)
    {
    }
}
