/*
 * A page-type drawable item tied to an owner FeatureValue. Its bounds are the owner's range mapped
 * through the item's format matrix, drawing hands the combined matrix to a visitor, and cloning
 * into another document copies style, format and owner in that order.
 */
using System;


internal sealed class FontContainerItem : StyledObject2
{
    private FeatureValue owner;

    /// <summary>
    /// Constructor.
    /// </summary>
    internal FontContainerItem(Document4 document, FeatureValue owner = null)
        : base(document, null)
    {
        this.owner = owner;
    }

    /// <summary>
    /// <para>Get the object type.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override StateKind Refresh()
    {
        return StateKind.Page;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Rectangle ReadStyle()
    {
        BoundingBox bounds = this.Key().GetRange();
        // An owner without a range gives an empty default rectangle instead of transforming a null
        // box.
        if (bounds == null)
        {
            return default;
        }
        return this.GetFormat().TransformQuad(Rectangle.Z(bounds));
    }

    public FeatureValue Key()
    {
        return owner;
    }

    public void SetOwner(FeatureValue value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351745977));
        }
        HashDictionary dictionary = ElementExtensions2.AsYhElement((DeferredBase)value);
        // The result of GetEmpty is used when it is non-null, otherwise the dictionary itself.
        // That node is given this item's key, the item is refreshed, and the stored owner is
        // rebuilt from the node. When the node is a stream, its dictionary is used.
        ClonableNode node = dictionary.GetEmpty() ?? dictionary;
        node = NodeKeyExtensions.AssignKeyToNode(node, ((LayoutNode3)this).Key());
        ((LayoutNode3)this).Refresh();
        this.owner = FeatureValue.Create(node is PdfStreamObject stream ? stream.GetDictionary() : (HashDictionary)node);
    }

    internal override void WriteStyle(IDrawingVisitor visitor, Matrix2D transform)
    {
        // The item's own format is combined with the incoming transform before the visitor sees
        // it, so nested items accumulate their matrices.
        transform = Matrix2D.Multiply(this.GetFormat(), transform);
        visitor.PFFgZ(this, transform);
    }

    /// <summary>
    /// <para>Create a deep duplication of the object.</para>
    /// </summary>
    internal override LayoutNode3 CreateChild(Document4 document)
    {
        FontContainerItem item = new FontContainerItem(document, null);
        item.SetStyle(this.GetStyleAccessor());
        item.SetFormat(this.GetFormat());
        // SetOwner throws on a null value, so a clone can only be made from an item that has an
        // owner.
        item.SetOwner(this.Key());
        return item;
    }
}
