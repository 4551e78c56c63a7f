using System;
namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Specifies one or several borders.
	/// </summary>
	[Flags]
	public enum MultipleBorders : int
	{
		/// <summary>
		/// No borders.
		/// </summary>
		None = 0,
		/// <summary>
		/// Top border.
		/// </summary>
		Top = 1,
		/// <summary>
		/// Bottom border.
		/// </summary>
		Bottom = 2,
		/// <summary>
		/// Left border.
		/// </summary>
		Left = 4,
		/// <summary>
		/// Right border.
		/// </summary>
		Right = 8,
		/// <summary>
		/// Diagonal up border.
		/// </summary>
		DiagonalUp = 16,
		/// <summary>
		/// Diagonal down border.
		/// </summary>
		DiagonalDown = 32,
		/// <summary>
		/// Horizontal borders.
		/// </summary>
		Horizontal = Top | Bottom,
		/// <summary>
		/// Vertical borders.
		/// </summary>
		Vertical = Left | Right,
		/// <summary>
		/// Diagonal borders.
		/// </summary>
		Diagonal = DiagonalUp | DiagonalDown,
		/// <summary>
		/// Horizontal + Vertical borders.
		/// </summary>
		Outside = Horizontal | Vertical,
		/// <summary>
		/// All the borders.
		/// </summary>
		All = Outside | Diagonal,
	}
}
