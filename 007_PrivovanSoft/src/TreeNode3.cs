/*
 * A tree node whose Name is kept in a PropertyStore. Its children are collected from the owner of
 * the enclosing PropertyBag3, not from the node itself.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class TreeNode3 : NodeBase3, It, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public TreeNode3(DocumentContext document, string prefix = null) : base(document, KeyNames.W, prefix, (ElementFlags2)0u)
	{
	}

	public string Name
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.Z);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Z, value, false);
		}
	}

	public IEnumerable<CompletionOption> GetChildren()
	{
		IMeasurable owner = TreeExtensions.Z<PropertyBag3>((CompletionOption)this)?.u;
		if (owner != null)
		{
			List<CompletionOption> children = new List<CompletionOption>();
			foreach (CompletionOption child in ((CompletionOption)owner).C)
			{
				// A child is kept only when GetOwner yields this node. Nested TreeNode3 children
				// are replaced by their own children, which flattens the result.
				if (ReferenceEquals(GetOwner(child), this))
				{
					TreeNode3 nested = child as TreeNode3;
					if (nested != null)
					{
						children.AddRange(nested.GetChildren());
					}
					else
					{
						children.Add(child);
					}
				}
			}
			return children;
		}
		// With no enclosing PropertyBag3, or no owner for it, no children are reported.
		return Enumerable.Empty<CompletionOption>();
	}

	private static IMeasurable GetOwner(CompletionOption node)
	{
		ElementKind kind = node.m;
		if (kind == (ElementKind)1)
		{
			return ((IMeasurable)node).m;
		}
		if (kind == (ElementKind)3)
		{
			return ((SplittableText)node).u;
		}
		// Nodes of any kind other than 1 or 3 have no owner and never appear in GetChildren.
		return null;
	}
}
