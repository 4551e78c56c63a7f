/*
 * A tree node of kind Scope that holds a name, label, timestamp, flag, optional parent scope and a
 * list of child elements. SetParent keeps scopes inside one document and rejects parent chains
 * that would loop back to the node. There are two copy paths. CreateCopy clones within the same
 * document and clones the parent along with it. CreateFragment copies into the resolver's target
 * document and records each copy in NodeMappings, so a parent shared by several scopes is copied
 * only once.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ScopeNode : TreeNode2, ContainerNode4
{
    private string name;

    private DateTime timestamp;

    private string label;

    private ScopeNode parent;

    private bool flagged;

    private BookmarkStart metadata;

    private ReferenceNode context;

    public ScopeNode(DocumentModel document)
        : base(document)
    {
        bms = new ScopeList(this, Array.Empty<NodeKind>());
    }

    public override NodeKind CreateRange()
    {
        return NodeKind.Scope;
    }

    /// <summary>
    /// Hides the inherited Context2, which returns the owning document; this one returns the
    /// scope's name.
    /// </summary>
    public new string Context2()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public ScopeList GetChildren()
    {
        return bms;
    }

    public DateTime GetTimestamp()
    {
        return timestamp;
    }

    public void SetTimestamp(DateTime value)
    {
        timestamp = value;
    }

    public new string Range()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public ScopeNode GetParent()
    {
        return parent;
    }

    public void SetParent(ScopeNode parent)
    {
        if (parent != null)
        {
            // The cast reaches the inherited Context2, which gives the document, not the hiding
            // method that gives the name. Because the comparison is by reference, both scopes must
            // belong to the very same document object.
            if ((object)((TreeNode2)parent).Context2() != base.Context2())
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351912538));
            }
            // Walks up from the proposed parent, and meeting this node means the link would form a
            // cycle. Example: if A's parent is B, then B.SetParent(A) visits A, then B, and
            // throws.
            for (ScopeNode current = parent; current != null; current = current.GetParent())
            {
                if (current == this)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351912458));
                }
            }
        }
        this.parent = parent;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public new void Ancestors(bool value)
    {
        flagged = value;
    }

    public BookmarkStart GetMetadata()
    {
        return metadata;
    }

    internal void SetMetadata(BookmarkStart value)
    {
        metadata = value;
    }

    public ReferenceNode GetContext()
    {
        return context;
    }

    internal void SetContext(ReferenceNode value)
    {
        context = value;
    }

    internal override TextSelection InsertChild(TreeNode2 node, NodePosition position)
    {
        if (node is ScopeNode)
        {
            return base.InsertChild(node, position);
        }
        // These child kinds are placed relative to the child list; a node of any other kind is
        // handed to MoveChild.
        if (node is NodeAxis || node is ElementNode2 || node is GroupNode2 || node is ContainerNode)
        {
            return GetChildren().GetAdjacentRange(node, position);
        }
        return MoveChild(node, position);
    }

    protected override TreeNode2 CreateCopy(bool deep)
    {
        ScopeNode copy = new ScopeNode(base.Context2());
        copy.SetName(Context2());
        copy.SetTimestamp(GetTimestamp());
        copy.SetLabel(Range());
        copy.Ancestors(IsFlagged());
        // The parent is cloned rather than shared, and the same deep flag is used for it.
        if (GetParent() != null)
        {
            copy.SetParent(GetParent().CloneNodeTyped(deep));
        }
        if (deep)
        {
            foreach (ElementNode2 item in GetChildren())
            {
                // Each child is passed through Ancestors(true), and the result is added to the
                // copy's list.
                copy.GetChildren().Add(item.Ancestors(true));
            }
        }
        return copy;
    }

    public ScopeNode CloneNodeTyped(bool deep)
    {
        return (ScopeNode)CreateCopy(deep);
    }

    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        ScopeNode copy = new ScopeNode(resolver.GetTarget());
        copy.SetName(Context2());
        copy.SetTimestamp(GetTimestamp());
        copy.SetLabel(Range());
        copy.Ancestors(IsFlagged());
        if (deep)
        {
            foreach (ElementNode2 item in GetChildren())
            {
                copy.GetChildren().Add((ElementNode2)item.CreateFragment(resolver, true));
            }
        }
        // A parent already copied for this resolver is reused; otherwise it is copied now and
        // added to the target document's style collection.
        if (GetParent() != null)
        {
            if (!resolver.NodeMappings().TryGetValue(GetParent(), out ScopeNode mapped))
            {
                mapped = (ScopeNode)GetParent().CreateFragment(resolver, deep);
                resolver.GetTarget().GetStyles().Add(mapped);
            }
            copy.SetParent(mapped);
        }
        // The mapping is recorded after the copy is complete, so later lookups of this scope
        // return this same copy.
        resolver.NodeMappings()[this] = copy;
        return copy;
    }

    IEnumerable<ChildCollection2> ContainerNode4.z8FgZ()
    {
        return new ChildCollection2[1] { GetChildren() };
    }
}
