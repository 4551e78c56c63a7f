/*
 * Generic container element that keeps its tag name, id, class name and inline style text as plain
 * fields. It reports no attributes, no rules, and null for every attribute or style value. Sibling
 * lookups find this instance among its parent's children by reference and return the nearest
 * CallOptions neighbor in one direction. Child edits go through ArrayHelper, and CloneInto
 * rebuilds the element from its tag name before copying its fields.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class StyledElement : ContainerBase, INamedElement, IElement, IBorderable, IContainer, IChildCollection
{
	private string id;
	private string className;
	private string styleText;
	private string tagName;

	internal StyledElement(ContainerContext context, string name)
		: base(context, name, ElementKind2.Styled, ElementFlags.None)
	{
		// Id and class name start empty, while the style text stays null until it is set.
		tagName = name;
		SetId(string.Empty);
		SetClassName(string.Empty);
	}

	public CallOptions GetPreviousSibling()
	{
		ContainerBase parent = GetParent();
		if (parent != null)
		{
			var children = parent.GetChildNodes();
			bool found = false;
			// Scans from the end. After this instance is met, the first CallOptions child is
			// returned and other children are skipped: with children [A, B, this] where only A is
			// CallOptions, the result is A. No parent, or no match, gives null.
			for (int i = children.GetCount() - 1; i >= 0; i--)
			{
				if (ReferenceEquals(children[i], this))
					found = true;
				else if (found && children[i] is CallOptions sibling)
					return sibling;
			}
		}
		return null;
	}

	public CallOptions GetNextSibling()
	{
		ContainerBase parent = GetParent();
		if (parent != null)
		{
			var children = parent.GetChildNodes();
			int count = children.GetCount();
			bool found = false;
			// The same scan runs forward, returning the nearest CallOptions child after this one.
			for (int i = 0; i < count; i++)
			{
				if (ReferenceEquals(children[i], this))
					found = true;
				else if (found && children[i] is CallOptions sibling)
					return sibling;
			}
		}
		return null;
	}

	public IEnumerable<IStyleRule> GetAttributes()
	{
		return Enumerable.Empty<IStyleRule>();
	}

	public IEnumerable<IStyleProperty> GetRules()
	{
		return Enumerable.Empty<IStyleProperty>();
	}

	/// <summary>
	/// The tag name is the name given at construction, which CloneInto relies on when it builds the
	/// copy.
	/// </summary>
	public string GetTagName()
	{
		return tagName;
	}

	public string GetId()
	{
		return id;
	}

	public void SetId(string value)
	{
		id = value;
	}

	public string GetClassName()
	{
		return className;
	}

	public void SetClassName(string value)
	{
		className = value;
	}

	public string GetStyleText()
	{
		return styleText;
	}

	public void SetStyleText(string value)
	{
		styleText = value;
	}

	public void AddChildren(params IElement[] items)
	{
		ArrayHelper.AddChildren(this, items);
	}

	public void InsertChildren(params IElement[] items)
	{
		ArrayHelper.InsertChildren(this, items);
	}

	public void ReplaceChildren(params IElement[] items)
	{
		ArrayHelper.ReplaceChildren(this, items);
	}

	public void RemoveFromParent()
	{
		ArrayHelper.RemoveFromParent(this);
	}

	public override ContainerBase CloneInto(ContainerContext context, bool deep)
	{
		// The copy gets the tag name, id, class name and style text before CopyTo runs with the
		// same context and deep flag.
		StyledElement clone = new StyledElement(context, GetTagName());
		clone.SetId(GetId());
		clone.SetClassName(GetClassName());
		clone.SetStyleText(GetStyleText());
		CopyTo(clone, context, deep);
		return clone;
	}

	protected override string GetAttributeValue(string name)
	{
		// Returns null for every name, as GetStyleValue does.
		return null;
	}

	protected override string GetStyleValue(string name)
	{
		return null;
	}
}
