/*
 * Keeps a pyramid of integer grids. Level 0 holds one value per cell of a width × height grid, and
 * each higher level has half the columns and rows, rounded up. Each entry there is the minimum of
 * the up to four entries below it, ending in one root. A parallel Marks pyramid records how far
 * each entry has been coded. Values are loaded by a constructor, MergeValues, SetValue or
 * LoadValues, and ProcessRange then writes bits for one cell from the root down while raising
 * marks. Backup, Restore and ResetAll save, roll back or clear both pyramids.
 */
using System;
using System.Linq;

internal sealed class FrequencyTree
{
    protected internal int Width;

    protected internal int Height;

    protected internal int Levels;

    /// <summary>
    /// Values[level] is row-major with ceil(Width / 2^level) columns. Unknown entries hold
    /// int.MaxValue.
    /// </summary>
    protected internal int[][] Values;

    /// <summary>
    /// Uses the same layout as Values. A mark m means the entry has been compared against every
    /// threshold below m.
    /// </summary>
    protected internal int[][] Marks;

    /// <summary>
    /// Filled by Backup; allocated on the first call and overwritten by later ones.
    /// </summary>
    protected internal int[][] SavedValues;

    protected internal int[][] SavedMarks;

    /// <summary>
    /// Set by Backup and cleared by ResetAll and LoadValues. Restore throws while it is false.
    /// </summary>
    protected internal bool HasSnapshot;

    /// <summary>
    /// Note the height-first parameter order. Every level starts at int.MaxValue, so values set
    /// later only lower it.
    /// </summary>
    public FrequencyTree(int height, int width)
    {
        if (width < 0 || height < 0)
        {
            throw new System.ArgumentException();
        }

        Initialize(width, height);

        for (int level = Values.Length - 1; level >= 0; level--)
        {

            ArrayFiller.Fill(this.Values[level], int.MaxValue);

        }
    }

    /// <summary>
    /// Only the first width × height entries are copied, so a longer array is accepted.
    /// </summary>
    public FrequencyTree(int height, int width, int[] values)
    {
        if (width < 0 || height < 0 || values.Length < width * height)
        {
            throw new System.ArgumentException();
        }

        Initialize(width, height);

        for (int index = width * height - 1; index >= 0; index--)
        {
            this.Values[0][index] = values[index];
        }

        FillUpperLevels();
    }

    public int GetWidth()
    {
        return Width;
    }

    public int GetHeight()
    {
        return Height;
    }

    /// <summary>
    /// Any cell whose old or new value is below the root's mark must keep the same value, or
    /// ArgumentException is thrown. Upper levels are rebuilt afterwards, and marks are left
    /// untouched.
    /// </summary>
    public void MergeValues(int[] values)
    {
        if (Levels == 0)
        {
            throw new System.ArgumentException();
        }

        int index;
        int minimum = Marks[Levels - 1][0];
        for (index = Width * Height - 1; index >= 0; index--)
        {
            if (Values[0][index] < minimum || values[index] < minimum)
            {
                if (Values[0][index] != values[index])
                {
                    throw new System.ArgumentException();
                }
            }
            Values[0][index] = values[index];
        }
        FillUpperLevels();
    }

    /**
     * Initialize the data structures for creating a table
     */
    private void Initialize(int width, int height)
    {
        Width = width;
        Height = height;
        // minimal number of levels
        if (width == 0 || height == 0)
        {
            // With no levels, MergeValues and SetValue throw ArgumentException.
            Levels = 0;
        }
        else
        {
            Levels = 1;
            // find next power of 2, exponent is the number of levels-1
            while (height != 1 || width != 1)
            {
                width = (width + 1) >> 1;
                height = (height + 1) >> 1;
                Levels++;
            }
        }

        Values = new int[Levels][];
        Marks = new int[Levels][];

        width = Width;
        height = Height;
        // Each level is allocated at the halved, rounded-up size of the one below, so 5 × 3 gives
        // 4 levels of 15, 6, 2 and 1 entries.
        for (int level = 0; level < Levels; level++)
        {

            Values[level] = new int[height * width];
            Marks[level] = new int[height * width];

            width = (width + 1) >> 1;
            height = (height + 1) >> 1;
        }
    }

