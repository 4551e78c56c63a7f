using System;
using System.Collections.Generic;

internal abstract partial class LinkedNode
{
    /// <summary>
    /// Nodes form a doubly linked sibling chain that may span several owners; the InOwner getters
    /// stop at the owner boundary.
    /// </summary>
    private Bounds bounds;
    private LayoutNode2 owner = null;
    private LinkedNode previousSibling = null;
    private LinkedNode nextSibling = null;
    protected LinkedNode(LayoutNode2 owner) { this.owner = owner; }
    public Bounds GetBounds() => bounds;
    public void SetBounds(Bounds value) { this.bounds = value; }
    public virtual Margins GetDefaultValue() => default(Margins);
    public virtual Margins GetDefaultSize() => new Margins((double?)0d);
    public virtual void SetDefaultValue(Margins value) { }
    public LayoutNode2 GetOwner() => this.owner;
    public LinkedNode GetPreviousSibling() => this.previousSibling;
    public LinkedNode GetPreviousSiblingInOwner() => (this.previousSibling == null || (object)this.previousSibling.owner != (object)this.owner) ? null : this.previousSibling;
    /// <summary>
    /// Compares the GetDefaultValue results by reference, not by value.
    /// </summary>
    public virtual LinkedNode FindNext() => (this.previousSibling == null || (object)this.previousSibling.GetDefaultValue() != (object)this.GetDefaultValue()) ? null : this.previousSibling;
    public LinkedNode GetNextSibling() => this.nextSibling;
    public LinkedNode GetNextSiblingInOwner() => (this.nextSibling == null || (object)this.nextSibling.owner != (object)this.owner) ? null : this.nextSibling;
    public virtual LinkedNode FindPrevious() => (this.nextSibling == null || (object)this.nextSibling.GetDefaultValue() != (object)this.GetDefaultValue()) ? null : this.nextSibling;
    public virtual bool IsFirst() => this.GetPreviousSibling() == null || (object)this.GetPreviousSibling().GetDefaultValue() != (object)this.GetDefaultValue();
    public virtual bool HasNext() => this.FindPrevious() != null;

    /// <summary>
    /// Adds the X and Y of each owner up to the first one the predicate accepts, keeping this
    /// node's width and height. For example, an owner at (10, 5) and a node at (3, 4) give (13, 9).
    /// </summary>
    public Bounds GetBoundsRelativeTo(Predicate<LayoutNode2> predicate)
    {
        if (this.GetOwner() == null || predicate(this.GetOwner()))
            return this.GetBounds();
        var ownerBounds = this.GetOwner().GetBoundsRelativeTo(predicate);
        return new Bounds(ownerBounds.X() + this.GetBounds().X(), ownerBounds.Y() + this.GetBounds().Y(), this.GetBounds().Width(), this.GetBounds().Height());
    }

    /// <summary>
    /// Same walk as GetBoundsRelativeTo, built as translations starting from the outermost accepted
    /// owner.
    /// </summary>
    public virtual AffineMatrix GetTransform(Predicate<LayoutNode2> predicate)
    {
        if (this.GetOwner() == null || predicate(this.GetOwner()))
            return new AffineMatrix(this.GetBounds().X(), this.GetBounds().Y());
        var transform = this.GetOwner().GetTransform(predicate);
        transform.Translate(this.GetBounds().X(), this.GetBounds().Y());
        return transform;
    }

    /// <summary>
    /// Inserts node directly after this. The node's old links are overwritten without updating its
    /// old neighbors, so it should be detached first.
    /// </summary>
    public void FirstChild(LinkedNode node)
    {
        node.previousSibling = this;
        if (this.nextSibling != null)
            this.nextSibling.previousSibling = node;
        node.nextSibling = this.nextSibling;
        this.nextSibling = node;
    }

    /// <summary>
    /// Inserts node directly before this, with the same precondition as FirstChild.
    /// </summary>
    public void LastChild(LinkedNode node)
    {
        node.nextSibling = this;
        if (this.previousSibling != null)
            this.previousSibling.nextSibling = node;
        node.previousSibling = this.previousSibling;
        this.previousSibling = node;
    }

    public virtual void Remove()
    {
        // Captured before Unlink, because Unlink clears previousSibling.
        LinkedNode previous = this.GetPreviousSiblingInOwner();
        this.Unlink();
        LayoutNode2 currentOwner = this.owner;
        LinkedNode node = this;
        // Detaches this node and the run of following siblings with the same owner, clearing the
        // links and owner on each.
        while (node != null && (object)node.owner == (object)currentOwner)
        {
            LinkedNode next = node.nextSibling;
            node.previousSibling = null;
            node.nextSibling = null;
            node.owner = null;
            node = next;
        }

        // The first node past the run is left at the head of its own chain.
        if (node != null)
            node.previousSibling = null;
        if (currentOwner == null)
            return;
        currentOwner.LastChild(previous);
        if ((object)currentOwner.GetBounds() == (object)this)
            currentOwner.FirstChild((LinkedNode)null);
    }

    public virtual void RemoveNext()
    {
        if (this.nextSibling == null)
            return;
        // Removes the next sibling together with its same-owner run.
        this.nextSibling.Remove();
    }

    public void Unlink()
    {
        // Cuts both directions of the link to the previous sibling; does nothing when there is
        // none.
        if (this.previousSibling == null)
            return;
        this.previousSibling.nextSibling = null;
        this.previousSibling = null;
    }

    public void UnlinkNext()
    {
        if (this.nextSibling == null)
            return;
        this.nextSibling.previousSibling = null;
        this.nextSibling = null;
    }

    /// <summary>
    /// Sets only the two links between this node and the given one; former neighbors keep their
    /// pointers.
    /// </summary>
    public virtual void ConnectTo(LinkedNode node)
    {
        this.nextSibling = node;
        node.previousSibling = this;
    }

    public virtual void ConnectFrom(LinkedNode node)
    {
        this.previousSibling = node;
        node.nextSibling = this;
    }

    public IEnumerable<LinkedNode> GetAncestors(bool prevSibling) => new HohWalker(-2) { Source = this, Flag = prevSibling };

    public IEnumerable<LinkedNode> GetDescendants(bool prevSibling) => new HoiWalker(-2) { Source = this, Flag = prevSibling };

    public IEnumerable<LinkedNode> GetChildren(bool prevSibling) => new UpWalker(-2) { Source = this, Flag = prevSibling };

    public IEnumerable<LinkedNode> GetSiblingsBefore(bool prevSibling) => new ParentWalker(-2) { Source = this, Flag = prevSibling };

    public IEnumerable<LinkedNode> GetSiblingsAfter(bool prevSibling) => new HojWalker(-2) { Source = this, Flag = prevSibling };

    public IEnumerable<LinkedNode> GetLeaves(bool prevSibling) => new UWalker(-2) { Source = this, Flag = prevSibling };

    public IEnumerable<LinkedNode> GetRoots(bool prevSibling) => new PQFgbWalker(-2) { Source = this, Flag = prevSibling };

    public virtual double GetWidth() => this.GetBounds().Width();
    public virtual LayoutResult ComputeLayout(DocumentState state) => LayoutResult.Complete;
    public virtual void RenderChildren(RenderContext context, PaintState paintState, AffineMatrix transform) { }
    public virtual bool IsEquivalentTo(LinkedNode other) => false;
}
