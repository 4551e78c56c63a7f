/*
 * Content element that keeps a collection of entries and a rule looked up by name. AttachNode
 * takes both over from another node. WriteTo formats the entries through the write context and
 * writes them out with the link name.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ContentNode : ObjectNode, SubgroupNode, ElementState, IWritable
{
    private readonly EntryCollection entries;
    private IRule rule;

    internal ContentNode(Context2 context) : base(context, ElementKind4.Content)
    {
        entries = new EntryCollection(this);
    }

    public String GetLinkName()
    {
        // Null when no rule is set.
        return rule?.iTFgZ();
    }

    public void SetLinkName(String name)
    {
        // The name is resolved at once and only the resolved rule is stored; GetLinkName reads the
        // name back from that rule.
        rule = LookupResource(name);
    }

    public IRule GetLinkRule()
    {
        return rule;
    }

    ElementKind2 SubgroupNode.NodeStore
    {
        get
        {
            return entries;
        }
    }

    public EntryCollection GetDocument()
    {
        return entries;
    }

    protected override void AttachNode(ElementState state)
    {
        // The cast throws if the state is not a SubgroupNode. The rule is replaced, while the
        // other node's entries are merged into the existing ones.
        var other = (SubgroupNode)state;
        rule = other.GetLinkRule();
        entries.MergeEntries((IEnumerable<NodeBase2>)other.NodeStore);
    }

    public override void WriteTo(TextWriter writer, WriteContext context)
    {
        var content = context.RAFgC(entries);
        writer.Write(context.RAFgZ(LookupKeys.TenthName, GetLinkName(), content));
    }
}
