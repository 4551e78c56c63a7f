/*
 * Keeps a rows-by-columns grid in which each byte records where a cell's content comes from: 0
 * falls back to the tag, 1 to a whole-column value, 2 to a whole-row entry, and 3 to a per-cell
 * entry in a synchronized Hashtable. The setters only raise a cell's kind, so a later column value
 * never hides row data or a named cell, and ResolveCell dispatches on that kind. Mode decides
 * which setters work: 1 rejects column values, 0 rejects row data, and only 2 allows named cells
 * and GetCell. ParseRange turns a text list of indices into flags.
 */
using System;
using System.Collections;

internal class CellGrid : GridBase
{
    protected internal int mode;
    protected internal int rows;
    protected internal int columns;
    /// <summary>
    /// Kind 0-3 for each cell, indexed [row][column].
    /// </summary>
    protected internal byte[][] cells;
    protected internal object tag;
    /// <summary>
    /// One slot per column, created by the first SetValue.
    /// </summary>
    protected internal object[] values;
    /// <summary>
    /// One slot per row, created by the first SetRowData.
    /// </summary>
    protected internal object[] rowData;
    protected internal Hashtable namedCells;

    public CellGrid(int rowCount, int columnCount, byte gridMode)
    {
        rows = rowCount;
        columns = columnCount;
        cells = new byte[rowCount][];
        for (int i = 0; i < rowCount; i++)
            cells[i] = new byte[columnCount];

        // Any argument other than 0, 1 or 2 leaves mode at its default of 0.
        switch (gridMode)
        {
            case 0: mode = 0; break;
            case 1: mode = 1; break;
            case 2: mode = 2; break;
        }
    }

    public virtual CellGrid Clone()
    {
        return (CellGrid)CloneObject();
    }

