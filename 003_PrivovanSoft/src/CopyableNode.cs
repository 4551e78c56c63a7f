/// <summary>
/// A generic element node: the Generic flag is always added to the caller's flags. It resolves
/// named items through PropertyStore. It clones itself by asking an object obtained from its
/// document for a new node with the same local name and behavior, then copying into it, deeply when
/// requested.
/// </summary>
internal class CopyableNode: ElementNode2, IIdentifiable, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder {
    public CopyableNode(ContainerContext context, string localName, string namespaceUri = null, ElementFlags flags = 0)
    : base(context, localName, namespaceUri, PC.U, flags | ElementFlags.Generic) { }

    public override CallOptions ResolveItem(string name) => PropertyStore.klc(this, name);

    public override ContainerBase CloneNode(ContainerContext context, bool deep) {
        var clone = EncodingResolver.Z<zS<ContainerContext, CopyableNode>>(this.GetDocument()).zSFgZ(context, this.GetLocalName(), this.GetBehavior(), 0);
        this.CopyTo(clone, context, deep);
        return clone;
    }
}
