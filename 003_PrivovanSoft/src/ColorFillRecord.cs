/*
 * An OptionedElement that keeps a PropertyReader as its color source and reports Rq.WddTable as
 * its brush type. GetContent turns the source's bounds descriptor into a BoundingBox mapped
 * through the element's layout. ApplyOptions folds that same layout into the transform given to a
 * render visitor. SetColorSource resolves a new source against this element before storing it, and
 * Clone rebuilds the element for another DocumentModel through the same setters.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;

internal sealed class ColorFillRecord : OptionedElement
{
    private PropertyReader colorSource;
    internal ColorFillRecord(DocumentModel document, PropertyReader colorSource = null) : base(document, null)
    {
        this.colorSource = colorSource;
    }
    public override Rq GetBrushType()
    {
        return Rq.WddTable;
    }
    public override BoundingBox GetContent()
    {
        BoundsRect bounds = this.GetOptions().ReadDescriptor();
        // A source with no bounds descriptor yields an empty default BoundingBox instead of a
        // mapped one.
        if (bounds == null)
        {
            return default(BoundingBox);
        }
        return this.GetLayout().Z(BoundingBox.Z(bounds));
    }
    public PropertyReader GetOptions()
    {
        return this.colorSource;
    }
    public void SetColorSource(PropertyReader value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(StringTable.Z(-1806920476));
        }
        CurveContext context = NodeResolver.Z(value);
        ContextHost resolved;
        // Uses the context's Z() result when it has one, otherwise the resolved context itself.
        if (context.Z() == null)
        {
            resolved = context;
        }
        else
        {
            resolved = context.Z();
        }
        ContextHost target = resolved;
        target = UK.Z(target, ((ContentOwner)this).Z());
        ((ContentOwner)this).GetBrushType();
        // A PdfStream target is stored through its kww() result; any other target is cast to
        // CurveContext.
        PdfStream stream = target as PdfStream;
        this.colorSource = PropertyReader.Create(stream != null ? stream.kww() : (CurveContext)target);
    }
    internal override void ApplyOptions(IRenderVisitor visitor, AffineMatrix transform)
    {
        // The layout is combined into the transform first, so the visitor receives the
        // layout-adjusted transform rather than the caller's one.
        transform = AffineMatrix.Z(this.GetLayout(), transform);
        visitor.waFgZ(this, transform);
    }
    internal override ContentOwner Clone(DocumentModel document)
    {
        ColorFillRecord copy = new ColorFillRecord(document, null);
        copy.CopyFormatting(this.Bridge());
        copy.SetLayout(this.GetLayout());
        // Goes through SetColorSource, so the source is resolved again against the copy instead of
        // being shared as it stands.
        copy.SetColorSource(this.GetOptions());
        return copy;
    }
}
