/*
 * Builds a grid of state pairs, each pair made by CreateStates as two OpenCell or two ClosedCell
 * objects, at four levels: a board-wide tag (SetTag), a column (SetValue), a row (SetRowData) and
 * a single cell (SetNamedCell). Without a spec argument, the levels are copied from the given
 * MineField according to its cell codes. With a spec, a token string assigns them, a missing tag
 * is then filled, and every cell is checked against the MineField. The public getters read a
 * cell's pair through ResolveCell, where index 0 holds the primary states and index 1 the
 * alternate states.
 */
using System;
using static ByteHelper;

internal sealed class PuzzleBoard2 : CellGrid
{
    public PuzzleBoard2(int rowCount, int columnCount, byte kind, MineField mineField, ArgumentCollection arguments) : base(rowCount, columnCount, kind)
    {
        arguments.ValidateKeysWithPrefix('F', ArgumentCollection.FlattenFirstValues(ConvolutionBase.GetAliases()));
        // text2 is the spec string; when it is null the constructor takes the MineField copy path
        // instead of parsing tokens.
        string text2 = arguments.GetValue(EmbeddedStrings.GetString(-1351898904));
        // flag is true only when a spec string was supplied.
        bool flag = true;
        if (text2 == null)
        {
            flag = false;
            // With this boolean option set and no spec, only the board-wide tag is set, to the
            // pair CreateStates builds from OpenCell, and nothing is copied from the MineField.
            if (arguments.GetBoolean(EmbeddedStrings.GetString(-1352133315)))
            {
                this.SetTag(this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                return;
            }
            #region Section 1.
            // The MineField's CellType code for (k, j) picks which level of this grid is filled. A
            // level that already has an entry is skipped, so each column, row or cell entry is
            // copied at most once. The loops run backwards, so a column entry is copied while
            // visiting the last row.
            for (int k = rowCount - 1; k >= 0; k--)
            {
                for (int j = columnCount - 1; j >= 0; j--)
                {
                    int num = ((CellGrid)mineField).CellType(k, j);
                    switch (num)
                    {
                        case 0:
                            {
                                // Code 0: the tag is taken from the MineField's tag (its Clone()
                                // result), but only while this grid has no tag yet.
                                if (base.Clone() == null)
                                {
                                    if (arguments.GetBoolean(EmbeddedStrings.GetString(-1352133315)))
                                    {
                                        this.SetTag(this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                                    }
                                    // A MineField value equal to the reference string from
                                    // EmbeddedStrings gives the open pair, and any other value
                                    // gives the closed pair; every level below uses the same rule.
                                    if (((string)((CellGrid)mineField).Clone()).Equals(EmbeddedStrings.GetString(-1351879406)))
                                    {
                                        this.SetTag(this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                                    }
                                    else
                                    {
                                        this.SetTag(this.CreateStates(EmbeddedStrings.GetString(-1351898482)));
                                    }
                                }
                                // The recorded code mirrors the MineField's, from 0 to 3, so cells
                                // keeps the same level layout as the source.
                                this.cells[k][j] = 0;
                                break;
                            }
                        case 1:
                            {
                                // Code 1 is keyed by column j alone, so all cells of one column
                                // share a single entry.
                                if (!base.HasValue(j))
                                {
                                    if (((string)((CellGrid)mineField).GetValue(j)).Equals(EmbeddedStrings.GetString(-1351879406)))
                                    {
                                        this.SetValue(j, this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                                    }
                                    else
                                    {
                                        this.SetValue(j, this.CreateStates(EmbeddedStrings.GetString(-1351898482)));
                                    }
                                }
                                this.cells[k][j] = 1;
                                break;
                            }
                        case 2:
                            {
                                // Code 2 is keyed by row k alone.
                                if (!base.HasRowData(k))
                                {
                                    if (((string)((CellGrid)mineField).GetRowData(k)).Equals(EmbeddedStrings.GetString(-1351879406)))
                                    {
                                        this.SetRowData(k, this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                                    }
                                    else
                                    {
                                        this.SetRowData(k, this.CreateStates(EmbeddedStrings.GetString(-1351898482)));
                                    }
                                }
                                this.cells[k][j] = 2;
                                break;
                            }
                        case 3:
                            {
                                // Code 3 stores a pair for the single cell (k, j).
                                if (!base.HasNamedCell(k, j))
                                {
                                    if (((string)((CellGrid)mineField).GetNamedCell(k, j)).Equals(EmbeddedStrings.GetString(-1351879406)))
                                    {
                                        this.SetNamedCell(k, j, this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                                    }
                                    else
                                    {
                                        this.SetNamedCell(k, j, this.CreateStates(EmbeddedStrings.GetString(-1351898482)));
                                    }
                                }
                                this.cells[k][j] = 3;
                                break;
                            }
                        default:
                            {
                                // Any code outside 0 to 3 stops construction with an
                                // ArgumentException.
                                throw new ArgumentException(EmbeddedStrings.GetString(-1351898440));
                            }
                    }
                }
            }
            // Returning here skips the token loop and both later sections, so copied values are
            // never checked against the MineField.
            return;
            #endregion
        }
        // Tokens are handled left to right. T and C tokens select rows and columns, and a
        // following W token applies states to that selection and then clears it.
        CharTokenizer tokenizer = new CharTokenizer(text2);
        // num2 tracks the selection: 0 means none, 1 columns only, 2 rows only, and 3 both. For
        // example, a row token, then a column token, then a W token move it 0 to 2 to 3, and the W
        // then assigns the pair to every cell where they intersect.
        int num2 = 0;
        // array is the row mask and array2 the column mask, boolean arrays that ParseRange sizes
        // from rows and columns.
        bool[] array = null;
        bool[] array2 = null;
        while (tokenizer.HasMoreTokens())
        {
            string text3 = tokenizer.NextToken();
            // Only the first character decides the token kind; an empty token would throw
            // IndexOutOfRangeException here.
            char c = text3[0];
            switch (c)
            {
                case 't':
                case 'T':
                    {
                        array = CellGrid.ParseRange(text3, this.rows);
                        // A second row token replaces the row mask. If num2 was 3, it drops to 2,
                        // and the column mask it still holds is ignored by the next W.
                        if (num2 == 1)
                        {
                            num2 = 3;
                        }
                        else
                        {
                            num2 = 2;
                        }
                        break;
                    }
                case 'c':
                case 'C':
                    {
                        // This mirrors the row case: a column token after rows moves num2 to 3,
                        // and otherwise to 1.
                        array2 = CellGrid.ParseRange(text3, this.columns);
                        if (num2 == 2)
                        {
                            num2 = 3;
                        }
                        else
                        {
                            num2 = 1;
                        }
                        break;
                    }
                case 'w':
                case 'W':
                    {
                        // With the boolean option set, a W token naming the closed state is
                        // refused; the comparison ignores case.
                        if (arguments.GetBoolean(EmbeddedStrings.GetString(-1352133315)) && text3.ToUpper().Equals(EmbeddedStrings.GetString(-1351898482).ToUpper()))
                        {
                            throw new ArgumentException(EmbeddedStrings.GetString(-1351898411));
                        }
                        // The whole token text must match one of the two state strings or
                        // CreateStates throws. The one pair built here is shared by every target
                        // this W assigns.
                        ConvolutionBase[][] array3 = this.CreateStates(text3);
                        // num2 0 means no T or C token came before this W, so the pair becomes the
                        // board-wide tag.
                        if (num2 == 0)
                        {
                            this.SetTag(array3);
                        }
                        else if (num2 == 2)
                        {
                            // With rows only, the pair goes to each row whose mask entry is true.
                            for (int j = array.Length - 1; j >= 0; j--)
                            {
                                if (array[j])
                                {
                                    this.SetRowData(j, array3);
                                }
                            }
                        }
                        else if (num2 == 1)
                        {
                            // With columns only, the pair goes to each column whose mask entry is
                            // true.
                            for (int k = array2.Length - 1; k >= 0; k--)
                            {
                                if (array2[k])
                                {
                                    this.SetValue(k, array3);
                                }
                            }
                        }
                        else
                        {
                            // With both masks, only cells that lie in a chosen row and a chosen
                            // column get a per-cell entry.
                            for (int k = array.Length - 1; k >= 0; k--)
                            {
                                for (int j = array2.Length - 1; j >= 0; j--)
                                {
                                    if (array[k] && array2[j])
                                    {
                                        this.SetNamedCell(k, j, array3);
                                    }
                                }
                            }
                        }
                        // The reset makes each W apply only to the selections made since the
                        // previous W, so trailing T or C tokens with no W after them have no
                        // effect.
                        num2 = 0;
                        array = null;
                        array2 = null;
                        break;
                    }
                default:
                    {
                        // The unrecognised token is appended to the message.
                        throw new ArgumentException(EmbeddedStrings.GetString(-1352131228) + text3);
                    }
            }
        }
        #region Section 2
        // This section runs only when the tokens left the board-wide tag unset.
        if (base.Clone() == null)
        {
            // num3 counts cells whose code in cells is still 0.
            int num3 = 0;
            for (int k = rowCount - 1; k >= 0; k--)
            {
                for (int j = columnCount - 1; j >= 0; j--)
                {
                    if (this.cells[k][j] == 0)
                    {
                        num3++;
                    }
                }
            }
            // If any such cell exists, the tag is taken from the MineField's tag by the same open
            // or closed rule used in the copy path.
            if (num3 != 0)
            {
                if (((string)((CellGrid)mineField).Clone()).Equals(EmbeddedStrings.GetString(-1351879406)))
                {
                    this.SetTag(this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                }
                else
                {
                    this.SetTag(this.CreateStates(EmbeddedStrings.GetString(-1351898482)));
                }
            }
            else
            {
                // Otherwise the pair that GetNamedCell(0, 0) returns becomes the tag, and the code
                // of cell (0, 0) picks what is cleared. For code 2, each row-0 cell with code 2 is
                // reset to 0 and rowData[0] is nulled.
                this.SetTag(base.GetNamedCell(0, 0));
                switch (this.cells[0][0])
                {
                    case 1:
                        {
                            for (int k = rowCount - 1; k >= 0; k--)
                            {
                                if (this.cells[k][0] == 1)
                                {
                                    this.cells[k][0] = 0;
                                }
                            }
                            this.values[0] = null;
                            break;
                        }
                    case 2:
                        {
                            for (int j = columnCount - 1; j >= 0; j--)
                            {
                                if (this.cells[0][j] == 2)
                                {
                                    this.cells[0][j] = 0;
                                }
                            }
                            this.rowData[0] = null;
                            break;
                        }
                    case 3:
                        {
                            this.cells[0][0] = 0;
                            // The named entry is cleared through a fixed EmbeddedStrings key, not
                            // through the coordinates.
                            this.namedCells[EmbeddedStrings.GetString(-1352133756)] = null;
                            break;
                        }
                }
            }
        }
        #endregion
        #region Section 3
        // Each cell's result must agree with the MineField. Where the MineField cell equals the
        // reference string, IsFullyValid must be true; everywhere else it must be false.
        for (int k = rowCount - 1; k >= 0; k--)
        {
            for (int j = columnCount - 1; j >= 0; j--)
            {
                if (((string)((CellGrid)mineField).GetNamedCell(k, j)).Equals(EmbeddedStrings.GetString(-1351879406)))
                {
                    if (!this.IsFullyValid(k, j))
                    {
                        if (!flag)
                        {
                            this.SetNamedCell(k, j, this.CreateStates(EmbeddedStrings.GetString(-1351898491)));
                        }
                        else
                        {
                            // The message carries row k and column j of the first mismatch, found
                            // while scanning from the last row and column backwards.
                            throw new ArgumentException(EmbeddedStrings.GetString(-1351903989) + k + EmbeddedStrings.GetString(-1352019671) + j + EmbeddedStrings.GetString(-1351903960));
                        }
                    }
                }
                else if (this.IsFullyValid(k, j))
                {
                    if (!flag)
                    {
                        this.SetNamedCell(k, j, this.CreateStates(EmbeddedStrings.GetString(-1351898482)));
                    }
                    else
                    {
                        throw new ArgumentException(EmbeddedStrings.GetString(-1351903989) + k + EmbeddedStrings.GetString(-1352019671) + j + EmbeddedStrings.GetString(-1351903817));
                    }
                }
            }
        }
        #endregion
    }

    #region Internal Area
    /// <summary>
    /// Returns a new two-row jagged array, row 0 primary and row 1 alternate, each holding one new
    /// state object. The name is matched against the two state strings without regard to case, so
    /// the open string in lower case still yields two OpenCell objects.
    /// </summary>
    private ConvolutionBase[][] CreateStates(string text8)
    {
        ConvolutionBase[][] array = new ConvolutionBase[2][];
        for (int i = 0; i < 2; i++)
        {
            array[i] = new ConvolutionBase[1];
        }
        if (text8.ToUpper().Equals(EmbeddedStrings.GetString(-1351898491).ToUpper()))
        {
            array[0][0] = new OpenCell();
            array[1][0] = new OpenCell();
            return array;
        }
        if (text8.ToUpper().Equals(EmbeddedStrings.GetString(-1351898482).ToUpper()))
        {
            array[0][0] = new ClosedCell();
            array[1][0] = new ClosedCell();
            return array;
        }
        // Any other text, such as an unknown W token, is reported with that text appended.
        throw new ArgumentException(EmbeddedStrings.GetString(-1351904237) + text8);
    }

    /// <summary>
    /// Gets the limit of the first state at the given position.
    /// </summary>
    /// <param name="k">row of the cell.</param>
    /// <param name="j">column of the cell.</param>
    /// <returns>the limit of the first state.</returns>
    public int GetCellKind(int k, int j)
    {
        // Reads the Limit of the first primary state in whatever pair ResolveCell returns for (k,
        // j).
        return ((ConvolutionBase[][])this.ResolveCell(k, j))[0][0].Limit();
    }

    /// <summary>
    /// Gets the primary states by position. 
    /// </summary>
    /// <param name="k">row of the cell.</param>
    /// <param name="j">column of the cell.</param>
    /// <returns>the primary states.</returns>
    public ConvolutionBase[] GetPrimaryStates(int k, int j)
    {
        // This is index 0 of the resolved pair.
        return ((ConvolutionBase[][])this.ResolveCell(k, j))[0];
    }

    /// <summary>
    /// Gets the alternate states by position. 
    /// </summary>
    /// <param name="k">row of the cell.</param>
    /// <param name="j">column of the cell.</param>
    /// <returns>the alternate states.</returns>
    public ConvolutionBase[] GetAlternateStates(int k, int j)
    {
        // This is index 1 of the resolved pair.
        return ((ConvolutionBase[][])this.ResolveCell(k, j))[1];
    }

    /// <summary>
    /// Representation of the current structure with string.
    /// </summary>
    /// <returns>the representation of the current structure.</returns>
    public override string ToString()
    {
        // The output starts with a header holding the row and column counts, followed by one block
        // per cell in row-major order that lists its primary states and then its alternate states.
        string text = string.Empty;
        text = text + EmbeddedStrings.GetString(-1351904209) + this.rows + EmbeddedStrings.GetString(-1351904223) + this.columns + EmbeddedStrings.GetString(-1351904173);
        int i = 0;
        while (i < this.rows)
        {
            for (int j = 0; j < this.columns; j++)
            {
                ConvolutionBase[][] array = (ConvolutionBase[][])this.ResolveCell(i, j);
                text = text + EmbeddedStrings.GetString(-1351904184) + i + EmbeddedStrings.GetString(-1351904130) + j + EmbeddedStrings.GetString(-1352137390);
                text += EmbeddedStrings.GetString(-1351904140);
                for (int k = 0; k < array[0].Length; k++)
                {
                    text = text + EmbeddedStrings.GetString(-1352011435) + array[0][k];
                }
                text += EmbeddedStrings.GetString(-1351904150);
                for (int k = 0; k < array[1].Length; k++)
                {
                    text = text + EmbeddedStrings.GetString(-1352011435) + array[1][k];
                }
                text += EmbeddedStrings.GetString(-1352016235);
            }
            i++;
        }
        return text;
    }

    /// <summary>
    /// Checks that all primary and alternate states at the given position are valid.
    /// </summary>
    /// <param name="k">row of the cell.</param>
    /// <param name="j">column of the cell.</param>
    /// <returns>true if every state is valid.</returns>
    public bool IsFullyValid(int k, int j)
    {
        ConvolutionBase[] array = this.GetPrimaryStates(k, j);
        ConvolutionBase[] array2 = this.GetAlternateStates(k, j);
        // Walks the primary array and indexes the alternate array in step, so the alternate array
        // must be at least as long; pairs from CreateStates have one state each. Returns false at
        // the first index where either state is invalid.
        for (int i = array.Length - 1; i >= 0; i--)
        {
            if (!(array[i].IsValid() && array2[i].IsValid()))
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
