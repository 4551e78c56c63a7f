/*
 * A mutable value type that bundles seven boolean flags and one callback taking an IMeasurable and
 * a SourcePosition. Each member is exposed as a readonly getter and a setter overload with the
 * same name.
 */
using System;

internal struct ControlFlags
{
    private bool isVisible;

    private bool isLocked;

    private bool isSelected;

    private bool isReadOnly;

    private bool isHidden;

    private bool isEnabled;

    private bool isDirty;

    /// <summary>
    /// Null in a default instance, where all the flags are also false.
    /// </summary>
    private Action<IMeasurable, SourcePosition> callback;

    public readonly bool IsVisible()
    {
        return isVisible;
    }

    /// <summary>
    /// Because this is a struct, a setter called on a copy (for example, one returned from a
    /// property) changes only that copy.
    /// </summary>
    public void IsVisible(bool value)
    {
        isVisible = value;
    }

    public readonly bool IsLocked()
    {
        return isLocked;
    }

    public void IsLocked(bool value)
    {
        isLocked = value;
    }

    public readonly bool IsSelected()
    {
        return isSelected;
    }

    public void IsSelected(bool value)
    {
        isSelected = value;
    }

    public readonly bool IsReadOnly()
    {
        return isReadOnly;
    }

    public void IsReadOnly(bool value)
    {
        isReadOnly = value;
    }

    public readonly bool IsHidden()
    {
        return isHidden;
    }

    public void IsHidden(bool value)
    {
        isHidden = value;
    }

    public readonly bool IsEnabled()
    {
        return isEnabled;
    }

    public void IsEnabled(bool value)
    {
        isEnabled = value;
    }

    public readonly bool IsDirty()
    {
        return isDirty;
    }

    public void IsDirty(bool value)
    {
        isDirty = value;
    }

    public readonly Action<IMeasurable, SourcePosition> Callback()
    {
        return callback;
    }

    public void Callback(Action<IMeasurable, SourcePosition> value)
    {
        callback = value;
    }
}
