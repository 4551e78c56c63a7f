/*
 * Fill pattern styles whose numeric values do not follow declaration order.
 */
namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Presents the list of supported fill patterns.
	/// </summary>
	public enum FillPatternStyle
	{
		None = 0,
		/// <summary>
		/// Solid takes the implicit value 1, right after None (0). The patterns below are assigned
		/// explicit codes, such as Gray50 = 2 and Gray6 = 18.
		/// </summary>
		Solid,
		Gray6 = 18,
		Gray12 = 17,
		Gray25 = 4,
		Gray50 = 2,
		Gray75 = 3,
		HorizontalStripe = 5,
		VerticalStripe = 6,
		DiagonalStripe = 8,
		ReverseDiagonalStripe = 7,
		DiagonalCrosshatch = 9,
		ThickDiagonalCrosshatch = 10,
		ThinHorizontalStripe = 11,
		ThinVerticalStripe = 12,
		ThinDiagonalStripe = 14,
		ThinReverseDiagonalStripe = 13,
		ThinHorizontalCrosshatch = 15,
		ThinDiagonalCrosshatch = 16,
	}
}
