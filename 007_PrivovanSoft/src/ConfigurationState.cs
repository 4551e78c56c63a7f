/*
 * Holds one StyleOptions record for a bound node and exposes six options through paired getters
 * and setters. Each getter hands a shared, lazily built static delegate to the base evaluation and
 * falls back to a fixed default when the result is null. A setter changes an unowned record in
 * place. Otherwise it changes the object GetOwner returns, interns that object, retains the
 * interned instance and releases the previous one, so the node keeps one counted reference.
 * OnContextChanged moves the record into or out of the host document's style pool, and
 * ClearBinding and the finalizer give the reference back.
 */
using System;

internal sealed class ConfigurationState : BoundNode
{
    /// <summary>
    /// Starts unowned; once interned it is the pooled instance this node has retained once.
    /// </summary>
    private StyleOptions options;

    public ConfigurationState()
    {
        options = new StyleOptions();
    }

    internal StyleOptions GetContext()
    {
        return options;
    }

    /// <summary>
    /// Replaces the record without releasing the previous one, then lets OnContextChanged intern
    /// the new one when a host exists.
    /// </summary>
    internal void SetState(StyleOptions state)
    {
        options = state;
        OnContextChanged();
    }

    /// <summary>
    /// Builds an unpooled record from the resolved getters, so every field holds a value even where
    /// the stored record has nulls; locked takes GetHighlighted, count takes GetWidth and index
    /// takes GetHeight.
    /// </summary>
    internal override ReferenceCounted CreateSnapshot()
    {
        return new StyleOptions
        {
            enabled = GetEnabled(),
            mode = GetMeasure(),
            visible = GetVisible(),
            locked = GetHighlighted(),
            count = GetWidth(),
            index = GetHeight()
        };
    }

    /// <summary>
    /// Returns false for a null field, leaving the result to the base evaluation; the args are not
    /// read.
    /// </summary>
    private static bool TryGetEnabled(BoundNode node, out bool? value, params object[] args)
    {
        value = ((ConfigurationState)node).options.enabled;
        return value.HasValue;
    }

    public bool GetEnabled()
    {
        // The delegate is created on the first call and reused by every instance; a null result
        // becomes true, so an unset option reads as enabled.
        return base.Evaluate<bool?>(DefaultValueCache.EnabledCache ?? (DefaultValueCache.EnabledCache = new CacheGetter<bool?>(TryGetEnabled)), new object[0]) ?? true;
    }

