using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

namespace PrivovanSoft.Excel;

/// <summary>
/// Presents borders of the cell.
/// </summary>
public sealed class CellBorders
{
	private CellStyle style;

	internal CellBorders(CellStyle style)
	{
		this.style = style;
	}

	/// <summary>
	/// Each access builds a new CellBorder bound to this style. Nothing is cached, and changes go
	/// to the style.
	/// </summary>
	public CellBorder this[SingleBorder SingleBorder]
	{
		get
		{
			return new CellBorder(style, SingleBorder);
		}
	}

	/// <summary>
	/// Sets properties for cell borders.
	/// </summary>
	/// <param name="multipleBorders">Edges, to change, you can use 'or' to set properties to multiple borders.</param>
	/// <param name="lineColor">Border color.</param>
	/// <param name="lineStyle">Border width.</param>
	public void SetBorders(MultipleBorders multipleBorders, SKColor lineColor, LineStyle lineStyle)
	{
		// Visits all six SingleBorder values and changes only those whose bit is set in
		// multipleBorders.
		for (int i = 0; i < 6; i++)
		{
			SingleBorder border = (SingleBorder)i;
			if ((multipleBorders & CellBorder.ToMultipleBorders(border)) != 0)
			{
				this[border].SetLine(lineColor, lineStyle);
			}
		}
	}

	internal void CopyBordersTo(CellStyle targetStyle)
	{
		CellFormatInfo dstRecord = targetStyle.GetStyleData();
		CellFormatInfo srcRecord = style.GetStyleData();
		// Copies the first five entries of both per-border arrays plus the borders mask, so the target
		// takes the source's border mask too.
		for (int i = 0; i < 5; i++)
		{
			dstRecord.lineColors[i] = srcRecord.lineColors[i];
			dstRecord.lineStyles[i] = srcRecord.lineStyles[i];
		}
		dstRecord.borders = srcRecord.borders;
	}
}
