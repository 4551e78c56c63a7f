/// <summary>
/// Layout node that wraps a LayoutNode2 together with a RenderContext2 whose Brush serves as its
/// default value. It places itself under its previous sibling inside its owner, runs the base
/// layout, then rewrites the fourth Bounds argument. When drawing, it translates the matrix by its
/// own Z() and C() before rendering its children.
/// </summary>
internal sealed class ClippedLayer : NodeWrapper
{
    private RenderContext2 renderContext;

    public ClippedLayer(LayoutNode2 node, RenderContext2 context) : base(node)
    {
        this.renderContext = context;
    }

    public override TreeNode2 GetDefaultValue()
    {
        return this.renderContext.Brush;
    }

    public new RenderContext2 GetBounds()
    {
        return this.renderContext;
    }

    public override LayoutResult ComputeLayout(DocumentState state)
    {
        // The first child starts at 0, 0 with the owner's U() and b(). A later sibling starts at
        // the previous sibling's y() and gets the owner's b() minus that value. For example, an
        // owner b() of 100 and a sibling y() of 30 give 0, 30, U(), 70.
        if (((LinkedNode)this).GetPreviousSiblingInOwner() == null)
        {
            ((LinkedNode)this).SetBounds(new Bounds(0.0, 0.0, ((LinkedNode)this.GetOwner()).GetBounds().U(), ((LinkedNode)this.GetOwner()).GetBounds().b()));
        }
        else
        {
            ((LinkedNode)this).SetBounds(new Bounds(0.0, ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().y(), ((LinkedNode)this.GetOwner()).GetBounds().U(), ((LinkedNode)this.GetOwner()).GetBounds().b() - ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().y()));
        }
        // Base layout runs with these provisional bounds, and its result is returned unchanged
        // after the rewrite below.
        LayoutResult result = base.ComputeLayout(state);
        Bounds bounds = ((LinkedNode)this).GetBounds();
        // With children, the fourth argument is replaced by the previous sibling's y(); without
        // children it becomes 0. Z(), C() and U() are kept from the base layout.
        if (this.HasChildren())
        {
            ((LinkedNode)this).SetBounds(new Bounds(bounds.Z(), bounds.C(), bounds.U(), this.GetPreviousSiblingInOwner().GetBounds().y()));
        }
        else
        {
            ((LinkedNode)this).SetBounds(new Bounds(bounds.Z(), bounds.C(), bounds.U(), 0.0));
        }
        return result;
    }

    public override void RenderChildren(RenderContext target, PaintState paint, AffineMatrix matrix)
    {
        // The translation is applied to matrix.Clone() rather than to the argument, so children
        // draw offset by this layer's Z() and C().
        matrix = matrix.Clone();
        matrix.Translate(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C());
        base.RenderChildren(target, paint, matrix);
    }
}
