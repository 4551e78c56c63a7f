/// <summary>
/// A node of kind 13 whose child collection is set up with four node kinds and which owns exactly
/// one CacheSettings link. The link is never null after construction, and it is rebound to this
/// node whenever it changes.
/// </summary>
internal class LineBreak : NodeAxis, Context
{
    private BreakKind mode;

    private CacheSettings link;

    internal LineBreak(DocumentModel document)
        : base(document)
    {
        C = new LinkCollection(this, new NodeKind[4]
        {
            (NodeKind)12,
            (NodeKind)14,
            (NodeKind)15,
            (NodeKind)16
        });
        SetLink(new CacheSettings());
    }

    public LineBreak(DocumentModel document, BreakKind mode)
        : this(document)
    {
        // Only this public constructor rejects mode 4. The internal one leaves mode at its
        // default.
        if (mode == (BreakKind)4)
        {
            throw new System.ArgumentException(EmbeddedStrings.GetString(-1351962804));
        }
        this.mode = mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NodeKind NodeKind()
    {
        return (NodeKind)13;
    }

    public BreakKind GetMode()
    {
        return mode;
    }

    protected void SetMode(BreakKind value)
    {
        mode = value;
    }

    public CacheSettings GetLink()
    {
        return link;
    }

    /// <summary>
    /// Null is rejected, and setting the current link again does nothing. Otherwise the old link's
    /// context is cleared before the new link is bound, so a link is attached to at most this one
    /// node.
    /// </summary>
    public void SetLink(CacheSettings value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException();
        }
        if (value == link)
        {
            return;
        }
        if (link != null)
        {
            ((BoundNode)link).SetContext(null);
        }
        ((BoundNode)value).SetContext(this);
        link = value;
    }

    internal LinkCollection GetItems()
    {
        return C;
    }

    protected override TreeNode2 Clone(bool deep)
    {
        // The deep flag is ignored here: the link is always cloned, so the copy never shares it
        // with the original.
        LineBreak copy = new LineBreak(((TreeNode2)this).Context2(), GetMode());
        copy.SetLink(GetLink().Clone());
        copy.Z(jtv()?.kkm());
        return copy;
    }

    public LineBreak CloneTyped()
    {
        return (LineBreak)Clone(true);
    }

    internal override TreeNode2 CloneWith(ReferenceResolver resolver, bool deep)
    {
        LineBreak copy = new LineBreak(resolver.GetTarget(), GetMode());
        // Unlike Clone, this rebinds the link through the resolver instead of cloning it directly.
        copy.SetLink((CacheSettings)GetLink().Bind(resolver));
        return copy;
    }

    internal override CacheSettings ResolveLink()
    {
        return link;
    }
}
