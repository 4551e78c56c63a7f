/// <summary>
/// Element base for nodes that load a linked resource. It adds the LinkedNode flag and owns an
/// AsyncResultLoader built from the context's host, exposing its current operation and source. Its
/// properties read and write attributes through PropertyStore. After attributes are applied, a
/// present Src triggers RefreshSource, which resolves the URL and passes it with the loader to
/// PropertyStore.Process. A child host is created on demand and registered with the owner.
/// </summary>
internal abstract class ScopedNode: ElementBase2 {
  private Host _host;
  private AsyncResultLoader _request;

  public ScopedNode (DocumentContext context, string name, string prefix,
    ElementFlags2 addFlags = 0): base (context, name, prefix,
    addFlags | ElementFlags2.LinkedNode) {
    // Set in the constructor for the life of the node.
    _request = new AsyncResultLoader(context.GetHost(), this);
  }

  public AsyncOperation ScriptHandle {
    get {
      return _request?.Current();
    }
  }
  public string Language {
    get {
      return PropertyStore.GetOwnAttribute (this, PropertyKeys.Name);
    }
    set {
      PropertyStore.SetOwnAttribute (this, PropertyKeys.Name, value, false);
    }
  }
  public string Source {
    get {
      return PropertyStore.GetUrlAttribute (this, PropertyKeys.Src);
    }
    set {
      PropertyStore.SetOwnAttribute (this, PropertyKeys.Src, value, false);
    }
  }
  public string IsEnabled () {
    return PropertyStore.GetOwnAttribute (this, PropertyKeys.Scrolling);
  }
  public new void NotifyChanged (string value) {
    PropertyStore.SetOwnAttribute (this, PropertyKeys.Scrolling, value, false);
  }

  public IDocument ContentDocument {
    get {
      return _request?.HasSource();
    }
  }

  public string Description () {
    return PropertyStore.GetOwnAttribute (this, PropertyKeys.LongDesc);
  }
  public void Description (string value) {
    PropertyStore.SetOwnAttribute (this, PropertyKeys.LongDesc, value, false);
  }
  public string Border () {
    return PropertyStore.GetOwnAttribute (this, PropertyKeys.FrameBorder);
  }
  public void Border (string value) {
    PropertyStore.SetOwnAttribute (this, PropertyKeys.FrameBorder, value, false);
  }
  public Host GetOrCreateSheet () {
    // Created on the first call and returned unchanged afterwards.
    return _host ?? (_host = CreateHost ());
  }

  internal virtual string BuildScript ()
  {
    return null;
  }
  internal override void ApplyEntries () {
    // Base processing runs first, so dispatchers see the attributes before any load is started.
    base.ApplyEntries ();
    if (PropertyStore.GetOwnAttribute (this, PropertyKeys.Src) != null) {
      RefreshSource ();
    }
  }
  internal void RefreshSource () {
    string script = BuildScript ();
    string source = Source;

    // Processing happens when Src is set and differs from the owner's document URI, or when
    // BuildScript returns text. For example, a Src equal to the document URI with no script does
    // nothing.
    if((source != null && source != Owner().DocumentUri()) ||
      script != null ) 
    {
      ParsedUri url = TreeExtensions.ResolveUrl (this, source);
      
      PropertyStore.Process (this, _request, url);
    }
  }
  Host CreateHost()
  {
    // The new host comes from this node's host with ResolveMode2.None and is attached to the owner
    // before it is returned.
    Host rq = GetStyleSheet().CreateChild(null, ResolveMode2.None);
    Owner ().AttachReference (rq);
    return rq;
  }
}