    public void SetEnabled(bool value)
    {
        // An unowned record belongs to this node alone and can be changed directly.
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.enabled = value;
        }
        else
        {
            // The old reference is kept so it is released only after the replacement has been
            // interned and retained.
            ReferenceCounted previous = options;
            options = options.GetOwner();
            options.enabled = value;
            // Retaining before releasing means that, if both are the same instance, its count does
            // not reach zero in between.
            options = (StyleOptions)previous.GetOwner().Intern(options);
            ((ReferenceCounted)options).Retain();
            previous.ReleaseRef();
        }
    }

    private static bool TryGetMeasure(BoundNode node, out MeasureValue? value, params object[] args)
    {
        value = ((ConfigurationState)node).options.mode;
        return value.HasValue;
    }

    public MeasureValue GetMeasure()
    {
        // A null result resolves to a zero measure with the default CellKind.
        return base.Evaluate<MeasureValue?>(DefaultValueCache.MeasureCache ?? (DefaultValueCache.MeasureCache = new CacheGetter<MeasureValue?>(TryGetMeasure)), new object[0]) ?? new MeasureValue(0.0, default(CellKind));
    }

    public void SetMeasure(MeasureValue value)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.mode = value;
        }
        else
        {
            ReferenceCounted previous = options;
            options = options.GetOwner();
            options.mode = value;
            options = (StyleOptions)previous.GetOwner().Intern(options);
            ((ReferenceCounted)options).Retain();
            previous.ReleaseRef();
        }
    }

    private static bool TryGetVisible(BoundNode node, out bool? value, params object[] args)
    {
        value = ((ConfigurationState)node).options.visible;
        return value.HasValue;
    }

    public bool GetVisible()
    {
        // Unlike GetEnabled this goes through TryEvaluate; a null result resolves to false.
        return base.TryEvaluate<bool?>(DefaultValueCache.VisibleCache ?? (DefaultValueCache.VisibleCache = new CacheGetter<bool?>(TryGetVisible)), new object[0]) ?? false;
    }

    public void SetVisible(bool value)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.visible = value;
        }
        else
        {
            ReferenceCounted previous = options;
            options = options.GetOwner();
            options.visible = value;
            options = (StyleOptions)previous.GetOwner().Intern(options);
            ((ReferenceCounted)options).Retain();
            previous.ReleaseRef();
        }
    }

    private static bool TryGetHighlighted(BoundNode node, out bool? value, params object[] args)
    {
        // The highlighted option is stored in the locked field.
        value = ((ConfigurationState)node).options.locked;
        return value.HasValue;
    }

    public bool GetHighlighted()
    {
        return base.TryEvaluate<bool?>(DefaultValueCache.HighlightedCache ?? (DefaultValueCache.HighlightedCache = new CacheGetter<bool?>(TryGetHighlighted)), new object[0]) ?? false;
    }

    public void SetHighlighted(bool value)
    {
        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.locked = value;
        }
        else
        {
            ReferenceCounted previous = options;
            options = options.GetOwner();
            options.locked = value;
            options = (StyleOptions)previous.GetOwner().Intern(options);
            ((ReferenceCounted)options).Retain();
            previous.ReleaseRef();
        }
    }

    private static bool TryGetWidth(BoundNode node, out int? value, params object[] args)
    {
        // Width is stored in the count field.
        value = ((ConfigurationState)node).options.count;
        return value.HasValue;
    }

    public int GetWidth()
    {
        return base.TryEvaluate<int?>(DefaultValueCache.WidthCache ?? (DefaultValueCache.WidthCache = new CacheGetter<int?>(TryGetWidth)), new object[0]) ?? 0;
    }

    public void SetWidth(int value)
    {
        // Negative widths are rejected before the record is touched, so a failed call leaves the
        // state unchanged.
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351966916));
        }

        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.count = value;
            return;
        }

        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.count = value;
        options = (StyleOptions)previous.GetOwner().Intern(options);
        ((ReferenceCounted)options).Retain();
        previous.ReleaseRef();
    }

    private static bool TryGetHeight(BoundNode node, out int? value, params object[] args)
    {
        // Height is stored in the index field.
        value = ((ConfigurationState)node).options.index;
        return value.HasValue;
    }

    public int GetHeight()
    {
        return base.TryEvaluate<int?>(DefaultValueCache.HeightCache ?? (DefaultValueCache.HeightCache = new CacheGetter<int?>(TryGetHeight)), new object[0]) ?? 0;
    }

    public void SetHeight(int value)
    {
        // As with width, a negative height throws before any change.
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351966881));
        }

        if (((ReferenceCounted)options).GetOwner() == null)
        {
            options.index = value;
            return;
        }

        ReferenceCounted previous = options;
        options = options.GetOwner();
        options.index = value;
        options = (StyleOptions)previous.GetOwner().Intern(options);
        ((ReferenceCounted)options).Retain();
        previous.ReleaseRef();
    }

    public ConfigurationState Clone()
    {
        // The clone takes the record GetOwner returns, and no Retain is called at this point; Bind
        // does the same.
        return new ConfigurationState
        {
            options = options.GetOwner()
        };
    }

    public override void ClearBinding()
    {
        // Releases this node's reference and starts again from an empty record; OnContextChanged
        // then pools it if a host is attached.
        base.ClearBinding();
        ((ReferenceCounted)options).ReleaseRef();
        options = new StyleOptions();
        OnContextChanged();
    }

    public override bool Equals(object obj)
    {
        if (!(obj is ConfigurationState))
        {
            return false;
        }

        // Reference equality is a shortcut; otherwise two states are equal when their records are
        // equal.
        if (this == obj)
        {
            return true;
        }

        if (!((ConfigurationState)obj).options.Equals(options))
        {
            return false;
        }

        return true;
    }

    public override int GetHashCode()
    {
        // Hashes the record, which keeps the hash consistent with Equals.
        return options.GetHashCode();
    }

    internal override void OnContextChanged()
    {
        // With a host, the record ends up interned and retained once.
        if (GetHost() != null)
        {
            if (((ReferenceCounted)options).GetOwner() == null)
            {
                // The first interning goes through the host document's style pool.
                options = (StyleOptions)GetHost().GetDocument().GetStylePool().Intern(options);
                ((ReferenceCounted)options).Retain();
                return;
            }

            ReferenceCounted previous = options;
            // An already pooled record is re-interned through its owner, retained, and the
            // previous reference is released.
            options = (StyleOptions)previous.GetOwner().Intern(options);
            ((ReferenceCounted)options).Retain();
            previous.ReleaseRef();
        }
        else
        {
            ((ReferenceCounted)options).ReleaseRef();
            // Without a host, the reference is dropped and the field is replaced by the record
            // GetOwner returns.
            options = options.GetOwner();
        }
    }

    internal override BoundNode Bind(ReferenceResolver resolver)
    {
        return new ConfigurationState
        {
            options = options.GetOwner()
        };
    }

    ~ConfigurationState()
    {
        // The field is cleared after the release, so a second run does not release again.
        if (options != null)
        {
            ((ReferenceCounted)options).ReleaseRef();
            options = null;
        }
    }

    /// <summary>
    /// Delegates shared by all instances, one per option, filled in on first use by the getters.
    /// </summary>
    private static class DefaultValueCache
    {
        public static CacheGetter<bool?> EnabledCache;

        public static CacheGetter<MeasureValue?> MeasureCache;

        public static CacheGetter<bool?> VisibleCache;

        public static CacheGetter<bool?> HighlightedCache;

        public static CacheGetter<int?> WidthCache;

        public static CacheGetter<int?> HeightCache;
    }
}
