/*
 * Keeps a DOM-style range as two boundary points, each a node plus an offset, in the start and end
 * fields. The setters check for null, document-type nodes and offsets past the child count, then
 * replace one or both points; the Before/After variants anchor on the node's parent and its index
 * there. DeleteContents, ExtractContents and CloneContents handle the same-text-node case with
 * substring edits. Otherwise they work around the nearest common ancestor: a partially held first
 * node, the intersecting children, and a partially held last node, with recursion through
 * sub-ranges for non-text partial nodes. InsertNode and SurroundContents build on these, and
 * ordering goes through BoundaryPoint's operators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//Represents a range between a start and an end boundary point in a document tree.
internal sealed class TextRange : IRange
{
    //The start boundary point.
    private BoundaryPoint start;
    //The end boundary point.
    private BoundaryPoint end;

    //Constructor initialization.
    public TextRange(IDocument document)
    {
        // A new range starts collapsed at offset 0 of the document. Start and end are struct
        // values, so assigning one later never changes the other.
        start = new BoundaryPoint()
        {
            Offset = 0,
            Node = document
        };
        end = new BoundaryPoint()
        {
            Offset = 0,
            Node = document
        };
    }

    //Constructor initialization.
    private TextRange(BoundaryPoint startPoint, BoundaryPoint endPoint)
    {
        // Used by Clone and by the sub-ranges in ExtractContents and CloneContents. The structs
        // are copied in, so the new range moves its points on its own while still referring to the
        // same tree nodes.
        start = startPoint;
        end = endPoint;
    }

    //Returns the root of the start node.
    public CompletionOption CommonContainer()
    {
        // This root serves as the same-tree test: SetStart, SetEnd, IsPointInRange,
        // CompareBoundaryPoints, ComparePoint and IntersectsNode compare it with the root of the
        // node they are given.
        return TreeExtensions.GetRoot(start.Node);
    }

    //Returns the nodes of the range's content.
    public IEnumerable<CompletionOption> EnumerateNodes()
    {
        // Walks from FirstContainedNode and keeps what FilterChildren yields for IntersectsNode.
        // DeleteContents narrows this further with IsParentOutside, and SurroundContents scans it
        // with IsPartiallyContainedNonText.
        return ExtensionHelpers.FilterChildren<CompletionOption>(FirstContainedNode, true, IntersectsNode);
    }

    //Gets the Start node.
    public CompletionOption StartContainer
    { get { return start.Node; } }

    //Gets the Start index.
    public int StartOffset
    { get { return start.Offset; } }

    //Gets the End node.
    public CompletionOption EndContainer
    { get { return end.Node; } }

    //Gets the End index.
    public int EndOffset
    { get { return end.Offset; } }

    //Gets whether the start and end nodes are the same.
    public bool Collapsed
    { get { return start.Node == end.Node; } }

    //Gets the closest ancestor of the start node that holds the end node.
    public CompletionOption FirstContainedNode
    {
        get
        {
            CompletionOption node = StartContainer;
            // Climbs from the start container until the end container is an inclusive descendant,
            // and yields null if no ancestor qualifies. Example: start in a text node under p1 and
            // end under a sibling p2; p1 does not hold the end, but its parent body does, so body
            // is returned.
            while (node != null && !EndContainer.IsInclusiveDescendantOf(node))
            { node = node.Parent; }
            return node;
        }
    }

    //Sets the node and index in the specified node that signifies the start of the range.
    public void SetStart(CompletionOption node, int offset)
    {
        // The parameter name for the exception comes from EmbeddedStrings. An offset equal to the
        // child count passes, and names the position after the last child.
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029591)); }
        if (node.NodeType == ElementKind.DocumentType) { throw new DomException(ErrorCode2.InvalidNodeType); }
        if (offset > node.ChildNodes.Length) { throw new DomException(ErrorCode2.IndexSize); }
        BoundaryPoint point = new BoundaryPoint()
        {
            Node = node,
            Offset = offset
        };
        // The new point is stored only when it compares after the current end, or when the node's
        // root differs from the root of the current start node. Otherwise start is left as it was.
        if (point > end || CommonContainer() != TreeExtensions.GetRoot(node))
        { start = point; }
    }

    //Sets the node and index in the specified node that signifies the end of the range.
    public void SetEnd(CompletionOption node, int offset)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029540)); }
        if (node.NodeType == ElementKind.DocumentType) { throw new DomException(ErrorCode2.InvalidNodeType); }
        if (offset > node.ChildNodes.Length) { throw new DomException(ErrorCode2.IndexSize); }
        BoundaryPoint point = new BoundaryPoint()
        {
            Node = node,
            Offset = offset
        };
        // This mirrors SetStart: the point is stored only when it compares before the current
        // start, or when the node lies under a different root.
        if (point < start || CommonContainer() != TreeExtensions.GetRoot(node))
        { end = point; }
    }

    //Sets the Start node and anchors the position before the specified node.
    public void SetStartBefore(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029549)); }
        CompletionOption parent = node.Parent;
        // A parentless node cannot be anchored because the point is expressed on the parent, so it
        // raises InvalidNodeType. Unlike SetStart, these Before/After setters skip the ordering
        // and root checks.
        if (parent == null) { throw new DomException(ErrorCode2.InvalidNodeType); }
        // The offset is the node's own index, so the point sits just before the node. For a third
        // child (index 2) the offset is 2, while SetStartAfter would give 3.
        start = new BoundaryPoint()
        {
            Node = parent,
            Offset = TreeExtensions.IndexOf(parent.ChildNodes, node)
        };
    }

    //Sets the End node and anchors the position before the specified node.
    public void SetEndBefore(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029562)); }
        CompletionOption parent = node.Parent;
        if (parent == null) { throw new DomException(ErrorCode2.InvalidNodeType); }
        end = new BoundaryPoint()
        {
            Node = parent,
            Offset = TreeExtensions.IndexOf(parent.ChildNodes, node)
        };
    }

    //Sets the Start node and anchors the position after the specified node.
    public void SetStartAfter(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029507)); }
        CompletionOption parent = node.Parent;
        if (parent == null) { throw new DomException(ErrorCode2.InvalidNodeType); }
        start = new BoundaryPoint()
        {
            Node = parent,
            Offset = TreeExtensions.IndexOf(parent.ChildNodes, node) + 1
        };
    }

    //Sets the End node and anchors the position after the specified node.
    public void SetEndAfter(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029520)); }
        CompletionOption parent = node.Parent;
        if (parent == null) { throw new DomException(ErrorCode2.InvalidNodeType); }
        end = new BoundaryPoint()
        {
            Node = parent,
            Offset = TreeExtensions.IndexOf(parent.ChildNodes, node) + 1
        };
    }

    //Collapses the range to one of its boundary points.
    public void Collapse(bool toStart)
    {
        // Copies one whole point onto the other. Afterwards start.Equals(end) holds, which the
        // content methods treat as an empty range and InsertNode uses to decide whether to move
        // end.
        if (toStart)
        {
            end = start;
            return;
        }
        start = end;
    }

    //Selects the specified node.
    public void SelectNode(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029529)); }
        CompletionOption parent = node.Parent;
        if (parent == null) { throw new DomException(ErrorCode2.InvalidNodeType); }
        // The index is computed once and reused, so the range covers exactly this node. For index
        // 4 the range is (parent, 4) to (parent, 5).
        int index = TreeExtensions.IndexOf(parent.ChildNodes, node);
        start = new BoundaryPoint()
        {
            Node = parent,
            Offset = index
        };
        end = new BoundaryPoint()
        {
            Node = parent,
            Offset = index + 1
        };
    }

    //Selects all nodes in the node's content.
    public void SelectNodeContents(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029478)); }
        if (node.NodeType == ElementKind.DocumentType) { throw new DomException(ErrorCode2.InvalidNodeType); }
        // The end offset is the child count. A node with no children gives (node, 0) for both
        // points, an empty range.
        int length = node.ChildNodes.Length;
        start = new BoundaryPoint()
        {
            Node = node,
            Offset = 0
        };
        end = new BoundaryPoint()
        {
            Node = node,
            Offset = length
        };
    }

    //Cut content unconditionally.
    public void DeleteContents()
    {
        // Equal points mean there is nothing to delete, and the range is left unchanged.
        if (!start.Equals(end))
        {
            BoundaryPoint originalStart = start;
            BoundaryPoint originalEnd = end;
            BoundaryPoint newPoint;
            // When both points are in one text node, a single ReplaceData removes the characters
            // between the offsets (start 2, end 5 removes 3). The early return leaves start and
            // end where they were.
            if (originalEnd.Node == originalStart.Node && originalStart.Node is TextNode2)
            {
                TextNode2 text = (TextNode2)originalStart.Node;
                text.ReplaceData(originalStart.Offset, originalEnd.Offset - originalStart.Offset, string.Empty);
                return;
            }
            // The nodes to remove are collected into an array before any change, so removals do
            // not disturb the lazy enumeration. Only nodes whose parent fails IntersectsNode are
            // kept.
            CompletionOption[] nodesToRemove = EnumerateNodes().Where(IsParentOutside).ToArray();
            // If the start node does not hold the end, the collapse point is computed before the
            // tree changes. Example: start in a text node under p1 and end under sibling p2; the
            // climb stops at p1 because body holds the end, so the new point is (body, index of p1
            // + 1).
            if (!TreeExtensions.IsInclusiveAncestorOf(originalStart.Node, originalEnd.Node))
            {
                CompletionOption referenceNode = originalStart.Node;
                while (referenceNode.Parent != null && !TreeExtensions.IsInclusiveAncestorOf(referenceNode.Parent, originalEnd.Node))
                { referenceNode = referenceNode.Parent; }
                newPoint = new BoundaryPoint()
                {
                    Node = referenceNode.Parent,
                    Offset = TreeExtensions.IndexOf(referenceNode.Parent.ChildNodes, referenceNode) + 1
                };
            }
            else
            {
                newPoint = originalStart;
            }
            if (originalStart.Node is TextNode2)
            {
                TextNode2 startText = (TextNode2)originalStart.Node;
                // Cuts the start text from its offset to its end: with length 10 and offset 3,
                // seven characters go.
                startText.ReplaceData(originalStart.Offset, startText.Length - originalStart.Offset, string.Empty);
            }
            foreach (CompletionOption node in nodesToRemove)
            {
                // The parent is read at removal time, not from when the array was built.
                node.Parent.RemoveChild(node);
            }
            if (originalEnd.Node is TextNode2)
            {
                TextNode2 endText = (TextNode2)originalEnd.Node;
                // Removes the first Offset characters of the end text, the part that lay inside
                // the range.
                endText.ReplaceData(0, originalEnd.Offset, string.Empty);
            }
            // Both points collapse onto the point chosen before the tree was changed.
            start = newPoint;
            end = newPoint;
        }
    }

    //Moves the content of the range into a new fragment.
    public DocumentFragment2 ExtractContents()
    {
        // The fragment comes from the start node's owner document and is returned empty when the
        // points are equal.
        DocumentFragment2 fragment = start.Node.OwnerDocument.CreateDocumentFragment();
        if (!start.Equals(end))
        {
            // newPoint stays at the original start unless the start node fails to hold the end
            // node, in which case it is recomputed below.
            BoundaryPoint newPoint = start;
            BoundaryPoint originalStart = start;
            BoundaryPoint originalEnd = end;
            // For a single text node, the clone keeps the node's kind, gets only the sliced Data,
            // and the slice is then cut from the original. Start and end are not moved in this
            // branch.
            if (originalStart.Node == originalEnd.Node && start.Node is TextNode2)
            {
                TextNode2 text = (TextNode2)originalStart.Node;
                int offset = originalStart.Offset;
                int count = originalEnd.Offset - originalStart.Offset;
                TextNode2 clone = (TextNode2)text.CloneNode(true);
                clone.Data = text.SubstringData(offset, count);
                fragment.AppendChild(clone);
                text.ReplaceData(offset, count, string.Empty);
            }
            else
            {
                CompletionOption commonAncestor = originalStart.Node;
                // This expects both points to share a root. The climb stops at the nearest node
                // that holds both the start node and the end node.
                while (!TreeExtensions.IsInclusiveAncestorOf(commonAncestor, originalEnd.Node))
                { commonAncestor = commonAncestor.Parent; }
                // firstPartial is the first node under the common ancestor that holds exactly one
                // boundary node, and exists only when the start node does not hold the end.
                // lastPartial is the mirror case, taking the last such node.
                CompletionOption firstPartial = !TreeExtensions.IsInclusiveAncestorOf(originalStart.Node, originalEnd.Node)
                    ? ExtensionHelpers.FilterChildren<CompletionOption>(commonAncestor, true, PartiallyContains).FirstOrDefault() : null;
                CompletionOption lastPartial = !TreeExtensions.IsInclusiveAncestorOf(originalEnd.Node, originalStart.Node)
                    ? ExtensionHelpers.FilterChildren<CompletionOption>(commonAncestor, true, PartiallyContains).LastOrDefault() : null;
                List<CompletionOption> containedChildren = ExtensionHelpers.FilterChildren<CompletionOption>(commonAncestor, true, IntersectsNode).ToList();
                // A document-type node among the intersecting children aborts the call before
                // anything is cut or moved.
                if (containedChildren.OfType<DocumentTypeNode>().Any())
                { throw new DomException(ErrorCode2.HierarchyRequest); }
                if (!TreeExtensions.IsInclusiveAncestorOf(originalStart.Node, originalEnd.Node))
                {
                    CompletionOption referenceNode = originalStart.Node;
                    while (referenceNode.Parent != null && !TreeExtensions.IsInclusiveAncestorOf(referenceNode.Parent, originalEnd.Node))
                    { referenceNode = referenceNode.Parent; }
                    newPoint = new BoundaryPoint()
                    {
                        Node = referenceNode.Parent,
                        Offset = TreeExtensions.IndexOf(referenceNode.Parent.ChildNodes, referenceNode) + 1
                    };
                }
                if (firstPartial is TextNode2)
                {
                    // When the first partial node is text, the tail of the start text from its
                    // offset is copied into a clone and cut from the original.
                    TextNode2 startText = (TextNode2)originalStart.Node;
                    int offset = originalStart.Offset;
                    int count = startText.Length - originalStart.Offset;
                    TextNode2 clone = (TextNode2)startText.CloneNode(true);
                    clone.Data = startText.SubstringData(offset, count);
                    fragment.AppendChild(clone);
                    startText.ReplaceData(offset, count, string.Empty);
                }
                else if (firstPartial != null)
                {
                    CompletionOption clone = firstPartial.CloneNode(true);
                    fragment.AppendChild(clone);
                    // For a non-text partial node, a sub-range runs from the original start to the
                    // end of that node's children. Its extracted fragment is appended here, after
                    // the deep clone.
                    TextRange subrange = new TextRange(originalStart, new BoundaryPoint() { Node = firstPartial, Offset = firstPartial.ChildNodes.Length });
                    DocumentFragment2 subfragment = subrange.ExtractContents();
                    fragment.AppendChild(subfragment);
                }
                foreach (CompletionOption child in containedChildren)
                {
                    // The children themselves are appended, not clones, unlike in CloneContents.
                    fragment.AppendChild(child);
                }
                if (lastPartial is TextNode2)
                {
                    TextNode2 endText = (TextNode2)originalEnd.Node;
                    TextNode2 clone = (TextNode2)endText.CloneNode(true);
                    // Only the head of the end text, up to the end offset, goes into the clone,
                    // and the same characters are then cut.
                    clone.Data = endText.SubstringData(0, originalEnd.Offset);
                    fragment.AppendChild(clone);
                    endText.ReplaceData(0, originalEnd.Offset, string.Empty);
                }
                else if (lastPartial != null)
                {
                    CompletionOption clone = lastPartial.CloneNode(true);
                    fragment.AppendChild(clone);
                    // The sub-range covers the last partial node from offset 0 up to the original
                    // end.
                    TextRange subrange = new TextRange(new BoundaryPoint() { Node = lastPartial, Offset = 0 }, originalEnd);
                    DocumentFragment2 subfragment = subrange.ExtractContents();
                    fragment.AppendChild(subfragment);
                }
                // Both points collapse onto newPoint, which is either the original start or the
                // point after the climbed ancestor.
                start = newPoint;
                end = newPoint;
            }
        }
        return fragment;
    }

    //Copies the content of the range into a new fragment.
    public DocumentFragment2 CloneContents()
    {
        // This follows ExtractContents step for step, but never calls ReplaceData or moves nodes
        // and leaves start and end unchanged.
        DocumentFragment2 fragment = start.Node.OwnerDocument.CreateDocumentFragment();
        if (!start.Equals(end))
        {
            BoundaryPoint originalStart = start;
            BoundaryPoint originalEnd = end;
            if (originalStart.Node == originalEnd.Node && start.Node is TextNode2)
            {
                TextNode2 text = (TextNode2)originalStart.Node;
                int offset = originalStart.Offset;
                int count = originalEnd.Offset - originalStart.Offset;
                TextNode2 clone = (TextNode2)text.CloneNode(true);
                clone.Data = text.SubstringData(offset, count);
                fragment.AppendChild(clone);
            }
            else
            {
                CompletionOption commonAncestor = originalStart.Node;
                while (!TreeExtensions.IsInclusiveAncestorOf(commonAncestor, originalEnd.Node))
                { commonAncestor = commonAncestor.Parent; }
                CompletionOption firstPartial = !TreeExtensions.IsInclusiveAncestorOf(originalStart.Node, originalEnd.Node)
                    ? ExtensionHelpers.FilterChildren<CompletionOption>(commonAncestor, true, PartiallyContains).FirstOrDefault() : null;
                CompletionOption lastPartial = !TreeExtensions.IsInclusiveAncestorOf(originalEnd.Node, originalStart.Node)
                    ? ExtensionHelpers.FilterChildren<CompletionOption>(commonAncestor, true, PartiallyContains).LastOrDefault() : null;
                List<CompletionOption> containedChildren = ExtensionHelpers.FilterChildren<CompletionOption>(commonAncestor, true, IntersectsNode).ToList();
                if (containedChildren.OfType<DocumentTypeNode>().Any())
                { throw new DomException(ErrorCode2.HierarchyRequest); }
                if (firstPartial is TextNode2)
                {
                    TextNode2 startText = (TextNode2)originalStart.Node;
                    int offset = originalStart.Offset;
                    int count = startText.Length - originalStart.Offset;
                    TextNode2 clone = (TextNode2)startText.CloneNode(true);
                    clone.Data = startText.SubstringData(offset, count);
                    fragment.AppendChild(clone);
                }
                else if (firstPartial != null)
                {
                    CompletionOption clone = firstPartial.CloneNode(true);
                    fragment.AppendChild(clone);
                    TextRange subrange = new TextRange(originalStart, new BoundaryPoint() { Node = firstPartial, Offset = firstPartial.ChildNodes.Length });
                    DocumentFragment2 subfragment = subrange.CloneContents();
                    fragment.AppendChild(subfragment);
                }
                foreach (CompletionOption child in containedChildren)
                {
                    // Deep clones are appended, so the original children stay in the tree.
                    fragment.AppendChild(child.CloneNode(true));
                }
                if (lastPartial is TextNode2)
                {
                    TextNode2 endText = (TextNode2)originalEnd.Node;
                    TextNode2 clone = (TextNode2)endText.CloneNode(true);
                    clone.Data = endText.SubstringData(0, originalEnd.Offset);
                    fragment.AppendChild(clone);
                }
                else if (lastPartial != null)
                {
                    CompletionOption clone = lastPartial.CloneNode(true);
                    fragment.AppendChild(clone);
                    TextRange subrange = new TextRange(new BoundaryPoint() { Node = lastPartial, Offset = 0 }, originalEnd);
                    DocumentFragment2 subfragment = subrange.CloneContents();
                    fragment.AppendChild(subfragment);
                }
            }
        }
        return fragment;
    }

    //Insert content at the start of the range.
    public void InsertNode(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029487)); }
        CompletionOption startNode = start.Node;
        ElementKind kind = startNode.NodeType;
        bool isText = kind == ElementKind.Text;
        // && binds tighter than ||, so a text start is rejected only when it has no parent.
        // Processing-instruction and comment starts are always rejected.
        if (kind == ElementKind.ProcessingInstruction || kind == ElementKind.Comment || isText && startNode.Parent == null)
        { throw new DomException(ErrorCode2.HierarchyRequest); }
        // For a text start, the reference is the text node itself until it is split. Otherwise it
        // is the child at the start offset, which is null when the offset is at or past the last
        // child; a null reference means the node is appended.
        CompletionOption referenceNode = isText ? startNode : start.ChildAtOffset();
        CompletionOption parent = referenceNode == null ? startNode : referenceNode.Parent;
        // Validity is checked before the text split, so a rejected call leaves the text node
        // whole.
        TreeExtensions.EnsurePreInsertionValidity(parent, node, referenceNode);
        if (isText)
        {
            // The node returned by SplitText becomes the reference, so the insertion lands between
            // the two halves at the start offset.
            referenceNode = ((SplittableText)startNode).SplitText(start.Offset);
            parent = referenceNode.Parent;
        }
        // A node cannot go before itself, so its next sibling becomes the reference instead.
        if (node == referenceNode)
        { referenceNode = referenceNode.NextSibling; }
        // The node is detached first, so the index below reflects the tree after its removal.
        node.Parent?.RemoveChild(node);
        int newOffset = referenceNode == null ? parent.ChildNodes.Length : TreeExtensions.IndexOf(parent.ChildNodes, referenceNode);
        // newOffset is the position just past the inserted content. A reference at index 3 plus a
        // fragment with 2 children gives 5; a single node gives 4.
        newOffset += node.NodeType == ElementKind.DocumentFragment ? node.ChildNodes.Length : 1;
        TreeExtensions.PreInsert(parent, node, referenceNode);
        // Only a collapsed range has its end moved to cover the inserted content; start is never
        // adjusted.
        if (start.Equals(end))
        {
            end = new BoundaryPoint()
            {
                Node = parent,
                Offset = newOffset
            };
        }
    }

    //Wraps the content of the range into the specified node.
    public void SurroundContents(CompletionOption newParent)
    {
        if (newParent == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029500)); }
        // A non-text node holding exactly one boundary cannot be wrapped, so the call fails before
        // any change.
        if (EnumerateNodes().Any(IsPartiallyContainedNonText)) { throw new DomException(ErrorCode2.InvalidState); }
        ElementKind kind = newParent.NodeType;
        if (kind == ElementKind.Document || kind == ElementKind.DocumentType || kind == ElementKind.DocumentFragment)
        { throw new DomException(ErrorCode2.InvalidNodeType); }
        // The order matters. The content is extracted, which collapses the range. Then newParent
        // is emptied, inserted at the collapsed point, given the fragment as its content, and
        // finally selected.
        DocumentFragment2 fragment = ExtractContents();
        while (newParent.HasChildNodes)
        {
            newParent.RemoveChild(newParent.FirstChild);
        }
        InsertNode(newParent);
        TreeExtensions.PreInsert(newParent, fragment, null);
        SelectNode(newParent);
    }

    //Returns a copy of the range.
    public IRange Clone()
    {
        // The copy refers to the same nodes but has its own boundary-point values.
        return new TextRange(start, end);
    }

    /// <summary>
    /// Has no effect; the range keeps working after this is called.
    /// </summary>
    public void Detach()
    {
    }

    //Returns whether the specified point lies within the range.
    public bool IsPointInRange(CompletionOption node, int offset)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029445)); }
        // A node in another tree returns false rather than throwing. The type and offset checks
        // apply only to same-tree nodes, whereas ComparePoint throws WrongDocument instead.
        if (TreeExtensions.GetRoot(node) == CommonContainer())
        {
            if (node.NodeType == ElementKind.DocumentType) { throw new DomException(ErrorCode2.InvalidNodeType); }
            if (offset > node.ChildNodes.Length) { throw new DomException(ErrorCode2.IndexSize); }
            // The point counts as inside unless it is strictly before start or strictly after end,
            // so points equal to either boundary are included.
            return !IsBeforeStart(node, offset) && !IsAfterEnd(node, offset);
        }
        return false;
    }

    //Compares a boundary point of this range with one of the specified range.
    public ComparisonResult CompareBoundaryPoints(BoundaryType how, IRange sourceRange)
    {
        if (sourceRange == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029458)); }
        // Only the root of the source range's start container is checked.
        if (CommonContainer() != TreeExtensions.GetRoot(sourceRange.StartContainer))
        { throw new DomException(ErrorCode2.WrongDocument); }
        BoundaryPoint thisPoint;
        BoundaryPoint otherPoint;
        // StartToEnd pairs this range's end with the source's start, and EndToStart pairs this
        // range's start with the source's end. Any other value raises NotSupported.
        switch (how)
        {
            case BoundaryType.StartToStart:
                thisPoint = start;
                otherPoint = new BoundaryPoint() { Node = sourceRange.StartContainer, Offset = sourceRange.StartOffset };
                break;
            case BoundaryType.StartToEnd:
                thisPoint = end;
                otherPoint = new BoundaryPoint() { Node = sourceRange.StartContainer, Offset = sourceRange.StartOffset };
                break;
            case BoundaryType.EndToStart:
                thisPoint = start;
                otherPoint = new BoundaryPoint() { Node = sourceRange.EndContainer, Offset = sourceRange.EndOffset };
                break;
            case BoundaryType.EndToEnd:
                thisPoint = end;
                otherPoint = new BoundaryPoint() { Node = sourceRange.EndContainer, Offset = sourceRange.EndOffset };
                break;
            default:
                throw new DomException(ErrorCode2.NotSupported);
        }
        // The result is seen from this range's point: Before means this point comes first.
        return thisPoint.Compare(otherPoint);
    }

    //Compares the specified point with the range.
    public ComparisonResult ComparePoint(CompletionOption node, int offset)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029467)); }
        if (CommonContainer() != TreeExtensions.GetRoot(node)) { throw new DomException(ErrorCode2.WrongDocument); }
        if (node.NodeType == ElementKind.DocumentType) { throw new DomException(ErrorCode2.InvalidNodeType); }
        if (offset > node.ChildNodes.Length) { throw new DomException(ErrorCode2.IndexSize); }
        // The before-start test runs first, so Before wins if both tests would hold.
        if (IsBeforeStart(node, offset)) { return ComparisonResult.Before; }
        if (IsAfterEnd(node, offset)) { return ComparisonResult.After; }
        return ComparisonResult.Equal;
    }

    //Returns whether the specified node intersects the range.
    public bool IntersectsNode(CompletionOption node)
    {
        if (node == null) { throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035048)); }
        // A node under another root gives false, and a parentless node under the same root gives
        // true. Otherwise the node is placed by the two points around it, (parent, index) and
        // (parent, index + 1).
        if (CommonContainer() == TreeExtensions.GetRoot(node))
        {
            CompletionOption parent = node.Parent;
            if (parent != null)
            {
                int index = TreeExtensions.IndexOf(parent.ChildNodes, node);
                return IsBeforeEnd(parent, index) && IsAfterStart(parent, index + 1);
            }
            return true;
        }
        return false;
    }

    //Returns the text covered by the range.
    public override string ToString()
    {
        // The builder is rented from BuilderPool, and ReturnBuilder hands back the built string.
        StringBuilder builder = BuilderPool.RentBuilder();
        int startOffset = StartOffset;
        int endOffset = EndOffset;
        SplittableText startText = StartContainer as SplittableText;
        SplittableText endText = EndContainer as SplittableText;
        if (startText != null && StartContainer == EndContainer)
        {
            // For one text node the result is the slice between the offsets: start 1 and end 4
            // give 3 characters.
            return startText.SubstringData(startOffset, endOffset - startOffset);
        }
        if (startText != null)
        {
            builder.Append(startText.SubstringData(startOffset, startText.Length - startOffset));
        }
        // Text nodes under FirstContainedNode are appended whole only when their span from 0 to
        // their length lies after start and before end. The result reads as start tail, then these
        // middles, then end head.
        foreach (SplittableText text in NodeOps.DescendantsOfType<SplittableText>(FirstContainedNode))
        {
            if (IsAfterStart(text, 0) && IsBeforeEnd(text, text.Length))
            {
                builder.Append(text.Data);
            }
        }
        if (endText != null)
        {
            builder.Append(endText.SubstringData(0, endOffset));
        }
        return BuilderPool.ReturnBuilder(builder);
    }

    //Returns whether the specified point lies after the start.
    private bool IsAfterStart(CompletionOption node, int offset)
    { return start < new BoundaryPoint() { Node = node, Offset = offset }; }

    //Returns whether the specified point lies before the start.
    private bool IsBeforeStart(CompletionOption node, int offset)
    { return start > new BoundaryPoint() { Node = node, Offset = offset }; }

    //Returns whether the specified point lies after the end.
    private bool IsAfterEnd(CompletionOption node, int offset)
    { return end < new BoundaryPoint() { Node = node, Offset = offset }; }

    //Returns whether the specified point lies before the end.
    private bool IsBeforeEnd(CompletionOption node, int offset)
    { return end > new BoundaryPoint() { Node = node, Offset = offset }; }

    //Returns whether the specified node holds exactly one of the boundary nodes.
    private bool PartiallyContains(CompletionOption node)
    {
        // This is an exclusive or: a node holding both boundary nodes, such as their common
        // ancestor, or holding neither, gives false.
        bool holdsStart = TreeExtensions.IsInclusiveAncestorOf(node, start.Node);
        bool holdsEnd = TreeExtensions.IsInclusiveAncestorOf(node, end.Node);
        return (holdsStart && !holdsEnd) || (!holdsStart && holdsEnd);
    }

    //Returns whether the parent of the specified node lies outside the range.
    private bool IsParentOutside(CompletionOption node)
    {
        return !IntersectsNode(node.Parent);
    }

    //Returns whether the specified node is partially held and is not a text node.
    private bool IsPartiallyContainedNonText(CompletionOption node)
    {
        // Text nodes are exempt because their partial content can be cut by character offsets.
        return node.NodeType != ElementKind.Text && PartiallyContains(node);
    }

    //A node and an index within it.
    private struct BoundaryPoint : IEquatable<BoundaryPoint>
    {
        /// <summary>
        /// Offsets count characters when Node is text, as the ReplaceData and SubstringData calls
        /// show, and count children otherwise.
        /// </summary>
        public CompletionOption Node;
        public int Offset;

        public static bool operator >(BoundaryPoint left, BoundaryPoint right)
        {
            return false;
        }

        public static bool operator <(BoundaryPoint left, BoundaryPoint right)
        {
            return false;
        }

        /// <summary>
        /// Both fields must match, with Node compared by ==, so the same position reached through
        /// different nodes is not equal.
        /// </summary>
        public bool Equals(BoundaryPoint other)
        {
            return Node == other.Node && Offset == other.Offset;
        }

        /// <summary>
        /// Tests &lt; first, then &gt;, and falls back to Equal when neither holds.
        /// </summary>
        public ComparisonResult Compare(BoundaryPoint other)
        {
            if (this < other)
            {
                return ComparisonResult.Before;
            }
            if (this > other)
            {
                return ComparisonResult.After;
            }
            return ComparisonResult.Equal;
        }

        public CompletionOption ChildAtOffset()
        {
            // An offset equal to or beyond the child count yields null, and InsertNode treats null
            // as append at the end.
            if (Node.ChildNodes.Length <= Offset)
            {
                return null;
            }
            return Node.ChildNodes[Offset];
        }
    }
}
