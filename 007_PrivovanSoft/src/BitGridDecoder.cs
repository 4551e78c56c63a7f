/*
 * Reads a grid of integers from a binary source: a header with the row and column counts, one
 * descriptor byte per column, then each row's cells in column order. Each descriptor sets the bit
 * depth and signedness of its column, which fix how many bytes a cell takes and how its raw value
 * is masked or sign-extended. Load runs from the constructor, so the accessors only read stored
 * arrays.
 */
using System;
using System.Text;

internal sealed class BitGridDecoder : GridBase2
{
    private int rowCount;
    private int columnCount;
    private short[] depths;
    private int[][] values;

	public BitGridDecoder(BinaryStreamBase input, int length): base(input, length)
	{
        Load();
    }

    static BitGridDecoder()
	{
		GridBase2.u = 1885564018;
    }

    public int RowCount()
	{
		return rowCount;
    }

    public int ColumnCount()
	{
		return columnCount;
    }

    internal void Load()
	{
        byte[] bytes = new byte[4];
        y.kMFgZ(D);
        y.kMFgZ(bytes, 0, 3);
        // Bytes 0 and 1 form a big-endian row count in 0..65535; byte 2 is the column count,
        // 0..255.
        this.rowCount = nv.ReadBigEndianInt16(bytes, 0) & 0xFFFF;
        this.columnCount = bytes[2] & 0xFF;

        this.depths = new short[this.columnCount];
        bytes = new byte[this.columnCount];
        y.kMFgZ(bytes, 0, this.columnCount);
        for (int i = 0; i < this.columnCount; i++)
		{
			// Bit 7 of each descriptor is the signed flag and its low seven bits hold depth minus
			// one, read back by IsSigned and GetBitDepth.
			depths[i] = (short)(bytes[i] & 0xFFF);
        }

        this.values = new int[this.rowCount * this.columnCount][];
        bytes = new byte[2];
        for (int row = 0; row < this.rowCount; row++)
		{
			values[row] = new int[this.columnCount];
            for (int column = 0; column < this.columnCount; column++)
			{
				short depth = this.GetBitDepth(column);
                bool signed = this.IsSigned(column);
                int raw;
                // Depths up to 8 take one byte and 9 to 16 take two; a deeper column has no case
                // and throws.
                switch (this.BytesPerEntry(column))
				{
					case 1:
						y.kMFgZ(bytes, 0, 1);
						raw = bytes[0];
						break;
					case 2:
						y.kMFgZ(bytes, 0, 2);
						raw = nv.ReadBigEndianInt16(bytes, 0);
						break;
					default:
						throw new ContentException("vv");
				}

                // extend sign if needed
                if (signed)
				{
					if ((raw & (1 << (depth - 1))) == 0)
					{
						// sign is positive
                        int mask = (1 << depth) - 1;
                        this.values[row][column] = mask & raw;
					}
					else
					{
						// sign is negative
                        int mask = -1 << depth;
                        // Example: depth 12 with raw 0x0800 has bit 11 set, so ORing with -1 << 12
                        // gives -2048.
                        this.values[row][column] = mask | raw;
					}
				}
				else
				{
					int mask = (1 << depth) - 1;
                    this.values[row][column] = mask & raw;
				}
			}
		}
    }

	public bool IsSigned(int column)
	{
		return (depths[column] & 1 << 7) != 0;
    }

	public bool IsUnsigned(int column)
	{
		return !IsSigned(column);
    }

	public short GetBitDepth(int column)
	{
		// Adding one to the low seven bits gives depths from 1 to 128.
		return (short)((depths[column] & 127) + 1);
    }

	/// <summary>
	/// Takes the column first and the row second, the reverse of the array's indexing.
	/// </summary>
	public int GetValue(int column, int row)
	{
		return values[row][column];
    }

	public override string ToString()
	{
		var builder = new StringBuilder("HaarLT [\n");
        builder.Append(" Mask region image size: ").Append(Convert.ToString(this.rowCount)).Append(" x ").Append(Convert.ToString(columnCount)).Append("\n Fragments:");
        for (int i = 0; i < this.columnCount; i++)
		{
			builder.Append(GetBitDepth(i)).Append(IsSigned(i) ? "s" : "u").Append(i < columnCount - 1 ? ", " : string.Empty);
        }

        return builder.Append("\n]").ToString();
    }

    private int BytesPerEntry(int column)
	{
        int i = GetBitDepth(column);
        // Rounds the depth up to whole bytes: depth 12 gives 1 + 1 = 2.
        return (i / 8 + (i % 8 != 0 ? 1 : 0));
    }
}
