/*
 * Mutable bundle of parser fields with no behaviour; every field starts at its type default.
 */
using System.Runtime.CompilerServices;

internal sealed class ParseState
{
	public byte Marker;

	public int Depth;

	public int Count;

	public int Offset;

	public int Length;

	public int Position;

	public int Limit;

	public bool IsOpen;

	public int Mode;

	public bool IsDirty;

	public StyleInfo Owner;

	public bool IsValid;
}
