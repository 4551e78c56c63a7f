/*
 * Plain mutable record of parser fields with no behavior of its own.
 */
using System;

internal sealed class ParserState
{
	public int Index;

	public uint Offset;

	public uint Length;

	public int Depth;

	public int Count;

	public int Flags;

	public bool IsClosed;

	public int Position;

	public byte Kind;

	public L5 Owner;
}
