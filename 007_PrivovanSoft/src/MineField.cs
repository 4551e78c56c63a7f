/*
 * Builds a CellGrid from an option string of tokens and answers queries about its cell types. The
 * constructor splits the option into tokens. A token starting with 'c' or 't' selects columns or
 * rows through CellGrid.ParseRange. A following token starting with 'r', 'e' or 'd' must equal one
 * of three embedded strings, and it is written to that selection, or to the whole grid through
 * SetTag when nothing is selected. The query methods compare results from Clone(), ResolveCell or
 * CellType against those same embedded strings.
 */
using System;
using System.Text;

internal sealed class MineField : CellGrid {
    public MineField(int rowCount, int columnCount, byte kind)
        : base(rowCount, columnCount, kind) {
    }


    /// <summary>
    /// Without the option, only the tag is set, chosen by the boolean option. Each selection is
    /// used by the next value token and then reset, so a range with no value after it has no
    /// effect.
    /// </summary>
    public MineField(int rowCount, int columnCount, byte kind, ArgumentCollection arguments)
        : base(rowCount, columnCount, kind) {

        // 0-default;1-by columns;2-by rows;3-by rows and columns
        byte mode = 0;
        // Per-row and per-column selections from ParseRange; each stays null until a 't' or 'c'
        // token is read.
        bool[] rowFlags = null;
        bool[] columnFlags = null;

        string spec = arguments.GetOption(EmbeddedStrings.GetString(-1351893450));
        if (spec == null) {
            if (arguments.GetBoolean(EmbeddedStrings.GetString(-1352133315))) {
                this.SetTag(EmbeddedStrings.GetString(-1351879406));
            } else {
                this.SetTag(EmbeddedStrings.GetString(-1351879371));
            }
        } else {
            ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(spec);

            String token;
            while (tokenizer.HasMoreTokens()) {

                token = (tokenizer.NextToken()).ToLower();
                // Dispatch looks only at the first character; value tokens are checked in full
                // further down.
                switch (token[0]) {
                    case 'c':
                        columnFlags = CellGrid.ParseRange(token, this.columns);
                        // A 'c' after a 't' gives mode 3. For example, the sequence t-range,
                        // c-range, value sets only the cells in both selections. A second 'c' in a
                        // row replaces the column selection and keeps mode 1.
                        if (mode == 2) mode = 3;
                        else mode = 1;
                        break;
                    case 'r':
                    case 'e':
                    case 'd':
                        // The value must equal one of three embedded strings, ignoring case; any
                        // other token starting with r, e or d throws.
                        if (!token.ToUpper().Equals(EmbeddedStrings.GetString(-1351879406).ToUpper()))
                            if (!token.ToUpper().Equals(EmbeddedStrings.GetString(-1351879421).ToUpper()))
                                if (!token.ToUpper().Equals(EmbeddedStrings.GetString(-1351879371).ToUpper()))
                                    throw new System.ArgumentException(EmbeddedStrings.GetString(-1351893462) + token);

                        // When the boolean option is set, only the first of the three values is
                        // accepted.
                        if (arguments.GetBoolean(EmbeddedStrings.GetString(-1352133315))) {
                            if (token.ToUpper().Equals(EmbeddedStrings.GetString(-1351879421).ToUpper()))
                                throw new System.ArgumentException(EmbeddedStrings.GetString(-1351893380));
                            if (token.ToUpper().Equals(EmbeddedStrings.GetString(-1351879371).ToUpper()))
                                throw new System.ArgumentException(EmbeddedStrings.GetString(-1351893380));
                        }

                        // Mode 0 means no selection is pending, so the value becomes the grid's
                        // tag.
                        if (mode == 0)
                            this.SetTag(token);
                        else if (mode == 2) {
                            for (int row = (rowFlags).Length - 1; row >= 0; row--) {
                                if (rowFlags[row])
                                    this.SetRowData(row, token);
                            }
                        }
                        else if (mode == 1) {
                            for (int column = (columnFlags).Length - 1; column >= 0; column--) {
                                if (columnFlags[column])
                                    this.SetValue(column, token);
                            }
                        }
                        else {
                            for (int row = (rowFlags).Length - 1; row >= 0; row--) {
                                for (int column = (columnFlags).Length - 1; column >= 0; column--) {
                                    if (rowFlags[row] && columnFlags[column])
                                        this.SetNamedCell(row, column, token);
                                }
                            }
                        }

                        // Cleared so that the next value needs a fresh selection.
                        mode = 0;
                        rowFlags = null;
                        columnFlags = null;
                        break;
                    case 't':
                        rowFlags = CellGrid.ParseRange(token, this.rows);
                        // Mirrors the column case: 't' after 'c' gives mode 3, otherwise mode 2.
                        if (mode == 1) mode = 3;
                        else mode = 2;
                        break;
                    default:
                        throw new System.ArgumentException(EmbeddedStrings.GetString(-1351893462) + token);
                }
            }

            // Post-processing runs only when Clone() returns null after all tokens are read.
            if (this.Clone() == null) {
                int emptyCount = 0;
                for (int i = rowCount - 1; i >= 0; i--) {
                    for (int j = columnCount - 1; j >= 0; j--) {
                        if (this.cells[i][j] == 0)
                            emptyCount++;
                    }
                }
                // If any cell is still 0, the grid gets the same tag as when no option is given,
                // and the step below is skipped.
                if (emptyCount != 0) {
                    if (arguments.GetBoolean(EmbeddedStrings.GetString(-1352133315)))
                        this.SetTag(EmbeddedStrings.GetString(-1351879406));
                    else
                        this.SetTag(EmbeddedStrings.GetString(-1351879371));
                    return;
                }
                // Every cell is nonzero here. The type of cell (0,0) becomes the tag, and the
                // setting that marked cell (0,0) is then cleared.
                this.SetTag(this.CellType(0, 0));
                switch (this.cells[0][0]) {
                    case 0:
                        break;
                    // Code 2 is paired with rowData: row 0 cells marked 2 are reset to 0 and
                    // rowData[0] is dropped.
                    case 2:
                        for (int j = columnCount - 1; j >= 0; j--) {
                            if (this.cells[0][j] == 2)
                                this.cells[0][j] = 0;
                        }
                        this.rowData[0] = null;
                        break;
                    // Code 1 is paired with values: column 0 cells marked 1 are reset to 0 and
                    // values[0] is dropped.
                    case 1:
                        for (int i = rowCount - 1; i >= 0; i--) {
                            if (this.cells[i][0] == 1)
                                this.cells[i][0] = 0;
                        }
                        this.values[0] = null;
                        break;
                    // Code 3 is paired with namedCells: only cell (0,0) is reset, and the entry
                    // under a fixed embedded key is nulled.
                    case 3:
                        this.cells[0][0] = 0;
                        this.namedCells[EmbeddedStrings.GetString(-1352133756)] = null;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when Clone() equals the embedded string that IsMine checks and every cell
    /// is 0.
    /// </summary>
    public bool IsSolved() {
        if (((string)this.Clone()).Equals(EmbeddedStrings.GetString(-1351879406))) {
            for (int i = this.rows - 1; i >= 0; i--) {
                for (int j = this.columns - 1; j >= 0; j--)
                    if (this.cells[i][j]!=0) {
                        return false;
                    }
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans every cell with ResolveCell and returns false at the first match with the string
    /// IsMine uses; a grid with no rows returns true.
    /// </summary>
    public bool HasNoMines() {
        for (int i = this.rows - 1; i >= 0; i--) {
            for (int j = this.columns - 1; j >= 0; j--)
                if (((string)this.ResolveCell(i,j)).Equals(EmbeddedStrings.GetString(-1351879406))) {
                    return false;
                }
        }
        return true;
    }

   /// <summary>
   /// Compares CellType at the given cell with the second of the three values the constructor
   /// accepts.
   /// </summary>
   public bool IsFlagged(int row, int column)
    {
        if (((string)this.CellType(row, column)).Equals(EmbeddedStrings.GetString(-1351879421)))
        {
            return true;
        }

        return false;
    }

   /// <summary>
   /// Uses the first accepted value, the only one still allowed when the boolean option is set.
   /// </summary>
   public bool IsMine(int row, int column)
   {
       if (((string)this.CellType(row, column)).Equals(EmbeddedStrings.GetString(-1351879406)))
       {
           return true;
       }

       return false;
   }
}
