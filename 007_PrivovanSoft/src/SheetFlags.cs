/*
 * Sheet view options as single-bit flags in a 16-bit value, from formula display through
 * page-break preview.
 */
using System;

[Flags]
internal enum SheetFlags : ushort
{
	ShowFormulas = 1,
	ShowGridLines = 2,
	ShowSheetHeaders = 4,
	FrozenPanes = 8,
	ShowZeroValues = 0x10,
	DefaultGridLineColor = 0x20,
	ColumnsFromRightToLeft = 0x40,
	ShowOutlineSymbols = 0x80,
	FrozenNoSplit = 0x100,
	SheetSelected = 0x200,
	SheetVisible = 0x400,
	ShowInPageBreakPreview = 0x800
}
