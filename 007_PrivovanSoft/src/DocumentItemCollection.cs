/// <summary>
/// Holds ScopedItem nodes of kind 21. Removing one detaches its ParentContainer and OwnerScope, and
/// an empty collection wraps other node types in a new ScopedItem.
/// </summary>
internal sealed class DocumentItemCollection : TypedNodeCollection<ScopedItem>
{
    internal DocumentItemCollection(TreeNode owner) : base(owner, new ElementKind[]
	{
		(ElementKind)21
	})
    {
    }

    protected override void RemoveNodeAt(int index)
    {
        ScopedItem item = this[index];
        ParentContainer parent = item.ahmf();
        if (parent != null)
        {
            // The link on the item is cleared before the container leaves its jhp() list. A null
            // jhp() just skips that removal.
            item.aagf((ParentContainer)null);
            if (parent.jhp() != null)
            {
                parent.jhp().Remove(parent);
            }
        }

        OwnerScope scope = item.ahmg();
        if (scope != null)
        {
            item.aagf((OwnerScope)null);
            if (scope.jhp() != null)
            {
                scope.jhp().Remove(scope);
            }
        }

        base.RemoveNodeAt(index);
    }

    internal override InsertResult BuildQuery(TreeNode node, AxisSelector axis)
    {
        if (base.Count > 0)
        {
            return base.BuildQuery(node, axis);
        }

        if (node is ScopedItem)
        {
            this.Add((ScopedItem)node);
            return node.ebj();
        }

        // These four node types go into a new ScopedItem, and the node is then placed through that
        // item's ebm using the axis from its ebj().xah().
        if (node is ContainerNode2 || node is ElementBase || node is AimElement || node is CicElement)
        {
            ScopedItem item = new ScopedItem(node.ebk());
            this.Add(item);
            return item.ebm(node, item.ebj().xah());
        }

        return this.Owner().ebm(node, axis);
    }
}
