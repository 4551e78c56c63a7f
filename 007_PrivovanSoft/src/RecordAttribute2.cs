/*
 * Class-level attribute, at most one per class and inherited by subclasses, that tags a record
 * class with its metafile record type, an options value and a compact flag, all set through named
 * arguments as on DibStretchBltRecord.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
internal sealed class RecordAttribute2 : Attribute
{
    private MetaRecordType recordType;

    private uint options;

    private bool isCompact;

    public RecordAttribute2()
    {
    }

    public MetaRecordType RecordType
    {
        get
        {
            return recordType;
        }

        set
        {
            recordType = value;
        }
    }

    public uint Options
    {
        get
        {
            return options;
        }

        set
        {
            options = value;
        }
    }

    public bool IsCompact
    {
        get
        {
            return isCompact;
        }

        set
        {
            isCompact = value;
        }
    }
}
