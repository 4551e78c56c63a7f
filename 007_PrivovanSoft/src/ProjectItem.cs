/*
 * Node whose name, description, path and comment live in a shared property store under their own
 * keys rather than in fields. A page counter made from the context is bound to a URI built from
 * the name once entries are applied, and Value exposes an operation taken from that counter.
 */
using System.Runtime.CompilerServices;

internal sealed class ProjectItem : NodeBase3, IFileNamed, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IChangeTracker
{
	private readonly PageCounter pageCounter;

	public ProjectItem(DocumentContext context, string name = null)
		: base(context, KeyNames.K, name, ElementFlags2.C)
	{
		pageCounter = new PageCounter(context.DSFgZ());
	}

	[SpecialName]
	public AsyncOperation Value()
	{
		return pageCounter?.I7FgZ();
	}

	[SpecialName]
	public string Name()
	{
		return PropertyStore.Z(this, PropertyKeys.i);
	}

	[SpecialName]
	public void Name(string value)
	{
		PropertyStore.Z(this, PropertyKeys.i, value, false);
	}

	[SpecialName]
	public string Description4()
	{
		return PropertyStore.Z(this, PropertyKeys.x);
	}

	[SpecialName]
	public void Description4(string value)
	{
		PropertyStore.Z(this, PropertyKeys.x, value, false);
	}

	[SpecialName]
	public string Path()
	{
		return PropertyStore.Z(this, PropertyKeys.V);
	}

	[SpecialName]
	public void Path(string value)
	{
		PropertyStore.Z(this, PropertyKeys.V, value, false);
	}

	[SpecialName]
	public string Comment()
	{
		return PropertyStore.Z(this, PropertyKeys.f);
	}

	[SpecialName]
	public void Comment(string value)
	{
		PropertyStore.Z(this, PropertyKeys.f, value, false);
	}

	internal override void ApplyEntries()
	{
		// Base entries are applied first so that the name read below reflects them.
		base.ApplyEntries();
		NotifyChanged(PropertyStore.Z(this, PropertyKeys.i));
	}

	internal void NotifyChanged(string value)
	{
		if (value != null)
		{
			// The URI is built from the stored name, not from the passed value, which only decides
			// whether binding happens at all.
			ParsedUri uri = new ParsedUri(Name());
			PropertyStore.Z(this, (BindingTarget)pageCounter, uri);
		}
	}
}
