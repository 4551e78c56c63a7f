using System.Drawing;
using cyvera.Spreadsheet; using cyvera.Spreadsheet.Internal;

namespace cyvera.Spreadsheet
{
	/// <summary>
	/// Describes borders of the cell.
	/// </summary>
	public sealed class CellBorders  {

		// Private outer parent.
		private CellStyle parent;

		// This class can only be instantiated from CellStyle.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal CellBorders(CellStyle parent) { 
			// Save references to private members as local variables.
			this.parent = parent;
		}

		/// <summary>
		/// Gets individual border depending on IndividualBorder value.
		/// </summary>
		/// <param name="individualBorder">The index of the border</param>
		public CellBorder this[IndividualBorder individualBorder] {
			// A new wrapper is returned on every get; it holds only the parent and border, so
			// separate instances read and write the same data.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return new CellBorder(parent, individualBorder); }
		}

		/// <summary>
		/// Sets colors and styles for multiple borders simultaneously.
		/// </summary>
		/// <param name="multipleBorders">Borders that should be applied</param>
		/// <param name="lineColor">Color of a border</param>
		/// <param name="lineStyle">Line style of a border</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBorders(MultipleBorders multipleBorders, Color lineColor, LineStyle lineStyle) { 
			// Six positions cover enum values 0 to 5; mask bits above bit 5 are ignored.
			for (int i=0; i<6; i++) { 
				IndividualBorder individBorder = (IndividualBorder) i;

				// Selecting both 4 and 5 writes slot 4 twice with equal values but sets both mask
				// bits.
				if ((multipleBorders & CellBorder.GetBordersMask(individBorder)) != 0)
					this[individBorder].SetBorder(lineColor, lineStyle);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void CopyTo(CellStyle s) {
			// Copy the borders of this style to the given style.
			StyleInfo dest = s.GetStyleInfo();
			StyleInfo src = parent.GetStyleInfo();

			// Five slots match the folded index range 0 to 4.
			for (int i=0; i<5; i++) {
				dest.BorderColors[i] = src.BorderColors[i];
				dest.BorderStyles[i] = src.BorderStyles[i];
			}

			// This replaces the destination mask rather than merging, so the destination ends with
			// exactly the source's borders.
			dest.BorderMask = src.BorderMask;
		}
	}
}
