/*
 * Cell-range arithmetic over a worksheet's ranges from GetNamedStyles().Z(). ClipRegion intersects
 * a span with a range. FindRunLength gives the number of rows a cell starts, and MeasureCell gives
 * the width and height of the range a cell anchors. On positions, Z is compared with columns and u
 * with rows.
 */
using System.Drawing;

internal sealed class RegionCalculator
{
    public static Span2 ClipRegion(Span2 pMargins, CellRange pRcRgn)
    {
        Span2 clIntersectionMargins = new Span2();
        clIntersectionMargins.SetStart(new CellPosition());
        clIntersectionMargins.SetEnd(new CellPosition());

        // The four column tests, like the four row tests, are mutually exclusive and cover every
        // case, so each axis is set exactly once: the start becomes the larger of the two starts
        // and the end the smaller of the two ends.
        if ((pRcRgn.FirstColumn() <= pMargins.GetStart().Z()) && (pRcRgn.LastColumn() >= pMargins.GetEnd().Z()))
        {
            clIntersectionMargins.GetStart().Z(pMargins.GetStart().Z());
            clIntersectionMargins.GetEnd().Z(pMargins.GetEnd().Z());
        }

        if ((pRcRgn.FirstRow() <= pMargins.GetStart().u()) && (pRcRgn.LastRow() >= pMargins.GetEnd().u()))
        {
            clIntersectionMargins.GetStart().u(pMargins.GetStart().u());
            clIntersectionMargins.GetEnd().u(pMargins.GetEnd().u());
        }

        if ((pRcRgn.FirstColumn() > pMargins.GetStart().Z()) && (pRcRgn.LastColumn() < pMargins.GetEnd().Z()))
        {
            clIntersectionMargins.GetStart().Z(pRcRgn.FirstColumn());
            clIntersectionMargins.GetEnd().Z(pRcRgn.LastColumn());
        }

        if ((pRcRgn.FirstRow() > pMargins.GetStart().u()) && (pRcRgn.LastRow() < pMargins.GetEnd().u()))
        {
            clIntersectionMargins.GetStart().u(pRcRgn.FirstRow());
            clIntersectionMargins.GetEnd().u(pRcRgn.LastRow());
        }

        // Example: span columns 2..8 and range columns 5..10 hit this branch and give columns
        // 5..8.
        if ((pRcRgn.FirstColumn() > pMargins.GetStart().Z()) && (pRcRgn.LastColumn() >= pMargins.GetEnd().Z()))
        {
            clIntersectionMargins.GetStart().Z(pRcRgn.FirstColumn());
            clIntersectionMargins.GetEnd().Z(pMargins.GetEnd().Z());
        }

        if ((pRcRgn.FirstRow() > pMargins.GetStart().u()) && (pRcRgn.LastRow() >= pMargins.GetEnd().u()))
        {
            clIntersectionMargins.GetStart().u(pRcRgn.FirstRow());
            clIntersectionMargins.GetEnd().u(pMargins.GetEnd().u());
        }

        if ((pRcRgn.FirstColumn() <= pMargins.GetStart().Z()) && (pRcRgn.LastColumn() < pMargins.GetEnd().Z()))
        {
            clIntersectionMargins.GetStart().Z(pMargins.GetStart().Z());
            clIntersectionMargins.GetEnd().Z(pRcRgn.LastColumn());
        }

        if ((pRcRgn.FirstRow() <= pMargins.GetStart().u()) && (pRcRgn.LastRow() < pMargins.GetEnd().u()))
        {
            clIntersectionMargins.GetStart().u(pMargins.GetStart().u());
            clIntersectionMargins.GetEnd().u(pRcRgn.LastRow());
        }

        // Disjoint inputs leave the start past the end, e.g. range 10..12 against span 2..8 gives
        // 10..8; every coordinate is then zeroed.
        if (((clIntersectionMargins.GetStart().Z() > clIntersectionMargins.GetEnd().Z()) || (clIntersectionMargins.GetStart().u() > clIntersectionMargins.GetEnd().u())))
        {
            clIntersectionMargins.GetStart().Z(0);
            clIntersectionMargins.GetStart().u(0);
            clIntersectionMargins.GetEnd().Z(0);
            clIntersectionMargins.GetEnd().u(0);
        }

        return clIntersectionMargins;
    }

    public static int FindRunLength(Worksheet pArea, CellPosition pOrigin)
    {
        // The result stays 1 when no range touches the row.
        var clNum = 1;

        foreach (CellRange clTile in pArea.GetNamedStyles().Z())
        {

            // Only rows are compared, and the first range in enumeration order that touches the
            // row decides: for a range over rows 4..6, row 4 gives 3 and rows 5 and 6 give 0.
            if (pOrigin.u() == clTile.FirstRow())
            {
                clNum = (clTile.LastRow() - clTile.FirstRow()) + 1;
                break;
            }
            else if (pOrigin.u() > clTile.FirstRow() && pOrigin.u() <= clTile.LastRow())
            {
                clNum = 0;
                break;
            }

        }

        return clNum;
    }

    public static Size MeasureCell(Worksheet pArea, CellPosition pOrigin, ref CellRange pRcOut)
    {
        CellRange? clTile;
        // A cell outside every range measures 1 by 1.
        var clSize = new Size(1, 1);

        foreach (CellRange clUserObj in pArea.GetNamedStyles().Z())
        {
            clTile = clUserObj;
            // pRcOut is written only when a range contains the cell; otherwise the caller's value
            // is kept.
            if (pOrigin.Z() >= clTile.FirstColumn() && pOrigin.Z() <= clTile.LastColumn() &&
                pOrigin.u() >= clTile.FirstRow() && pOrigin.u() <= clTile.LastRow())
            {
                pRcOut = clUserObj;
            }

            // For a range over columns 2..4 and rows 5..6, cell (2,5) gives 3 by 2 and cell (3,5)
            // gives 0 by 0; either result ends the search.
            if ((pOrigin.Z() == clTile.FirstColumn()) && (pOrigin.u() == clTile.FirstRow()))
            {
                clSize.Width = (clTile.LastColumn() - clTile.FirstColumn()) + 1;
                clSize.Height = (clTile.LastRow() - clTile.FirstRow()) + 1;
                break;
            }
            else if (pOrigin.Z() >= clTile.FirstColumn() && pOrigin.Z() <= clTile.LastColumn() &&
                     pOrigin.u() >= clTile.FirstRow() && pOrigin.u() <= clTile.LastRow())
            {
                clSize.Width = clSize.Height = 0;
                break;
            }
        }
        return clSize;
    }
}
