/*
 * Holds a node's rendering options in a reference-counted RenderOptions4 and its per-side border
 * values in a FlagValueSet. Each getter passes a static Try* callback to the base Evaluate or
 * TryEvaluate. The callback reports the node's own field and whether it has a value, and the
 * getter falls back to a fixed default. Each setter either writes the field in place when options
 * has no owner, or routes the change through the owner's Z and swaps references with Retain and
 * ReleaseRef. OnContextChanged, ClearBinding and the finalizer manage which options reference is
 * held.
 */
using System;

internal sealed class PropertyBag2 : BoundNode, IPositionResolver
{
    private RenderOptions4 options;
    private FlagValueSet flagValues;

    /// <summary>
    /// SetContext also makes this bag the Provider of the new flag set.
    /// </summary>
    public PropertyBag2()
    {
        options = new RenderOptions4();
        this.SetContext(new FlagValueSet(BorderFlag.All));
    }

    internal RenderOptions4 GetContext()
    {
        return options;
    }

    /// <summary>
    /// No Retain happens here directly. OnContextChanged passes the new options through Z and
    /// retains the result when ohl() is not null.
    /// </summary>
    internal void SetValues(RenderOptions4 values)
    {
        options = values;
        OnContextChanged();
    }

    /// <summary>
    /// Stores the resolved values, defaults included, not only the fields that were set. GetScale
    /// reads the Opacity field and GetOpacity reads the Scale field, which matches the assignments
    /// here.
    /// </summary>
    internal override ReferenceCounted CreateOptions()
    {
        return new RenderOptions4 { Alignment = new System.Nullable<HorizontalAlign>(GetAnchor()), IsVisible = new System.Nullable<bool>(GetVisible()), Style = new System.Nullable<Color>(GetMode()), Width = new System.Nullable<int>(GetLevel()), Unit = new System.Nullable<Margins>(GetCursor()), Opacity = GetScale(), Scale = new System.Nullable<double>(GetOpacity()), Direction = new System.Nullable<Alignment>(GetTarget()), Depth = new System.Nullable<int>(this.GetIndex()), Layer = new System.Nullable<PositionFlags>(GetKind()) };
    }

    /// <summary>
    /// Yields null when the binding is not a CompositeElement.
    /// </summary>
    public CompositeElement GetParent()
    {
        return binding as CompositeElement;
    }

    public void SetParent(CompositeElement parent)
    {
        SetBinding(parent);
    }

    public FlagValueSet GetContext2()
    {
        return flagValues;
    }

    /// <summary>
    /// Each set stored here, including the results of Clone in Duplicate and Bind, gets this bag as
    /// its Provider.
    /// </summary>
    internal void SetContext(FlagValueSet values)
    {
        flagValues = values;
        flagValues.Provider = this;
    }

    private static bool TryGetAnchor(BoundNode node, out HorizontalAlign? value, object[] args)
    {
        value = (node as PropertyBag2).options.Alignment;
        return value.HasValue;
    }

    public HorizontalAlign GetAnchor()
    {
        // When nothing is found, the result is the enum's default value.
        return base.Evaluate<HorizontalAlign?>(TryGetAnchor, Array.Empty<object>()).GetValueOrDefault();
    }

    /// <summary>
    /// With no owner, the field is written in place. Otherwise the value is set on the object from
    /// GetOwner, that object goes through the previous owner's Z, and the result becomes options.
    /// Retain runs on the new reference before ReleaseRef drops the old one. Every setter below
    /// follows this same pattern.
    /// </summary>
    public void SetAnchor(HorizontalAlign anchor)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Alignment = new HorizontalAlign?(anchor);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Alignment = new HorizontalAlign?(anchor);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetVisible(BoundNode node, out bool? value, object[] args)
    {
        // A node whose context is a CompositeElement never reports its own IsVisible.
        if ((node.GetContext() as CompositeElement) != null)
        {
            value = null;
            return false;
        }
        value = (node as PropertyBag2).options.IsVisible;
        return value.HasValue;
    }

    public bool GetVisible()
    {
        // Unlike the other getters, this falls back to true rather than false.
        return this.Evaluate<bool?>(TryGetVisible, Array.Empty<object>()).GetValueOrDefault(true);
    }

    public void SetVisible(bool visible)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.IsVisible = new bool?(visible);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.IsVisible = new bool?(visible);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetMode(BoundNode node, out Color? value, object[] args)
    {
        value = (node as PropertyBag2).options.Style;
        return value.HasValue;
    }

