/*
 * Bit flags in a 16-bit value that describe a column's display state.
 */
using System;

[Flags]
internal enum ColumnFlags : ushort
{
	Hidden = 1,
	UserSet = 2,
	BestFit = 4,
	Collapsed = 0x1000
}
