/*
 * Navigates and edits a tree of element nodes grouped under RootGroup parents. Descendants walks
 * Previous links and Siblings walks Next links; both descend into ContainerNode4 children and
 * climb through element parents to reach the nearest ControlNode, SequenceNode or other
 * non-container element. EnumerateForward and EnumerateBackward repeat those steps and yield
 * ControlNode and SequenceNode items, plus a RootGroup whose context kpk() is i9.O when the walk
 * runs out at it. InsertChild re-wraps a NodeAxis, GroupNode2 or ContainerNode in copies of its
 * former parents, or in new wrapper nodes, before passing it to the base class.
 */
using System.Collections.Generic;
using System.Linq;

internal abstract partial class ElementNode2 : TreeNode2
{
    protected ElementNode2(DocumentModel pDocument) : base(pDocument)
    {
    }

    public ElementNode2 Ancestors(bool pDeep)
    {
        // Returns a copy made by CreateCopy; InsertChild passes false to get the shallow copies it
        // uses as new wrappers.
        return (ElementNode2)CreateCopy(pDeep);
    }

    public ScopeList Context2()
    {
        // Null when dne is not a ScopeList.
        return this.dne as ScopeList;
    }

    internal ElementNode2 Descendants(bool pParentless)
    {

        TreeNode2 clParent = this.ParentOwner();
        // Starts at the previous sibling. The loop ends on a ControlNode or SequenceNode, and a
        // null current keeps it running because null matches neither pattern.
        var clCurrent = this.Previous() as ElementNode2;
        while (clCurrent is not ControlNode && clCurrent is not SequenceNode)
        {

            if (clCurrent is ContainerNode4)
            {
                // A ContainerNode4 is entered from its end: the last item of the first collection
                // from z8FgZ becomes current, and the container becomes the parent.
                clParent = clCurrent;
                clCurrent = ((clCurrent as ContainerNode4).z8FgZ()).First().GetLast() as ElementNode2;
            }
            else
            {
                // Any other non-null element ends the walk and is returned as it is.
                if (clCurrent != null)
                {
                    break;
                }

                if (clParent is ElementNode2)
                {
                    // The walk has run out of previous siblings inside an element, so it moves to
                    // the parent's previous sibling and climbs one level.
                    clCurrent = clParent.Previous() as ElementNode2;
                    clParent = clParent.ParentOwner();
                }
                else
                {
                    // At a non-element parent the walk stops with null, unless pParentless is
                    // false, the parent is a RootGroup and a previous group exists; then it
                    // continues from that group's last item.
                    if (pParentless == true || (clParent is not RootGroup) || clParent.Previous() == null)
                    {
                        break;
                    }

                    clParent = clParent.Previous();
                    clCurrent = ((clParent as RootGroup).Items()).LastOrDefault();
                }
            }
        }

        return clCurrent;
    }

    internal ElementNode2 Siblings(bool pParentless)
    {

        TreeNode2 clParent = this.ParentOwner();
        // A ContainerNode4 that is neither a ControlNode nor a SequenceNode starts by descending
        // into itself; any other node starts at its next sibling.
        var clCurrent = (((this is ControlNode) || (this is SequenceNode)) || !(this is ContainerNode4))
          ? this.Next() as ElementNode2
          : this;

        while (clCurrent is not ControlNode && clCurrent is not SequenceNode)
        {

            if (clCurrent is ContainerNode4)
            {
                // Mirror of Descendants: containers are entered from their first item, and parents
                // are left through Next.
                clParent = clCurrent;
                clCurrent = ((clCurrent as ContainerNode4).z8FgZ()).First().GetFirst() as ElementNode2;
            }
            else
            {
                if (clCurrent != null)
                {
                    break;
                }

                if (clParent is ElementNode2)
                {
                    clCurrent = clParent.Next() as ElementNode2;
                    clParent = clParent.ParentOwner();
                }
                else
                {
                    // Crossing into the next RootGroup follows the same rules as in Descendants,
                    // but takes that group's first item.
                    if (pParentless == true || (clParent is not RootGroup) || clParent.Next() == null)
                    {
                        break;
                    }

                    clParent = clParent.Next();
                    clCurrent = ((clParent as RootGroup).Items()).FirstOrDefault();
                }
            }
        }

        return clCurrent;
    }

    internal IEnumerable<ElementNode2> EnumerateForward(bool doSameMarkupCheck, bool parentless)
    {
        // Each step calls Descendants, so this walk follows Previous links. With parentless false,
        // the first step and steps from IY nodes may cross into an earlier RootGroup, while steps
        // after a yielded node pass true and stop at the group's boundary.
        for (var current = this; current != null;)
        {
            // When doSameMarkupCheck is set, a g0 start node is skipped, not yielded.
            if (doSameMarkupCheck && current is g0 && current == this)
            {
                current = (parentless) ? current.Descendants(parentless) as ElementNode2 : current.Descendants(false) as ElementNode2;
            }
            else if (current is ControlNode || current is SequenceNode)
            {
                yield return current;
                current = (parentless) ? current.Descendants(parentless) as ElementNode2 : current.Descendants(true) as ElementNode2;
            }
            else if (current is IY)
            {
                if (current == this)
                {
                    current = (parentless) ? current.Descendants(parentless) as ElementNode2 : current.Descendants(false) as ElementNode2;
                }
                else
                {
                    var next = current.Descendants(parentless) as ElementNode2;
                    if (next == null)
                    {
                        // When nothing precedes an IY node, a RootGroup whose context kpk() equals
                        // i9.O is yielded as the final item.
                        if (current is RootGroup)
                        {
                            var markupPara = current as RootGroup;
                            if (markupPara.Context2().kpk() == i9.O)
                                yield return current;
                        }
                    }
                    current = next;
                }
            }
        }
    }

