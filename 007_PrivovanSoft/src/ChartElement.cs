/*
 * Models a named element that sits in a parent chain and owns three parts: a fill, a stroke and a
 * shadow. Each part is pointed back at this element as its context when it is assigned, and a
 * change of owner is passed on to all three parts. Replacing a part detaches the old one first.
 * TryResolve looks a value up in the stroke or the fill, may consult the shadow, and then repeats
 * the search on the owner, so a lookup climbs the chain until something answers or the root is
 * reached. Equality and both copy paths walk the same parts.
 */
using System;

internal sealed class ChartElement : Binding {
    private CacheSettings fill;

    private ObjectStyle stroke;

    private IndexedSlot shadow;

    /// <summary>
    /// Each part is created and attached here, and the setters reject null, so the getters never
    /// return null for a constructed element.
    /// </summary>
    public ChartElement(string name) {
        SetName(name);
        SetFill(new CacheSettings());
        SetStroke(new ObjectStyle());
        SetShadow(new IndexedSlot());
    }

    public ChartElement GetOwner() {
        return GetParent() as ChartElement;
    }

    public void SetSuccessor(ChartElement owner) {
        SetParent(owner);
    }

    public CacheSettings GetFill() {
        return fill;
    }

    /// <summary>
    /// Rejects null and ignores reassigning the current instance, which would otherwise clear that
    /// instance's own context. The old fill's context is cleared before the new one is attached.
    /// </summary>
    public void SetFill(CacheSettings value) {
        if (value == null)
            throw new ArgumentNullException();
        if (value == fill)
            return;
        if (fill != null)
            fill.SetContext(null);
        value.SetContext(this);
        fill = value;
    }

    public ObjectStyle GetStroke() {
        return stroke;
    }

    /// <summary>
    /// Same rules and order as SetFill, applied to the stroke.
    /// </summary>
    public void SetStroke(ObjectStyle value) {
        if (value == null)
            throw new ArgumentNullException();
        if (value == stroke)
            return;
        if (stroke != null)
            stroke.SetContext(null);
        value.SetContext(this);
        stroke = value;
    }

    public IndexedSlot GetShadow() {
        return shadow;
    }

    /// <summary>
    /// Same rules and order as SetFill, applied to the shadow.
    /// </summary>
    public void SetShadow(IndexedSlot value) {
        if (value == null)
            throw new ArgumentNullException();
        if (value == shadow)
            return;
        if (shadow != null)
            shadow.SetContext(null);
        value.SetContext(this);
        shadow = value;
    }

    public override AcKind Kind {
        get { return AcKind.Right; }
    }

    public override bool Equals(object obj) {
        if (!(obj is ChartElement))
            return false;
        if (this == obj)
            return true;
        ChartElement other = (ChartElement)obj;
        // All three parts must be equal before owners are compared. The same owner reference,
        // including both null, counts as equal. A non-null owner is compared recursively, and a
        // null owner against a non-null one is unequal.
        if (!fill.Equals(other.fill) || !stroke.Equals(other.stroke) || !shadow.Equals(other.shadow))
            return false;
        if (GetOwner() == other.GetOwner())
            return true;
        if (GetOwner() != null)
            return GetOwner().Equals(other.GetOwner());
        return false;
    }

    internal int ClassifyKind() {
        // Returns 1 to 9 only when the name matches the paired string and the stroke kind also
        // matches. A name match with a different stroke kind falls through to the later tests and
        // ends at 0.
        if (GetName() == EmbeddedStrings.GetString(-1351951464) && GetStroke().GetKind() == MarkerShape.Thin)
            return 1;
        else if (GetName() == EmbeddedStrings.GetString(-1351951480) && GetStroke().GetKind() == MarkerShape.Single)
            return 2;
        else if (GetName() == EmbeddedStrings.GetString(-1351951432) && GetStroke().GetKind() == MarkerShape.Dot)
            return 3;
        else if (GetName() == EmbeddedStrings.GetString(-1351951448) && GetStroke().GetKind() == MarkerShape.Dash)
            return 4;
        else if (GetName() == EmbeddedStrings.GetString(-1351951400) && GetStroke().GetKind() == MarkerShape.DashDot)
            return 5;
        else if (GetName() == EmbeddedStrings.GetString(-1351951416) && GetStroke().GetKind() == MarkerShape.DashDotDot)
            return 6;
        else if (GetName() == EmbeddedStrings.GetString(-1351951368) && GetStroke().GetKind() == MarkerShape.MediumDash)
            return 7;
        else if (GetName() == EmbeddedStrings.GetString(-1351951384) && GetStroke().GetKind() == MarkerShape.Medium)
            return 8;
        else if (GetName() == EmbeddedStrings.GetString(-1351951848) && GetStroke().GetKind() == MarkerShape.MediumDot)
            return 9;
        else
            return 0;
    }

    internal override Binding CloneNode() {
        // The copy gets the name and clones of the fill and stroke. Its shadow is the new one made
        // by its constructor, and no owner is set here.
        ChartElement copy = new ChartElement(GetName());
        copy.SetFill(GetFill().Clone());
        copy.SetStroke(GetStroke().Clone());
        return copy;
    }

    internal override Binding CreateNode(ReferenceResolver resolver) {
        Binding owner = null;
        // The owner is resolved before the copy exists. The copy is then registered with the
        // resolver's target before its parts are bound, and the mapping from this element to the
        // copy is recorded last.
        if (this.GetOwner() != null)
            owner = resolver.Resolve(this.GetOwner());
        ChartElement copy = new ChartElement(GetName());
        resolver.GetTarget().jkj().Z(copy, true);
        copy.SetFill((CacheSettings)GetFill().Bind(resolver));
        copy.SetStroke((ObjectStyle)GetStroke().Bind(resolver));
        copy.SetShadow((IndexedSlot)GetShadow().Bind(resolver));
        copy.SetSuccessor(owner as ChartElement);
        resolver.Mappings()[this] = copy;
        return copy;
    }

    internal override void OnOwnerChanged() {
        // The base handler runs first, and then each of the three parts is told that its context
        // changed.
        base.OnOwnerChanged();
        fill.OnContextChanged();
        stroke.OnContextChanged();
        shadow.OnContextChanged();
    }

    internal override bool TryResolve<T1>(BoundNode node, CacheGetter<T1> getter, out T1 result, params object[] args) {
        result = default(T1);
        BoundNode source;
        // Queries for a stroke node search the stroke; all others search the fill.
        if (node is ObjectStyle)
            source = GetStroke();
        else
            source = GetFill();
        if (getter(source, out result, args))
            return true;
        // The shadow is considered only for stroke queries and only when khc is false. If C is
        // false, the query node becomes this element's stroke for the owner search. Otherwise the
        // shadow is tried only when the node's context is a ControlNode or ChartElement whose link
        // or shadow reports u as false.
        if (node is ObjectStyle && !GetShadow().khc())
            if (!GetShadow().C())
                node = source;
            else {
                Context context = node.GetContext();
                if (context is ControlNode && !(context as ControlNode).TertiaryLink().u() || context is ChartElement && !(context as ChartElement).GetShadow().u()) {
                    if (GetShadow().u(node, getter, out result, args))
                        return true;
                }
            }
        // Walks up the owner chain. At the root, where there is no owner, the lookup fails and
        // result keeps whatever the last getter wrote.
        if (GetOwner() != null)
            return GetOwner().TryResolve(node, getter, out result, args);
        return false;
    }
}
