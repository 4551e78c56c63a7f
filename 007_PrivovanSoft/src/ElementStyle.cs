/// <summary>
/// Holds one element's style settings as nullable fields in a NullableSettingsSet, plus a set of
/// border values for each side. Each getter passes a cached delegate to base.Evaluate, which asks
/// nodes in turn until one reports a value, and falls back to a default when none does. When the
/// style belongs to a document, its settings set is interned in the document's style pool and
/// reference-counted. Setters then replace the set rather than editing the pooled one. Background
/// and border lookups can also fall back to the owning table when the context is a bound GroupNode2
/// cell.
/// </summary>
internal sealed class ElementStyle : BoundNode, IPositionResolver
{
    /// <summary>
    /// Each delegate is built by its getter on first use and then shared by every ElementStyle.
    /// </summary>
    private static class AccessorCache
    {
        public static CacheGetter<Color?> SizeCache;

        public static CacheGetter<bool?> VisibleCache;

        public static CacheGetter<Margins> BackgroundCache;

        public static CacheGetter<Margins> ScopedBackgroundCache;

        public static CacheGetter<Alignment?> AlignmentCache;

        public static CacheGetter<FontWeight2?> WeightCache;

        public static CacheGetter<BreakKind2?> SpacingCache;

        public static CacheGetter<bool?> EnabledCache;

        public static CacheGetter<Border2?> BorderCache;
    }

    /// <summary>
    /// Kept interned and retained while a document is reachable, and released on detach,
    /// ClearBinding or finalization.
    /// </summary>
    private NullableSettingsSet values;

    private FlagValueSet borders;

    public ElementStyle()
    {
        values = new NullableSettingsSet();
        // Every style starts with BorderFlag.All, and SetBorders makes this style the set's
        // provider.
        this.SetBorders(new FlagValueSet(BorderFlag.All));
    }

    internal NullableSettingsSet GetContext()
    {
        return values;
    }

    internal void SetValues(NullableSettingsSet settings)
    {
        values = settings;
        // Re-interns the new set when the style is attached to a document.
        OnContextChanged();
    }

    /// <summary>
    /// Fills every field from the resolved getters, so the snapshot holds defaulted values as well
    /// as this node's own.
    /// </summary>
    internal override ReferenceCounted Snapshot()
    {
        return new NullableSettingsSet
        {
            Kind = GetSize(),
            IsEnabled = GetVisible(),
            Mode = GetBackground(),
            Source = GetAlignment(),
            Priority = GetWeight(),
            Level = GetSpacing(),
            IsHidden = GetEnabled()
        };
    }

    public FlagValueSet GetBorders()
    {
        return borders;
    }

    internal void SetBorders(FlagValueSet set)
    {
        borders = set;
        borders.Provider = this;
    }

    private static bool TryGetSize(BoundNode node, out Color? value, object[] args)
    {
        // Returning false when the field is unset lets Evaluate go on to the next node. The args
        // array is not read here.
        value = (node as ElementStyle).values.Kind;
        return value.HasValue;
    }

    public Color GetSize()
    {
        // Color.Default is returned when no node in the chain has a size.
        return base.Evaluate<Color?>(AccessorCache.SizeCache ?? (AccessorCache.SizeCache = new CacheGetter<Color?>(TryGetSize)), new object[1] { false }) ?? Color.Default;
    }

    public void SetSize(Color size)
    {
        // A set that has no pool is private to this style, so it can be edited in place.
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.Kind = size;
            return;
        }

        // The change goes into the set from values.GetOwner(). That set is interned through the
        // previous set's pool and retained, and then the previous set gives up its reference.
        ReferenceCounted previous = values;
        values = values.GetOwner();
        values.Kind = size;
        values = (NullableSettingsSet)previous.GetOwner().Intern(values);
        values.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetVisible(BoundNode node, out bool? value, object[] args)
    {
        value = (node as ElementStyle).values.IsEnabled;
        return value.HasValue;
    }

