/*
 * Holds one grid cell's layout settings: column, row, spans, alignment, weight, four optional
 * border states and an optional fill. Each value has a getter and setter pair that share its name.
 * The constructor sets the defaults: one-column, one-row span, top alignment and weight 1.
 * GetBounds starts from the base element's rectangle and widens it by whichever borders are
 * present, so a cell's box includes its borders.
 */
using System.IO;
internal sealed class CellLayout : Element2
{
    private ZoomState leftBorder;
    private ZoomState topBorder;
    private ZoomState rightBorder;
    private ZoomState bottomBorder;
    private int column;
    private int row;
    private int columnSpan;
    private int rowSpan;
    private CellAlignment alignment;
    private double weight;
    private ElementList fill;
    public CellLayout()
    {
        int span;
        // span is assigned 1 inline and then reused, so both spans start at 1. A new cell
        // therefore covers exactly one column and one row until a setter changes that.
        RowSpan(span = 1);
        ColumnSpan(span);
        Alignment2(CellAlignment.Top);
        Weight(1d);
    }
    public ZoomState LeftBorder()
    {
        return leftBorder;
    }
    public void LeftBorder(ZoomState value)
    {
        leftBorder = value;
    }
    public ZoomState TopBorder2()
    {
        return topBorder;
    }
    public void TopBorder2(ZoomState value)
    {
        topBorder = value;
    }
    public ZoomState RightBorder()
    {
        return rightBorder;
    }
    public void RightBorder(ZoomState value)
    {
        rightBorder = value;
    }
    public ZoomState BottomBorder2()
    {
        return bottomBorder;
    }
    public void BottomBorder2(ZoomState value)
    {
        bottomBorder = value;
    }
    public int Column2()
    {
        return column;
    }
    public void Column2(int value)
    {
        column = value;
    }
    public int Row2()
    {
        return row;
    }
    public void Row2(int value)
    {
        row = value;
    }
    public int ColumnSpan()
    {
        return columnSpan;
    }
    public void ColumnSpan(int value)
    {
        columnSpan = value;
    }
    public int RowSpan()
    {
        return rowSpan;
    }
    public void RowSpan(int value)
    {
        rowSpan = value;
    }
    public CellAlignment Alignment2()
    {
        return alignment;
    }
    public void Alignment2(CellAlignment value)
    {
        alignment = value;
    }
    public double Weight()
    {
        return weight;
    }
    public void Weight(double value)
    {
        weight = value;
    }
    public ElementList Fill()
    {
        return fill;
    }
    public void Fill(ElementList value)
    {
        fill = value;
    }
    public bool IsFillAbsent()
    {
        return Fill() is null;
    }
    /// <summary>
    /// The left and right borders push their edges outward by half their RawRatio, and the bottom
    /// border moves its edge by the full RawRatio. The top edge always stays at base.Top, and a
    /// null border leaves its edge unchanged. Example: Left 10, Right 50, left ratio 2, no right
    /// border gives left 9 and width 41. Bottom 30, Top 10, bottom ratio 4 gives height 26 - 10 =
    /// 16.
    /// </summary>
    public BoundingBox GetBounds()
    {
        double left = LeftBorder() is null ? base.Left() : base.Left() - LeftBorder().RawRatio() / 2d;
        double right = RightBorder() is null ? base.Right() : base.Right() + RightBorder().RawRatio() / 2d;
        double bottom = BottomBorder2() is null ? base.Bottom() : base.Bottom() - BottomBorder2().RawRatio();
        return BoundingBox.Create(left, base.Top(), right - left, bottom - base.Top());
    }
}
