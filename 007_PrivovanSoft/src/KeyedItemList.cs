/*
 * Keeps ItemGroup2 children of the HeaderFooter kind, at most one per HeaderFooterSlot. The slot
 * indexer returns null when no group matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class KeyedItemList : NodeCollection3<ItemGroup2> {
    internal KeyedItemList(TreeNode2 owner) : base(owner, new NodeKind[] { NodeKind.HeaderFooter }) {
    }

    public ItemGroup2 this[HeaderFooterSlot slot] {
        get {
            return ((IEnumerable<ItemGroup2>)this).FirstOrDefault((ItemGroup2 item) => item.Mode() == slot);
        }
    }

    protected override void InsertItem(int index, TreeNode2 item) {
        // Throws InvalidOperationException when a group with the same Mode is already present.
        if (this[(item as ItemGroup2).Mode()] != null) {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351948892));
        }
        base.InsertItem(index, item);
    }
}