    /**
     * Fill the upper levels of the data structure with the minimum of the
     * values below.
     */
    private void FillUpperLevels()
    {
        for (int level = 0; level < Levels - 1; level++)
        {
            // Adding 2^level − 1 before shifting gives ceil(Width / 2^level) columns, and rows are
            // computed the same way. Full 2 × 2 blocks are scanned from the last even pair down to
            // 0, and each minimum lands at (row / 2) × ceil(columns / 2) + column / 2 one level
            // up. With 5 columns the pairs start at 2 and 0, and column 4 is the leftover.
            int columns = (Width + (1 << level) - 1) >> level;
            int index, column, row;
            int rows = (Height + (1 << level) - 1) >> level;

            for (row = ((rows >> 1) << 1) - 2; row >= 0; row -= 2)
            {
                for (column = ((columns >> 1) << 1) - 2; column >= 0; column -= 2)
                {
                    index = row * columns + column;
                    int topMinimum = Values[level][index] < Values[level][index + 1] ? Values[level][index] : Values[level][index + 1];
                    int bottomMinimum = Values[level][index + columns] < Values[level][index + columns + 1] ? Values[level][index + columns] : Values[level][index + columns + 1];
                    Values[level + 1][(row >> 1) * ((columns + 1) >> 1) + (column >> 1)] = topMinimum < bottomMinimum ? topMinimum : bottomMinimum;
                }

                if (columns % 2 != 0)
                {
                    // Odd number of columns
                    column = (columns >> 1) << 1;
                    // The leftover column has no right neighbour, so only the two entries stacked
                    // vertically are compared.
                    index = row * columns + column;
                    Values[level + 1][(row >> 1) * ((columns + 1) >> 1) + (column >> 1)] = Values[level][index] < Values[level][index + columns] ? Values[level][index] : Values[level][index + columns];
                }
            }

            if (rows % 2 == 1)
            {
                // Odd number of rows
                row = (rows >> 1) << 1;
                // The leftover row has no lower neighbour, so its entries are compared side by
                // side, and a leftover corner entry is copied unchanged.
                for (column = ((columns >> 1) << 1) - 2; column >= 0; column -= 2)
                {
                    index = row * columns + column;
                    Values[level + 1][(row >> 1) * ((columns + 1) >> 1) + (column >> 1)] = Values[level][index] < Values[level][index + 1] ? Values[level][index] : Values[level][index + 1];
                }

                if (columns % 2 == 1)
                {
                    // Odd number of columns
                    column = (columns >> 1) << 1;
                    Values[level + 1][(row >> 1) * ((columns + 1) >> 1) + (column >> 1)] = Values[level][row * columns + column];
                }
            }
        }
    }

    public void SetValue(int row, int column, int value)
    {
        // Values below the root's mark are rejected, and so are cells whose current value is below
        // it.
        if ((Levels == 0) || column < 0 || column >= Width ||
            value < Marks[Levels - 1][0] || Values[0][row * Width + column] < Marks[Levels - 1][0])
        {
            throw new System.ArgumentException();
        }

        // Set the value at this level
        Values[0][row * Width + column] = value;

        // Climb the hierarchy
        for (int level = 1; level < Levels; level++)
        {
            // the number of columns of the current level (correcting if
            // the number is odd), then integer divide row and column by
            // 2^level to find the correct element
            int index = (row >> level) * ((Width + (1 << level) - 1) >> level) + (column >> level);
            // Stops at the first ancestor already ≤ value, since every higher level is a minimum
            // over it and so is ≤ value too. Ancestors are only ever lowered here.
            if (value >= Values[level][index])
            {
                break;
            }

            Values[level][index] = value;
        }
    }

