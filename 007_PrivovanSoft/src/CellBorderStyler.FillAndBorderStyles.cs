/*
 * Paints one row of a table range per call: each method walks the columns from FirstColumn() to
 * LastColumn() on range.FirstRow() only, fetches each cell through the sheet's selection, and
 * works on the cell's Font() object, setting a color through lpv().Z and border sides through
 * lpz()[side]. rowNumber == 1 and isTotalRow select special treatment for the row being painted.
 * ApplyDefaultFrame and the Apply*Fill methods pick one of three colors per cell, with a final
 * branch that writes unconditionally, while the Apply*Borders methods guard every write behind a
 * read that casts to 0, so values already present are kept.
 */
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
    #region Table formating

    //Function for formating table https://www.tablestyle.net/
    static void ApplyDefaultFrame(CellRange range, int rowNumber, bool isTotalRow)
    {
        // The cast throws InvalidCastException if range is not a Renderer. The worksheet from
        // Context() is where every cell is looked up, and the row is always range.FirstRow(), so a
        // range covering several rows still has only its top row styled.
        Worksheet sheet = ((Renderer)range).Context();
        // Both bounds are inclusive: a range over columns 2 to 5 visits 2, 3, 4 and 5, and if
        // LastColumn() is below FirstColumn() the loop does nothing.
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // Only a total row, and only its first column, can get a border here: a Top side whose
            // mvo() reads 0 is set to BorderStyle3.Thin with white (255,255,255), while a Top side
            // that reads nonzero is left as it is.
            if (isTotalRow && column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            // | binds tighter than &&, so this is (rowNumber == 1 | isTotalRow) && value == 0, and
            // both sides of | are always evaluated; such a cell gets black. Otherwise a
            // first-column cell whose value is 0 gets (128,128,128), and every remaining cell gets
            // (140,140,140) whatever it held. Example, rowNumber 1 over columns 1..3 with all
            // values 0: all three become black; had column 2 held a nonzero value, it would fail
            // both tests and become (140,140,140).
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(128, 128, 128));
            }
            else
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(140, 140, 140));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Light Style 2 - Accent 1)
    static void ApplyBlueFill(CellRange range, int rowNumber, bool isTotalRow)
    {
        // Same cell walk as ApplyDefaultFrame, without the total-row border step; only the color
        // is touched.
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // Grouped as (rowNumber == 1 | isTotalRow) && value == 0, giving black. A first-column
            // cell with value 0 gets (47,117,181), and any other cell gets (91,155,213) without a
            // check. Example, a body row over columns 1..3 with all values 0: column 1 takes
            // 47,117,181, columns 2 and 3 take 91,155,213. A second call on a first or total row
            // gives a different result, because the black is now nonzero and those cells fall
            // through to (91,155,213).
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(47, 117, 181));
            }
            else
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(91, 155, 213));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Light Style 2 - Accent 2)
    static void ApplyOrangeFill(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // Same three-way choice as ApplyBlueFill: black for a first or total row whose value
            // is 0, (198,89,17) for a first-column cell with value 0, and (237,125,49) for every
            // other cell without a check.
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(198, 89, 17));
            }
            else
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(237, 125, 49));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Light Style 2 - Accent 3)
    static void ApplyGrayFill(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // Gray shades: a first-column cell with value 0 outside the first and total rows
            // becomes (123,123,123), the rest (165,165,165); the precedence of | over && is the
            // same as in ApplyDefaultFrame.
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(123, 123, 123));
            }
            else
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(165, 165, 165));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Light Style 2 - Accent 4)
    static void ApplyGoldFill(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // In a total row whose cells all read 0, every column turns black, since isTotalRow
            // alone satisfies the left group; body rows get (191,143,0) in the first column when
            // it is 0 and (255,192,0) elsewhere.
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(191, 143, 0));
            }
            else
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(255, 192, 0));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Light Style 2 - Accent 5)
    static void ApplyDarkBlueFill(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // Example, rowNumber 2 with isTotalRow false and column 1 holding a nonzero value:
            // column 1 skips both guarded branches and is overwritten with (68,114,196); a zero
            // first column would get (48,84,150).
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(48, 84, 150));
            }
            else
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(68, 114, 196));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Light Style 2 - Accent 6)
    static void ApplyGreenFill(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // The final else has no braces but still covers only the single write of (112,173,71),
            // so behavior matches the other fill methods; a zero first column in a body row gets
            // (84,130,53).
            if (rowNumber == 1 | isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(0, 0, 0));
            }
            else if (column == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(84, 130, 53));
            }
            else ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(112, 173, 71));
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3)
    static void ApplyNeutralBorders(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        // Four independent ifs per cell, none exclusive, so one cell can get a color and up to
        // three border sides in a single pass.
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // The color here ignores row and column: any cell whose value reads 0 gets
            // (128,128,128) and a nonzero value is kept, so calling this again leaves the color
            // unchanged.
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(128, 128, 128));
            }
            // Only rowNumber 1 gets a thick white Bottom border, and only when that side's mvo()
            // reads 0; unlike the fill methods, a total row is not treated like row 1 here.
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            // A total row gets the matching thick white Top border; a row that is both rowNumber 1
            // and a total row gets both sides.
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            // Every column except the last gets a thin white Right border, so columns 1..4 get
            // separators after 1, 2 and 3 and the outer right edge stays untouched.
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3 - Accent 1)
    static void ApplyBlueBorders2(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // This must run before the general fill: outside rowNumber 1, a last-column cell with
            // value 0 takes the lighter (91,155,213) first, so the next test reads nonzero and
            // leaves it. Reversing the two checks would paint the last column (47,117,181) like
            // the rest.
            if (column == range.LastColumn() && rowNumber != 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(91, 155, 213));
            }
            // All cells still at 0 get (47,117,181), which in rowNumber 1 includes the last
            // column. Example, row 4 over columns 1..3: columns 1 and 2 take 47,117,181 and column
            // 3 takes 91,155,213; in row 1 all three take 47,117,181.
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(47, 117, 181));
            }
            // The border steps match ApplyNeutralBorders: thick white Bottom for rowNumber 1, each
            // written only where mvo() reads 0.
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            // Thin white Right borders between columns, none after LastColumn().
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3 - Accent 2)
    static void ApplyOrangeBorders2(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // Same order rule as ApplyBlueBorders2: the last column of a row other than rowNumber
            // 1 takes (237,125,49) before the general test can claim it.
            if (column == range.LastColumn() && rowNumber != 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(237, 125, 49));
            }
            // Remaining zero-valued cells take (198,89,17).
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(198, 89, 17));
            }
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3 - Accent 3)
    static void ApplyGrayBorders(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // (165,165,165) for the last column outside rowNumber 1, set first for the same reason
            // as in ApplyBlueBorders2.
            if (column == range.LastColumn() && rowNumber != 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(165, 165, 165));
            }
            // (123,123,123) for all other zero-valued cells; a single-column range outside row 1
            // has FirstColumn() equal to LastColumn(), so its only cell takes the lighter shade.
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(123, 123, 123));
            }
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            // For a total row the thick white Top border goes on every column whose Top mvo()
            // reads 0, not only the first column as in ApplyDefaultFrame.
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3 - Accent 4)
    static void ApplyGoldBorders(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // (255,192,0) for the last column outside rowNumber 1.
            if (column == range.LastColumn() && rowNumber != 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(255, 192, 0));
            }
            // (191,143,0) for the rest; a nonzero color left by an earlier call is kept in both
            // steps.
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(191, 143, 0));
            }
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            // With a single-column range this test never passes, so no separator is drawn.
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3 - Accent 5)
    static void ApplyDarkBlueBorders(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // (68,114,196) for the last column outside rowNumber 1.
            if (column == range.LastColumn() && rowNumber != 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(68, 114, 196));
            }
            // (48,84,150) for every other cell still at 0.
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(48, 84, 150));
            }
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }

    //Function for formating table https://www.tablestyle.net/ (Medium Style 3 - Accent 6)
    static void ApplyGreenBorders3(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            // (112,173,71) for the last column outside rowNumber 1.
            if (column == range.LastColumn() && rowNumber != 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(112, 173, 71));
            }
            // (84,130,53) for every other cell still at 0.
            if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpv().Z(new SKColor(84, 130, 53));
            }
            if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(255, 255, 255));
            }
            if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Top].Z(new SKColor(255, 255, 255));
            }
            // Each border step writes a BorderStyle3 value and then a color on the same side; when
            // that side's mvo() reads nonzero neither write happens, so its existing color is kept
            // too.
            if (column != range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].mvo() == 0)
            {
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
                ((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), column)).Font().lpz()[BorderSide2.Right].Z(new SKColor(255, 255, 255));
            }
        }
    }
    #endregion
}
