/// <summary>
/// Acts as a document-fragment node attached to a host node and created in the host's owner
/// document. Its child nodes are its content. Text, counts, first and last child, and the queries
/// all read GetChildNodes or the descendant tree, while the Text and InnerText setters swap out
/// every child through ReplaceAll. Selector queries pass the host as their context, and Clone hands
/// the same host to each copy.
/// </summary>
internal sealed class ContainerElement3 : ContainerNode3, PropertyBag3, DocumentFragment2, CompletionOption, EventTarget, ITextSerializer, IParentNode, ISelectorHost {
    /// <summary>
    /// The host node. It is the selector context for queries, the parent of the block that the Text
    /// setter builds, and the host given to each clone.
    /// </summary>
    private readonly NodeBase owner;
    private readonly IStyleSheetList styleSheets;
    private readonly AttachMode mode;
    private NodeCollection<IMeasurable> children;
    /// <summary>
    /// Registers in the host's owner document with the document-fragment kind, and keeps the host
    /// itself separately in owner.
    /// </summary>
    internal ContainerElement3(NodeBase host, AttachMode mode) : base(host.GetOwnerDocument(), EmbeddedStrings.GetString(-1352034977), ElementKind.DocumentFragment, ElementFlags2.None) {
        owner = host;
        styleSheets = CollectionExtensions2.Wrap(this);
        this.mode = mode;
    }
    public IMeasurable ActiveElement {
        get {
            // Returns the first descendant NodeBase whose ResolvedScope is true, or null if there
            // is none. The predicate delegate is built once and then cached in PredicateCache.
            return System.Linq.Enumerable.FirstOrDefault<NodeBase>(System.Linq.Enumerable.Where<NodeBase>(System.Linq.Enumerable.OfType<NodeBase>(TreeExtensions.GetDescendants(this)), ContainerElement3.PredicateCache.Predicate ?? (ContainerElement3.PredicateCache.Predicate = new System.Func<NodeBase, bool>(ContainerElement3.PredicateCache.Instance.IsMatch))));
        }
    }
    public IMeasurable Container {
        get {
            return owner;
        }
    }
    public string Text {
        get {
            // Serializes the child nodes with the standard format rather than joining raw text the
            // way InnerText does.
            return DocumentTextExtensions.ToNodeTextWithFormat(GetChildNodes(), DefaultNodeFormats.Standard);
        }
        set {
            // Replaces every child with a single BlockElement built from the host and the new
            // value.
            this.ReplaceAll(new BlockElement(owner, value), false);
        }
    }
    public IStyleSheetList StyleSheets {
        get {
            return styleSheets;
        }
    }
    public int ChildElementCount {
        get {
            // Counts only the child nodes that are NodeBase, while FirstChild and LastChild test
            // for IMeasurable instead.
            return System.Linq.Enumerable.Count<NodeBase>(System.Linq.Enumerable.OfType<NodeBase>(GetChildNodes()));
        }
    }
    public IHtmlCollection<IMeasurable> Children {
        get {
            return this.children ?? (this.children = new NodeCollection<IMeasurable>(this, false, (System.Func<IMeasurable, bool>)null));
        }
    }
    public IMeasurable FirstChild {
        get {
            NodeList4 nodes = GetChildNodes();
            // Scans forward, skipping child nodes that are not IMeasurable, and returns null when
            // none of them qualify.
            for (int count = nodes.Length, index = 0; index < count; index++) {
                IMeasurable child = nodes[index] as IMeasurable;
                if (child != null) {
                    return child;
                }
            }
            return null;
        }
    }
    public IMeasurable LastChild {
        get {
            NodeList4 nodes = GetChildNodes();
            for (int index = nodes.Length - 1; index >= 0; index--) {
                IMeasurable child = nodes[index] as IMeasurable;
                if (child != null) {
                    return child;
                }
            }
            return null;
        }
    }
    public override string InnerText {
        get {
            System.Text.StringBuilder builder = BuilderPool.RentBuilder();
            // Concatenates the Data of every SplittableText descendant with no separator, using a
            // pooled builder whose text ReturnBuilder hands back.
            foreach (SplittableText text in System.Linq.Enumerable.OfType<SplittableText>(TreeExtensions.GetDescendants(this))) {
                builder.Append(text.Data);
            }
            return BuilderPool.ReturnBuilder(builder);
        }
        set {
            // A null or empty value creates no text node, so ReplaceAll receives null instead of a
            // new node.
            RopeText node = !string.IsNullOrEmpty(value) ? new RopeText(GetOwnerDocument(), value) : null;
            this.ReplaceAll(node, false);
        }
    }
    public void Prepend(params CompletionOption[] nodes) {
        NodeOps.PrependNodes(this, nodes);
    }
    public void Append(params CompletionOption[] nodes) {
        NodeOps.AppendNodes(this, nodes);
    }
    public IMeasurable QueryFirst(string selector) {
        return NodeQuery.QueryFirst(GetChildNodes(), selector, owner);
    }
    public IHtmlCollection<IMeasurable> QueryAll(string selector) {
        return NodeQuery.QueryAll(GetChildNodes(), selector, owner);
    }
    public IHtmlCollection<IMeasurable> Find(string name) {
        return NodeQuery.FindAll(GetChildNodes(), name);
    }
    public IHtmlCollection<IMeasurable> FindByName(string name) {
        return NodeQuery.FindAllByName(GetChildNodes(), name);
    }
    public IHtmlCollection<IMeasurable> FindWithValue(string name, string value) {
        return NodeQuery.FindAllWithValue(GetChildNodes(), name, value);
    }
    public IMeasurable QueryOne(string name) {
        return ExtensionHelpers.FindFirstByName(GetChildNodes(), name);
    }
    public override ContainerNode3 Clone(DocumentContext context, bool deep) {
        // The copy shares this fragment's host and mode, and CopyTo receives the context and the
        // deep flag for the rest of the copy.
        ContainerElement3 copy = new ContainerElement3(owner, this.mode);
        this.CopyTo(copy, context, deep);
        return copy;
    }
    [System.Serializable]
    private sealed class PredicateCache {
        public static System.Func<NodeBase, bool> Predicate;
        public static readonly ContainerElement3.PredicateCache Instance = new ContainerElement3.PredicateCache();
        internal bool IsMatch(NodeBase node) {
            return node.ResolvedScope;
        }
    }
}
