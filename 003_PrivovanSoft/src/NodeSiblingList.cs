/// <summary>
/// Keeps an ordered, doubly linked chain of TreeNode items whose links are stored in dictionary
/// entries rather than in fields. The owner's dictionary holds the two end nodes under ifk and iki.
/// Each member node holds its container under iqh and its neighbours under irp and inr. The owner
/// is reached only through the three delegates, so it can be absent until a first insert creates
/// it, and it is cleared when the last node is unlinked. Enumeration starts at the ifk end and
/// follows ajtr, and every insert or unlink ends by calling ajtu on the owner.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
sealed class NodeSiblingList : ListBase<TreeNode> {
	private readonly System.Func<TreeNode> getOwner;
	/// <summary>
	/// Called by AppendNode and PrependNode only when getOwner yields null, so that a first insert
	/// can create the owner.
	/// </summary>
	private readonly System.Func<TreeNode> createOwner;
	/// <summary>
	/// Invoked by Unlink when the node being removed is the only one left; ifk and iki are not
	/// cleared one by one in that case.
	/// </summary>
	private readonly System.Action clearOwner;
	internal NodeSiblingList(System.Func<TreeNode> getOwner, System.Func<TreeNode> createOwner, System.Action clearOwner) { this.getOwner = getOwner; this.createOwner = createOwner; this.clearOwner = clearOwner; }
	internal TreeNode HeadNode() { return getOwner(); }
	[System.Runtime.CompilerServices.SpecialName]
	internal override ParentedNode ResolveContainer() { TreeNode owner = getOwner(); return owner == null ? null : PropertyAccess.mfh(owner); }
	/// <summary>
	/// Counts by walking the whole chain, so each call takes time proportional to the chain's
	/// length.
	/// </summary>
	private protected override int GetCount() { return System.Linq.Enumerable.Count(EnumerateSiblings()); }
	private protected override bool IsReadOnlyValue() { return false; }
	/// <summary>
	/// Reads ifk, the end whose jhv neighbour is null, where enumeration begins. It returns null if
	/// the owner is missing, is not a ChainedHashMap, or lacks the entry.
	/// </summary>
	public TreeNode LastNode()
	{
		ParentedNode container = ResolveContainer();
		if (container is ChainedHashMap)
		{
			ChainedHashMap node = PropertyLookup.acds((ChainedHashMap)container, PropertyKey.ifk, true, ValueKind.Dictionary) as ChainedHashMap;
			return node == null ? null : TreeNode.jht(node);
		}
		return null;
	}
	/// <summary>
	/// Reads iki, the opposite end, whose ajtr neighbour is null and where enumeration stops.
	/// </summary>
	public TreeNode FirstNode()
	{
		ParentedNode container = ResolveContainer();
		if (container is ChainedHashMap)
		{
			ChainedHashMap node = PropertyLookup.acds((ChainedHashMap)container, PropertyKey.iki, true, ValueKind.Dictionary) as ChainedHashMap;
			return node == null ? null : TreeNode.jht(node);
		}
		return null;
	}
	private protected override System.Collections.Generic.IEnumerable<TreeNode> EnumerateSiblings()
	{
		TreeNode node = LastNode();
		// The ymt value is captured once, and a later step that finds a different value throws
		// instead of walking a changed chain.
		int version = ymt;
		while (node != null)
		{
			if (version != ymt) throw ExceptionFactory.aksj();
			yield return node;
			node = node.ajtr();
		}
	}
	/// <summary>
	/// An add through the list interface goes to the iki end, so the new item is enumerated last.
	/// </summary>
	private protected override void AppendItem(TreeNode item) { PrependNode(item); }
	/// <summary>
	/// Index 0 goes through AppendNode, which puts the item at the ifk end. Any other index puts
	/// the item just ahead of the current occupant so that it takes that index; for chain A,B,C,
	/// index 1 gives A,X,B,C.
	/// </summary>
	private protected override void InsertNode(int index, TreeNode item) { if(index == 0) { AppendNode(item); return; } InsertAfter(this[index], item); }
	private void Unlink(TreeNode node) {
		ChainedHashMap container = (ChainedHashMap)ResolveContainer();
		TreeNode previous = node.jhv();
		TreeNode next = node.ajtr();
		if(previous == null) {
			// A node with no predecessor is the ifk end, so its successor loses irp and becomes
			// the new ifk. If there is no successor either, the whole owner is cleared.
			if(next == null) clearOwner(); else { PropertyAccess.mfh(next).Remove(PropertyKey.irp); container[PropertyKey.ifk] = PropertyAccess.mfh(next).GetContainerOrWrap(true); }
		} else if(next == null) { PropertyAccess.mfh(previous).Remove(PropertyKey.inr); container[PropertyKey.iki] = PropertyAccess.mfh(previous).GetContainerOrWrap(true); } else { PropertyAccess.mfh(previous)[PropertyKey.inr] = PropertyAccess.mfh(next).GetContainerOrWrap(true); PropertyAccess.mfh(next)[PropertyKey.irp] = PropertyAccess.mfh(previous).GetContainerOrWrap(true); }
		// Drops the node's own iqh, irp and inr so that it no longer counts as a member; the
		// insert methods reject any item that still has iqh.
		ChainedHashMap entries = PropertyAccess.mfh(node);
		entries.Remove(PropertyKey.iqh);
		entries.Remove(PropertyKey.irp);
		entries.Remove(PropertyKey.inr);
		// Unlike the insert methods, this step tolerates getOwner returning null.
		HeadNode()?.ajtu();
	}
	private protected override void RemoveNodeAt(int index) { Unlink(this[index]); }
	/// <summary>
	/// Links item directly on the ajtr side of anchor, between anchor and its current ajtr
	/// neighbour; with A,B enumerated, InsertBefore(A, X) gives A,X,B.
	/// </summary>
	public void InsertBefore(TreeNode anchor, TreeNode item) {
		if(anchor == null) throw new System.ArgumentNullException(Messages.qrh(-835441693));
		if(item == null) throw new System.ArgumentNullException(Messages.qrh(-835441684));
		ChainedHashMap owner = PropertyLookup.acds(PropertyAccess.mfh(anchor), PropertyKey.iqh, true, ValueKind.Dictionary) as ChainedHashMap;
		// anchor must belong to this chain, which is checked by its iqh entry matching the
		// resolved container.
		if(owner == null || (ParentedNode)owner != ResolveContainer()) throw ExceptionFactory.aksb(new object[] { Messages.qrh(-835442151), Messages.qrh(-835442168) });
		// item must not be in any chain, which is checked by the presence of iqh.
		if(PropertyAccess.mfh(item).ContainsKey(PropertyKey.iqh)) throw ExceptionFactory.aksa(new object[] { Messages.qrh(-835442151), Messages.qrh(-835442168) });
		ChainedHashMap container = (ChainedHashMap)ResolveContainer();
		TreeNode next = anchor.ajtr();
		PropertyAccess.mfh(item)[PropertyKey.iqh] = container.GetContainerOrWrap(true);
		// When anchor is the iki end, item becomes the new iki end, and any stale inr on item is
		// removed so that it has no successor.
		if(next == null) {
			PropertyAccess.mfh(anchor)[PropertyKey.inr] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
			PropertyAccess.mfh(item)[PropertyKey.irp] = PropertyAccess.mfh(anchor).GetContainerOrWrap(true);
			PropertyAccess.mfh(item).Remove(PropertyKey.inr);
			container[PropertyKey.iki] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
		} else {
			// Rewrites four links so that both directions agree: item points to next and to
			// anchor, and each of them points back to item.
			PropertyAccess.mfh(item)[PropertyKey.inr] = PropertyAccess.mfh(next).GetContainerOrWrap(true);
			PropertyAccess.mfh(next)[PropertyKey.irp] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
			PropertyAccess.mfh(anchor)[PropertyKey.inr] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
			PropertyAccess.mfh(item)[PropertyKey.irp] = PropertyAccess.mfh(anchor).GetContainerOrWrap(true);
		}
		HeadNode().ajtu();
	}
	public TreeNode InsertNamedBefore(TreeNode anchor, string name) { TreeNode node = TreeNode.ajtv(); node.jhu(name); InsertBefore(anchor, node); return node; }
	/// <summary>
	/// Mirrors InsertBefore on the jhv side by placing item between anchor's predecessor and
	/// anchor. With A,B enumerated, InsertAfter(B, X) gives A,X,B, and with no predecessor item
	/// becomes the new ifk end.
	/// </summary>
	public void InsertAfter(TreeNode anchor, TreeNode item) {
		if(anchor == null) throw new System.ArgumentNullException(Messages.qrh(-835442139));
		if(item == null) throw new System.ArgumentNullException(Messages.qrh(-835442130));
		ChainedHashMap owner = PropertyLookup.acds(PropertyAccess.mfh(anchor), PropertyKey.iqh, true, ValueKind.Dictionary) as ChainedHashMap;
		if(owner == null || (ParentedNode)owner != ResolveContainer()) throw ExceptionFactory.aksb(new object[] { Messages.qrh(-835442151), Messages.qrh(-835442168) });
		if(PropertyAccess.mfh(item).ContainsKey(PropertyKey.iqh)) throw ExceptionFactory.aksa(new object[] { Messages.qrh(-835442151), Messages.qrh(-835442168) });
		ChainedHashMap container = (ChainedHashMap)ResolveContainer();
		TreeNode previous = anchor.jhv();
		PropertyAccess.mfh(item)[PropertyKey.iqh] = container.GetContainerOrWrap(true);
		if(previous == null) {
			PropertyAccess.mfh(anchor)[PropertyKey.irp] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
			PropertyAccess.mfh(item)[PropertyKey.inr] = PropertyAccess.mfh(anchor).GetContainerOrWrap(true);
			PropertyAccess.mfh(item).Remove(PropertyKey.irp);
			container[PropertyKey.ifk] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
		} else {
			PropertyAccess.mfh(item)[PropertyKey.irp] = PropertyAccess.mfh(previous).GetContainerOrWrap(true);
			PropertyAccess.mfh(previous)[PropertyKey.inr] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
			PropertyAccess.mfh(anchor)[PropertyKey.irp] = PropertyAccess.mfh(item).GetContainerOrWrap(true);
			PropertyAccess.mfh(item)[PropertyKey.inr] = PropertyAccess.mfh(anchor).GetContainerOrWrap(true);
		}
		HeadNode().ajtu();
	}
	public TreeNode InsertNamedAfter(TreeNode anchor, string name) { TreeNode node = TreeNode.ajtv(); node.jhu(name); InsertAfter(anchor, node); return node; }
	/// <summary>
	/// On an empty chain the item becomes both ifk and iki with its own links cleared. Otherwise it
	/// is linked ahead of the ifk node, so it is enumerated first.
	/// </summary>
	public void AppendNode(TreeNode item) { if(item == null) throw new System.ArgumentNullException(Messages.qrh(-835442085)); if(PropertyAccess.mfh(item).ContainsKey(PropertyKey.iqh)) throw ExceptionFactory.aksa(new object[] { Messages.qrh(-835442151), Messages.qrh(-835442168) }); TreeNode owner = getOwner(); if(owner == null) { owner = createOwner(); } ChainedHashMap container = PropertyAccess.mfh(owner); if(LastNode() == null) { ChainedHashMap entries = PropertyAccess.mfh(item); entries[PropertyKey.iqh] = container.GetContainerOrWrap(true); entries.Remove(PropertyKey.irp); entries.Remove(PropertyKey.inr); container[PropertyKey.ifk] = entries.GetContainerOrWrap(true); container[PropertyKey.iki] = entries.GetContainerOrWrap(true); HeadNode().ajtu(); } else InsertAfter(LastNode(), item); }
	public TreeNode AppendNamedNode(string name) { TreeNode node = TreeNode.ajtv(); node.jhu(name); AppendNode(node); return node; }
	/// <summary>
	/// Counterpart of AppendNode at the iki end, so the item is enumerated last.
	/// </summary>
	public void PrependNode(TreeNode item) { if(item == null) throw new System.ArgumentNullException(Messages.qrh(-835442108)); if(PropertyAccess.mfh(item).ContainsKey(PropertyKey.iqh)) throw ExceptionFactory.aksa(new object[] { Messages.qrh(-835442151), Messages.qrh(-835442168) }); TreeNode owner = getOwner(); if(owner == null) { owner = createOwner(); } ChainedHashMap container = PropertyAccess.mfh(owner); if(FirstNode() == null) { ChainedHashMap entries = PropertyAccess.mfh(item); entries[PropertyKey.iqh] = container.GetContainerOrWrap(true); entries.Remove(PropertyKey.irp); entries.Remove(PropertyKey.inr); container[PropertyKey.ifk] = entries.GetContainerOrWrap(true); container[PropertyKey.iki] = entries.GetContainerOrWrap(true); HeadNode().ajtu(); } else InsertBefore(FirstNode(), item); }
	public TreeNode PrependNamedNode(string name) { TreeNode node = TreeNode.ajtv(); node.jhu(name); PrependNode(node); return node; }
	/// <summary>
	/// Throws through akrw on an empty chain; otherwise unlinks the ifk end, which is the first
	/// node enumerated.
	/// </summary>
	public void RemoveLastNode() { if(LastNode() == null) throw ExceptionFactory.akrw(new object[] { Messages.qrh(-835442168) }); Unlink(LastNode()); }
	/// <summary>
	/// Same as RemoveLastNode, but for the iki end, which is the last node enumerated.
	/// </summary>
	public void RemoveFirstNode() { if(FirstNode() == null) throw ExceptionFactory.akrw(new object[] { Messages.qrh(-835442168) }); Unlink(FirstNode()); }
}
