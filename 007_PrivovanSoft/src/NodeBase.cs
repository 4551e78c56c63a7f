/*
 * Abstract element node that stores its namespace, prefix and local name and keeps its attributes
 * in an OwnedItemCollection that it owns. It offers DOM-style navigation, text, selector queries
 * and attribute access. Named attribute calls lowercase the name when the element's namespace
 * equals NameScopes.KeyOne. Selector matching resolves rules through the IResourceResolver service
 * of the host that GetStyleSheet returns. Attribute values are pushed to every IRecordDispatcher
 * service, and changes also queue a mutation record. Attached caches sit in one static weak cache
 * keyed by node, which allows one attach per node. Cloning copies the attributes and then replays
 * them through ApplyEntries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract class NodeBase: ContainerNode3, IMeasurable, CompletionOption, EventTarget,
  ITextSerializer, IParentNode, IVersioned, IAnchor
{
  public abstract IMeasurable CreateChild(string name);
  private readonly OwnedItemCollection _attributes;
  readonly string _namespaceUri;
  readonly string _prefix;
  readonly string _localName;
  NodeCollection<IMeasurable> _children;
  ChangeNotifier2 _classList;
  IKeyValueSource _state;

  /// <summary>
  /// The qualified name is "prefix:name" when a prefix is given. For example, prefix "svg" with
  /// name "rect" gives "svg:rect" while the local name stays "rect"; a null prefix leaves the name
  /// unchanged.
  /// </summary>
  public NodeBase(DocumentContext context, string name, string prefix, string ns,
    ElementFlags2 addFlags = 0)
    : this(context, prefix != null? prefix + ':' + name : name,
    name, prefix, ns, addFlags)
  {
  }
  public NodeBase(DocumentContext context, string name, string localName,
    string prefix, string ns, ElementFlags2 addFlags = 0)
    : base(context, name, ElementKind.Element, addFlags)
  {
    _localName = localName;
    _prefix = prefix;
    _namespaceUri = ns;
    _attributes = new OwnedItemCollection(this);
  }
  /// <summary>
  /// Shared by all nodes and keyed by node; only AttachCache adds entries, and AttachedCache reads
  /// them.
  /// </summary>
  static readonly WeakCache<NodeBase, PropertyBag3> _cache =
    new WeakCache<NodeBase, PropertyBag3>();

  internal Host GetStyleSheet()
  {
    // Null when the node has no owner.
    return Owner()?.GetHost();
  }

  internal OwnedItemCollection GetEntries()
  {
    return _attributes;
  }

  public IMeasurable ResolvedScope
  {
    get
    {
      // Null when there is no parent element or the parent has no attached cache. Otherwise the
      // slot is looked up in the parent's cache using this node's Slot attribute.
      IMeasurable parent = GetParentElement();

      if (parent == null) {
        return null;
      }
      PropertyBag3 bag = parent.AttachedCache;

      if (bag == null) {
        return null;
      }
      return TreeExtensions.FindSlot(bag, this.LookupKey);
    }
  }
  public string LookupKey
  {
    get
    {
      return PropertyStore.GetOwnAttribute(this, PropertyKeys.Slot);
    }
    set
    {
      PropertyStore.SetOwnAttribute(this, PropertyKeys.Slot, value, false);
    }
  }
  public PropertyBag3 AttachedCache
  {
    get
    {
      return _cache.Get(this);
    }
  }
  public string Prefix
  {
    get
    {
      return this._prefix;
    }
  }
  public string NamePrefix
  {
    get
    {
      return this._localName;
    }
  }
  public string DisplayName
  {
    get
    {
      // Returns the namespace given at construction; when that was null, it asks PropertyStore
      // instead.
      return this._namespaceUri ?? PropertyStore.GetNamespaceUri(this);
    }
  }
  public override string RenderText()
  {
    // Concatenates the Data of every SplittableText descendant in GetDescendants order, using a
    // pooled builder that ReturnBuilder turns into the string.
    StringBuilder ffc3a = BuilderPool.RentBuilder();

    foreach (SplittableText text in TreeExtensions.GetDescendants(this).OfType<SplittableText>()) {
      ffc3a.Append(((TextNode2)text).Data);
    }
    return BuilderPool.ReturnBuilder(ffc3a);
  }
  public override void AssignText(string value)
  {
    // A null or empty value clears all children; any other value replaces them with a single
    // RopeText.
    RopeText text =
      !string.IsNullOrEmpty(value)?
      new RopeText(this.Owner(), value) : null;

    this.ReplaceAll(text, false);
  }

  public ChangeSource ClassList
  {
    get
    {
      // Created on first access from the current Class attribute. Its listener writes edits back
      // through SetProperty, and NotifyChanged keeps it in sync only after it exists.
      if (_classList == null) {
        _classList = new ChangeNotifier2(PropertyStore.GetOwnAttribute(this, PropertyKeys.Class));
        _classList.AddChangedListener(OnClassChanged);

        void OnClassChanged(string value)
        {
          this.SetProperty(PropertyKeys.Class, value);
        }
      }
      return _classList;
    }
  }
  public string ClassName
  {
    get
    {
      return PropertyStore.GetOwnAttribute(this, PropertyKeys.Class);
    }
    set
    {
      PropertyStore.SetOwnAttribute(this, PropertyKeys.Class, value, false);
    }
  }
  public string StyleText
  {
    get
    {
      return PropertyStore.GetOwnAttribute(this, PropertyKeys.Style);
    }
    set
    {
      PropertyStore.SetOwnAttribute(this, PropertyKeys.Style, value, false);
    }
  }
  public string TextContent
  {
    get
    {
      return NodeName();
    }
  }
  public IKeyValueSource State
  {
    get
    {
      return _state;
    }
  }
  public void SetState(IKeyValueSource value)
  {
    _state = value;
  }
  public IMeasurable FindPreviousSibling
  {
    get
    {
      ContainerNode3 container = Parent();

      if (container != null) {
        bool must_check = false;
        // Scans backwards. Once this node is passed, the first IMeasurable met is the previous
        // element sibling; null when there is no parent or no such sibling.
        for (int index = container.ChildNodes().Length() - 1;
          index >= 0; index--) {
          if(container.ChildNodes()[index] == this) {
            must_check = true;
          }
          else if (must_check &&
            container.ChildNodes()[index] is IMeasurable) {
            return (IMeasurable)container.ChildNodes()[index];
          }
        }
      }
      return null;
    }
  }
  public IMeasurable FindNextSibling
  {
    get
    {
      ContainerNode3 container = Parent();

      if (container != null) {
        int count = container.ChildNodes().Length();
        bool must_check = false;
        // Mirror of FindPreviousSibling: scans forward and returns the first IMeasurable after
        // this node.
        for (int index = 0;
          index < count; index++) {
          if(container.ChildNodes()[index] == this) {
            must_check = true;
          }
          else if (must_check &&
            container.ChildNodes()[index] is IMeasurable) {
            return (IMeasurable)container.ChildNodes()[index];
          }
        }
      }
      return null;
    }
  }
  public int ChildElementCount
  {
    get
    {
      NodeList4 content = ChildNodes();
      int count = content.Length();
      int r = 0;

      for (int i = 0; i < count; i++) {
        // Counts children whose NodeType is Element, whereas FirstChildNode and LastChildNode test
        // for IMeasurable.
        if (content[i].NodeType() == ElementKind.Element) {
          r++;
        }
      }
      return r;
    }
  }
  public IHtmlCollection<IMeasurable> Children
  {
    get
    {
      // Created once on first use and reused afterwards.
      return _children ?? (_children = new NodeCollection<IMeasurable>(this, false));
    }
  }
  public IMeasurable FirstChildNode
  {
    get
    {
      NodeList4 content = ChildNodes();
      int count = content.Length();

      for (int i = 0; i < count; i++) {
        if (content[i] is IMeasurable r) {
          return r;
        }
      }
      return null;
    }
  }
  public IMeasurable LastChildNode
  {
    get
    {
      NodeList4 content = ChildNodes();
      int count = content.Length();

      for (int i = count - 1; i >= 0; i--) {
        if(content[i] is IMeasurable r) {
          return r;
        }
      }
      return null;
    }
  }
  public string QualifiedName
  {
    get
    {
      // The getter serializes the child nodes, and the setter replaces every child with one
      // BlockElement parsed from the value.
      return DocumentTextExtensions.ToNodeText(this.ChildNodes());
    }
    set
    {
      this.ReplaceAll(new BlockElement(this, value), false);
    }
  }
  public string Caption
  {
    get
    {
      return DocumentTextExtensions.ToNodeText(this);
    }
  }
  public void ReplaceWith(string html)
  {
    // A Document parent throws NoModificationAllowed, and a DocumentFragment parent is swapped for
    // a new PropertyBag4. A missing or non-NodeBase parent throws NotSupported.
    ContainerNode3 parent = Parent();

    if (parent != null) {
      switch (parent.NodeType()) {
        case ElementKind.Document:
          throw new DomException(ErrorCode2.NoModificationAllowed);
        case ElementKind.DocumentFragment:
          parent = new PropertyBag4(Owner(), null);
          break;
      }
    }
    NodeBase target = parent as NodeBase ??
      throw new DomException(ErrorCode2.NotSupported);

    // Inserting at this node's index before removing it puts the new content exactly where this
    // node was.
    target.InsertChild(TreeExtensions.IndexOf(target, this), new BlockElement(target, html));
    target.RemoveChild(this);
  }

  INamedNodeMap IMeasurable.Attributes
  {
    get
    {
      return _attributes;
    }
  }
  public bool IsFocused
  {
    get
    {
      // False when there is no owner.
      return Owner()?.FocusElement() == this;
    }
  }
  protected void ScheduleActivation(bool focus)
  {
    DocumentContext owner = Owner();

    // Without an owner nothing is queued. Otherwise focus changes, and the focus or blur event
    // fires only when the queued task runs, with both Init flags false.
    if (owner == null) {
      return;
    }
    ChangeTracker.QueueTask(owner, () => {
      if (focus) {
        owner.SetFocus(this);
        EventBus.Fire<FocusEvent>(this, ev => ev.Init(Constants.Focus, false, false), null);
      }
      else {
        owner.SetFocus(null);
        EventBus.Fire<FocusEvent>(this, ev => ev.Init(Constants.Blur, false, false), null);
      }
    });
  }
  public PropertyBag3 AttachCache(AttachMode mode = 0)
  {
    // Names in NoAttachNames throw NotSupported. A second call throws InvalidState because
    // AttachedCache reads the same weak cache this method fills.
    if(KeyNames.NoAttachNames.Contains(_localName))
      throw new DomException (ErrorCode2.NotSupported);
    if (AttachedCache != null) {
      throw new DomException (ErrorCode2.InvalidState);
    }
    ContainerElement3 r = new ContainerElement3(this, mode);
    
    _cache.Set(this, r);
    return r;
  }

  public IMeasurable FindFirst(string selectors)
  {
    return NodeQuery.FindFirst(this.ChildNodes(), selectors, this);
  }
  public IHtmlCollection<IMeasurable> FindAll(string selectors)
  {
    return NodeQuery.FindAll(this.ChildNodes(), selectors, this);
  }
  public IHtmlCollection<IMeasurable> SelectByClass(string classNames)
  {
    return NodeQuery.ByClassName(this.ChildNodes(), classNames);
  }
  public IHtmlCollection<IMeasurable> SelectByTag(string tagName)
  {
    return NodeQuery.ByTagName(this.ChildNodes(), tagName);
  }
  public IHtmlCollection<IMeasurable> SelectByTagNS(string ns, string tagName)
  {
    return NodeQuery.ByTagNameNS(this.ChildNodes(), ns, tagName);
  }
  public bool Matches(string selectors)
  {
    // A selector that resolves to null throws Syntax; the node is passed as both arguments of the
    // rule.
    IRule a = GetStyleSheet().GetService<IResourceResolver>().Resolve(selectors) ??
      throw new DomException (ErrorCode2.Syntax);

    return a.Matches(this, this);
  }
  public IMeasurable Closest(string selectors)
  {
    IRule transform = GetStyleSheet().GetService<IResourceResolver>().Resolve(selectors) ??
      throw new DomException (ErrorCode2.Syntax);
    
    // The check starts with this node itself, so a matching node returns itself before any
    // ancestor is tried.
    for (IMeasurable el = this; el != null;
      el = el.ParentElement ) {
      if(transform.Matches(el, el)) {
        return el;
      }
    }
    return null;
  }

  public bool HasAttribute(string name)
  {
    // For example, "DATA-X" becomes "data-x" when the namespace equals NameScopes.KeyOne; in other
    // namespaces the name is used as given.
    if (StringUtil.IsEqual(this._namespaceUri, NameScopes.KeyOne)) {
      name = StringUtil.ToAsciiLower(name);
    }
    return _attributes.GetNamedItem(name) != null;
  }
  public bool HasAttribute(string ns, string name)
  {
    // An empty namespace is treated like null, so "" and null find the same attributes.
    if (string.IsNullOrEmpty(ns)) {
      ns = null;
    }
    return _attributes.GetNamedItemNS(ns, name) != null;
  }
  public string GetAttribute(string name)
  {
    if (StringUtil.IsEqual(this._namespaceUri, NameScopes.KeyOne)) {
      name = StringUtil.ToAsciiLower(name);
    }
    return _attributes.GetNamedItem(name)?.Value;
  }
  public string GetAttributeOrNull(string ns, string name)
  {
    if (string.IsNullOrEmpty(ns)) {
      ns = null;
    }
    return _attributes.GetNamedItemNS(ns, name)?.Value;
  }
  public void SetAttribute(string name, string value)
  {
    // A null value removes the attribute. Otherwise the name must pass IsNCName before
    // lowercasing, and the value is written through PropertyStore rather than straight into
    // _attributes.
    if (value != null) {
      if (!CharacterClasses.IsNCName(name))  {
        throw new DomException (ErrorCode2.InvalidCharacter);
      }
      if(StringUtil.IsEqual(this._namespaceUri, NameScopes.KeyOne)) {
        name = StringUtil.ToAsciiLower(name);
      }
      PropertyStore.SetOwnAttribute(this, name, value, false);
    }
    else {
      RemoveAttribute(name);
    }
  }
  public void SetAttributeValue(string ns, string name, string value)
  {
    if (value != null) {
      string prefix, localName;

      // SplitQualifiedName may replace ns and splits the name into prefix and local part. A null
      // value instead removes by the unsplit name.
      ContainerNode3.SplitQualifiedName(name, ref ns, out prefix, out localName);
      _attributes.SetNamedItem(new EntryRecord2(prefix, localName, value, ns));
    }
    else {
      SetOrRemove(ns, name);
    }
  }
  public void AddEntry(EntryRecord2 entry)
  {
    _attributes.Add(entry);
  }
  public bool RemoveAttribute(string name)
  {
    if(StringUtil.IsEqual(this._namespaceUri, NameScopes.KeyOne)) {
      name = StringUtil.ToAsciiLower(name);
    }
    // True only when an attribute was actually removed.
    return _attributes.RemoveByName(name) != null;
  }
  public bool SetOrRemove(string ns, string name)
  {
    if (string.IsNullOrEmpty(ns)) {
      ns = null;
    }
    return _attributes.RemoveByKeys(ns, name) != null;
  }
  public void Prepend(params CompletionOption[] nodes)
  {
    NodeOps.PrependNodes(this, nodes);
  }
  public void Append(params CompletionOption[] nodes)
  {
    NodeOps.AppendNodes(this, nodes);
  }
  public override bool Equals(CompletionOption other)
  {
    IMeasurable ba = other as IMeasurable;
    // Equal only when the other node is an IMeasurable with the same DisplayName and the same
    // attributes, and the base comparison also holds.
    return ba != null && StringUtil.IsEqual(DisplayName, ba.DisplayName) &&
      TreeExtensions2.HasSameMembers(_attributes, ba.Attributes) && base.Equals(other);
  }
  public void AppendChildren(params CompletionOption[] nodes)
  {
    NodeOps.InsertNodesBefore(this, nodes);
  }
  public void PrependChildren(params CompletionOption[] nodes)
  {
    NodeOps.InsertNodesAfter(this, nodes);
  }
  public void InsertChildren(params CompletionOption[] nodes)
  {
    NodeOps.ReplaceWithNodes(this, nodes);
  }
  public void ClearAll()
  {
    NodeOps.RemoveFromParent(this);
  }
  public void MoveRelative(ChildPosition where, string html)
  {
    NodeBase a;

    // Outside positions need a NodeBase parent, which also becomes the parsing context; inside
    // positions use this node.
    if(where != ChildPosition.AfterBegin &&
      where != ChildPosition.BeforeEnd) {
      a = this.Parent() as NodeBase ??
        throw new DomException (EmbeddedStrings.GetString(-1352032112));
    }
    else {
      a = this;
    }
    BlockElement text = new BlockElement(a, html);

    switch(where) {
      case ChildPosition.BeforeBegin:
        this.Parent().InsertBefore(text, this);
        break;
      case ChildPosition.AfterEnd:
        // For example, if this node is at index 2, the new content goes in at index 3.
        this.Parent().InsertChild(
          TreeExtensions.IndexOf(this.Parent(), this) + 1, text);
        break;
      case ChildPosition.AfterBegin:
        this.InsertChild(0, text);
        break;
      case ChildPosition.BeforeEnd:
        AppendChild(text);
        break;
    }
  }

  public override ContainerNode3 CloneNode(DocumentContext ctx,
    bool deep)
  {
    // Always builds a NamedTextRun from the local name, prefix, namespace and flags, whatever the
    // runtime type of this node.
    ContainerNode3 r = new NamedTextRun(ctx,
      NamePrefix, _prefix, _namespaceUri, this.Flags());

    CopyTo((NodeBase)r, ctx, deep);
    return r;
  }

  internal virtual void ApplyEntries()
  {
    OwnedItemCollection attributes = _attributes;

    // With no attributes the host is never consulted. Otherwise, for each attribute in turn, every
    // dispatcher receives its local name and value.
    if (attributes.Count() > 0) {
      IEnumerable<IRecordDispatcher> attrobservers = GetStyleSheet().GetServices<IRecordDispatcher>();

      foreach (EntryItem attr in attributes) {
        string anam = attr.LocalName;
        string aval = attr.Value;

        foreach (IRecordDispatcher ao in attrobservers) {
          ao.Dispatch(this, anam, aval);
        }
      }
    }
  }
  internal void NotifyListeners(string name, string ns,
    string oldValue, string newValue)
  {
    // Only attributes without a namespace reach the dispatchers, but a mutation record with the
    // old value is queued in every case.
    if (ns == null) {
      foreach (IRecordDispatcher o in GetStyleSheet().GetServices<IRecordDispatcher>()) {
        o.Dispatch(this, name, newValue);
      }
    }
    ChangeTracker.QueueMutation(Owner(), RecordBuilder.CreatePrefixed(this, name, ns, oldValue));
  }
  internal void NotifyChanged(string value)
  {
    _classList?.SetFromString(value);
  }

  protected void SetProperty(string name, string value)
  {
    // Passes true as the last flag, unlike the public property setters, which pass false.
    PropertyStore.SetOwnAttribute(this, name, value, true);
  }
  protected sealed override string LocateNamespace(string prefix)
  {
    return PropertyStore.LocateNamespace(this, prefix);
  }
  protected sealed override string LocatePrefix(string ns)
  {
    return PropertyStore.LocatePrefix(this, ns);
  }

  protected void CopyTo(NodeBase c, DocumentContext ctx, bool deep)
  {
    base.CopyTo(c, ctx, deep);
    // Each attribute is re-created as a new EntryRecord2 so the clone holds its own entries.
    // ApplyEntries then runs on the clone so dispatchers see its attributes.
    foreach (EntryItem attr in _attributes) {
      EntryRecord2 a = new EntryRecord2(attr.Prefix, attr.LocalName,
        attr.Value, attr.NamespaceUri);
      c._attributes.Add(a);
    }
    c.ApplyEntries();
  }
}
