/*
 * Range cell whose content is either a plain value or a FormulaRecord, with style and image
 * handles created on first use. DrawText and DrawObject look through the formula: text comes from
 * it, and values are read from and written to it while it exists. GetCell gives per-cell styles
 * that drop the range's interior borders. ExpandRows and EnsureInBounds keep the bounds and the
 * cells' range links in step when rows or columns shift.
 */
using SkiaSharp;

internal sealed class BorderedCell : CellRange
{
	private object content;
	private StyleHandle style;
	private ShapeAdapter image;
	private ServiceEndpoint owner;

	internal BorderedCell(CellRange range) : base(((Renderer)range).Context(), range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn())
	{
	}
	/// <summary>
	/// Takes the bounds and the content object of source. Assigning DrawShape goes through its
	/// setter, which wraps the style in a new StyleHandle tied to the style table reached through
	/// this cell's context.
	/// </summary>
	internal BorderedCell(Worksheet sheet, BorderedCell source) : base(sheet, source.FirstRow(), source.FirstColumn(), source.LastRow(), source.LastColumn())
	{
		content = source.Context();
		DrawShape = source.DrawShape;
	}
	public override string DrawText
	{
		get
		{
			FormulaRecord formula = this.Context() as FormulaRecord;
			if (formula != null)
			{
				return formula.GetText();
			}
			return null;
		}
		set
		{
			// Null or empty text removes the content entirely, value included. Any other text
			// replaces whatever was stored with a new formula.
			if (value == null || value == string.Empty)
			{
				this.Value(null);
				return;
			}
			this.Value(new FormulaRecord(value, ((Renderer)this).Context()));
		}
	}
	internal object Context()
	{
		return content;
	}
	internal void Value(object value)
	{
		content = value;
	}
	internal FormulaRecord ValueAsItem()
	{
		object obj = this.Context();
		if (obj is FormulaRecord)
		{
			return ((FormulaRecord)obj);
		}
		return null;
	}
	/// <summary>
	/// With a null item the formula is dropped but its current value is kept, because DrawObject
	/// unwraps the formula before Value stores the result.
	/// </summary>
	internal void ValueAsItem(FormulaRecord item)
	{
		if (item != null)
		{
			this.Value(item);
			return;
		}
		this.Value(DrawObject);
	}
	internal ServiceEndpoint Owner()
	{
		return this.owner;
	}
	internal void Owner(ServiceEndpoint owner)
	{
		this.owner = owner;
	}
	public override void DrawRun(BorderEdges edges, SKColor color, BorderStyle3 lineStyle)
	{
		DrawShape.Protection().SetEdges(edges, color, lineStyle);
	}
	public override object DrawObject
	{
		get
		{
			object obj = this.Context();
			if (obj is FormulaRecord)
			{
				obj = ((FormulaRecord)obj).GetValue();
			}
			return obj;
		}
		set
		{
			if (value != null)
			{
				Workbook.ValidateValue(value);
			}
			// While a formula is in place, the new value is handed to the formula and the formula
			// stays. Only plain content is replaced and passed to MarkMultiline.
			object obj = this.Context();
			if (obj is FormulaRecord)
			{
				((FormulaRecord)obj).SetValue(value);
				return;
			}
			this.Value(value);
			this.MarkMultiline(value);
		}
	}
	public override StyleHandle DrawShape
	{
		get
		{
			if (style == null)
			{
				style = new StyleHandle(((Renderer)this).Context().GetStyleTable().GetRowBuffer());
			}
			return style;
		}
		set
		{
			style = new StyleHandle(value, (WeakRegistry)((Renderer)this).Context().GetStyleTable().GetRowBuffer());
		}
	}
	/// <summary>
	/// True when no style has been created yet or the style is the default; GetCell then returns
	/// null.
	/// </summary>
	public override bool Font
	{
		get
		{
			return (style == null || style.IsDefault());
		}
	}
	public override bool IsMerged
	{
		get
		{
			return true;
		}
		set
		{
			throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351985287));
		}
	}
	public override ShapeAdapter DrawImage
	{
		get
		{
			// The first read registers a new adapter in the row store and keeps the shape it gets
			// back. Setting null removes that shape from the row store again.
			if (this.image == null)
			{
				this.image = new ShapeAdapter(null);
				TextRecord2 shape = ((Renderer)this).Context().GetRowStore().Add(this.image);
				this.image.SetShape(shape);
			}
			return this.image;
		}
		set
		{
			if (value == null && this.image != null)
			{
				((Renderer)this).Context().GetRowStore().Remove((CellLayout)this.image.GetShape());
			}
			this.image = value;
		}
	}
	internal StyleHandle GetCell(int row, int column)
	{
		if (Font)
		{
			return null;
		}
		// Collects the sides that lie inside the range. For rows 2 to 4, row 3 loses both its
		// bottom and its top, while row 4 keeps its bottom because it is the last row.
		BorderSide2[] sides = new BorderSide2[4];
		int count = 0;
		if ((int)style.Protection()[BorderSide2.Bottom].LineStyle() != 0 && row < this.LastRow())
		{
			sides[count++] = BorderSide2.Bottom;
		}
		if ((int)style.Protection()[BorderSide2.Top].LineStyle() != 0 && row > FirstRow())
		{
			sides[count++] = BorderSide2.Top;
		}
		if ((int)style.Protection()[BorderSide2.Right].LineStyle() != 0 && column < this.LastColumn())
		{
			sides[count++] = BorderSide2.Right;
		}
		if ((int)style.Protection()[BorderSide2.Left].LineStyle() != 0 && column > this.FirstColumn())
		{
			sides[count++] = BorderSide2.Left;
		}
		// With no interior side to clear, the shared style is returned as is. Otherwise the
		// cleared sides go on a copy, so the range's own style is left untouched.
		if (count == 0)
		{
			return style;
		}
		StyleHandle result = new StyleHandle(style, style.Entry().Registry());
		for (int i = 0; i < count; i++)
		{
			result.Protection()[sides[i]].SetLine(default(SKColor), BorderStyle3.None);
		}
		((Renderer)this).Context().GetStyleTable().GetRowBuffer().GetCurrent();
		return result;
	}
	internal void ExpandRows(int row, int count)
	{
		// A range starting at or after row shifts as a whole. For rows 2 to 5 with row 3 and count
		// 2, only the last row adjusts, and the cells of rows 3 and 4 across the range's columns
		// are linked to this range.
		if (FirstRow() >= row)
		{
			this.AdjustFirstRow(row, count);
			this.AdjustLastRow(row, count);
			return;
		}
		if (this.LastRow() >= row)
		{
			this.AdjustLastRow(row, count);
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					for (int column = this.FirstColumn(); column <= this.LastColumn(); column++)
					{
						((Renderer)this).Context().GetRows()[row + i].Cells()[column].SetRange(this);
					}
				}
			}
		}
	}
	internal void EnsureInBounds(int column, int count)
	{
		// Same rule as ExpandRows, applied to columns.
		if (this.FirstColumn() >= column)
		{
			this.AdjustFirstColumn(column, count);
			this.AdjustLastColumn(column, count);
			return;
		}
		if (this.LastColumn() >= column)
		{
			this.AdjustLastColumn(column, count);
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					for (int row = FirstRow(); row <= this.LastRow(); row++)
					{
						((Renderer)this).Context().GetRows()[row].Cells()[column + i].SetRange(this);
					}
				}
			}
		}
	}
}
