/*
 * Class-level marker carrying a record type owner, a version number and an enabled flag, set as
 * named arguments; one is allowed per class, and subclasses inherit it.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
internal sealed class RecordAttribute : Attribute
{
    private RecordType owner;

    private uint version;

    private bool enabled;

    public RecordType Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public uint Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
}