    /// <summary>
    /// Walks from the root to the cell's level-0 entry. Each entry's mark is first raised to
    /// lowest, the bound passed down from the parent. While the mark is below limit, a 0 bit is
    /// written for each threshold the value exceeds and a 1 bit when the threshold equals the
    /// value, after which the mark jumps to limit. The child's bound is the smaller of the parent's
    /// new mark and its value.
    /// </summary>
    public void ProcessRange(int row, int column, int limit, BitWriter writer)
    {
        if (row >= Height || column >= Width || limit < 0)
        {
            throw new System.ArgumentException();
        }
        int level = Levels - 1; // last level index
        int mark, index;

        int lowest = Marks[level][0];
        while (true)
        {
            index = (row >> level) * ((Width + (1 << level) - 1) >> level) + (column >> level);
            mark = Marks[level][index];
            if (mark < lowest) mark = lowest;

            // Value 2, mark 0 and limit 5 write 0, 0, 1 and store mark 5. A child with value 3
            // then starts from min(5, 2) = 2, writes 0, 1 and stores mark 5.
            while (limit > mark)
            {
                if (Values[level][index] > mark)
                {
                    writer.WriteBit(0);
                }
                else if (Values[level][index] == mark)
                {
                    writer.WriteBit(1);
                }
                else
                {
                    mark = limit;
                    break;
                }
                mark++;
            }

            Marks[level][index] = mark;

            if (level <= 0)
            {
                break;
            }

            lowest = (mark < Values[level][index]) ? mark : Values[level][index];
            level--;
        }
    }

    public void Backup()
    {
        // Both save pyramids are allocated once at level sizes that never change, and later calls
        // copy into them.
        if (SavedValues == null)
        {
            SavedValues = new int[this.Levels][];
            SavedMarks = new int[this.Levels][];
            for (int level = this.Levels - 1; level >= 0; level--)
            {
                SavedValues[level] = new int[Values[level].Length];
                SavedMarks[level] = new int[Values[level].Length];
            }
        }

        for (int level = Values.Length - 1; level >= 0; level--)
        {
            System.Array.Copy(Values[level], 0, SavedValues[level],
                          0, Values[level].Length);
            System.Array.Copy(Marks[level], 0, SavedMarks[level],
                      0, Marks[level].Length);
        }
        HasSnapshot = true;
    }

    /**
     * Restor the table from the back up arrays.
     */
    public void Restore()
    {
        // HasSnapshot stays set after a restore, so the same snapshot can be restored repeatedly.
        if (!HasSnapshot)
        {
            throw new System.ArgumentException();
        }

        for (int level = Levels - 1; level >= 0; level--)
        {
            System.Array.Copy(SavedValues[level], 0, Values[level],
                          0, Values[level].Length);
            System.Array.Copy(SavedMarks[level], 0, Marks[level],
                      0, Marks[level].Length);
        }
    }

    /**
     * Resets the table (both versions).
     */
    public void ResetAll()
    {
        // The save arrays are kept, but clearing the flag makes Restore throw until the next
        // Backup.
        for (int level = Levels - 1; level >= 0; level--)
        {
            ArrayFiller.Fill(Values[level], int.MaxValue);
            ArrayFiller.Fill(Marks[level], 0);
        }
        HasSnapshot = false;
    }

    /**
     * Resets the table. Values from the provided array are put into the
     * lowest level.
     */
    public void LoadValues(int[] values)
    {
        // Unlike MergeValues, the new values are not checked against earlier marks, because every
        // mark is zeroed afterwards.
        int index = Width * Height - 1;
        for (; index >= 0; index--)
        {
            Values[0][index] = values[index];
        }
        FillUpperLevels();
        index = Levels - 1;
        for (; index >= 0; index--)
        {
            ArrayFiller.Fill(Marks[index], 0);
        }

        HasSnapshot = false;
    }
}