    public virtual object CloneObject()
    {
        CellGrid z;
        try
        {
            z = (CellGrid)this.MemberwiseClone();
        }
        catch (Exception)
        {
            throw new Exception(EmbeddedStrings.GetString(-1352133701));
        }

        // MemberwiseClone leaves the copy sharing these arrays and the table, so each one is
        // replaced below; tag stays shared.
        z.cells = new byte[rows][];
        int i;

        for (i = 0; i < rows; i++)
            z.cells[i] = new byte[columns];

        int j;

        for (i = 0; i < rows; i++)
            for (j = 0; j < columns; j++)
                z.cells[i][j] = cells[i][j];

        // Array.Clone copies the array but not the objects it holds.
        if (null != values)
            z.values = (object[])values.Clone();

        if (null != rowData)
        {
            z.rowData = new object[rows];

            for (i = 0; i < rows; i++)
                z.rowData[i] = rowData[i];
        }
        if (null != namedCells)
        {
            // A fresh table keeps later named-cell edits on either grid separate.
            z.namedCells = Hashtable.Synchronized(new Hashtable());

            IEnumerator enumerator = namedCells.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string key = (string)enumerator.Current;
                object val = namedCells[key];
                z.namedCells[key] = val;
            }
        }
        return z;
    }

    public virtual void Rotate(GridPosition size)
    {
        byte[][] z = new byte[rows][];

        GridPosition n = new GridPosition(size.Column, size.Row);
        for (int i = 0; i < n.Column; i++)   // i is col
        {
            for (int j = 0; j < n.Row; j++)  // j is row
            {
                int jo = j;
                int co = n.Column - i - 1;

                // The entry at flat index i*n.Row+j moves to j*size.Row+(n.Column-i-1); for
                // example, with n.Row 3, n.Column 2 and size.Row 2, index 1 moves to 3.
                z[jo * size.Row + co] = cells[i * n.Row + j];
            }
        }
        cells = z;

        if (null != rowData)
        {
            object[] o = new object[rows];
            for (int i = 0; i < n.Column; i++)   // i is col
            {
                for (int j = 0; j < n.Row; j++)  // j is row
                {
                    int jo = j;
                    int co = n.Column - i - 1;

                    // Row entries follow the same index mapping as the cells.
                    o[jo * size.Row + co] = rowData[i * n.Row + j];
                }
            }
            rowData = o;
        }
        if (null != namedCells && namedCells.Count > 0)
        {
            Hashtable h = Hashtable.Synchronized(new Hashtable());

            IEnumerator keys = namedCells.Keys.GetEnumerator();
            while (keys.MoveNext())
            {
                string key = (string)keys.Current;
                object val = namedCells[key];

                int t = key.IndexOf('t');
                int c = key.IndexOf('c');
                // The number between the first 't' and the first 'c' is remapped; for example, pos
                // 4 with n.Row 3, n.Column 2 and size.Row 2 gives col 1, row 1, co 0 and jo 2, and
                // the key is rebuilt with the tail that starts at 'c'.
                int pos = int.Parse(key.Substring(t + 1, c - (t + 1)));
                int col = pos % n.Row;
                int row = pos / n.Row;

                int co = n.Column - row - 1;
                int jo = co + col * size.Row;

                h[EmbeddedStrings.GetString(-1352133684) + jo + key.Substring(c)] = val;
            }
            namedCells = h;
        }
    }

    public virtual void SetTag(object odd)
    {
        tag = odd;
    }

    public virtual object GetTag()
    {
        return tag;
    }

    public virtual void SetValue(int ni, object odd)
    {
        if (mode == 1)
            throw new Exception(EmbeddedStrings.GetString(-1352133692) + odd + EmbeddedStrings.GetString(-1352133658));
        if (null == values)
            values = new object[columns];

        for (int i = 0; i < rows; i++)
        {
            // Only kind-0 cells become 1, so row data and named cells in this column keep their
            // kind.
            if (cells[i][ni] < 1) cells[i][ni] = 1;
        }
        values[ni] = odd;
    }

    public virtual object GetValue(int ni)
    {
        if (mode == 1)
            throw new Exception(EmbeddedStrings.GetString(-1352134060));
        // An unset column falls back to the tag; GetRowData does the same per row.
        if (null == values || null == values[ni])
            return GetTag();
        return values[ni];
    }

    public virtual void SetRowData(int ni, object odd)
    {
        if (mode == 0)
            throw new Exception(EmbeddedStrings.GetString(-1352133692) + odd + EmbeddedStrings.GetString(-1352134034));

        if (null == rowData)
            rowData = new object[rows];

        for (int i = 0; i < columns; i++)
        {
            // Only cells below kind 2 are raised, so named cells in this row stay kind 3.
            if (cells[ni][i] < 2) cells[ni][i] = 2;
        }
        rowData[ni] = odd;
    }

    public virtual object GetRowData(int ni)
    {
        if (mode == 0)
            throw new Exception(EmbeddedStrings.GetString(-1352134060));

        if (null == rowData || null == rowData[ni])
            return GetTag();
        return rowData[ni];
    }

    //// ================================ MULTIPLE SHEET REFS

    public virtual void SetNamedCell(int f0, int f1, object obj)
    {
        if (2 != mode)
        {
            string message = EmbeddedStrings.GetString(-1352133692) + obj + EmbeddedStrings.GetString(-1352133924);
            if (mode == 0)
                message += EmbeddedStrings.GetString(-1352131323);
            else if (mode == 1)
                message += EmbeddedStrings.GetString(-1352133891);
            throw new Exception(message);
        }

        if (null == namedCells)
            namedCells = Hashtable.Synchronized(new Hashtable());

        // Kind 3 is the highest kind, so it overrides any earlier one, and a repeated row and
        // column pair overwrites the same key.
        cells[f0][f1] = 3;
        namedCells[EmbeddedStrings.GetString(-1352133684) + f0 + EmbeddedStrings.GetString(-1352131251) + f1] = obj;
    }

    public virtual object GetCell(int f0, int f1)
    {
        if (2 != mode)
            throw new Exception(EmbeddedStrings.GetString(-1352134060));
        return ResolveCell(f0, f1);
    }

    protected internal virtual object ResolveCell(int f0, int f1)
    {
        // GetCell reaches this only in mode 2, but a direct call for kind 1 or 2 still meets the
        // mode checks in GetValue and GetRowData; a byte above 3 throws.
        switch (cells[f0][f1])
        {
            case 0: return GetTag();
            case 1: return GetValue(f1);
            case 2: return GetRowData(f0);
            case 3: return namedCells[EmbeddedStrings.GetString(-1352133684) + f0 + EmbeddedStrings.GetString(-1352131251) + f1];
            default: throw new ArgumentException(EmbeddedStrings.GetString(-1352131259));
        }
    }

    public virtual byte CellType(int f0, int f1)
    {
        return cells[f0][f1];
    }

    public virtual bool HasValue(int ni)
    {
        return (null != values && null != values[ni]);
    }

    public virtual bool HasRowData(int ni)
    {
        return (null != rowData && null != rowData[ni]);
    }

    public virtual bool HasNamedCell(int f0, int f1)
    {
        // A Hashtable returns null for a missing key, so an absent pair reports false.
        return (null != namedCells && null != namedCells[EmbeddedStrings.GetString(-1352133684) + f0 + EmbeddedStrings.GetString(-1352131251) + f1]);
    }

    /// <summary>
    /// For example, "c1,3-5" with n 8 sets flags 1, 3, 4 and 5.
    /// </summary>
    public static bool[] ParseRange(string s, int n)
    {
        int len = s.Length;
        int v = -1;
        int last = -1;
        bool sticky = false;
        bool[] cols = new bool[n];
        // The first character is never checked; parsing starts at the second.
        char c = s[0];
        for (int i = 1; i < len; i++)
        {
            c = s[i];
            if (char.IsDigit(c))
            {
                if (v == -1) v = 0;
                v = v * 10 + (c - '0');
            }
            else
            {
                // A separator with no digits before it, or any character other than ',' or '-',
                // throws.
                if (v == -1 || c != ',' && c != '-') throw new ArgumentException(EmbeddedStrings.GetString(-1352131228) + s);
                if (v < 0 || v >= n) throw new ArgumentException(EmbeddedStrings.GetString(-1352131137) + s + EmbeddedStrings.GetString(-1352131113) + v);
                if (c == ',')
                {
                    // A comma after a '-' fills the indices strictly between the two ends; a
                    // descending pair such as 5-3 fills nothing between them.
                    if (sticky)
                        for (int j = last + 1; j < v; j++) cols[j] = true;
                    sticky = false;
                }
                else sticky = true;
                cols[v] = true;
                last = v;
                v = -1;
            }
        }
        // A trailing separator or a one-character string leaves v at -1 and throws.
        if (v < 0 || v >= n) throw new ArgumentException(EmbeddedStrings.GetString(-1352131137) + s + EmbeddedStrings.GetString(-1352131113) + v);
        if (sticky) for (int j = last + 1; j < v; j++) cols[j] = true;
        cols[v] = true;
        return cols;
    }
}
