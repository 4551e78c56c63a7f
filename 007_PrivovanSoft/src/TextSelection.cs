/*
 * Models a span of a document tree between two NodePosition boundaries and performs deletion,
 * search, replacement and copying over it. The constructor requires both boundaries to share one
 * Context2 and one nearest ContainerElement2 or SceneNode2 ancestor. GetStartNode and GetEndNode
 * turn the boundaries into the first and last whole nodes inside the span. RemoveContent,
 * CopyNodes, CloneNodes and BuildRanges each walk a NodeCursor between those nodes. A boundary
 * placed at a character offset cuts the text of its edge run instead of taking the whole node.
 * Replacement and combining methods delete the span with RemoveContent and insert new or copied
 * nodes at the returned position through ResolvePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Represents the range of elements between the specified bounding objects.
/// </summary>
internal sealed partial class TextSelection
{
    private NodePosition startPoint;
    private NodePosition endPoint;
    /// <summary>
    /// Filled on first use by GetCachedRanges from BuildRanges; null means the collection has not
    /// been built yet.
    /// </summary>
    private NamedItemCollection2 cachedRanges = null;

    /// <summary>
    /// Initialize new instance of TextSelection class.
    /// </summary>
    /// <param name="startBoundary">Start object. Cannot be null.</param>
    /// <param name="endBoundary">End object. Cannot be null.</param>
    public TextSelection(NodePosition startBoundary, NodePosition endBoundary)
    {
        // Each boundary must point at a node. This is checked before the Context2 comparison,
        // which dereferences both nodes.
        if (startBoundary.GetNode() == null || endBoundary.GetNode() == null)
            throw new ArgumentException("Bounding TextPointers cannot be null");
        if (startBoundary.GetNode().Context2() != endBoundary.GetNode().Context2())
            throw new ArgumentException("Content start and content end do not belong to the same TextElement instance");
        // Finds each boundary's nearest ContainerElement2 or SceneNode2 ancestor. Both must be the
        // same object (or both null), which keeps the span inside one logical tree.
        NodeAxis parentSrt = startBoundary.GetNode().Ancestors(false).FirstOrDefault(m => m is ContainerElement2 || m is SceneNode2) as NodeAxis;
        NodeAxis parentEnd = endBoundary.GetNode().Ancestors(false).FirstOrDefault(m => m is ContainerElement2 || m is SceneNode2) as NodeAxis;
        if (parentSrt != parentEnd)
            throw new InvalidOperationException("Content start and content end are not in the same logical tree");

        this.startPoint = startBoundary;
        this.endPoint = endBoundary;
        cachedRanges = null;
    }

    ///<summary>
    /// Start object.
    ///</summary>
    public NodePosition Start()
    {
        return this.startPoint;
    }

    ///<summary>
    /// End object.
    ///</summary>
    public NodePosition End()
    {
        return this.endPoint;
    }

    ///<summary>
    /// Gets ranges collection describing current range.
    ///</summary>
    public NamedItemCollection2 GetCachedRanges()
    {
        // Built on the first request and reused on every later call.
        if (cachedRanges == null)
            cachedRanges = BuildRanges();

        return cachedRanges;
    }

    /// <summary>
    /// Deletes the range.
    /// </summary>
    /// <param name="logical">Delete logical (true) or physical (false) representation of the range.</param>
    /// <param name="keepEnd">Keep the end container of the range.</param>
    private NodePosition RemoveContent(bool logical, bool keepEnd)
    {
        // This is the position callers insert at once the span is gone. It is chosen before any
        // node is removed so that it does not point into deleted content.
        NodePosition positionAfterDeleting = null;
        NodeCursor enumerator;
        TreeNode2 element;

        TreeNode2 rangeStart = GetStartNode();
        TreeNode2 rangeEnd;
        // A start inside a container or at a character offset survives the deletion, so the start
        // boundary itself is reused. Otherwise the position is the end of the previous sibling or,
        // failing that, the start of the parent's range.
        if (Start().GetContainer() != null || Start().GetPlacement() == CursorPosition.Character)
            positionAfterDeleting = Start();
        else if (rangeStart != null)
        {
            TreeNode2 sibling = rangeStart.Previous();

            if (sibling != null)
            {
                positionAfterDeleting = sibling.Range().End();
            }
            else if (rangeStart.Parent() != null)
            {
                positionAfterDeleting = rangeStart.Parent().GetNodeRange().Start();
            }
            else
            {
                throw new InvalidOperationException("Invalid tree structure - content end is not in the same logical tree as content start");
            }
        }

        // The end node is kept only when the end boundary is element-placed before an
        // ElementNode2, or lies in a ScopeList that is element-placed or empty. In that case the
        // walk stops at the node and pushes it for the empty-container pass. In every other case
        // keepEnd is forced false and GetEndNode's last whole node ends the walk.
        if (keepEnd && ((End().GetPlacement() == CursorPosition.Element && End().GetNode() is ElementNode2)
            || (End().GetContainer() is ScopeList && (End().GetPlacement() == CursorPosition.Element || End().GetContainer().Count == 0))))
        {
            rangeEnd = End().GetNode();
        }
        else
        {
            keepEnd = false;
            rangeEnd = GetEndNode();
        }

        enumerator = new NodeCursor(rangeStart, rangeEnd, false);

        // If the range is collapsed do nothing.
        //
        if (enumerator.GetCurrent() == null)
        {
            // A collapsed span deletes nothing. A physical delete must still hand back an insert
            // position, so a missing one is an error there.
            if (!logical && positionAfterDeleting == null)
                throw new InvalidOperationException("Invalid tree structure - content end is not in the same logical tree as content start");
            return positionAfterDeleting;
        }

        Stack<TreeNode2> deleteStack = new Stack<TreeNode2>();

        // A start inside a text run keeps the run and removes its text from the start offset
        // onward, or only up to the end offset when both boundaries are in that run. The cursor
        // then moves past the run. Example: in a 10-character run with start 3, an end offset of 7
        // in the same run removes 4 characters, while an end elsewhere removes 7.
        if (Start().GetPlacement() == CursorPosition.Character)
        {
            TextRun5 image_ = rangeStart as TextRun5;
            if (image_ != null)
            {
                if (rangeStart == rangeEnd && End().GetPlacement() == CursorPosition.Character)
                {
                    image_.TextBuffer().RemoveRange(Start().GetOffset(), (End().GetOffset() - Start().GetOffset()));
                }
                else
                {
                    image_.TextBuffer().RemoveRange(Start().GetOffset(), image_.TextBuffer().GetCount() - Start().GetOffset());
                }
            }

            positionAfterDeleting = Start();
            enumerator.MoveNextLevel();
        }

        // Loop through logical tree and delete all necessary nodes.
        //
        while (enumerator.GetCurrent() != null)
        {
            // At the end node, an end at a character offset removes that run's first End offset
            // characters and stops. A kept end is pushed instead, so the empty-container pass
            // decides what happens to it.
            if (enumerator.GetCurrent() == rangeEnd)
            {
                if (End().GetPlacement() == CursorPosition.Character)
                {
                    (rangeEnd as TextRun5).TextBuffer().RemoveRange(0, End().GetOffset());
                    break;
                }
                if (keepEnd)
                {
                    deleteStack.Push(rangeEnd);
                    break;
                }
            }

            element = enumerator.GetCurrent();
            // MoveNextLevel reports the depth change. A positive value means the cursor entered
            // the element's children, so the element waits on the stack until its contents are
            // handled. Zero or less means the element is removed now, and each level climbed pops
            // and removes one finished container.
            int diff = enumerator.MoveNextLevel();
            if (diff > 0)
            {
                deleteStack.Push(element);
            }
            else
            {
                if (element.ParentOwner() != null)
                {
                    ((IList)element.Parent()).Remove(element);
                }
                while (diff < 0 && deleteStack.Count > 0)
                {
                    element = deleteStack.Pop();
                    if (element.ParentOwner() != null)
                    {
                        ((IList)element.Parent()).Remove(element);
                    }
                    diff++;
                }
            }
        }

        // Remove empty elements
        NodePosition position = positionAfterDeleting;
        // Containers still on the stack were entered but not finished, such as the ancestors of a
        // kept end. A RootGroup stops this pass and stays in place. Each other container advances
        // position through ResolveRange when it still has children, and is then detached from its
        // parent.
        while (deleteStack.Count > 0)
        {
            element = deleteStack.Pop();

            if (element is RootGroup)
            {
                break;
            }
            ChildCollection2 children = (element as ContainerNode4).GetChildCollections().First();
            if (children.Count > 0)
            {
                position = position.ResolveRange(children.GetNodeRange());
            }
            if (element.ParentOwner() != null)
            {
                ((IList)element.Parent()).Remove(element);
            }
        }

        return positionAfterDeleting;
    }

    /// <summary>
    /// Deletes this range logically.
    /// </summary>
    public void Normalize()
    {
        RemoveContent(true, true);
    }

    public IEnumerable<TextSelection> FindLiteral(string text)
    {
        if (string.IsNullOrEmpty(text))
            throw new ArgumentException("Value cannot be null or empty.", "searchString");

        // Escaping makes every character of text match literally, including ^ and $, so Multiline
        // has no effect on the escaped pattern itself.
        Regex regex = new Regex(Regex.Escape(text), RegexOptions.Multiline);

        return this.Find(regex);
    }

    public IEnumerable<TextSelection> Find(Regex regex)
    {
        // The scanner is given this selection as its search scope.
        PatternScanner matcher = new PatternScanner(this);

        return matcher.FindPatterns(regex);
    }

    public TextSelection ReplaceMatches(string replacement, CacheSettings surrounding, Utf8TextOptions options)
    {
        TextImporter rpl = new TextImporter(surrounding);
        // The replacement nodes are created in the start node's Context2 before the span is
        // deleted. RemoveContent(false, true) then deletes physically while keeping an eligible
        // end container, and ResolvePath places the nodes at the returned position.
        IEnumerable<TreeNode2> a = rpl.Import(Start().GetNode().Context2(), replacement, options);
        return this.RemoveContent(false, true).ResolvePath(a);
    }
    /// <summary>
    /// ReplaceAll, ReplaceWithOptions and ReplaceWithSettings all go through ReplaceMatches. They
    /// default the CacheSettings to the start boundary's GetFormat() and the options to a new
    /// Utf8TextOptions.
    /// </summary>
    public TextSelection ReplaceAll(string html)
    {
        return this.ReplaceMatches(html, this.Start().GetFormat(), new Utf8TextOptions());
    }
    public TextSelection ReplaceWithOptions(string replacement, CacheSettings surrounding)
    {
        return this.ReplaceMatches(replacement, surrounding, new Utf8TextOptions());
    }
    public TextSelection ReplaceWithSettings(string replacement, Utf8TextOptions options)
    {
        return this.ReplaceMatches(replacement, this.Start().GetFormat(), options);
    }
    /// <summary>
    /// Same delete-and-insert pattern as ReplaceMatches, with DefaultCodec producing the nodes;
    /// SelectByPattern below uses HtmlDocumentConverter instead.
    /// </summary>
    public TextSelection SelectByText(string regex, TextEncodingSource changePairs)
    {
        DefaultCodec searchReplace = new DefaultCodec();
        IEnumerable<TreeNode2> a = searchReplace.Import(Start().GetNode().Context2(), regex, changePairs);
        return this.RemoveContent(false, true).ResolvePath(a);
    }
    public TextSelection SelectByPattern(string regex, DocumentOptions replacementPairs)
    {
        HtmlDocumentConverter searchReplace = new HtmlDocumentConverter();
        IEnumerable<TreeNode2> a = searchReplace.ConvertHtml(Start().GetNode().Context2(), regex, replacementPairs);
        return this.RemoveContent(false, true).ResolvePath(a);
    }
    public TextSelection Combine(TextSelection target)
    {
        // Nodes from another Context2 need a ReferenceResolver between the two contexts, so they
        // go through CombineMapped. Nodes from the same context are copied with CopyNodes after
        // this span has been deleted.
        if (target.Start().GetNode().Context2() != this.Start().GetNode().Context2())
        {
            ReferenceResolver sa = new ReferenceResolver(target.Start().GetNode().Context2(), this.Start().GetNode().Context2());
            return this.CombineMapped(target, sa);
        }
        else
        {
            NodePosition insert = this.RemoveContent(false, true);
            IEnumerable<TreeNode2> a = target.CopyNodes();
            return insert.ResolvePath(a);
        }
    }
    public TextSelection CombineMapped(TextSelection target, ReferenceResolver starts)
    {
        // The resolver must map from the target's context to this selection's context. Any other
        // pairing is rejected before anything is deleted.
        if (target.Start().GetNode().Context2() != starts.GetSource() || this.Start().GetNode().Context2() != starts.GetTarget())
        {
            throw new ArgumentException("Invalid starts.");
        }
        NodePosition insert = this.RemoveContent(false, true);
        IEnumerable<TreeNode2> a = target.CloneNodes(starts);
        return insert.ResolvePath(a);
    }

    /// <summary>
    /// Returns copies of the span's top-level nodes, with nested copies built through a stack of
    /// child lists. The top of processStack is the list that receives the next copy. Going deeper
    /// pushes the new copy's first child collection, and climbing pops lists but never the result
    /// list at the bottom.
    /// </summary>
    internal IEnumerable<TreeNode2> CopyNodes()
    {
        List<TreeNode2> result = new List<TreeNode2>();

        TreeNode2 start = GetStartNode();
        TreeNode2 end = GetEndNode();
        // The result is empty without any walk only when both edges resolve to no node.
        if (start == null && end == null)
            return result;

        NodeCursor e = new NodeCursor(start, end, true);

        Stack<IList> processStack = new Stack<IList>();
        processStack.Push(result);
        if (Start().GetPlacement() == CursorPosition.Character)
        {
            TextRun5 image_ = start as TextRun5;
            if (image_ != null)
            {
                int length;
                // Prevent situation when start and end points 
                // belong to the same run and range is collapsed 
                // but content start offset is less than the end offset.
                if (start == end && End().GetPlacement() == CursorPosition.Character)
                {
                    // Example: in a 10-character run with start 3 and end 7, length is min(7, 4) =
                    // 4, so 4 characters are copied from offset 3. An end offset at or before the
                    // start gives a length of 0 or less, and nothing is copied.
                    length = Math.Min(image_.TextBuffer().GetCount() - Start().GetOffset(), End().GetOffset() - Start().GetOffset());
                }
                else
                {
                    length = image_.TextBuffer().GetCount() - Start().GetOffset();
                }
                if (length > 0)
                {
                    TextRun5 image = image_.CloneText();
                    image.SetParent((ChildCollection2)((NodeAxis)image_).GetOwnerCollection());
                    image.TextBuffer().Clear();
                    image.TextBuffer().AppendRange(image_.TextBuffer(), Start().GetOffset(), length);
                    processStack.Peek().Add(image);
                }
            }

            e.MoveNextLevel();
        }

        while (e.GetCurrent() != null)
        {
            TreeNode2 item;
            // The end run contributes only its first End offset characters; the start run was
            // already handled before the loop.
            if (e.GetCurrent() == end && End().GetPlacement() == CursorPosition.Character)
            {
                TextRun5 image_ = end as TextRun5;
                TextRun5 image = image_.CloneText();
                image.TextBuffer().Clear();
                image.TextBuffer().AppendRange(image_.TextBuffer(), 0, End().GetOffset());
                if (processStack.Count == 1)
                {
                    image.SetParent((ChildCollection2)((NodeAxis)image_).GetOwnerCollection());
                }
                item = image;
            }
            else
            {
                item = e.GetCurrent().Clone(false);
                if (e.GetCurrent() is RootGroup)
                {
                    RootGroup originalTable = (RootGroup)e.GetCurrent();
                    RootGroup itemTable = (RootGroup)item;

                    // Clone table structure and properties
                    foreach (ItemGroup2 originalRow in originalTable.Groups())
                    {
                        itemTable.Groups().Add(originalRow.Ancestors(true));
                    }
                }
                // Only copies that go straight into the result list (stack depth 1) get a parent,
                // and only for the listed node kinds. Nested copies sit inside the collection they
                // are added to.
                if (processStack.Count == 1)
                {
                    if (item is NodeAxis || item is GroupNode2 || item is ContainerNode)
                    {
                        item.SetParent(e.GetCurrent().Parent());
                    }
                }
            }

            processStack.Peek().Add(item);

            int diff = e.MoveNextLevel();
            if (diff > 0)
            {
                // Entering children pushes the copy's first child collection so that the following
                // copies nest inside it. The cast expects the copy to be a ContainerNode4.
                ChildCollection2 newParent = (item as ContainerNode4).GetChildCollections().First();
                processStack.Push(newParent);
            }
            else
            {
                while (diff < 0 && processStack.Count > 1)
                {
                    processStack.Pop();

                    diff++;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same walk as CopyNodes, but every node is produced by CreateFragment with the
    /// resolver, so the results belong to the target context. Table rows are fragmented with true,
    /// and no parent is set on top-level items.
    /// </summary>
    internal IEnumerable<TreeNode2> CloneNodes(ReferenceResolver starts)
    {
        List<TreeNode2> resultList = new List<TreeNode2>();
        TreeNode2 start = GetStartNode();
        TreeNode2 end = GetEndNode();
        if (start == null && end == null)
            return resultList;

        NodeCursor e = new NodeCursor(start, end, true);

        Stack<IList> processStack = new Stack<IList>();

        processStack.Push(resultList);

        if (Start().GetPlacement() == CursorPosition.Character)
        {
            TextRun5 image_ = start as TextRun5;
            if (image_ != null)
            {
                int length;
                // Prevent situation when start and end points 
                // belong to the same run and range is collapsed 
                // but content start offset is less than the end offset.
                if (start == end && End().GetPlacement() == CursorPosition.Character)
                {
                    length = Math.Min(image_.TextBuffer().GetCount() - Start().GetOffset(), End().GetOffset() - Start().GetOffset());
                }
                else
                {
                    length = image_.TextBuffer().GetCount() - Start().GetOffset();
                }
                if (length > 0)
                {
                    TextRun5 image = (TextRun5)image_.CreateFragment(starts, false);
                    image.TextBuffer().Clear();
                    image.TextBuffer().AppendRange(image_.TextBuffer(), Start().GetOffset(), length);
                    processStack.Peek().Add(image);
                }
            }

            e.MoveNextLevel();
        }

        while (e.GetCurrent() != null)
        {
            TreeNode2 item;
            if (e.GetCurrent() == end && End().GetPlacement() == CursorPosition.Character)
            {
                TextRun5 image_ = end as TextRun5;
                TextRun5 image = (TextRun5)image_.CreateFragment(starts, false);

                image.TextBuffer().Clear();
                image.TextBuffer().AppendRange(image_.TextBuffer(), 0, End().GetOffset());
                item = image;
            }
            else
            {
                item = e.GetCurrent().CreateFragment(starts, false);
                if (e.GetCurrent() is RootGroup)
                {
                    RootGroup originalTable = (RootGroup)e.GetCurrent();
                    RootGroup itemTable = (RootGroup)item;

                    // Clone table structure and properties
                    foreach (ItemGroup2 originalRow in originalTable.Groups())
                    {
                        itemTable.Groups().Add((ItemGroup2)originalRow.CreateFragment(starts, true));
                    }
                }
            }

            processStack.Peek().Add(item);

            int diff = e.MoveNextLevel();
            if (diff > 0)
            {
                ChildCollection2 newParent = (item as ContainerNode4).GetChildCollections().First();
                processStack.Push(newParent);
            }
            else
                while (diff < 0 && processStack.Count > 1)
                {
                    processStack.Pop();

                    diff++;
                }
        }

        return resultList;
    }

    /// <summary>
    /// Concatenates the first element of each object[] that FindMatches yields for the same
    /// arguments. ToString calls this with (.*) patterns and every flag false.
    /// </summary>
    internal string ExtractText(string pattern, string responseReplaceFormat, string data, string dataReplaceFormat, bool ignoreCase, bool singleLine, bool oneTagPerFieldValue, bool reEncodeValue)
    {
        CharBuffer sb = new CharBuffer();

        foreach (object[] a in FindMatches(pattern, responseReplaceFormat, data, dataReplaceFormat, ignoreCase, singleLine, oneTagPerFieldValue, reEncodeValue))
        {
            sb.Append((string)a[0]);
        }

        return sb.ToString();
    }

    internal TreeNode2 GetStartNode()
    {
        // An element-placed start inside a non-empty container begins at that container's first
        // child. A start that is neither Adjacent nor inside a container is the node itself.
        // Otherwise the span begins after the node: at its next sibling, or at the next sibling of
        // the nearest ancestor that has one. Reaching the end node first means the span holds no
        // whole node, so the method returns null.
        if (Start().GetPlacement() == CursorPosition.Element && Start().GetContainer() != null
            && Start().GetContainer().Count > 0)
            return Start().GetContainer()[0];

        TreeNode2 start = Start().GetNode();
        if (Start().GetPlacement() != CursorPosition.Adjacent && Start().GetContainer() == null)
            return start;

        while (start != null)
        {
            if (start == End().GetNode())
                return null;
            TreeNode2 next = start.Next();
            if (next != null)
                return next;
            start = start.ParentOwner();
        }
        return null;
    }

    internal TreeNode2 GetEndNode()
    {
        // Mirror of GetStartNode. An Adjacent end inside a non-empty container ends at its last
        // child, and a non-Element end outside a container is the node itself. Otherwise the span
        // ends before the node, at the previous sibling of it or of the nearest ancestor that has
        // one. Reaching the start node first returns null.
        if (End().GetPlacement() == CursorPosition.Adjacent && End().GetContainer() != null
            && End().GetContainer().Count > 0)
            return End().GetContainer()[End().GetContainer().Count - 1];

        TreeNode2 end = End().GetNode();
        if (End().GetPlacement() != CursorPosition.Element && End().GetContainer() == null)
            return end;

        while (end != null)
        {
            if (end == Start().GetNode())
                return null;
            TreeNode2 previous = end.Previous();
            if (previous != null)
                return previous;
            end = end.ParentOwner();
        }
        return null;
    }

    private NamedItemCollection2 BuildRanges()
    {
        List<RecordBase> rangesCollection = new List<RecordBase>();
        NamedItemCollection2 res = new NamedItemCollection2(rangesCollection);

        // Visits each node in the span with MoveNextNode rather than the level-tracking walk. It
        // gathers, in order, the non-null GetBehavior() of every FieldNode.
        NodeCursor e = new NodeCursor(GetStartNode(), GetEndNode(), false);
        while (e.GetCurrent() != null)
        {
            if (e.GetCurrent() is FieldNode && ((FieldNode)e.GetCurrent()).GetBehavior() != null)
                rangesCollection.Add(((FieldNode)e.GetCurrent()).GetBehavior());
            e.MoveNextNode();
        }

        return res;
    }

    public override string ToString()
    {
        return ExtractText("(.*)", "(.*)", null, "(.*)", false, false, false, false);
    }

    /// <summary>
    /// Compares two ranges.
    /// </summary>
    /// <param name="range"> Range to be compared. </param>
    /// <returns> True if the range is equal.
    /// False if the range is not equal.
    /// </returns>
    public override bool Equals(object range)
    {
        if (!(range is TextSelection))
            return false;
        TextSelection other = (TextSelection)range;
        // Two selections are equal when both their start and end positions are equal by
        // NodePosition.Equals. The cached ranges play no part in the comparison.
        return this.Start().Equals(other.Start()) && this.End().Equals(other.End());
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
