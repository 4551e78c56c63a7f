/// <summary>
/// Keeps an ordered list of child nodes and keeps each child's parent link in step with it: Add and
/// InsertNew set the parent to this container, and Remove clears it. InitializeFrom replaces the
/// current children with a source's children, routing each one through Add.
/// </summary>
internal abstract class ContainerNode : Element, IChildSource, INode, ITreeItem
{
    private readonly NodeList children;

    internal ContainerNode(ElementContext context, ElementOptions options)
        : base(context, options)
    {
        children = new NodeList();
    }

    public INodeList Children()
    {
        return children;
    }

    protected override void InitializeFrom(INode source)
    {
        // The cast throws InvalidCastException when the source does not implement IChildSource.
        IChildSource childSource = (IChildSource)source;
        this.AddRange((System.Collections.Generic.IEnumerable<INode>)childSource.Children());
    }

    protected void AddRange(System.Collections.Generic.IEnumerable<INode> nodes)
    {
        // Clearing first makes this replace the children instead of appending to them.
        children.Clear();
        foreach (INode node in nodes)
        {
            this.Add(node);
        }
    }

    public int InsertNew(string name, int index)
    {
        INode node = this.GetFactory().CreateNode(((Element)this).GetDocument(), name);
        children.Insert(index, node);
        node.SetParent((INode)this);
        // Returns the caller's index unchanged.
        return index;
    }

    public void RemoveAt(int index)
    {
        // Negative or too-large indexes are ignored instead of throwing.
        if (index < 0 || index >= children.Count())
        {
            return;
        }
        INode node = children[index];
        this.Remove(node);
    }

    public void Add(INode node)
    {
        children.Add(node);
        node.SetParent((INode)this);
    }

    public void Remove(INode node)
    {
        children.Remove(node);
        node.SetParent((INode)null);
    }
}
