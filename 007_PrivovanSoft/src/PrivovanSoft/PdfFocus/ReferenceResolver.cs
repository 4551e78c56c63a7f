/*
 * Maps bindings from a source document model onto a different target model and caches each match
 * it finds. Resolve checks the cache first. It then searches the target's page setup by key or by
 * value, depending on the mode, and otherwise falls back to CloneWith(this). The string and node
 * tables are kept for callers that map other items during the same resolution.
 */
using System;
using System.Collections.Generic;


internal sealed class ReferenceResolver
{
  private DocumentModel _source;
  private DocumentModel _target;
  private ResolveMode _mode;
  private ReferenceResolver.IdentityComparer _mappings;
  private Dictionary<string, string> _stringMappings;
  private readonly Dictionary<ScopeNode, ScopeNode> _nodeMappings;

  public ReferenceResolver(DocumentModel source, DocumentModel target, ResolveMode mode)
  {
    // Both models are required, and they must be distinct objects.
    if (source == null || target == null)
      throw new ArgumentNullException();
    if (source == target)
      throw new ArgumentException(EmbeddedStrings.GetString(-1351951096));
    this._source = source;
    this._target = target;
    this._mode = mode;
    this._stringMappings = new Dictionary<string, string>();
    this._nodeMappings = new Dictionary<ScopeNode, ScopeNode>();
    this._mappings = new ReferenceResolver.IdentityComparer(source, target);
  }

  public ReferenceResolver(DocumentModel source, DocumentModel target)
    : this(source, target, ResolveMode.ByName)
  {
  }

  public DocumentModel GetSource() => this._source;

  public DocumentModel GetTarget() => this._target;

  public ResolveMode GetMode() => this._mode;

  public void SetMode(ResolveMode mode) => this._mode = mode;

  /// <summary>
  /// AreEqual accepts a pair only when the key belongs to the source, the value belongs to the
  /// target, and both have the same kind.
  /// </summary>
  public IDictionary<Binding, Binding> Mappings() => (IDictionary<Binding, Binding>) this._mappings;

  internal Dictionary<string, string> StringMappings() => this._stringMappings;

  internal Dictionary<ScopeNode, ScopeNode> NodeMappings() => this._nodeMappings;

  internal Binding Resolve(Binding binding)
  {
    Binding resolved;
    if (this.Mappings().TryGetValue(binding, out resolved))
      return resolved;
    switch (this.GetMode())
    {
      case ResolveMode.ByName:
        // A hit by key is accepted only if its kind matches; a hit of another kind falls through
        // to the clone.
        resolved = this.GetTarget().GetPageSetup().Find(binding.GetKey());
        if (resolved != null && resolved.GetKind() == binding.GetKind())
        {
          this.Mappings()[binding] = resolved;
          return resolved;
        }
        break;
      case ResolveMode.ByValue:
        // A linear scan of the target's page setup in which the first equal binding wins.
        foreach (Binding candidate in this.GetTarget().GetPageSetup())
        {
          if (binding.Equals((object) candidate))
          {
            this.Mappings()[binding] = candidate;
            return candidate;
          }
        }
        break;
    }
    // The clone is returned without being stored in Mappings here.
    return binding.CloneWith(this);
  }

  private sealed class IdentityComparer : EqualityComparerBase<Binding, Binding>
  {
    private DocumentModel _source;
    private DocumentModel _target;

    public IdentityComparer(DocumentModel source, DocumentModel target)
      : base(false, (IEqualityComparer<Binding>) null)
    {
      this._source = source;
      this._target = target;
    }

    protected override bool AreEqual(Binding key, Binding value)
    {
      return key.GetDocument() == this._source && value.GetDocument() == this._target && key.GetKind() == value.GetKind();
    }
  }
}