    public bool GetVisible()
    {
        // Falls back to false when no node supplies the value.
        return base.Evaluate<bool?>(AccessorCache.VisibleCache ?? (AccessorCache.VisibleCache = new CacheGetter<bool?>(TryGetVisible)), new object[1] { false }) ?? false;
    }

    public void SetVisible(bool visible)
    {
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.IsEnabled = visible;
            return;
        }

        ReferenceCounted previous = values;
        values = values.GetOwner();
        values.IsEnabled = visible;
        values = (NullableSettingsSet)previous.GetOwner().Intern(values);
        values.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetBackground(BoundNode node, out Margins value, object[] args)
    {
        // args[0] carries the margins gathered so far. Each node merges its own Mode into them and
        // writes the result back, and the search stops once no part is missing.
        value = (Margins)args[0];
        Margins own = (node as ElementStyle).values.Mode.GetValueOrDefault();
        value.MergeFrom(own);
        args[0] = value;
        return !value.IsPartial();
    }

    public Margins GetBackground()
    {
        // The search starts from empty margins, so the first node's values fill them.
        object[] args = new object[1] { default(Margins) };
        Margins margins = base.Evaluate<Margins>(AccessorCache.BackgroundCache ?? (AccessorCache.BackgroundCache = new CacheGetter<Margins>(TryGetBackground)), args);
        if (!margins.IsPartial())
        {
            return margins;
        }

        // For a cell in a bound table, the missing parts are looked up through the table.
        if ((object)base.GetContext() is GroupNode2 && ((GroupNode2)(object)base.GetContext()).GetBinding() != null)
        {
            GroupNode2 cell = (GroupNode2)(object)base.GetContext();
            ContainerNode row = cell.Context2();
            SequenceNode table = row.GetOwnerBlock();
            // This lookup merges into the same args, so values already found are kept.
            margins = table.Binding().Evaluate<Margins>(AccessorCache.ScopedBackgroundCache ?? (AccessorCache.ScopedBackgroundCache = new CacheGetter<Margins>(PropertyBag2.FetchCursor)), args);
            if (!margins.IsPartial())
            {
                return margins;
            }

            // If the table's binding still leaves parts missing, resolution by row and cell is
            // tried next.
            if (table.TryResolveItem<Margins>(table.Binding(), AccessorCache.ScopedBackgroundCache ?? (AccessorCache.ScopedBackgroundCache = new CacheGetter<Margins>(PropertyBag2.FetchCursor)), row, cell, out margins, args))
            {
                return margins;
            }

            // Returns what was gathered, which may still be partial.
            return (Margins)args[0];
        }

        return margins;
    }

    public void SetBackground(Margins background)
    {
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.Mode = background;
            return;
        }

        ReferenceCounted previous = values;
        values = values.GetOwner();
        values.Mode = background;
        values = (NullableSettingsSet)previous.GetOwner().Intern(values);
        values.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetAlignment(BoundNode node, out Alignment? value, object[] args)
    {
        value = (node as ElementStyle).values.Source;
        return value.HasValue;
    }

    public Alignment GetAlignment()
    {
        return base.Evaluate<Alignment?>(AccessorCache.AlignmentCache ?? (AccessorCache.AlignmentCache = new CacheGetter<Alignment?>(TryGetAlignment)), new object[1] { false }) ?? Alignment.Default;
    }

    public void SetAlignment(Alignment alignment)
    {
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.Source = alignment;
            return;
        }

        ReferenceCounted previous = values;
        values = values.GetOwner();
        values.Source = alignment;
        values = (NullableSettingsSet)previous.GetOwner().Intern(values);
        values.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetWeight(BoundNode node, out FontWeight2? value, object[] args)
    {
        value = (node as ElementStyle).values.Priority;
        return value.HasValue;
    }

    public FontWeight2 GetWeight()
    {
        // Falls back to default(FontWeight2) when unset.
        return base.Evaluate<FontWeight2?>(AccessorCache.WeightCache ?? (AccessorCache.WeightCache = new CacheGetter<FontWeight2?>(TryGetWeight)), new object[1] { false }) ?? default(FontWeight2);
    }

