/// <summary>
/// Forms one link in a chain of bindings, each owning a CacheSettings record whose context points
/// back at its link. Lookup, equality and copying all walk the chain. TryFind tries this record and
/// then the next link, Equals compares records link by link, and CopyTo rebuilds the chain through
/// a resolver.
/// </summary>
internal sealed class DataLink : Binding {
    private CacheSettings record;
    public DataLink(string name) {
        this.SetName(name);
        this.SetRecord(new CacheSettings());
    }
    public DataLink GetNextLink() {
        return GetNext() as DataLink;
    }
    public void SetNextLink(DataLink link) {
        SetNext(link);
    }
    public CacheSettings GetRecord() {
        return record;
    }
    /// <summary>
    /// Clears the old record's context before attaching the new record, so the replaced record no
    /// longer points at this link. Passing the same instance again does nothing.
    /// </summary>
    public void SetRecord(CacheSettings value) {
        if (value == null) {
            throw new System.ArgumentNullException();
        }
        if (ReferenceEquals(value, record)) {
            return;
        }
        if (record != null) {
            record.SetContext(null);
        }
        value.SetContext(this);
        record = value;
    }
    public override AcKind Kind {
        get {
            return AcKind.Link;
        }
    }
    public override bool Equals(object obj) {
        if (!(obj is DataLink)) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        DataLink other = (DataLink)obj;
        if (!record.Equals(other.record)) {
            return false;
        }
        // Tails that are the same reference, including both null, make the links equal. Otherwise
        // the next links are compared recursively, and a null tail here against a non-null tail
        // gives false.
        if (ReferenceEquals(this.GetNextLink(), other.GetNextLink())) {
            return true;
        }
        return this.GetNextLink() != null && this.GetNextLink().Equals(other.GetNextLink());
    }
    public override int GetHashCode() {
        return base.GetHashCode();
    }
    internal override void Refresh() {
        base.Refresh();
        record.OnContextChanged();
    }
    internal override Binding Duplicate() {
        DataLink copy = new DataLink(GetName());
        // Copies only the name and a clone of the record, leaving the next link unset.
        copy.SetRecord(GetRecord().Clone());
        return copy;
    }
    internal override Binding CopyTo(ReferenceResolver resolver) {
        Binding resolvedNext = null;
        if (this.GetNextLink() != null) {
            // The next link is resolved before this one is duplicated, so the copy can be chained
            // to its mapped successor.
            resolvedNext = resolver.Resolve(this.GetNextLink());
        }
        Binding next = this.Duplicate();
        resolver.GetTarget().GetBindings().Register(next, true);
        next.SetNext(resolvedNext);
        resolver.Mappings()[this] = next;
        return next;
    }
    internal override bool TryFind<T1>(BoundNode node, CacheGetter<T1> getter, out T1 result, params object[] args) {
        result = default(T1);
        if (getter.Invoke(GetRecord(), out result, args)) {
            return true;
        }
        // If the getter fails on this record, the search continues down the chain and returns
        // false once the chain ends.
        return this.GetNextLink() != null && this.GetNextLink().TryFind<T1>(node, getter, out result, args);
    }
}
