/*
 * A document-flagged node: the constructor adds ElementFlags2.IsDocument to the caller's flags and
 * fixes the name scope to NameScopes.KeySix. Cloning resolves a fresh node through a resolver
 * taken from the style sheet, then copies this node's state into it.
 */
using System;

internal class DocumentNode : NodeBase
{
	public DocumentNode(DocumentContext context, string name, string prefix = null, ElementFlags2 flags = default(ElementFlags2)) : base(context, name, prefix, NameScopes.KeySix, flags | ElementFlags2.IsDocument)
	{
	}

	public override IMeasurable CreateChild(string name)
	{
		return PropertyStore.mth(this, name);
	}

	public override ContainerNode3 CloneNode(DocumentContext context, bool deep)
	{
		// The resolver gets this node's prefix and resolved scope but default flags, not this
		// node's flags.
		DocumentNode clone = HostExtensions.GetEncoding<IPropertyResolver<DocumentContext, DocumentNode>>(this.GetStyleSheet()).Resolve(context, this.NamePrefix(), this.ResolvedScope(), default(ElementFlags2));
		this.CopyTo(clone, context, deep);
		return clone;
	}
}
