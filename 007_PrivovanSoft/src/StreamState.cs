/*
 * Groups mutable stream flags, a position and an eight-slot signed buffer.
 */
using System;

internal sealed class StreamState
{
    public bool IsOpen = false;
    public int Position;
    public sbyte[] Buffer = new sbyte[8];
    public bool IsLocked = false;
    public bool IsDirty = false;
}
