/*
 * Four single-bit flags in a 16-bit value, combinable with bitwise operators.
 */
using System;

[Flags]
internal enum ElementFlags : ushort
{
	Unsynced = 1,
	AllZeroHeight = 2,
	SpaceAbove = 4,
	SpaceBelow = 8
}
