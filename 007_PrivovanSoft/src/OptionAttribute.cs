/*
 * Class-level attribute carrying a Priority integer and an Enabled flag, inherited by subclasses
 * and applicable once per class; both default to 0 and false.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
internal sealed class OptionAttribute : Attribute
{
    private int priority;
    private bool enabled;

    public OptionAttribute()
    {
    }

    public int Priority
    {
        get { return this.priority; }
        set { this.priority = value; }
    }

    public bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }
}
