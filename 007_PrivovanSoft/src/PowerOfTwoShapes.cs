/*
 * Holds a grid of width-height pairs, stored as two-element int arrays, at four levels: one
 * grid-wide value, per column, per row and per cell. The argument constructor parses a token list
 * in which 'c' tokens select columns, 't' tokens select rows, and each following pair of numbers
 * is stored at the selected level. Every setter override also raises the running maximum width and
 * height, so GetMaxWidth and GetMaxHeight report the largest pair ever stored, even after that
 * pair is overwritten.
 */
using System;

internal sealed class PowerOfTwoShapes : CellGrid
{
    private int _maxWidth;
    private int _maxHeight;

    public PowerOfTwoShapes(int rowCount, int columnCount, byte kind) : base(rowCount, columnCount, kind)
    {
    }

    public PowerOfTwoShapes(int rowCount, int columnCount, byte kind, ArgumentCollection arguments) : base(rowCount, columnCount, kind)
    {
        bool isFirst = true;
        ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(arguments.GetBoolean(EmbeddedStrings.GetString(-1351884502)));
        // scope records what the masks select: 0 nothing, 1 columns only, 2 rows only, 3 both. A
        // 'c' right after a 't' state, or a 't' right after a 'c' state, gives 3; a 'c' following
        // any other state, including 3, gives 1.
        byte scope = 0;
        bool[] rowMask = null;
        bool[] columnMask = null;
        string token = null;

        while (tokenizer.HasMoreTokens())
        {
            token = tokenizer.NextToken();
            char first = token[0];

            if (first == 'c')
            {
                columnMask = ParseRange(token, columns);
                scope = scope == 2 ? (byte)3 : (byte)1;
                continue;
            }

            if (first == 't')
            {
                rowMask = ParseRange(token, rows);
                scope = scope == 1 ? (byte)3 : (byte)2;
                continue;
            }

            // Any token that does not start with 'c', 't' or a digit is rejected, with the token
            // text appended to the message.
            if (!char.IsDigit(first))
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1352131228) + token);
            }

            int[] size = new int[2];
            // The width must lie within BlockSize..PageSize and equal 1 shifted by its Log2; with
            // a rounding-down log, 64 passes and 48 fails. Non-numeric text surfaces as
            // ArgumentException, but an int.Parse overflow is not caught and escapes as
            // OverflowException.
            try
            {
                size[0] = int.Parse(token);
                if (size[0] > Flags2.PageSize)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351884452) + Flags2.PageSize.ToString());
                }
                if (size[0] < Flags2.BlockSize)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351884396) + Flags2.BlockSize.ToString());
                }
                if (size[0] != 1 << IntegerMath.Log2(size[0]))
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351884335));
                }
            }
            catch (FormatException)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351884790));
            }

            try
            {
                // If the tokenizer signals a missing height with ArgumentOutOfRangeException, that
                // is rewrapped as ArgumentException.
                token = tokenizer.NextToken();
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351884729));
            }

            try
            {
                size[1] = int.Parse(token);
                if (size[1] > Flags2.PageSize)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351884668) + Flags2.PageSize.ToString());
                }
                if (size[1] < Flags2.BlockSize)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351884547) + Flags2.BlockSize.ToString());
                }
                if (size[1] != 1 << IntegerMath.Log2(size[1]))
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351883977));
                }
                // The area is capped too; for example, if LargePageSize were 4096, 64 by 64 would
                // pass and 128 by 64 would be rejected.
                if (size[0] * size[1] > Flags2.LargePageSize)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351883919) + Flags2.LargePageSize.ToString());
                }
            }
            catch (FormatException)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351883820));
            }

            if (size[0] > _maxWidth)
            {
                _maxWidth = size[0];
            }
            if (size[1] > _maxHeight)
            {
                _maxHeight = size[1];
            }

            // The first pair also becomes the grid-wide value, whatever the scope, so lookups at
            // scope 0 have a value once any pair has been parsed.
            if (isFirst)
            {
                SetTag(size);
                isFirst = false;
            }

            // The masks are non-null in the cases that read them, because scope 1, 2 or 3 is set
            // only right after the matching mask is parsed.
            switch (scope)
            {
                case 0:
                    SetTag(size);
                    break;
                case 2:
                    for (int row = rowMask.Length - 1; row >= 0; row--)
                    {
                        if (rowMask[row])
                        {
                            SetRowData(row, size);
                        }
                    }
                    break;
                case 1:
                    for (int column = columnMask.Length - 1; column >= 0; column--)
                    {
                        if (columnMask[column])
                        {
                            SetValue(column, size);
                        }
                    }
                    break;
                // Scope 3: a cell is set only where both its row and its column are selected.
                default:
                    for (int row = rowMask.Length - 1; row >= 0; row--)
                    {
                        for (int column = columnMask.Length - 1; column >= 0; column--)
                        {
                            if (rowMask[row] && columnMask[column])
                            {
                                SetNamedCell(row, column, size);
                            }
                        }
                    }
                    break;
            }
        }
    }

    public int GetMaxWidth()
    {
        return _maxWidth;
    }

    public int GetMaxHeight()
    {
        return _maxHeight;
    }

    /// <summary>
    /// scope picks the level to read: 0 grid-wide, 1 the column, 2 the row, 3 the cell; any other
    /// value leaves size null, and indexing it throws.
    /// </summary>
    public int GetWidthAt(byte scope, int row, int column)
    {
        int[] size = null;
        switch (scope)
        {
            case 0:
                size = (int[])Clone();
                break;
            case 1:
                size = (int[])GetValue(column);
                break;
            case 2:
                size = (int[])GetRowData(row);
                break;
            case 3:
                size = (int[])CellType(row, column);
                break;
        }
        return size[0];
    }

    /// <summary>
    /// Same lookup as GetWidthAt, returning the second element.
    /// </summary>
    public int GetHeightAt(byte scope, int row, int column)
    {
        int[] size = null;
        switch (scope)
        {
            case 0:
                size = (int[])Clone();
                break;
            case 1:
                size = (int[])GetValue(column);
                break;
            case 2:
                size = (int[])GetRowData(row);
                break;
            case 3:
                size = (int[])CellType(row, column);
                break;
        }
        return size[1];
    }

    /// <summary>
    /// Each setter override requires an int array of at least two elements, because UpdateMaximums
    /// casts and indexes it.
    /// </summary>
    public override void SetTag(object tag)
    {
        base.SetTag(tag);
        UpdateMaximums((int[])tag);
    }

    public override void SetRowData(int row, object data)
    {
        base.SetRowData(row, data);
        UpdateMaximums((int[])data);
    }

    public override void SetValue(int column, object value)
    {
        base.SetValue(column, value);
        UpdateMaximums((int[])value);
    }

    public override void SetNamedCell(int row, int column, object value)
    {
        base.SetNamedCell(row, column, value);
        UpdateMaximums((int[])value);
    }

    private void UpdateMaximums(int[] size)
    {
        if (size[0] > _maxWidth)
        {
            _maxWidth = size[0];
        }
        if (size[1] > _maxHeight)
        {
            _maxHeight = size[1];
        }
    }
}
