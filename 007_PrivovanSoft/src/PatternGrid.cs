/*
 * Builds a cell grid from a pattern of tokens. Tokens starting with 't' or 'c' mark rows or
 * columns. Each number token applies a positive value to the marked cells, or goes to SetTag when
 * nothing is marked. After parsing, a grid whose Clone() is null checks its cells. Any zero cell
 * makes it tag with the parent's pattern value. Otherwise the code at cell 0,0 becomes the tag and
 * its entries are cleared.
 */
using System;

internal sealed class PatternGrid : CellGrid
{
    public PatternGrid(int rowCount, int columnCount, byte kind)
        : base(rowCount, columnCount, kind)
    {
    }

    public PatternGrid(int rowCount, int columnCount, byte kind, ArgumentCollection arguments)
        : base(rowCount, columnCount, kind)
    {
        string pattern = arguments.GetBoolean(EmbeddedStrings.GetString(-1351893059));

        if (pattern == null)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351893071));
        }

        // scope records the pending selectors as bits: 1 for columns, 2 for rows, 3 for both.
        byte scope = 0;
        bool[] rowFlags = null;
        bool[] columnFlags = null;
        var tokenizer = new ByteHelper.CharTokenizer(pattern);

        while (tokenizer.HasMoreTokens())
        {
            string token = tokenizer.NextToken().ToLower();
            char head = token[0];

            if (head == 'c')
            {
                columnFlags = CellGrid.ParseRange(token, this.columns);
                // A 'c' directly after a 't' gives 3, otherwise 1. So 't c c' ends at 1: the
                // second 'c' sees 3, not 2, while rowFlags stays set.
                scope = scope == 2 ? (byte)3 : (byte)1;
                continue;
            }

            if (head == 't')
            {
                rowFlags = CellGrid.ParseRange(token, this.rows);
                scope = scope == 1 ? (byte)3 : (byte)2;
                continue;
            }

            float value;

            try
            {
                // float.Parse uses the current culture, so the decimal separator follows it. A bad
                // token becomes an ArgumentException that carries the token.
                value = float.Parse(token);
            }
            catch (FormatException)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351893042) + token);
            }

            if (value <= 0f)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351893017) + value.ToString());
            }

            // Example: 't1 c2 5' sets scope to 2, then 3, so 5 goes to SetNamedCell for each cell
            // marked by both selectors. A bare '5' goes to SetTag.
            if (scope == 0)
            {
                SetTag(value);
            }
            else if (scope == 2)
            {
                for (int row = rowFlags.Length - 1; row >= 0; row--)
                {
                    if (rowFlags[row])
                    {
                        SetRowData(row, value);
                    }
                }
            }
            else if (scope == 1)
            {
                for (int column = columnFlags.Length - 1; column >= 0; column--)
                {
                    if (columnFlags[column])
                    {
                        SetValue(column, value);
                    }
                }
            }
            else
            {
                for (int row = rowFlags.Length - 1; row >= 0; row--)
                {
                    for (int column = columnFlags.Length - 1; column >= 0; column--)
                    {
                        if (rowFlags[row] && columnFlags[column])
                        {
                            SetNamedCell(row, column, value);
                        }
                    }
                }
            }

            // Selectors reset after each number, so they apply only to the number that follows
            // them.
            scope = 0;
            rowFlags = null;
            columnFlags = null;
        }

        if (Clone() == null)
        {
            int emptyCells = 0;

            for (int row = rowCount - 1; row >= 0; row--)
            {
                for (int column = columnCount - 1; column >= 0; column--)
                {
                    // Counts cells still holding 0. Any such cell sends the grid to the parent's
                    // value for the same key.
                    if (this.cells[row][column] == 0)
                    {
                        emptyCells++;
                    }
                }
            }

            if (emptyCells != 0)
            {
                SetTag(float.Parse(arguments.Parent().GetBoolean(EmbeddedStrings.GetString(-1351893059))));
                return;
            }

            SetTag(CellType(0, 0));

            // The code at cell 0,0 selects what to clear. 2 clears row 0's marks and rowData[0]. 1
            // clears column 0's marks and values[0]. 3 clears that cell and one named entry. Other
            // codes change nothing.
            switch (this.cells[0][0])
            {
                case 2:
                    for (int column = columnCount - 1; column >= 0; column--)
                    {
                        if (this.cells[0][column] == 2)
                        {
                            this.cells[0][column] = 0;
                        }
                    }
                    this.rowData[0] = null;
                    return;

                case 1:
                    for (int row = rowCount - 1; row >= 0; row--)
                    {
                        if (this.cells[row][0] == 1)
                        {
                            this.cells[row][0] = 0;
                        }
                    }
                    this.values[0] = null;
                    return;

                case 3:
                    this.cells[0][0] = 0;
                    this.namedCells[EmbeddedStrings.GetString(-1352133756)] = null;
                    return;

                default:
                    return;
            }
        }
    }
}
