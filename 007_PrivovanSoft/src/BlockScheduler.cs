/// <summary>
/// Builds blocks of up to ten ShortTable entries, one for each line and column of the current row
/// band, and passes each block to header.PA.fjn. Verify pulls each component's lines from its
/// PagedArray and fills short columns from shared padding entries. Write starts again from row 0.
/// If the callback returns false, the line and column are saved and Verify returns without
/// advancing, so the next call rebuilds that same block. A completed pass increments row and sets
/// the next line range through ResetPosition.
/// </summary>
internal sealed class BlockScheduler : IPayloadSink
{
    private ImageHeader4 header;

    private int row;

    private int firstColumn;

    private int firstLine;

    private int lineCount;

    private PagedArray<ShortTable>[] tables;

    /// <summary>
    /// Index j holds shared entries j..9, so padding[j][0] is the same object on every call and
    /// values written into it persist between blocks.
    /// </summary>
    private ShortTable[][] padding = new ShortTable[10][];

    public BlockScheduler(ImageHeader4 header, PagedArray<ShortTable>[] tables)
    {
        this.header = header;
        this.tables = tables;
        // Ten entries are created once and aliased by every padding row; for example, padding[3]
        // has length 7 and starts with shared[3].
        ShortTable[] shared = new ShortTable[10];
        for (int i = 0; i < 10; i++)
        {
            shared[i] = new ShortTable();
        }
        for (int j = 0; j < 10; j++)
        {
            padding[j] = new ShortTable[10 - j];
            for (int k = j; k < 10; k++)
            {
                padding[j][k - j] = shared[k];
            }
        }
    }

    public void Write(ResetReason reason)
    {
        // Any reason other than 2 reports error code 1 through the header before the reset; reason
        // 2 resets silently.
        if (reason != (ResetReason)2)
        {
            ((ProcessorBase2)header).Send((ErrorCode)1);
        }
        row = 0;
        this.ResetPosition();
    }

    public bool Verify(byte[][][] data)
    {
        // Holds four components, so header.UA is expected to be at most 4.
        ShortTable[][][] rows = new ShortTable[4][][];
        for (int i = 0; i < header.UA; i++)
        {
            RegionCell cell = header.oqw()[header.bA[i]];
            // Requests the band for the current row by passing row * SourceLeft() and
            // SourceLeft(); for example, SourceLeft 8 on row 2 passes 16 and 8.
            rows[i] = tables[cell.SourceWidth()].GetChunks(row * cell.SourceLeft(), cell.SourceLeft());
        }
        int lastColumn = header.DA - 1;
        int lastRow = header.yA - 1;
        ShortTable[][] block = new ShortTable[10][];
        // firstLine and firstColumn are nonzero only when the previous call stopped at a refused
        // block.
        for (int line = firstLine; line < lineCount; line++)
        {
            for (int column = firstColumn; column < header.DA; column++)
            {
                int index = 0;
                for (int component = 0; component < header.UA; component++)
                {
                    RegionCell cell = header.oqw()[header.bA[component]];
                    int offset = column * cell.gap;
                    // Every column except the last copies gap entries, and the last copies stride
                    // entries. The shortfall is padded, so gap 2 and stride 1 copy one entry and
                    // pad one.
                    int width = (column < lastColumn) ? cell.gap : cell.stride;
                    for (int sample = 0; sample < cell.scale; sample++)
                    {
                        int filled = 0;
                        // On the last row, only sample lines below cell.count are copied, and
                        // lines past it are padded entirely.
                        if (row < lastRow || sample + line < cell.count)
                        {
                            for (; filled < width; filled++)
                            {
                                int length = rows[component][sample + line].Length;
                                int start = offset + filled;
                                // Each slot is a new array holding the source line from start to
                                // its end; for example, length 16 and start 6 give 10 entries.
                                block[index] = new ShortTable[length - start];
                                for (int position = start; position < length; position++)
                                {
                                    block[index][position - start] = rows[component][sample + line][position];
                                }
                                index++;
                            }
                        }
                        while (filled < cell.gap)
                        {
                            // A padding slot reuses the shared entry at this index and takes its
                            // first value from the preceding slot, so padding expects index to be
                            // at least 1.
                            block[index] = padding[index];
                            block[index][0][0] = block[index - 1][0][0];
                            index++;
                            filled++;
                        }
                    }
                }
                // On refusal, this line and column become the resume point and row stays
                // unchanged.
                if (!header.PA.fjn.Invoke(block))
                {
                    firstLine = line;
                    firstColumn = column;
                    return false;
                }
            }
            // Later lines start again from column zero.
            firstColumn = 0;
        }
        row++;
        this.ResetPosition();
        return true;
    }

    private void ResetPosition()
    {
        // With several components, each band is one line. With one component, it is SourceLeft()
        // lines, except on the last row, where that cell's count is used.
        if (header.UA > 1)
        {
            lineCount = 1;
        }
        else if (row < header.yA - 1)
        {
            lineCount = header.oqw()[header.bA[0]].SourceLeft();
        }
        else
        {
            lineCount = header.oqw()[header.bA[0]].count;
        }
        firstColumn = 0;
        firstLine = 0;
    }
}
