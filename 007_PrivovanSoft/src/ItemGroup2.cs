/*
 * Holds the paragraphs, tables and content blocks of one header or footer slot inside a document
 * tree, with the slot kept in _slot. AsWc casts the parent owner to RootGroup, whose Groups() list
 * holds these nodes, and yields null for any other owner. Copies come in three forms: a plain copy
 * in the same DocumentModel, a copy that swaps the slot, and a fragment rebuilt in a resolver's
 * target model. Insertion sends content-like nodes into the item list and rejects unsupported node
 * types.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ItemGroup2: TreeNode2, ContainerNode4 {
  HeaderFooterSlot _slot;

  public ItemGroup2 (DocumentModel parser, HeaderFooterSlot slot): base (parser) {
    _slot = slot;
    // The item list is created with the paragraph, table and content-block kinds, whereas
    // RootGroup passes an empty kind array.
    _items = new ScopeList(this, new NodeKind[] {
      NodeKind.Paragraph, NodeKind.Table, NodeKind.ContentBlock });
  }
  public ItemGroup2(DocumentModel parser, HeaderFooterSlot slot, params ElementNode2[] items) : this(parser, slot)
  {
    foreach(ElementNode2 item in items) {
      Items().Add(item);
    }
  }
  public ItemGroup2(DocumentModel parser, HeaderFooterSlot slot, IEnumerable<ElementNode2> items): this(parser, slot)
  {
    foreach(ElementNode2 item in items) {
      Items().Add(item);
    }
  }
  public override NodeKind CreateRange()
  {
    return NodeKind.HeaderFooter;
  }
  public new KeyedItemList Context2()
  {
    return ParentCollection as KeyedItemList;
  }
  public ScopeList Items()
  {
    return _items;
  }
  IEnumerable<ChildCollection2> ContainerNode4.GetCollections()
  {
    return new ChildCollection2[] {_items};
  }
  public HeaderFooterSlot Mode()
  {
    return _slot;
  }
  private static bool IsSimpleSlot(HeaderFooterSlot slot)
  {
    // True only for the three header slots, so every footer slot and any other value gives false.
    return slot == HeaderFooterSlot.HeaderDefault ||
      slot == HeaderFooterSlot.HeaderFirst ||
      slot == HeaderFooterSlot.HeaderEven;
  }
  public bool IsSimpleMode()
  {
    return IsSimpleSlot(Mode());
  }
  public RootGroup AsWc()
  {
    return ParentOwner() as RootGroup;
  }

  protected override
    TreeNode2 CreateCopy(bool deep)
  {
    // The copy lives in the same DocumentModel as this node and keeps its slot; without deep it
    // has no items.
    ItemGroup2 r = new ItemGroup2(base.Context2(), Mode());

    if (deep) {
      foreach (ElementNode2 child in Items()) {
        r.Items().Add(child.Ancestors(true));
      }
    }
    return r;
  }
  public new ItemGroup2 Ancestors(bool deep)
  {
    return (ItemGroup2)CreateCopy(deep);
  }
  public ItemGroup2 WithMode(HeaderFooterSlot mode)
  {
    // Deep-copies first and then changes the slot on the copy only, so this node keeps its
    // original mode.
    ItemGroup2 r = Ancestors(true);

    r._slot = mode;
    return r;
  }
  internal override
    TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
  {
    // Built in the resolver's target model, and each child is converted through the same resolver
    // so references point into that model.
    ItemGroup2 r = new ItemGroup2(resolver.GetTarget(), Mode());

    if (deep) {
      foreach (ElementNode2 child in Items()) {
        r.Items().Add((ElementNode2)child.CreateFragment(resolver, true));
      }
    }
    return r;
  }

  internal
  override TextSelection InsertChild(TreeNode2 node, NodePosition ctxt)
  {
    // Another ItemGroup2 takes the base insertion path, content-like nodes go to the item list's
    // adjacent range, and every other type throws, whereas RootGroup moves such nodes instead.
    if (node is ItemGroup2) {
      return base.InsertChild(node, ctxt);
    }
    else if (node is NodeAxis || node is ElementNode2 ||
      node is GroupNode2 || node is ContainerNode) {
      return Items().GetAdjacentRange(node, ctxt);
    }
    else {
      throw new InvalidOperationException(EmbeddedStrings.GetString(-1351948902));
    }
  }
}