    public void SetWeight(FontWeight2 weight)
    {
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.Priority = weight;
            return;
        }

        ReferenceCounted previous = values;
        values = values.GetOwner();
        values.Priority = weight;
        values = (NullableSettingsSet)previous.GetOwner().Intern(values);
        values.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetSpacing(BoundNode node, out BreakKind2? value, object[] args)
    {
        value = (node as ElementStyle).values.Level;
        return value.HasValue;
    }

    public BreakKind2 GetSpacing()
    {
        return base.Evaluate<BreakKind2?>(AccessorCache.SpacingCache ?? (AccessorCache.SpacingCache = new CacheGetter<BreakKind2?>(TryGetSpacing)), new object[1] { false }) ?? default(BreakKind2);
    }

    public void SetSpacing(BreakKind2 spacing)
    {
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.Level = spacing;
            return;
        }

        NullableSettingsSet previous = values;
        values = values.GetOwner();
        values.Level = spacing;
        InternPool pool = ((ReferenceCounted)previous).GetOwner();
        // Interning happens here only when the previous set reports a pool.
        if (pool != null)
        {
            values = (NullableSettingsSet)(object)pool.Intern(values);
        }

        values.Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetEnabled(BoundNode node, out bool? value, object[] args)
    {
        value = (node as ElementStyle).values.IsHidden;
        return value.HasValue;
    }

    public bool GetEnabled()
    {
        // Reads the IsHidden field, and falls back to true when no node sets it.
        return base.Evaluate<bool?>(AccessorCache.EnabledCache ?? (AccessorCache.EnabledCache = new CacheGetter<bool?>(TryGetEnabled)), new object[1] { false }) ?? true;
    }

    public void SetEnabled(bool enabled)
    {
        if (((ReferenceCounted)values).GetOwner() == null)
        {
            values.IsHidden = enabled;
            return;
        }

        ReferenceCounted previous = values;
        values = values.GetOwner();
        values.IsHidden = enabled;
        values = (NullableSettingsSet)previous.GetOwner().Intern(values);
        values.Retain();
        previous.ReleaseRef();
    }

    public ElementStyle Duplicate()
    {
        // The copy is not attached to a document, so its settings are not interned until its
        // context changes.
        ElementStyle copy = new ElementStyle
        {
            values = values.GetOwner()
        };
        copy.SetBorders(GetBorders().Clone());
        return copy;
    }

    internal override BoundNode Bind(ReferenceResolver resolver)
    {
        // Builds the same copy as Duplicate, and the resolver is not used.
        ElementStyle copy = new ElementStyle
        {
            values = values.GetOwner()
        };
        copy.SetBorders(GetBorders().Clone());
        return copy;
    }

    public override void ClearBinding()
    {
        base.ClearBinding();
        GetBorders().Reset();
        // The old reference is released before the set is replaced with an empty one.
        // OnContextChanged then interns it if the style is attached.
        values.ReleaseRef();
        values = new NullableSettingsSet();
        OnContextChanged();
    }

    public override bool Equals(object obj)
    {
        if (!(obj is ElementStyle))
        {
            return false;
        }

        if ((object)this == obj)
        {
            return true;
        }

        ElementStyle other = (ElementStyle)obj;
        if (!other.values.Equals(values))
        {
            return false;
        }

        // Only the sides stored in this style are checked, and an unset side counts as
        // Border2.None. For example, Left = None here against no stored Left in the other style
        // compares equal.
        foreach (BorderSide item in borders.GetKeys())
        {
            Border2 value = borders.GetStored(item) ?? Border2.None;
            Border2? otherValue = other.borders.GetStored(item);
            if (!value.Equals(otherValue ?? Border2.None))
            {
                return false;
            }
        }

        return true;
    }

