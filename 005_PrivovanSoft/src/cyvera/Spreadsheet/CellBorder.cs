using System.Drawing;
using cyvera.Spreadsheet; using cyvera.Spreadsheet.Internal;

namespace cyvera.Spreadsheet
{
	/// <summary>
	/// Describes a border of the cell.
	/// </summary>
	public sealed class CellBorder  {

		// Private outer parent.
		private readonly CellStyle parent;
		// The specific border (left, right, etc.)
		private readonly IndividualBorder borderId;
		// The ID of the border that is passed to the outer parent (0-4). (0-left etc.)
		private readonly int properId;

		// This class can only be instantiated from CellBorders.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal CellBorder(CellStyle parent, IndividualBorder borderId) { 
			// Save references to private members as local variables.
			this.parent = parent;
			this.borderId = borderId;
			// Values 4 and 5 of IndividualBorder share storage slot 4, so the colour and style
			// arrays need only five entries.
			this.properId = GetProdicalIndex(borderId);
		}

		/// <summary>
		/// Sets the color and style of the border simultaneously.
		/// </summary>
		/// <param name="lineColor">Color of a border</param>
		/// <param name="lineStyle">Line style of a border</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBorder(Color lineColor, LineStyle lineStyle) {
			LineColor = lineColor;
			this.LineStyle = lineStyle;
		}

		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		public Color LineColor {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return parent.GetStyleInfo().BorderColors[properId];
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {
				// Every setter calls this before it writes to the style info.
				parent.PrepareForChange();
				parent.GetStyleInfo().BorderColors[properId] = value;
				ApplyBorders();
			}
		}

		/// <summary>
		/// Gets or sets the line style of the border.
		/// </summary>
		public LineStyle LineStyle {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return parent.GetStyleInfo().BorderStyles[properId];
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {
				parent.PrepareForChange();
				parent.GetStyleInfo().BorderStyles[properId] = value;
				ApplyBorders();
			}
		}

		// Applies border info to the parent.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyBorders() {
			// This only ever sets this border's mask bit and never clears it, so resetting to None
			// and black leaves the bit set.
			StyleInfo info = parent.GetStyleInfo();
			// Colours are compared by ARGB value, so a named Black and an equal unnamed colour
			// both count as the default.
			if (info.BorderStyles[properId] != LineStyle.None ||
				info.BorderColors[properId].ToArgb() != Color.Black.ToArgb())
				info.BorderMask |= GetBordersMask(borderId);
		}

		// Mask.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static MultipleBorders GetBordersMask(IndividualBorder a) {
			// This uses the raw enum value, not the folded index, so 4 and 5 keep separate bits;
			// value 3 gives 1 << 3 = 8.
			return (MultipleBorders)(1 << (int)a);
		}

		// ---- Internal methods ----

		// Gets the index of the line in the style representation.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetProdicalIndex(IndividualBorder a) {
			int idx = ((int)a);
			// Folds 5 onto 4, while 0 to 4 pass through unchanged, which keeps every index inside
			// the five-slot arrays.
			if (idx == 5) idx = 4;
			return idx;
		}
	}
}
