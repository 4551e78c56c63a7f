/*
 * Element that holds a mode value and a K8 children collection, created in the constructor with
 * three FieldKind values. Children can be supplied at construction and are exposed as the
 * element's only part. Two clone paths copy the children: one keeps the source's context, and the
 * other takes a new context from a TransformContext. CheckInsert sends each candidate to the base
 * check or to the children collection, or it rejects the candidate.
 */
using System;
using System.Collections.Generic;

internal sealed class CompositeElement : ElementClone, IPartContainer
{
    QW mode;
    public CompositeElement(DocumentContext context, QW mode) : base(context)
    {
        this.mode = mode;
        // The container must exist before the child-taking constructors continue, since they chain
        // here and then call GetChildren().Add.
        this.flh = new K8(this, new FieldKind[]
        {
            (FieldKind)3,
            (FieldKind)5,
            (FieldKind)19
        });
    }
    public CompositeElement(DocumentContext context, QW mode, params X8[] children) : this(context, mode)
    {
        foreach (X8 x in children)
            this.GetChildren().Add(x);
    }
    public CompositeElement(DocumentContext context, QW mode, IEnumerable<X8> children) : this(context, mode)
    {
        foreach (X8 x in children)
            this.GetChildren().Add(x);
    }
    public override FieldKind GetKind()
    {
        return (FieldKind)2;
    }
    public nW GetOwner()
    {
        return this.buq as nW;
    }
    public K8 GetChildren()
    {
        return this.flh;
    }
    IEnumerable<FieldPart> IPartContainer.GetParts()
    {
        return new FieldPart[]
        {
            this.flh
        };
    }
    public QW GetMode()
    {
        return this.mode;
    }
    static bool IsValidMode(QW mode)
    {
        // Only modes 0, 1 and 2 count as valid. The constructors and WithMode do not check the
        // mode, so an element can hold any other mode until IsModeValid is asked.
        return (int)mode == 0 || mode == (QW)1 || mode == (QW)2;
    }
    public bool IsModeValid()
    {
        return CompositeElement.IsValidMode(this.GetMode());
    }
    public PrintPage GetGroup()
    {
        return this.ikm() as PrintPage;
    }
    /// <summary>
    /// A shallow clone gets the same context and mode but an empty children collection. A deep
    /// clone adds each child's Z(true) result, in enumeration order.
    /// </summary>
    protected override ElementClone CloneCore(bool deep)
    {
        CompositeElement clone = new CompositeElement(base.Z(), this.GetMode());
        if (deep)
        {
            using (IEnumerator<X8> enumerator = this.GetChildren().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    X8 current = enumerator.Current;
                    clone.GetChildren().Add(current.Z(true));
                }
            }
        }
        return clone;
    }
    public CompositeElement Clone(bool deep)
    {
        return (CompositeElement)this.CloneCore(deep);
    }
    /// <summary>
    /// This always deep-copies, so the returned element has its own copied children, and this
    /// element's mode is left unchanged.
    /// </summary>
    public CompositeElement WithMode(QW mode)
    {
        CompositeElement clone = this.Clone(true);
        clone.mode = mode;
        return clone;
    }
    /// <summary>
    /// Each child is cloned against the same TransformContext and cast to X8, so a child whose
    /// CloneCore returns any other type makes the cast throw.
    /// </summary>
    internal override ElementClone CloneCore(TransformContext context, bool deep)
    {
        CompositeElement clone = new CompositeElement(context.u(), this.GetMode());
        if (deep)
        {
            using (IEnumerator<X8> enumerator = this.GetChildren().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    X8 current = enumerator.Current;
                    clone.GetChildren().Add((X8)current.CloneCore(context, true));
                }
            }
        }
        return clone;
    }
    /// <summary>
    /// A CompositeElement is tested first and goes to the base check. FieldElement, X8, CellBox and
    /// RowLayout go to the children collection's check, and any other element throws
    /// InvalidOperationException.
    /// </summary>
    internal override l8 CheckInsert(ElementClone element, z8 position)
    {
        if (element is CompositeElement)
            return base.CheckInsert(element, position);
        if (element is FieldElement || element is X8 || element is CellBox || element is RowLayout)
            return this.GetChildren().CheckInsert(element, position);
        throw new InvalidOperationException(StringTable.Z(401737785));
    }
}
