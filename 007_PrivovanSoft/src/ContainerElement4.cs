/*
 * Shape node that holds an image and draws it scaled into its box. Every constructor ends in the
 * first one, which stores the image, forks the transform chain and runs the paint setup. Overloads
 * accept a stream, a path or nothing, which gives an empty image of unknown format, and those
 * without a factory derive a SizeGeometry from the image. The copy methods rebuild the node around
 * the image's kwi() result and copy effect children one by one when deep. Render maps the node
 * into its parent group, draws the image between two xkFgZ calls taking true and false, and lets
 * effects draw last.
 */
using System;
using System.IO;

internal sealed class ContainerElement4 : DrawableShape
{
    private Image content;

    internal ContainerElement4(DocumentModel document, ElementFactory3 factory, Image image)
        : base(document, factory)
    {
        content = image;
        // Runs on every construction path, including both copy methods, since they all go through
        // this constructor.
        GetTransform().Fork();
        Paint().Z().Z();
    }

    internal ContainerElement4(DocumentModel document, Image image)
        : this(document, new SizeGeometry(image.kwg()), image)
    {
    }

    internal ContainerElement4(DocumentModel document, ElementFactory3 factory)
        : this(document, factory, Image.Z(Array.Empty<byte>(), ImageFormat.Unknown))
    {
    }

    public ContainerElement4(DocumentModel document, ElementFactory3 factory, Stream stream)
        : this(document, factory, Image.Z(stream))
    {
    }

    public ContainerElement4(DocumentModel document, ElementFactory3 factory, string path)
        : this(document, factory, Image.Z(path))
    {
    }

    public ContainerElement4(DocumentModel document, Stream stream)
        : this(document, Image.Z(stream))
    {
    }

    public ContainerElement4(DocumentModel document, string path)
        : this(document, Image.Z(path))
    {
    }

    /// <summary>
    /// Fixed node kind 16 for every instance of this class.
    /// </summary>
    public override NodeKind CreateRange()
    {
        return (NodeKind)16;
    }

    public Image Context2()
    {
        return content;
    }

    internal void Content(Image image)
    {
        content = image;
    }

    protected override TreeNode2 CreateCopy(bool deep)
    {
        // The copy is built in the same document with a new factory from GetOwner().Create() and
        // the image's kwi() result, then CopyFrom brings over the remaining state.
        ContainerElement4 copy = new ContainerElement4(((TreeNode2)this).Context2(), GetOwner().Create(), Context2().kwi());
        copy.CopyFrom(this);
        if (deep)
        {
            // Only deep copies enter this loop, adding a deep copy of every effect child.
            foreach (ElementNode2 child in Effects().ljw())
            {
                copy.Effects().ljw().Add(child.Ancestors(true));
            }
        }

        return copy;
    }

    public ContainerElement4 Ancestors(bool deep)
    {
        return (ContainerElement4)CreateCopy(deep);
    }

    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        // Same as CreateCopy, but the copy belongs to the resolver's target document, and both
        // CopyFromWithContext and each child fragment get the resolver.
        ContainerElement4 copy = new ContainerElement4(resolver.GetTarget(), GetOwner().Create(), Context2().kwi());
        copy.CopyFromWithContext(this, resolver);
        if (deep)
        {
            foreach (ElementNode2 child in Effects().ljw())
            {
                copy.Effects().ljw().Add((ElementNode2)(object)child.CreateFragment(resolver, true));
            }
        }

        return copy;
    }

    internal override void Render(RenderContext context, PaintState state, SizeD size, AffineMatrix transform)
    {
        // Works on a clone so the caller's matrix is not changed by the translation below.
        transform = transform.Clone();
        if (!IsRoot())
        {
            SizeD groupSize = GetParentGroup().Z();
            // If the group's first size is zero in both dimensions, the parent group's other size
            // is used instead.
            if (groupSize.u() == 0.0 && groupSize.Z() == 0.0)
            {
                groupSize = GetParentGroup().u();
            }

            ReferencePair reference = (ReferencePair)(object)GetOwner();
            // Offset and size are rescaled from group units to the given size, and a zero group
            // dimension gives 0 rather than a division by zero. Example: size width 200, group
            // width 400, cached X 100 and secondary width 80 give a translation of 50 and a width
            // of 40.
            transform.Translate(
                groupSize.u() == 0.0 ? 0.0 : size.u() * reference.Cache().Z() / groupSize.u(),
                groupSize.Z() == 0.0 ? 0.0 : size.Z() * reference.Cache().u() / groupSize.Z());
            size = new SizeD(
                groupSize.u() == 0.0 ? 0.0 : size.u() * reference.GetSecondary().u() / groupSize.u(),
                groupSize.Z() == 0.0 ? 0.0 : size.Z() * reference.GetSecondary().Z() / groupSize.Z());
        }
        else
        {
            // The root starts with this call on the node and pairs it with the bounds call at the
            // end of the method.
            context.aWFgZ((TreeNode2)this);
        }

        NodeWrapper effects = null;
        if (Effects().ljw().Count > 0)
        {
            // Effects are prepared before painting and may change size through the ref argument,
            // which all later drawing then uses.
            effects = Effects().Z(state, ref size);
        }

        // original keeps the matrix as it was before Paint, for the effect pass at the end.
        AffineMatrix original = transform.Clone();
        Paint(transform, size, true, true);
        AffineMatrix scaled = transform.Clone();
        // The scaled matrix maps the unit square onto the node's size for the two xkFgZ calls.
        scaled.Scale(size.u(), size.Z());
        base.Context2().xkFgZ(context, scaled, true);
        context.aWFgZ(Context2(), new Bounds(0.0, 0.0, size.u(), size.Z()), transform);
        context.aWFgZ();
        // When the transform chain does not accept, a forked chain is used for the closing call
        // and the saved one is restored in finally, even if that call throws.
        if (!GetTransform().Accepts())
        {
            ChainBuilder saved = GetTransform();
            try
            {
                GetTransform().Fork();
                base.Context2().xkFgZ(context, scaled, false);
            }
            finally
            {
                SetTransform(saved);
            }
        }
        else
        {
            base.Context2().xkFgZ(context, scaled, false);
        }

        if (effects != null)
        {
            // When Effects().u() is true, the node is painted again with the original matrix
            // before the effects are drawn.
            if (Effects().u())
            {
                Paint(original, size, true, false);
            }

            Effects().Z(context, state, effects, size, original);
        }

        if (IsRoot())
        {
            context.aWFgZ(new Bounds(0.0, 0.0, size.u(), size.Z()), transform);
        }
    }
}
