/*
 * Represents a block node in a DocumentContext. It can be filled by parsing a markup string
 * through a source node and moving each parsed container into itself. It also gives child
 * navigation, child counts, the joined text of its text nodes, text replacement, prepend and
 * append, and selector or name lookups. Every lookup and navigation method works on the NodeList4
 * returned by mvv().
 */
using System.Linq;

internal sealed class BlockElement : ContainerNode3, DocumentFragment2, CompletionOption, EventTarget, ITextSerializer, IParentNode, bS
{
    private NodeCollection<IMeasurable> children;

    internal BlockElement(DocumentContext context)
        : base(context, EmbeddedStrings.GetString(-1352031868), (ElementKind)11, (ElementFlags2)0)
    {
    }

    /// <summary>
    /// Parses the markup through the source node, then drains the resulting fragment. Each
    /// retrieved child is handed to the fragment's c0Fgu. Only ContainerNode3 children are
    /// registered with the ChangeTracker and inserted here; children of other kinds are not
    /// inserted.
    /// </summary>
    internal BlockElement(NodeBase source, string markup)
        : this(source.mvw())
    {
        IMeasurable fragment = source.CreateChild(markup);
        while (((CompletionOption)fragment).O)
        {
            CompletionOption child = ((CompletionOption)fragment).D;
            ((CompletionOption)fragment).c0Fgu(child);
            if (child is ContainerNode3 node)
            {
                ChangeTracker.Z((IDocument)mvw(), child);
                base.Z(node, (ContainerNode3)null, false);
            }
        }
    }

    /// <summary>
    /// Counts only the entries that are NodeBase instances, so other node kinds in the list do not
    /// add to the count.
    /// </summary>
    public int ChildElementCount()
    {
        return mvv().OfType<NodeBase>().Count();
    }

    /// <summary>
    /// The collection is created on the first call and stored, so later calls return the same
    /// instance.
    /// </summary>
    public IHtmlCollection<IMeasurable>? Children()
    {
        return children ?? (children = new NodeCollection<IMeasurable>(this, false, null));
    }

    /// <summary>
    /// Scans from the front and returns the first entry that implements IMeasurable, or null when
    /// the list is empty or holds none.
    /// </summary>
    public IMeasurable? FirstChild()
    {
        NodeList4 nodes = mvv();
        int count = nodes.bCFgZ();
        for (int i = 0; i < count; i++)
        {
            if (nodes[i] is IMeasurable result)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Mirrors FirstChild, scanning from the last index down to 0.
    /// </summary>
    public IMeasurable? LastChild()
    {
        NodeList4 nodes = mvv();
        for (int num = nodes.bCFgZ() - 1; num >= 0; num--)
        {
            if (nodes[num] is IMeasurable result)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Appends the Z text of every SplittableText that TreeExtensions.kix yields, in that order, to
    /// a pooled builder; ReturnBuilder produces the resulting string.
    /// </summary>
    public override string Text()
    {
        System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
        foreach (SplittableText item in TreeExtensions.kix(this).OfType<SplittableText>())
        {
            stringBuilder.Append(((TextNode2)item).Z);
        }

        return BuilderPool.ReturnBuilder(stringBuilder);
    }

    public override void Text(string text)
    {
        // A null or empty string passes a null node to Z; any other string is wrapped in a new
        // RopeText first.
        RopeText textNode = ((!string.IsNullOrEmpty(text)) ? new RopeText(mvw(), text) : null);
        this.Z(textNode, false);
    }

    public void Prepend(params CompletionOption[] nodes)
    {
        NodeOps.mvd(this, nodes);
    }

    public void Append(params CompletionOption[] nodes)
    {
        NodeOps.u(this, nodes);
    }

    /// <summary>
    /// The query methods search the child list cast to Group; FindFirst and FindAll pass a null
    /// CompletionOption as their extra argument.
    /// </summary>
    public IMeasurable FindFirst(string selector)
    {
        return NodeQuery.Z((Group)mvv(), selector, (CompletionOption)null);
    }

    public IHtmlCollection<IMeasurable> FindAll(string selector)
    {
        return NodeQuery.lvq((Group)mvv(), selector, (CompletionOption)null);
    }

    public IHtmlCollection<IMeasurable> ChildrenNamed(string name)
    {
        return NodeQuery.Z((Group)mvv(), name);
    }

    public IHtmlCollection<IMeasurable> ChildrenMatching(string pattern)
    {
        return NodeQuery.u(mvv(), pattern);
    }

    public IHtmlCollection<IMeasurable> ChildrenNamedIn(string name, string namespaceUri)
    {
        return NodeQuery.Z((Group)mvv(), name, namespaceUri);
    }

    public IMeasurable FindElement(string name)
    {
        return ExtensionHelpers.FindFirstByName((Group)mvv(), name);
    }

    /// <summary>
    /// Builds an empty BlockElement in the target context and lets CopyTo fill it, deep or shallow.
    /// </summary>
    public override ContainerNode3 CreateCopy(DocumentContext context, bool deep)
    {
        BlockElement copy = new BlockElement(context);
        this.CopyTo(copy, context, deep);
        return copy;
    }
}
