/*
 * Exposes an element's settings as properties backed by its own attributes through PropertyStore:
 * mode, title, source, flags and caption. The Source notifier is created lazily from the Source
 * attribute and subscribed to OnSourceChanged, so values set through it are written back with
 * SetProperty. NotifyChanged pushes values the other way, into the notifier. ApplyLayout refreshes
 * the source after the base layout whenever a Name attribute exists.
 */
using System;

/// <summary>
/// An element whose settings are kept as attributes, with a value list that writes
/// its changes back to the underlying attribute.
/// </summary>
internal sealed class StatefulItem : ScopedNode, IStatefulItem, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IChangeTracker
{
    private ValueNotifier source;

    public StatefulItem(DocumentContext context, string prefix = null)
        : base(context, KeyNames.StatefulItem, prefix, ElementFlags2.LiteralText)
    {
    }

    public ItemMode IsEnabled()
    {
        // The Mode attribute text is converted to ItemMode, with default(ItemMode) passed as the
        // fallback value.
        return StringUtil.ToEnum<ItemMode>(PropertyStore.GetOwnAttribute(this, PropertyKeys.Mode), default(ItemMode));
    }

    public void SetMode(ItemMode mode)
    {
        PropertyStore.SetOwnAttribute(this, PropertyKeys.Mode, mode.ToString(), false);
    }

    public string Title
    {
        get => PropertyStore.GetOwnAttribute(this, PropertyKeys.Name);
        set => PropertyStore.SetOwnAttribute(this, PropertyKeys.Name, value, false);
    }

    public IValueNotifier Source
    {
        get
        {
            // The notifier is created only on first access and then cached, so the Source
            // attribute is read and OnSourceChanged subscribed a single time per instance.
            if (source == null)
            {
                source = new ValueNotifier(PropertyStore.GetOwnAttribute(this, PropertyKeys.Source));
                source.Subscribe(new System.Action<string>(this.OnSourceChanged));
            }
            return source;
        }
    }

    public bool Enabled
    {
        // Enabled reads and writes its own attribute, separate from the one behind Title.
        get => PropertyStore.GetBoolAttribute(this, PropertyKeys.Enabled);
        set => PropertyStore.SetBoolAttribute(this, PropertyKeys.Enabled, value);
    }

    public bool IsVisible
    {
        get => PropertyStore.GetBoolAttribute(this, PropertyKeys.Visible);
        set => PropertyStore.SetBoolAttribute(this, PropertyKeys.Visible, value);
    }

    public bool IsLocked
    {
        get => PropertyStore.GetBoolAttribute(this, PropertyKeys.Locked);
        set => PropertyStore.SetBoolAttribute(this, PropertyKeys.Locked, value);
    }

    public string Caption
    {
        get => PropertyStore.GetOwnAttribute(this, PropertyKeys.Caption);
        set => PropertyStore.SetOwnAttribute(this, PropertyKeys.Caption, value, false);
    }

    /// <summary>
    /// Fetches or creates the sheet on each access and returns its window.
    /// </summary>
    public IWindow Window => GetOrCreateSheet().GetWindow();

    internal override string BuildScript() => Title;

    internal override void ApplyLayout()
    {
        base.ApplyLayout();
        // RefreshSource runs only when the Name attribute, the one behind Title, is present, and
        // only after the base layout has run.
        if (PropertyStore.GetOwnAttribute(this, PropertyKeys.Name) != null)
        {
            RefreshSource();
        }
    }

    internal void NotifyChanged(string value)
    {
        // Before Source has been read no notifier exists, so the value is dropped rather than
        // stored.
        this.source?.Update(value);
    }

    private void OnSourceChanged(string value)
    {
        // Writes the notifier's new value to the Source attribute, keeping that attribute in step
        // with the notifier.
        SetProperty(PropertyKeys.Source, value);
    }
}
