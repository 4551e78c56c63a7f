/*
 * Holds the options a writer uses when serializing a document: a storage mode, a start index, a
 * block size, an optional array of offsets and a set of boolean flags, each with get and set
 * methods. Setting the start index or the block size clears the offsets, so offsets have to be set
 * after both. Change handlers taking two integers are kept in one delegate field with lock-free
 * add and remove. The write action passes these settings, with the document and the output stream,
 * to PageLayoutBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SerializerSettings : WriterBase
{
    public delegate void ValueChangedHandler(int first, int second);

    private StorageMode storageMode;
    private int startIndex;
    private int blockSize;
    private int[] offsets;
    private bool preserveReferences;
    private bool writeBom;
    private bool indented;
    private bool sortKeys;
    private bool emitDefaults;
    private bool includeHeader;
    private bool useCompression;
    private bool strictMode;
    private bool validateOnWrite;
    private bool allowNull;
    private bool flushOnClose;
    private ValueChangedHandler changed;

    /// <summary>
    /// Offsets end up null here because the SetStartIndex and SetBlockSize calls each reset them.
    /// Block size starts at int.MaxValue, which the clamp in SetBlockSize leaves unchanged.
    /// </summary>
    public SerializerSettings()
    {
        SetStorageMode(default(StorageMode));
        SetSortKeys(true);
        SetEmitDefaults(false);
        SetStartIndex(0);
        SetBlockSize(int.MaxValue);
        SetIncludeHeader(true);
        SetWriteBom(true);
        SetIndented(true);
        SetUseCompression(true);
        SetPreserveReferences(false);
        SetStrictMode(true);
        SetValidateOnWrite(true);
        SetAllowNull(true);
        SetFlushOnClose(false);
    }

    /// <summary>
    /// Returns the stored storage mode rather than building a new object.
    /// </summary>
    public StorageMode CreateInstance()
    {
        return storageMode;
    }

    public void SetStorageMode(StorageMode value)
    {
        storageMode = value;
    }

    public int GetStartIndex()
    {
        return startIndex;
    }

    public void SetStartIndex(int value)
    {
        // Negative values are clamped, so SetStartIndex(-5) stores 0.
        startIndex = (value < 0) ? 0 : value;
        // Any offsets set earlier are discarded whenever the start index changes.
        this.SetOffsets((int[])null);
    }

    public int GetBlockSize()
    {
        return blockSize;
    }

    public void SetBlockSize(int value)
    {
        // Values below 1 become 1, so SetBlockSize(0) or SetBlockSize(-3) stores 1, and the
        // offsets are discarded as well.
        blockSize = ((value >= 1) ? value : 1);
        this.SetOffsets((int[])null);
    }

    public int[] GetOffsets()
    {
        return offsets;
    }

    public void SetOffsets(int[] value)
    {
        // Null is accepted and stored as is; only a non-null array is checked.
        if (value != null)
        {
            if (value.Any(static (int a) => a < 0))
            {
                // For {3, -2, -7}, the exception receives -2, the first negative entry, along with
                // 0, and nothing is stored.
                throw ExceptionFactory.OutOfRangeCapacity(new object[]
                {
                    EmbeddedStrings.GetString(-1351751714),
                    value.FirstOrDefault(static (int a) => a < 0),
                    0
                });
            }
        }

        // The array is kept by reference, so later changes the caller makes to its elements are
        // not checked.
        offsets = value;
    }

    public bool GetPreserveReferences()
    {
        return preserveReferences;
    }

    public void SetPreserveReferences(bool value)
    {
        preserveReferences = value;
    }

    public bool GetWriteBom()
    {
        return writeBom;
    }

    public void SetWriteBom(bool value)
    {
        writeBom = value;
    }

    public bool GetIndented()
    {
        return indented;
    }

    public void SetIndented(bool value)
    {
        indented = value;
    }

    public bool GetSortKeys()
    {
        return sortKeys;
    }

    public void SetSortKeys(bool value)
    {
        sortKeys = value;
    }

    public bool GetEmitDefaults()
    {
        return emitDefaults;
    }

    public void SetEmitDefaults(bool value)
    {
        emitDefaults = value;
    }

    public bool GetIncludeHeader()
    {
        return includeHeader;
    }

    public void SetIncludeHeader(bool value)
    {
        includeHeader = value;
    }

    public bool GetUseCompression()
    {
        return useCompression;
    }

    public void SetUseCompression(bool value)
    {
        useCompression = value;
    }

    public bool GetStrictMode()
    {
        return strictMode;
    }

    public void SetStrictMode(bool value)
    {
        strictMode = value;
    }

    public bool GetValidateOnWrite()
    {
        return validateOnWrite;
    }

    public void SetValidateOnWrite(bool value)
    {
        validateOnWrite = value;
    }

    public bool GetAllowNull()
    {
        return allowNull;
    }

    public void SetAllowNull(bool value)
    {
        allowNull = value;
    }

    public bool GetFlushOnClose()
    {
        return flushOnClose;
    }

    public void SetFlushOnClose(bool value)
    {
        flushOnClose = value;
    }

    public void AddChanged(ValueChangedHandler handler)
    {
        ValueChangedHandler current;
        ValueChangedHandler combined;
        // Retries until no other thread has replaced the field between the read and the
        // compare-and-exchange, so concurrent additions are not lost.
        do
        {
            current = this.changed;
            combined = (ValueChangedHandler)Delegate.Combine(current, handler);
        }
        while (System.Threading.Interlocked.CompareExchange(ref this.changed, combined, current) != current);
    }

    public void RemoveChanged(ValueChangedHandler handler)
    {
        ValueChangedHandler current;
        ValueChangedHandler remaining;
        // Uses the same retry loop as AddChanged. Removing a handler that was never added leaves
        // the combined delegate unchanged.
        do
        {
            current = this.changed;
            remaining = (ValueChangedHandler)Delegate.Remove(current, handler);
        }
        while (System.Threading.Interlocked.CompareExchange(ref this.changed, remaining, current) != current);
    }

    internal void RaiseChanged(int first, int second)
    {
        // Reads the field once, so a concurrent removal of the last handler cannot make it null
        // between the check and the call.
        ValueChangedHandler handler = this.changed;
        if (handler != null)
        {
            handler(first, second);
        }
    }

    internal override Action<Document4, global::System.IO.Stream, WriterBase> GetWriteAction()
    {
        // The writer argument is cast to SerializerSettings, so passing any other WriterBase
        // throws InvalidCastException. The built document then receives the stream and a handler
        // from FileHandler.CreateFallbackHandler.
        return delegate(Document4 document, global::System.IO.Stream stream, WriterBase writer)
        {
            PageLayoutBuilder.CreateDocument(document, (SerializerSettings)writer).u(stream, FileHandler.CreateFallbackHandler());
        };
    }
}
