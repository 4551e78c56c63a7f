/*
 * Holds a fixed 64-element short buffer and a dirty flag that callers set and clear themselves.
 */
using System;

namespace PrivovanSoft.Document;

internal sealed class ScratchBuffer
{
    internal readonly short[] Buffer = new short[64];

    private bool isDirty;

    internal ScratchBuffer()
    {
    }

    public bool IsDirty()
    {
        return this.isDirty;
    }

    public void IsDirty(bool value)
    {
        this.isDirty = value;
    }
}
