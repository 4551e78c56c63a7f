/*
 * Root container of a document tree. It holds body content in an item list created with an empty
 * kind array and header or footer groups in a KeyedItemList. It also owns a page setup and two
 * stroke styles that start as Clone() results of the numbering's primary and secondary styles.
 * Copies and fragments clone the setup and both styles, and with deep they also copy every item
 * and group. Insertion sends content-like nodes into the item list and moves all other non-root
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

internal sealed partial class RootGroup: TreeNode2, ContainerNode4 {
  PageSetup _pageSetup;
  StrokeStyle2 _strokeTransform;
  StrokeStyle2 _range;

  public RootGroup (DocumentModel parser): base (parser) {
    _items = new ScopeList(this, Array.Empty<NodeKind>());
    _pageSetup = new PageSetup();
    _strokeTransform = parser.GetNumbering().PrimaryStyle().Clone();
    _range = parser.GetNumbering().SecondaryStyle().Clone();
    _groups = new KeyedItemList(this);
  }
  public RootGroup(DocumentModel parser, params ElementNode2[] items) : this(parser)
  {
    foreach(ElementNode2 item in items) {
      Items().Add(item);
    }
  }
  public RootGroup(DocumentModel parser, IEnumerable<ElementNode2> items): this(parser)
  {
    foreach(ElementNode2 item in items) {
      Items().Add(item);
    }
  }
  public override NodeKind CreateRange()
  {
    return NodeKind.Pages;
  }
  public new ChildCollection Context2()
  {
    return ParentCollection as ChildCollection;
  }

  public ScopeList Items()
  {
    return _items;
  }
  public PageSetup FillStyleValue()
  {
    return _pageSetup;
  }
  public void SetFillStyleValue(PageSetup birr)
  {
    // Null throws. The new setup's Owner is set to this node before it replaces the old one, whose
    // Owner is left as it was.
    if (birr == null) {
      throw new ArgumentNullException();
    }
    birr.Owner = this;
    _pageSetup = birr;
  }
  public StrokeStyle2 StrokeTransform()
  {
    return _strokeTransform;
  }
  internal void SetStrokeTransform(StrokeStyle2 fnDims)
  {
    // Unlike SetFillStyleValue, these internal setters neither check for null nor clone.
    _strokeTransform = fnDims;
  }
  public new StrokeStyle2 Range()
  {
    return _range;
  }
  internal void SetRange(StrokeStyle2 Dims)
  {
    _range = Dims;
  }

  public KeyedItemList Groups()
  {
    return _groups;
  }

  internal
  override TextSelection InsertChild(TreeNode2 node, NodePosition ctxt)
  {
    // Another RootGroup takes the base path, content-like nodes go to the item list, and anything
    // else is moved, whereas ItemGroup2 throws in that case.
    if (node is RootGroup) {
      return base.InsertChild(node, ctxt);
    }
    else if (node is NodeAxis || node is ElementNode2 ||
      node is GroupNode2 || node is ContainerNode) {
      return Items().GetAdjacentRange(node, ctxt);
    }
    else {
      return this.MoveChild(node, ctxt);
    }
  }

  protected sealed override
    TreeNode2 CreateCopy(bool deep)
  {
    RootGroup r = new RootGroup(base.Context2());

    // Going through SetFillStyleValue makes the copy the Owner of its cloned setup; the styles are
    // assigned directly.
    r.SetFillStyleValue(FillStyleValue().Clone());
    r._strokeTransform = StrokeTransform().Clone();
    r._range = Range().Clone();
    if (deep) {
      foreach (ElementNode2 child in Items()) {
        r.Items().Add((ElementNode2)child.Ancestors(true));
      }
      // A deep copy also copies the header and footer groups, not only the body items.
      foreach (ItemGroup2 group in Groups()) {
        r.Groups().Add((ItemGroup2)group.Ancestors(true));
      }
    }
    return r;
  }
  public new RootGroup Ancestors(bool deep)
  {
    return (RootGroup)CreateCopy(deep);
  }
  internal override
    TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
  {
    // Same as CreateCopy, but built in the resolver's target model, with children and groups
    // converted through the resolver.
    RootGroup r = new RootGroup(resolver.GetTarget());

    r.SetFillStyleValue(FillStyleValue().Clone());
    r._strokeTransform = StrokeTransform().Clone();
    r._range = Range().Clone();
    if (deep) {
      foreach (ElementNode2 child in Items()) {
        r.Items().Add((ElementNode2)child.CreateFragment(resolver, true));
      }
      foreach (ItemGroup2 group in Groups()) {
        r.Groups().Add((ItemGroup2)group.CreateFragment(resolver, true));
      }
    }
    return r;
  }

  IEnumerable<ChildCollection2> ContainerNode4.GetCollections()
  {
    // Items come before groups.
    return new ChildCollection2[] {_items, _groups};
  }
}
