/*
 * Holds the inline children of a TreeNode2 and keeps document-level registries in step as nodes
 * enter and leave. An inserted image or bookmark is recorded in a name-keyed ResourceReference in
 * the document settings. Removing one clears its slot and drops the entry once both its image and
 * bookmark slots are empty. Removing a BookmarkStart or ReferenceNode unlinks it from its
 * ScopeNode and drops the scope from the styles once both ends are gone. Bookmark info joins or
 * leaves the revision log, and registry work runs before the base insert or remove.
 */
using System.Collections.Generic;

internal sealed class LinkCollection : NodeCollection3<NodeAxis>
{
    /// <summary>
    /// An empty kinds array falls back to DefaultKinds, so new LinkCollection(parent) accepts the
    /// fourteen kinds listed in the static constructor.
    /// </summary>
    internal LinkCollection(TreeNode2 parent, params NodeKind[] kinds) : base(parent, (kinds.Length == 0) ? LinkCollection.DefaultKinds : kinds)
    {
    }

    /// <summary>
    /// The static constructor fills DefaultKinds before any instance constructor can read it.
    /// </summary>
    static LinkCollection()
    {
        LinkCollection.DefaultKinds = new NodeKind[]
        {
            NodeKind.Inline,
            NodeKind.Run,
            NodeKind.SpecialCharacter,
            NodeKind.FieldStart,
            NodeKind.FieldSeparator,
            NodeKind.FieldEnd,
            NodeKind.Picture,
            NodeKind.Shape,
            NodeKind.Hyperlink,
            NodeKind.BookmarkStart,
            NodeKind.BookmarkEnd,
            NodeKind.CommentStart,
            NodeKind.CommentEnd,
            NodeKind.Footnote
        };
    }

    protected override void RemoveItem(int index)
    {
        // The item is read before base.RemoveItem so its owner's document is still reachable for
        // cleanup.
        NodeAxis item = this[index];
        ImageReference image = item as ImageReference;
        if (image != null)
        {
            DocumentModel document = this.GetOwner().Context2();
            ResourceReference reference = document.GetSettings().Find(image.GetName());
            // An image and a bookmark with the same name share one entry, and the entry goes only
            // when both slots are empty. For example, removing image X while a bookmark X remains
            // leaves the entry holding only the bookmark.
            if (reference != null)
            {
                reference.SetImage(null);
                if (reference.GetBookmark() == null)
                {
                    document.GetSettings().Remove(reference);
                }
            }
        }
        else
        {
            BookmarkNode bookmark = item as BookmarkNode;
            if (bookmark != null)
            {
                DocumentModel document2 = this.GetOwner().Context2();
                ResourceReference reference2 = document2.GetSettings().Find(bookmark.GetName());
                if (reference2 != null)
                {
                    reference2.SetBookmark(null);
                    if (reference2.GetImage() == null)
                    {
                        document2.GetSettings().Remove(reference2);
                    }
                }
            }
            else
            {
                BookmarkStart start = item as BookmarkStart;
                if (start != null)
                {
                    ScopeNode scope = start.GetScope();
                    // The scope is unlinked only if it still points at this start, so a scope tied
                    // to another start is left alone. It is removed from the styles once its end
                    // link is null too.
                    if (scope != null && scope.GetMetadata() == start)
                    {
                        scope.SetMetadata(null);
                        if (scope.GetContext() == null)
                        {
                            this.GetOwner().Context2().GetStyles().Remove(scope);
                        }
                    }
                }
                else
                {
                    ReferenceNode end = item as ReferenceNode;
                    if (end != null)
                    {
                        ScopeNode scope2 = end.Context2();
                        // This mirrors the start case: the end link is cleared only if it matches
                        // this node, and the scope goes once its start link is also null.
                        if (scope2 != null && scope2.GetContext() == end)
                        {
                            scope2.SetContext(null);
                            if (scope2.GetMetadata() == null)
                            {
                                this.GetOwner().Context2().GetStyles().Remove(scope2);
                            }
                        }
                    }
                }
            }
        }
        // After this the node carries no bookmark info, so inserting it again adds nothing to the
        // revision log.
        if (item.GetBookmarkInfo() != null)
        {
            ((TreeNode2)item).Context2().GetRevisionLog().Remove(item.GetBookmarkInfo());
            item.SetBookmarkInfo(null);
        }
        base.RemoveItem(index);
    }

    protected override void InsertItem(int index, TreeNode2 node)
    {
        NodeAxis item = (NodeAxis)node;
        // Insertion finds the name-keyed entry or creates and registers it, then fills the image
        // slot. This is the counterpart of the removal branch.
        if (item is ImageReference)
        {
            ImageReference image = (ImageReference)item;
            DocumentModel document = this.GetOwner().Context2();
            ResourceReference reference = document.GetSettings().Find(image.GetName());
            if (reference == null)
            {
                reference = new ResourceReference(image.GetName());
                ((ICollection<ResourceReference>)document.GetSettings()).Add(reference);
            }
            reference.SetImage(image);
        }
        else if (item is BookmarkNode)
        {
            BookmarkNode bookmark = (BookmarkNode)item;
            DocumentModel document2 = this.GetOwner().Context2();
            ResourceReference reference2 = document2.GetSettings().Find(bookmark.GetName());
            if (reference2 == null)
            {
                reference2 = new ResourceReference(bookmark.GetName());
                ((ICollection<ResourceReference>)document2.GetSettings()).Add(reference2);
            }
            reference2.SetBookmark(bookmark);
        }
        else
        {
            // A shape owned by a ReferencePair gets a new SizeGeometry owner built from the pair's
            // Source.
            SceneNode2 shape = item as SceneNode2;
            if (shape != null)
            {
                ReferencePair pair = shape.GetOwner() as ReferencePair;
                if (pair != null)
                {
                    shape.SetOwner(new SizeGeometry(pair.Source()));
                }
            }
        }
        if (item.GetBookmarkInfo() != null)
        {
            ((TreeNode2)item).Context2().GetRevisionLog().Add(item.GetBookmarkInfo());
        }
        // The base insert runs last, after all the registry updates.
        base.InsertItem(index, node);
    }

    internal override TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position)
    {
        // A non-empty collection lets the base class find the range. An empty one adds a NodeAxis
        // node directly, clearing its parent first, and returns that node's range. Any other node
        // goes to the owner's InsertChild.
        if (this.Count > 0)
        {
            return base.GetAdjacentRange(node, position);
        }
        if (node is NodeAxis)
        {
            node.SetParent(null);
            this.Add((NodeAxis)node);
            return node.Range();
        }
        return this.GetOwner().InsertChild(node, position);
    }

    /// <summary>
    /// Holds the accepted kinds used when the constructor gets no kinds; it is set once in the
    /// static constructor.
    /// </summary>
    private static readonly NodeKind[] DefaultKinds;
}
