/*
 * Holds a text value and three flags behind get and set methods, and relays change notifications
 * to subscribed handlers. A new instance starts with empty text and is disabled, hidden and
 * read-only. Nothing here raises the event by itself, so callers fire it through OnChanged after
 * they change state.
 */
using System;

internal sealed class ChangeNotifier
{
    private string text;
    private bool enabled;
    private bool visible;
    private bool readOnly;

    private event EventHandler<RefEventArgs> changed;

    public ChangeNotifier()
    {
        SetText(string.Empty);
        SetEnabled(false);
        SetVisible(false);
        SetReadOnly(true);
    }

    public static ChangeNotifier Create()
    {
        return new ChangeNotifier();
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        // Null text is rejected, so GetText never returns null once the object is constructed.
        text = value ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775794));
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool GetVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public bool GetReadOnly()
    {
        return readOnly;
    }

    public void SetReadOnly(bool value)
    {
        readOnly = value;
    }

    internal void OnChanged(RefEventArgs args)
    {
        // With no handlers subscribed the event field is null, and this call does nothing.
        changed?.Invoke(this, args);
    }

    public void AddChangedHandler(EventHandler<RefEventArgs> handler)
    {
        changed += handler;
    }

    public void RemoveChangedHandler(EventHandler<RefEventArgs> handler)
    {
        changed -= handler;
    }
}