    public Color GetMode()
    {
        return base.Evaluate<Color?>(TryGetMode, Array.Empty<object>()).GetValueOrDefault();
    }

    public void SetMode(Color mode)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Style = new Color?(mode);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Style = new Color?(mode);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetLevel(BoundNode node, out int? value, object[] args)
    {
        value = (node as PropertyBag2).options.Width;
        return value.HasValue;
    }

    public int GetLevel()
    {
        // Uses TryEvaluate rather than Evaluate, and falls back to 1.
        return base.TryEvaluate<int?>(TryGetLevel, Array.Empty<object>()).GetValueOrDefault(1);
    }

    public void SetLevel(int level)
    {
        // Values below 1 are rejected, so 0 throws and 1 is accepted, which matches the fallback
        // of 1 in GetLevel.
        if (level < 1)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351967531));
        }
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Width = new int?(level);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Width = new int?(level);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    /// <summary>
    /// Takes a Margins from args[0] and calls Z on it with the stored Unit, or the default when
    /// unset. Margins is a value type here, so the change reaches the caller only through the write
    /// back to args[0]. Returns true when ljj() is false.
    /// </summary>
    internal static bool FetchCursor(BoundNode node, out Margins cursor, object[] args)
    {
        cursor = (Margins)args[0];
        Margins stored = (node as PropertyBag2).options.Unit.GetValueOrDefault();
        cursor.Z(stored);
        args[0] = cursor;
        return !cursor.ljj();
    }

    /// <summary>
    /// Starts from default(Margins). It returns the Evaluate result when its ljj() is false, and
    /// otherwise returns the value collected in args[0].
    /// </summary>
    public Margins GetCursor()
    {
        object[] args = new object[] { default(Margins) };
        Margins cursor = base.Evaluate<Margins>(FetchCursor, args);
        if (!cursor.ljj())
        {
            return cursor;
        }
        return (Margins)args[0];
    }

    public void SetCursor(Margins cursor)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Unit = new Margins?(cursor);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Unit = new Margins?(cursor);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetScale(BoundNode node, out double? value, object[] args)
    {
        value = (node as PropertyBag2).options.Opacity;
        return value.HasValue;
    }

    public double? GetScale()
    {
        // The result is wrapped back into double? but is never null, because an unset value gives
        // 0.0.
        return new double?(base.Evaluate<double?>(TryGetScale, Array.Empty<object>()).GetValueOrDefault(0.0));
    }

    /// <summary>
    /// Passing null stores no value, so TryGetScale then reports nothing found.
    /// </summary>
    public void SetScale(double? scale)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Opacity = scale;
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Opacity = scale;
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetOpacity(BoundNode node, out double? value, object[] args)
    {
        value = (node as PropertyBag2).options.Scale;
        return value.HasValue;
    }

    public double GetOpacity()
    {
        return base.Evaluate<double?>(TryGetOpacity, Array.Empty<object>()).GetValueOrDefault();
    }

    public void SetOpacity(double opacity)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Scale = new double?(opacity);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Scale = new double?(opacity);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetTarget(BoundNode node, out Alignment? value, object[] args)
    {
        // Like TryGetVisible, this reports nothing for a node whose context is a CompositeElement.
        if ((node.GetContext() as CompositeElement) != null)
        {
            value = null;
            return false;
        }
        value = (node as PropertyBag2).options.Direction;
        return value.HasValue;
    }

    public Alignment GetTarget()
    {
        return base.Evaluate<Alignment?>(TryGetTarget, Array.Empty<object>()).GetValueOrDefault();
    }

    public void SetTarget(Alignment target)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Direction = new Alignment?(target);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Direction = new Alignment?(target);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetIndex(BoundNode node, out int? value, object[] args)
    {
        value = (node as PropertyBag2).options.Depth;
        return value.HasValue;
    }

    public int GetIndex()
    {
        // Uses TryEvaluate and falls back to 1, the smallest value SetIndex accepts.
        return base.TryEvaluate<int?>(TryGetIndex, Array.Empty<object>()).GetValueOrDefault(1);
    }

    public void SetIndex(int index)
    {
        if (index < 1)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351967514));
        }
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Depth = new int?(index);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Depth = new int?(index);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetKind(BoundNode node, out PositionFlags? value, object[] args)
    {
        value = (node as PropertyBag2).options.Layer;
        return value.HasValue;
    }

    public PositionFlags GetKind()
    {
        // Uses TryEvaluate, and falls back to the enum's default value.
        return base.TryEvaluate<PositionFlags?>(TryGetKind, Array.Empty<object>()).GetValueOrDefault();
    }

    public void SetKind(PositionFlags kind)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.Layer = new PositionFlags?(kind);
            return;
        }
        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.Layer = new PositionFlags?(kind);
        options = (RenderOptions4)previous.GetOwner().Z(options);
        options.Retain();
        previous.ReleaseRef();
    }

    /// <summary>
    /// The new bag's own fresh options and flag set are replaced. Options comes from this bag's
    /// GetOwner(), and the flag set is a Clone re-pointed at the copy.
    /// </summary>
    public PropertyBag2 Duplicate()
    {
        PropertyBag2 copy = new PropertyBag2();
        copy.SetParent(GetParent());
        copy.options = options.GetOwner();
        copy.SetContext(GetContext2().Clone());
        return copy;
    }

    /// <summary>
    /// Same as Duplicate, except the parent is mapped through the resolver. A null parent is left
    /// unset.
    /// </summary>
    internal override BoundNode Bind(ReferenceResolver resolver)
    {
        PropertyBag2 copy = new PropertyBag2();
        if (GetParent() != null)
        {
            copy.SetParent((CompositeElement)resolver.Resolve(GetParent()));
        }
        copy.options = options.GetOwner();
        copy.SetContext(GetContext2().Clone());
        return copy;
    }

    /// <summary>
    /// The base runs first, then border values are reset. The held options reference is released
    /// and replaced with a fresh RenderOptions4, which OnContextChanged then routes through the
    /// owner logic.
    /// </summary>
    public override void ClearBinding()
    {
        base.ClearBinding();
        GetContext2().Reset();
        options.ReleaseRef();
        options = new RenderOptions4();
        OnContextChanged();
    }

    /// <summary>
    /// Options must be equal first. Then each side listed by this bag's set is compared, with an
    /// unset side treated as Border2.U, so unset and U count as equal. Parents match when they are
    /// the same reference or both null. A null parent against a non-null one is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is PropertyBag2))
        {
            return false;
        }
        if (this == obj)
        {
            return true;
        }
        PropertyBag2 other = (PropertyBag2)obj;
        if (!other.options.Equals(options))
        {
            return false;
        }
        foreach (BorderSide side in flagValues.GetKeys())
        {
            Border2? stored = flagValues.GetStored(side);
            Border2 border = stored ?? Border2.U;
            stored = other.flagValues.GetStored(side);
            if (!border.Equals(stored ?? Border2.U))
            {
                return false;
            }
        }
        if (GetParent() == other.GetParent())
        {
            return true;
        }
        if (GetParent() != null)
        {
            return GetParent().Equals(other.GetParent());
        }
        return false;
    }

    internal override void OnContextChanged()
    {
        // When ohl() exists, an options without an owner goes through Z on the object reached by
        // ohl().jku().b(). An options with an owner goes through that owner's Z instead. Either
        // result is retained.
        if (ohl() != null)
        {
            if (((ReferenceCounted)options).GetOwner() == null)
            {
                options = (RenderOptions4)ohl().jku().b().Z(options);
                options.Retain();
                return;
            }
            ReferenceCounted previous = options;
            options = (RenderOptions4)previous.GetOwner().Z(options);
            options.Retain();
            previous.ReleaseRef();
        }
        else
        {
            // When ohl() is null, the held reference is released and options falls back to its
            // owner.
            options.ReleaseRef();
            options = options.GetOwner();
        }
    }

    /// <summary>
    /// args[0] carries the side. A node that is not a bag, or an argument that is not a BorderSide,
    /// reports nothing.
    /// </summary>
    private static bool TryGetBorder(BoundNode node, out Border2? value, object[] args)
    {
        PropertyBag2 bag = node as PropertyBag2;
        if ((bag != null) && (args[0] is BorderSide))
        {
            value = bag.GetContext2().GetStored((BorderSide)args[0]);
        }
        else
        {
            value = null;
        }
        return value.HasValue;
    }

    Border2? IPositionResolver.FindPosition(BorderSide side)
    {
        // The side is boxed into args so the static callback can read it.
        return base.Evaluate<Border2?>(TryGetBorder, new object[] { side });
    }

    ~PropertyBag2()
    {
        // Releases whatever options reference is still held when the bag is finalized.
        if (options != null)
        {
            options.ReleaseRef();
            options = null;
        }
    }
}
