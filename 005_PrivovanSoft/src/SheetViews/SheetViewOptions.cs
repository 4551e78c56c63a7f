/*
 * Bit flags for sheet view display settings, one bit per option, stored in a 16-bit value.
 */
using System;

namespace SheetViews
{
	/// <summary>
	/// Flags can be combined with OR; for example, ShowGridLines | ShowSheetHeaders is 2 + 4 = 6.
	/// </summary>
	[Flags]
	internal enum SheetViewOptions : ushort
	{
		ShowFormulas = 1,
		ShowGridLines = 2,
		ShowSheetHeaders = 4,
		FrozenPanes = 8,
		ShowZeroValues = 16,
		DefaultGridLineColor = 32,
		ColumnsFromRightToLeft = 64,
		ShowOutlineSymbols = 128,
		FrozenNoSplit = 256,
		SheetSelected = 512,
		SheetVisible = 1024,
		ShowInPageBreakPreview = 2048,
	}
}
