/*
 * Node that stores its numeric settings in PropertyStore as invariant-culture text and owns a
 * child list exposed by Layout. Each getter parses the stored text with a default and passes it to
 * Clamp, taking the bounds from other getters. Origin bounds End, Start, Position and Midpoint;
 * Position and End bound Extent. Setters store values as given, and bounds apply only when a value
 * is read. There is no caching, so every read parses the store again.
 */
using System.Globalization;

internal sealed class NumericAxis : NodeBase3, Gd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFolder {
    private readonly NodeList4 children;

    public NumericAxis(DocumentContext context, string name = null) : base(context, KeyNames.nh, name, 0) {
        // Child list created once per node and returned by Layout.
        this.children = new NodeList4();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Group Layout() { return this.children; }

    /// <summary>
    /// Start defaults to 0 and is bounded by Origin and End.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public double Start() { return CollectionExtensions.Clamp(StringUtil.ToDoubleOrDefault(PropertyStore.Z(this, PropertyKeys.I), 0), this.Origin(), this.End()); }

    /// <summary>
    /// NumberFormatInfo.InvariantInfo keeps the decimal separator a dot, so the stored text does
    /// not depend on the current culture.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public void Start(double value) { PropertyStore.Z(this, PropertyKeys.I, value.ToString(NumberFormatInfo.InvariantInfo), false); }

    /// <summary>
    /// End defaults to 1. Its upper bound is positive infinity, so only Origin limits it.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public double End() { return CollectionExtensions.Clamp(StringUtil.ToDoubleOrDefault(PropertyStore.Z(this, PropertyKeys.Zh), 1d), this.Origin(), double.PositiveInfinity); }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void End(double value) { PropertyStore.Z(this, PropertyKeys.Zh, value.ToString(NumberFormatInfo.InvariantInfo), false); }

    /// <summary>
    /// Origin is the only value read without bounds, defaulting to 0, and every other getter
    /// depends on it.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public double Origin() { return StringUtil.ToDoubleOrDefault(PropertyStore.Z(this, PropertyKeys.oA), 0d); }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void Origin(double value) { PropertyStore.Z(this, PropertyKeys.oA, value.ToString(NumberFormatInfo.InvariantInfo), false); }

    /// <summary>
    /// With nothing stored, Position falls back to Origin and is bounded by Origin and End.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public double Position() { return CollectionExtensions.Clamp(StringUtil.ToDoubleOrDefault(PropertyStore.Z(this, PropertyKeys.ah), this.Origin()), this.Origin(), this.End()); }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void Position(double value) { PropertyStore.Z(this, PropertyKeys.ah, value.ToString(NumberFormatInfo.InvariantInfo), false); }

    /// <summary>
    /// Extent defaults to End and is bounded by Position and End, so one call reads the store
    /// several times.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public double Extent() { return CollectionExtensions.Clamp(StringUtil.ToDoubleOrDefault(PropertyStore.Z(this, PropertyKeys.zh), this.End()), this.Position(), this.End()); }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void Extent(double value) { PropertyStore.Z(this, PropertyKeys.zh, value.ToString(NumberFormatInfo.InvariantInfo), false); }

    /// <summary>
    /// With Origin 0, End 1 and nothing stored, the default is (1 + 0) / 2 = 0.5 before the bounds
    /// apply.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public double Midpoint() { return CollectionExtensions.Clamp(StringUtil.ToDoubleOrDefault(PropertyStore.Z(this, PropertyKeys.Bh), (this.End() + this.Origin()) / 2), this.Origin(), this.End()); }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void Midpoint(double value) { PropertyStore.Z(this, PropertyKeys.Bh, value.ToString(NumberFormatInfo.InvariantInfo), false); }
}
