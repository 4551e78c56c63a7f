/*
 * Plain data holder for a slot; the three-argument constructor leaves Owner and Offset at their
 * defaults.
 */
using System;
internal sealed class SlotInfo
{
public int Index;
public Participant Owner;
public int Size;
public int Offset;
public Byte Flags;
public SlotInfo()
{
}
public SlotInfo(int index, int size, Byte flags)
{
this.Index = index;
this.Size = size;
this.Flags = flags;
}
}