    internal override void OnContextChanged()
    {
        if (GetDocument() != null)
        {
            // A set that was never pooled is interned into the document's style pool and retained,
            // with nothing to release.
            if (((ReferenceCounted)values).GetOwner() == null)
            {
                values = (NullableSettingsSet)(object)GetDocument().GetResources()
                    .GetStylePool()
                    .Intern(values);
                values.Retain();
                return;
            }

            ReferenceCounted previous = values;
            values = (NullableSettingsSet)previous.GetOwner().Intern(values);
            values.Retain();
            previous.ReleaseRef();
        }
        else
        {
            // With no document, the pooled reference is dropped and replaced by values.GetOwner().
            values.ReleaseRef();
            values = values.GetOwner();
        }
    }

    private static bool TryGetBorder(BoundNode node, out Border2? value, object[] args)
    {
        // Works both for a style and for a table's PropertyBag2 binding.
        FlagValueSet set = ((node is ElementStyle) ? ((ElementStyle)node).GetBorders() : ((PropertyBag2)node).GetContext2());
        BorderSide side = (BorderSide)args[0];
        // Position bits are 1 for the first column, 2 for the first row, 4 for the last column and
        // 8 for the last row. A value of 255 sets every bit, so each side maps to itself.
        int position = (int)args[1];
        BorderSide resolved;
        switch (side)
        {
            case BorderSide.Left:
                // A cell that is not in the first column reads its Left border from
                // InsideVertical. The other three outer sides work the same way.
                resolved = ((position & 1) > 0) ? BorderSide.Left : BorderSide.InsideVertical;
                break;
            case BorderSide.Top:
                resolved = ((position & 2) > 0) ? BorderSide.Top : BorderSide.InsideHorizontal;
                break;
            case BorderSide.Right:
                resolved = ((position & 4) > 0) ? BorderSide.Right : BorderSide.InsideVertical;
                break;
            case BorderSide.Bottom:
                resolved = ((position & 8) > 0) ? BorderSide.Bottom : BorderSide.InsideHorizontal;
                break;
            default:
                resolved = side;
                break;
        }

        value = set.GetStored(resolved);
        return value.HasValue;
    }

    Border2? IPositionResolver.FindPosition(BorderSide side)
    {
        // This style's own chain is searched first, with every edge bit set.
        Border2? border = base.Evaluate<Border2?>(AccessorCache.BorderCache ?? (AccessorCache.BorderCache = new CacheGetter<Border2?>(TryGetBorder)), new object[2] { side, 255 });
        if (border.HasValue)
        {
            return border.Value;
        }

        if ((object)base.GetContext() is GroupNode2 && ((GroupNode2)(object)base.GetContext()).GetBinding() != null)
        {
            GroupNode2 cell = (GroupNode2)(object)base.GetContext();
            ContainerNode row = cell.Context2();
            SequenceNode table = row.GetOwnerBlock();
            int columnIndex = row.Context2().IndexOf(cell);
            int lastColumn = row.Context2().Count - 1;
            int rowIndex = table.Items().IndexOf(row);
            int lastRow = table.Items().Count - 1;
            // In a table with a single cell, the cell is both first and last in its row and
            // column, so position becomes 15 and all four outer sides are used.
            int position = 0;
            if (columnIndex == 0)
            {
                position |= 1;
            }

            if (rowIndex == 0)
            {
                position |= 2;
            }

            if (columnIndex == lastColumn)
            {
                position |= 4;
            }

            if (rowIndex == lastRow)
            {
                position |= 8;
            }

            border = table.Binding().Evaluate<Border2?>(AccessorCache.BorderCache ?? (AccessorCache.BorderCache = new CacheGetter<Border2?>(TryGetBorder)), new object[2] { side, position });
            if (border.HasValue)
            {
                return border.Value;
            }
        }

        // Null means neither the style chain nor the table supplied a border.
        return null;
    }

    ~ElementStyle()
    {
        if (values != null)
        {
            // Releases the pool reference if it is still held.
            values.ReleaseRef();
            values = null;
        }
    }
}
