/*
 * Abstract layout node with a fixed Document4 key, previous and next sibling links, and optional
 * ElementList content; subclasses make children through CreateChild. ContentHandle and Refresh
 * forward to the content's owner and do nothing while content is null. Each sibling setter changes
 * one link only, so keeping both directions consistent is left to the caller.
 */
using System.Collections.Generic;

internal abstract partial class LayoutNode3
{
	private readonly Document4 key;
	private LayoutNode3 previousSibling;
	private LayoutNode3 nextSibling;
	private ElementList content;

	internal abstract LayoutNode3 CreateChild(Document4 document);
	private protected LayoutNode3(Document4 key)
	{
		this.key = key;
	}
	internal Document4 Key()
	{
		return key;
	}
	public ChartLayout ContentHandle()
	{
		return Content()?.GetOwner();
	}
	public ElementList Content()
	{
		return content;
	}
	internal void Content(ElementList content)
	{
		this.content = content;
	}
	public LayoutNode3 PreviousSibling()
	{
		return this.previousSibling;
	}
	internal void PreviousSibling(LayoutNode3 node)
	{
		this.previousSibling = node;
	}
	public LayoutNode3 NextSibling()
	{
		return this.nextSibling;
	}
	internal void NextSibling(LayoutNode3 node)
	{
		this.nextSibling = node;
	}
	internal virtual void Refresh()
	{
		Content()?.GetOwner().Refresh();
	}
	internal IEnumerable<LayoutNode3> Descendants(bool includeSelf)
	{
		return new ChildScopeEnumerator(-2)
		{
			source = this,
			includeSelfParameter = includeSelf
		};
	}
}
