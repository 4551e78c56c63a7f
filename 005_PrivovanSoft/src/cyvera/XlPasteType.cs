/*
 * Paste flags stored in a byte: formats 1, values 2, widths 4, number formats 8 and comments 16.
 */
using System;
namespace cyvera {
	[Flags]
	[Serializable]
	public enum XlPasteType : byte {
		/// <summary>
		/// This is 1 | 2 | 4 | 16, which equals 23.
		/// </summary>
		xlPasteAll = (1 | 2 | 4 | 16),
		xlPasteFormats = 1,
		xlPasteValues = 2,
		xlPasteColumnWidths = 4,
		xlPasteComments = 16,
		xlPasteNumberFormats = 8,
		xlPasteValuesAndNumberFormats = (8 | 2)
	}
}
