/// <summary>
/// A styled element whose attributes are kept in the property store.
/// </summary>
internal sealed class StyledObject3 : NodeBase3, ILayoutItem, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IChangeTracker
{
    private readonly StateHolder stateHolder;

    /// <summary>
    /// Initializes a new instance of the <see cref="StyledObject3"/> class.
    /// </summary>
    public StyledObject3(DocumentContext context, string id = null)
        : base(context, KeyNames.dh, id, ElementFlags2.dh)
    {
        stateHolder = new StateHolder(context.DSFgZ());
    }

    /// <summary>
    /// Gets the operation of the state holder.
    /// </summary>
    public AsyncOperation Source
    {
        get
        {
            // Yields null when there is no state holder, rather than throwing.
            return stateHolder?.I7FgZ();
        }
    }

    /// <summary>
    /// Gets the text content of the element.
    /// </summary>
    public string Label
    {
        get
        {
            if (!HasContent)
                return string.Empty;
            // Only reached when HasContent is true, so the state holder is non-null and holds
            // content here.
            return ((TypedState<IIndexRange>)stateHolder).Z();
        }
    }

    public string Description7
    {
        get
        {
            return PropertyStore.Z((NodeBase)this, PropertyKeys.W);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.W, value, false);
        }
    }

    public string Caption10
    {
        get
        {
            return PropertyStore.Z((NodeBase)this, PropertyKeys.mA);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.mA, value, false);
        }
    }

    public string Prefix
    {
        get
        {
            // Read through a different store accessor than the other string attributes, though the
            // setter matches theirs.
            return PropertyStore.u((NodeBase)this, PropertyKeys.i);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.i, value, false);
        }
    }

    public string Name
    {
        get
        {
            return PropertyStore.Z((NodeBase)this, PropertyKeys.X);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.X, value, false);
        }
    }

    public string Note
    {
        get
        {
            return PropertyStore.Z((NodeBase)this, PropertyKeys.EA);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.EA, value, false);
        }
    }

    public string Tag
    {
        get
        {
            return PropertyStore.Z((NodeBase)this, PropertyKeys.xA);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.xA, value, false);
        }
    }

    /// <summary>
    /// Gets or sets the vertical value; falls back to the measured height.
    /// </summary>
    public int Top
    {
        get
        {
            // A missing or unparsable stored value falls back to MeasuredHeight, so an unset
            // attribute reports the holder's size instead of zero.
            return StringUtil.Z(PropertyStore.Z((NodeBase)this, PropertyKeys.V), MeasuredHeight);
        }
        set
        {
            // Stored as text; the getter parses it back, so the store always holds the decimal
            // string form.
            PropertyStore.Z((NodeBase)this, PropertyKeys.V, value.ToString(), false);
        }
    }

    /// <summary>
    /// Gets or sets the horizontal value; falls back to the measured width.
    /// </summary>
    public int Left
    {
        get
        {
            // Same fallback as Top, but to MeasuredWidth.
            return StringUtil.Z(PropertyStore.Z((NodeBase)this, PropertyKeys.f), MeasuredWidth);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.f, value.ToString(), false);
        }
    }

    /// <summary>
    /// Gets the height reported by the state holder.
    /// </summary>
    public int MeasuredHeight
    {
        get
        {
            // Zero when there is no state holder.
            return stateHolder?.Z() ?? 0;
        }
    }

    /// <summary>
    /// Gets the width reported by the state holder.
    /// </summary>
    public int MeasuredWidth
    {
        get
        {
            return stateHolder?.u() ?? 0;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the state holder has content.
    /// </summary>
    public bool HasContent
    {
        get
        {
            // A null holder counts as having no content, so Label returns the empty string.
            return ((TypedState<IIndexRange>)stateHolder)?.u() ?? false;
        }
    }

    public bool IsFlagged
    {
        get
        {
            // Boolean attribute, read and written through the store's boolean overloads rather
            // than as text.
            return PropertyStore.mti((NodeBase)this, PropertyKeys.dA);
        }
        set
        {
            PropertyStore.Z((NodeBase)this, PropertyKeys.dA, value);
        }
    }

    internal override void ApplyEntries()
    {
        // Base entries are applied first so the address read by GetStyleSheet reflects them.
        base.ApplyEntries();
        GetStyleSheet();
    }

    /// <summary>
    /// Binds the state holder to the element's address, if there is one.
    /// </summary>
    internal void GetStyleSheet()
    {
        ParsedUri uri = PropertyStore.Z(this);
        // Without an address the holder stays unbound and size and content come from its current
        // state.
        if (uri != null)
        {
            PropertyStore.Z((NodeBase)this, (BindingTarget)stateHolder, uri);
        }
    }
}
