/*
 * Builds nodes in the KeyFive name scope, with one extra flag bit added to any flags the caller
 * passes. Children are made through PropertyStore, and a clone is resolved from the style sheet's
 * resolver with this node's prefix and scope, then filled through CopyTo.
 */
using System;
internal class ContainerShape : NodeBase, IShapeMarker, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor {
	public ContainerShape(DocumentContext context, string name, string prefix = null, ElementFlags2 flags = (ElementFlags2)0u) : base(context, name, prefix, NameScopes.KeyFive, flags | (ElementFlags2)16777216u) {
	}
	public override IMeasurable CreateChild(string name) {
		return PropertyStore.mth(this, name);
	}
	public override ContainerNode3 CloneNode(DocumentContext context, bool deep) {
		ContainerShape clone = HostExtensions.GetEncoding<IPropertyResolver<DocumentContext, ContainerShape>>(this.GetStyleSheet()).Resolve(context, this.NamePrefix(), base.ResolvedScope(), (ElementFlags2)0u);
		this.CopyTo(clone, context, deep);
		return clone;
	}
}