    internal IEnumerable<ElementNode2> EnumerateBackward(bool doSameMarkupCheck, bool pParentless)
    {
        // Same pattern as EnumerateForward, but each step calls Siblings, which follows Next
        // links.
        for (var clThis = this; clThis != null;)
        {
            if (doSameMarkupCheck && clThis is g0 && clThis == this)
            {
                clThis = (pParentless)
                  ? clThis.Siblings(pParentless) as ElementNode2
                  : clThis.Siblings(false) as ElementNode2;
            }
            else if (clThis is ControlNode || clThis is SequenceNode)
            {
                yield return clThis;

                clThis = (pParentless)
                  ? clThis.Siblings(pParentless) as ElementNode2
                  : clThis.Siblings(true) as ElementNode2;
            }
            else if (clThis is IY)
            {
                if (clThis == this)
                {
                    clThis = (pParentless)
                      ? clThis.Siblings(pParentless) as ElementNode2
                      : clThis.Siblings(false) as ElementNode2;
                }
                else
                {
                    var clPrev = clThis.Siblings(pParentless) as ElementNode2;
                    if (clPrev == null)
                    {
                        if (clThis is RootGroup)
                        {
                            var markupPara = clThis as RootGroup;
                            if (markupPara.Context2().kpk() == i9.O)
                                yield return clThis;
                        }
                    }

                    clThis = clPrev;
                }
            }
        }
    }

    internal override TextSelection InsertChild(TreeNode2 pItem, NodePosition pUserMods)
    {
        if (!(pItem is ElementNode2))
        {
            // Items that are not ElementNode2 are inserted by the base class unchanged.
            return base.InsertChild(pItem, pUserMods);
        }

        ControlNode? markupPara;
        if (pItem is NodeAxis markupSpan)
        {
            // A span still inside a paragraph is detached and added to a shallow copy of that
            // paragraph, and the copy is inserted; a span with no paragraph gets a new ControlNode
            // that shares its context.
            if (markupSpan.ParentOwner() is ControlNode para)
            {
                markupPara = (para as ControlNode).Ancestors(false);
                markupSpan.SetParent((ChildCollection2)null);
                markupPara.Context2().Add((NodeAxis)markupSpan);
                base.InsertChild(markupPara, pUserMods);
            }
            else
            {
                markupSpan.SetParent(null);
                base.InsertChild(new ControlNode(markupSpan.Context2(), [(NodeAxis)markupSpan]), pUserMods);
            }

            // Returns the range of the inserted item itself, not of its wrapper.
            return markupSpan.Range();
        }

        if (pItem is GroupNode2 markupWord)
        {
            // A word is inserted with both a line and a hunk around it: when its line has an
            // owning block, both are shallow-copied; otherwise a new ContainerNode and
            // SequenceNode are built around it.
            if (markupWord.ParentOwner() is ContainerNode line && line.GetOwnerBlock() != null)
            {
                var markupHunk = (line.GetOwnerBlock() as SequenceNode).Ancestors(false) as SequenceNode;
                var lineCloned = line.Ancestors(false);
                // The cloned line is attached to a shallow clone of the hunk, and that clone is
                // inserted.
                markupHunk.Items().Add(lineCloned);

                markupWord.SetParent(null);
                lineCloned.Context2().Add(markupWord);
                base.InsertChild(markupHunk, pUserMods);
            }
            else
            {
                markupWord.SetParent(null);
                var lineNew = new ContainerNode(markupWord.Context2(), [markupWord]);
                base.InsertChild(new SequenceNode(markupWord.Context2(), [lineNew]), pUserMods);
            }

            return markupWord.Range();
        }

        if (pItem is ContainerNode markupLine)
        {
            // A line is re-wrapped in a shallow copy of its SequenceNode, or in a new SequenceNode
            // when it had no such parent.
            if (markupLine.ParentOwner() is SequenceNode para)
            {
                var markupHunk = (para as SequenceNode).Ancestors(false);
                markupLine.SetParent(null);
                markupHunk.Items().Add((ContainerNode)markupLine);
                base.InsertChild(markupHunk, pUserMods);
            }
            else
            {
                markupLine.SetParent(null);
                base.InsertChild(new SequenceNode(markupLine.Context2(), [(ContainerNode)markupLine]), pUserMods);
            }

            return markupLine.Range();
        }

        // Other element kinds go through the base MoveChild instead of InsertChild.
        return base.MoveChild(pItem, pUserMods)!;
    }
}
