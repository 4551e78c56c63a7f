/*
 * Keeps an owner node's ContainerNode2 children, limited to the given element kinds or, when none
 * are given, to DefaultKinds, and keeps document-level tables in step with those children.
 * Inserting a dan or cli child attaches it to a bsv entry in the document's adkh() table, keyed by
 * zao() or wdz(); the entry is created if absent. Removing one detaches it and drops the entry
 * once its other side is also empty. Removal likewise unlinks ParentContainer and OwnerScope
 * children from their ScopedItem in adki(). Any child with an aeak() value is registered with
 * adko() on insert and unregistered on removal.
 */
using System.Collections.Generic;

internal sealed class ConnectorCollection : TypedNodeCollection<ContainerNode2>
{
  /// <summary>
  /// Filled by the static constructor and used only when the constructor receives an empty kinds
  /// array.
  /// </summary>
  private static readonly ElementKind[] DefaultKinds;

  /// <summary>
  /// Because kinds is a params array, a call that passes no kinds gets an empty array, and
  /// DefaultKinds is used instead.
  /// </summary>
  internal ConnectorCollection(TreeNode owner, params ElementKind[] kinds)
    : base(owner, kinds.Length == 0 ? DefaultKinds : kinds)
  {
  }

  static ConnectorCollection()
  {
    DefaultKinds = new ElementKind[]
    {
      ElementKind.Run,
      ElementKind.BookmarkStart,
      ElementKind.BookmarkEnd,
      ElementKind.CommentRangeStart,
      ElementKind.CommentRangeEnd,
      ElementKind.Shape,
      ElementKind.FieldStart,
      ElementKind.FieldSeparator,
      ElementKind.Picture,
      ElementKind.FieldEnd,
      ElementKind.Hyperlink,
      ElementKind.SmartTag,
      ElementKind.ContentControl,
      ElementKind.Break
    };
  }

  protected override void RemoveNodeAt(int index)
  {
    // All cleanup runs before base.RemoveNodeAt, while the node can still be read at this index.
    ContainerNode2 node = this[index];
    dan startMarker = node as dan;
    if (startMarker != null)
    {
      DocumentSource document = Owner().ebk();
      bsv marker = document.adkh().pmo(startMarker.zao());
      if (marker != null)
      {
        // This clears only the dan side of the entry. The entry is removed only if afzs() is also
        // null, so an entry still holding its cli partner survives.
        marker.sry((dan)null);
        if (marker.afzs() == null)
        {
          document.adkh().Remove(marker);
        }
      }
    }
    else
    {
      cli endMarker = node as cli;
      if (endMarker != null)
      {
        DocumentSource document = Owner().ebk();
        bsv marker = document.adkh().pmo(endMarker.wdz());
        if (marker != null)
        {
          marker.sry((cli)null);
          if (marker.afzr() == null)
          {
            document.adkh().Remove(marker);
          }
        }
      }
      else
      {
        ParentContainer container = node as ParentContainer;
        if (container != null)
        {
          ScopedItem scope = container.nvd();
          // The scope is touched only when it points back at this container; otherwise it belongs
          // to another node and is left alone.
          if (scope != null && scope.ahmf() == container)
          {
            scope.aagf((ParentContainer)null);
            if (scope.ahmg() == null)
            {
              // The scope is dropped from adki() only after both ahmf() and ahmg() are null.
              Owner().ebk().adki().Remove(scope);
            }
          }
        }
        else
        {
          OwnerScope ownerScope = node as OwnerScope;
          if (ownerScope != null)
          {
            ScopedItem scope = ownerScope.kus();
            if (scope != null && scope.ahmg() == ownerScope)
            {
              scope.aagf((OwnerScope)null);
              if (scope.ahmf() == null)
              {
                Owner().ebk().adki().Remove(scope);
              }
            }
          }
        }
      }
    }
    // The adko registration is undone before the base removal, mirroring InsertNode; the link
    // stays on the node, so a later reinsert registers it again.
    if (node.aeak() != null)
    {
      node.ebk().adko().tqy(node.aeak());
    }
    base.RemoveNodeAt(index);
  }

  protected override void InsertNode(int index, TreeNode node)
  {
    ContainerNode2 child = (ContainerNode2)node;
    if (child is dan)
    {
      dan startMarker = (dan)child;
      DocumentSource document = Owner().ebk();
      // The dan and cli children share one bsv per key. For example, inserting a dan and then a
      // cli with the same key fills both sides of a single entry, and removing both later deletes
      // it.
      bsv marker = document.adkh().pmo(startMarker.zao());
      if (marker == null)
      {
        marker = new bsv(startMarker.zao());
        ((ICollection<bsv>)document.adkh()).Add(marker);
      }
      marker.sry(startMarker);
    }
    else if (child is cli)
    {
      cli endMarker = (cli)child;
      DocumentSource document = Owner().ebk();
      bsv marker = document.adkh().pmo(endMarker.wdz());
      if (marker == null)
      {
        marker = new bsv(endMarker.wdz());
        ((ICollection<bsv>)document.adkh()).Add(marker);
      }
      marker.sry(endMarker);
    }
    else if (child is ShapeElement && (child as ShapeElement).aejs() is ShapeGeometry)
    {
      ShapeElement shape = (ShapeElement)child;
      // Each insert of such a shape gives it a fresh bhp built from aejs().ahlr().
      shape.lmw(new bhp(shape.aejs().ahlr()));
    }
    if (child.aeak() != null)
    {
      child.ebk().adko().tqw(child.aeak());
    }
    base.InsertNode(index, node);
  }

  internal override InsertResult BuildQuery(TreeNode node, AxisSelector selector)
  {
    if (Count > 0)
    {
      // A non-empty collection leaves the query to the base class.
      return base.BuildQuery(node, selector);
    }
    // An empty collection adopts a ContainerNode2 directly: ebk(null) clears the node's previous
    // collection before Add. Any other node type is passed to the owner's ebm.
    if (node is ContainerNode2)
    {
      node.ebk((NodeCollection)null);
      Add((ContainerNode2)node);
      return node.ebj();
    }
    return Owner().ebm(node, selector);
  }
}
