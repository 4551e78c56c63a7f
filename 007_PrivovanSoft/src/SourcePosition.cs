/*
 * Immutable text position made of a 16-bit line and column plus an int offset. The advance methods
 * return new positions, moving to the next line after '\n' and advancing the offset by the number
 * of characters consumed. Equality compares all three fields, but ordering uses only the offset.
 */
using System;

internal struct SourcePosition : IEquatable<SourcePosition>, IComparable<SourcePosition>
{
    public static readonly SourcePosition Zero = default(SourcePosition);

    private readonly ushort line;

    private readonly ushort column;

    private readonly int offset;

    public SourcePosition(ushort line, ushort column, int offset)
    {
        this.line = line;
        this.column = column;
        this.offset = offset;
    }

    public int Line()
    {
        return this.line;
    }

    public int Column()
    {
        return this.column;
    }

    public int Offset()
    {
        return this.offset;
    }

    public int PreviousOffset()
    {
        return this.offset - 1;
    }

    /// <summary>
    /// Moves column and offset by count without checking for newlines; the ushort cast wraps a
    /// column past 65535.
    /// </summary>
    public SourcePosition Shift(int count)
    {
        return new SourcePosition(this.line, (ushort)(this.column + count), this.offset + count);
    }

    public SourcePosition AdvanceChar(char ch)
    {
        ushort line = this.line;
        ushort column = this.column;
        // A newline bumps the line and resets the column to 0, and the shared increment then sets
        // it to 1. For example, (3,7,40) with '\n' gives (4,1,41), and with 'a' gives (3,8,41).
        if (ch == '\n')
        {
            line += 1;
            column = 0;
        }
        return new SourcePosition(line, (ushort)((int)(column += 1)), this.offset + 1);
    }

    public SourcePosition AdvanceText(string value)
    {
        ushort line = this.line;
        ushort column = this.column;
        int i = 0;
        // Applies the same rule per character, so "ab\nc" from (1,1,0) ends at (2,2,4).
        while (i < value.Length)
        {
            if (value[i] == '\n')
            {
                line += 1;
                column = 0;
            }
            column += 1;
            i++;
        }
        return new SourcePosition(line, column, this.offset + value.Length);
    }

    public override string ToString()
    {
        return $"{EmbeddedStrings.GetString(-1352093250)}{this.line}{EmbeddedStrings.GetString(-1352093260)}{this.column}{EmbeddedStrings.GetString(-1352093271)}{this.offset}";
    }

    public override int GetHashCode()
    {
        // Mixes all three fields, so positions that are equal under Equals always produce equal
        // hashes.
        return this.offset ^ ((this.line | this.column) + this.line);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is SourcePosition other))
        {
            return false;
        }
        return this.Equals(other);
    }

    public bool Equals(SourcePosition other)
    {
        return this.offset == other.offset && this.column == other.column && this.line == other.line;
    }

    public static bool operator >(SourcePosition left, SourcePosition right)
    {
        return left.offset > right.offset;
    }

    public static bool operator <(SourcePosition left, SourcePosition right)
    {
        return left.offset < right.offset;
    }

    /// <summary>
    /// Positions with the same offset but a different line or column are unequal, and since &gt; is
    /// false for them, each compares as -1 against the other.
    /// </summary>
    public int CompareTo(SourcePosition other)
    {
        if (!this.Equals(other))
        {
            if (!(this > other))
            {
                return -1;
            }
            return 1;
        }
        return 0;
    }
}
