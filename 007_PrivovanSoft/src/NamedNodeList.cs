/*
 * Holds the attribute nodes of one owner node, finds an attribute by key and refuses to insert a
 * second attribute whose key is already present.
 */
using System;
using System.Linq;

internal sealed class NamedNodeList : TypedNodeCollection<AttributeItem>
{
	internal NamedNodeList(TreeNode owner) : base(owner, new ElementKind[]
		{
			ElementKind.Attribute
		})
	{
	}

	public AttributeItem this[PageKey key]
	{
		get
		{
			AttributeItem match = this.FirstOrDefault((AttributeItem item) => item.Key() == key);
			return match;
		}
	}

	protected override void InsertNode(int index, TreeNode node)
	{
		// The key lookup scans every stored item, so each insert costs time linear in the number
		// of attributes.
		if (this[(node as AttributeItem).Key()] != null)
		{
			throw new InvalidOperationException("Tag model can't contain identical tags.");
		}
		base.InsertNode(index, node);
	}
}
