/*
 * Moves blocks from a block-decoding callback to per-component output in one of three modes. The
 * constructor fixes buffered or single-pass, and UpdateMode can later swap buffered for smoothed.
 * With buffering, DecodeNextBlocks stores each row of blocks into whole-image paged arrays, and
 * Process reads them back either as stored or with zero low-order entries estimated from
 * neighbouring blocks. Without buffering, Process decodes each block group and emits it at once.
 * When the callback returns false, the current row and column are saved so the next call resumes
 * there. This class advances the context fields J and n and compares them with MA.
 */
using System;

internal sealed class FrameDecoder
{
    /// <summary>
    /// Buffered and SinglePass are set only by the constructor; Smoothed is set only by UpdateMode,
    /// when buffers exist and CanSmooth succeeds.
    /// </summary>
    private enum DecodeMode
    {
        Buffered,
        Smoothed,
        SinglePass
    }

    private DeviceContext context;
    private bool singlePass;
    private DecodeMode mode;
    /// <summary>
    /// Resume point inside the current row of blocks: blockColumn and rowOffset record where the
    /// callback last returned false, and rowsPerPass bounds the block-row loop. StartRow resets all
    /// three for each new row.
    /// </summary>
    private int blockColumn;
    private int rowOffset;
    private int rowsPerPass;
    private PagedArray<ShortTable>[] outputBuffers;
    /// <summary>
    /// Six slots per component, filled by CanSmooth at slots 1 to 5 from context.Q and read by
    /// OutputSmoothed at component * 6 plus 1 to 5.
    /// </summary>
    private int[] coefficientBits;
    private int coefficientBitsOffset;
    /// <summary>
    /// Holds one block group for the callback; a group of more than ten blocks across the current
    /// components would index past its end.
    /// </summary>
    private ShortTable[] blockBuffer = new ShortTable[10];
    /// <summary>
    /// Up to ten paged arrays, one per component, created only in buffered mode and shared as
    /// outputBuffers.
    /// </summary>
    private PagedArray<ShortTable>[] wholeImage = new PagedArray<ShortTable>[10];

    public FrameDecoder(DeviceContext context, bool buffered)
    {
        this.context = context;
        if (buffered)
        {
            for (int component = 0; component < context.bpn; component++)
            {
                RegionCell cell = context.jhv()[component];
                wholeImage[component] = ProcessorBase2.RentObjectBuffer(
                    BitmapOps.u(cell.DestLeft(), cell.SourceTop()),
                    BitmapOps.u(cell.marker, cell.SourceLeft()));
                wholeImage[component].SetHandler(context);
            }
            singlePass = false;
            mode = DecodeMode.Buffered;
            outputBuffers = wholeImage;
            return;
        }

        // Single-pass mode needs only the reusable block group, allocated once here. outputBuffers
        // stays null, which stops UpdateMode from ever leaving SinglePass.
        for (int i = 0; i < 10; i++)
            blockBuffer[i] = new ShortTable();
        singlePass = true;
        mode = DecodeMode.SinglePass;
        outputBuffers = null;
    }

    public void Reset()
    {
        // Restarts J at zero and recomputes rowsPerPass. Until StartRow has run, rowsPerPass is
        // zero, so the row loops in DecodeNextBlocks and DecompressSinglePass do nothing.
        context.J = 0;
        StartRow();
    }

    public Lm DecodeNextBlocks()
    {
        // Without whole-image buffers there is nowhere to store blocks, so single-pass mode
        // reports Suspended at once.
        if (singlePass)
            return Lm.Suspended;

        // For each of the kA components in the current set (the outer array allows four), fetches
        // SourceLeft block rows starting at J * SourceLeft. For example, SourceLeft 2 and J 3 give
        // rows 6 and 7.
        ShortTable[][][] bufferRows = new ShortTable[4][][];
        for (int i = 0; i < context.kA; i++)
        {
            RegionCell cell = context.jhv()[context.pA[i]];
            bufferRows[i] = wholeImage[cell.SourceWidth()].GetChunks(context.J * cell.SourceLeft(), cell.SourceLeft());
        }

        // Resumes at the saved row and column. blockColumn is reset after each row, so later rows
        // start at column zero.
        for (int row = rowOffset; row < rowsPerPass; row++)
        {
            for (int column = blockColumn; column < context.OA; column++)
            {
                // Copies each component's scale by gap blocks, row by row, into consecutive slots
                // of blockBuffer. For example, a 2 by 2 component followed by a 1 by 1 component
                // fills slots 0 to 4.
                int blockIndex = 0;
                for (int i = 0; i < context.kA; i++)
                {
                    RegionCell cell = context.jhv()[context.pA[i]];
                    int startColumn = column * cell.gap;
                    for (int blockRow = 0; blockRow < cell.scale; blockRow++)
                    {
                        for (int blockCol = 0; blockCol < cell.gap; blockCol++)
                        {
                            blockBuffer[blockIndex] = bufferRows[i][blockRow + row][startColumn + blockCol];
                            blockIndex++;
                        }
                    }
                }

                // On false, the position is saved and Suspended is returned; the same group is
                // gathered and retried on the next call.
                if (!context.nA.gxv.Invoke(blockBuffer))
                {
                    rowOffset = row;
                    blockColumn = column;
                    return Lm.Suspended;
                }
            }
            blockColumn = 0;
        }

        // Once every row of the pass is done, J advances. If rows remain, a fresh row starts;
        // otherwise JA.C is called and the scan is reported complete.
        context.J++;
        if (context.J < context.MA)
        {
            StartRow();
            return Lm.RowCompleted;
        }
        context.JA.C();
        return Lm.ScanCompleted;
    }

    public void UpdateMode()
    {
        // Only buffered decoders can switch modes: Smoothed is chosen when context.bpw is set and
        // CanSmooth accepts the tables, Buffered otherwise. In every case n restarts at zero.
        if (outputBuffers != null)
        {
            if (context.bpw && CanSmooth())
                mode = DecodeMode.Smoothed;
            else
                mode = DecodeMode.Buffered;
        }
        context.n = 0;
    }

    public Lm Process(RowBuffer[] output)
    {
        switch (mode)
        {
            case DecodeMode.Buffered:
                return OutputFromBuffer(output);
            case DecodeMode.Smoothed:
                return OutputSmoothed(output);
            case DecodeMode.SinglePass:
                return DecompressSinglePass(output);
            default:
                context.Send(ErrorCode.NotImplemented);
                return Lm.Suspended;
        }
    }

    public PagedArray<ShortTable>[] GetOutputBuffers()
    {
        return outputBuffers;
    }

    private Lm DecompressSinglePass(RowBuffer[] output)
    {
        int lastColumn = context.OA - 1;
        int lastRow = context.MA - 1;

        for (int row = rowOffset; row < rowsPerPass; row++)
        {
            for (int column = blockColumn; column <= lastColumn; column++)
            {
                // When context.AA is nonzero, the first dA slots of the group are zeroed before
                // the callback runs.
                if (context.AA != 0)
                {
                    for (int i = 0; i < context.dA; i++)
                        Array.Clear(blockBuffer[i].entries, 0, blockBuffer[i].entries.Length);
                }

                if (!context.nA.gxv.Invoke(blockBuffer))
                {
                    rowOffset = row;
                    blockColumn = column;
                    return Lm.Suspended;
                }

                int blockIndex = 0;
                for (int i = 0; i < context.kA; i++)
                {
                    RegionCell cell = context.jhv()[context.pA[i]];
                    // A component without margin produces no output, but blockIndex still advances
                    // by its offset so that later components read their own slots.
                    if (!cell.hasMargin)
                    {
                        blockIndex += cell.offset;
                        continue;
                    }

                    // The last block column emits only stride blocks and other columns emit gap,
                    // so any extra blocks in the group are decoded but not written. For example,
                    // gap 2 with stride 1 writes one block in the last column.
                    int blockCount = column < lastColumn ? cell.gap : cell.stride;
                    int outputRow = row * cell.rows;
                    int startColumn = column * cell.extent;
                    for (int blockRow = 0; blockRow < cell.scale; blockRow++)
                    {
                        // In the last input row only block rows whose index row + blockRow is
                        // below cell.count are written; in earlier rows every block row is
                        // written.
                        if (context.J < lastRow || row + blockRow < cell.count)
                        {
                            int outputColumn = startColumn;
                            for (int blockCol = 0; blockCol < blockCount; blockCol++)
                            {
                                context.QA.Z(cell.SourceWidth(), blockBuffer[blockIndex + blockCol].entries, output[cell.SourceWidth()], outputRow, outputColumn);
                                outputColumn += cell.columns;
                            }
                        }
                        // blockIndex and outputRow advance even for block rows that were skipped,
                        // keeping slot and output positions in step with the group layout.
                        blockIndex += cell.gap;
                        outputRow += cell.rows;
                    }
                }
            }
            blockColumn = 0;
        }

        // Both n and J advance here, because this mode consumes and produces a row in the same
        // call.
        context.n++;
        context.J++;
        if (context.J < context.MA)
        {
            StartRow();
            return Lm.RowCompleted;
        }
        context.JA.C();
        return Lm.ScanCompleted;
    }

    private Lm OutputFromBuffer(RowBuffer[] output)
    {
        // Keeps calling JA.Z until T is past g, or T equals g and J is past n. A zero result
        // returns Suspended before any output, and the wait repeats on the next call.
        while (context.T < context.g || context.T == context.g && context.J <= context.n)
        {
            if ((int)context.JA.Z() == 0)
                return Lm.Suspended;
        }

        int lastRow = context.MA - 1;
        for (int component = 0; component < context.bpn; component++)
        {
            RegionCell cell = context.jhv()[component];
            if (!cell.hasMargin)
                continue;

            // Reads the SourceLeft stored block rows that belong to output row n of this
            // component.
            ShortTable[][] rows = wholeImage[component].GetChunks(context.n * cell.SourceLeft(), cell.SourceLeft());
            int rowCount;
            // Full rows emit SourceLeft block rows. The last row emits marker modulo SourceLeft,
            // or a full set when that is zero. For example, marker 10 and SourceLeft 4 leave 2;
            // marker 8 gives 4.
            if (context.n < lastRow)
            {
                rowCount = cell.SourceLeft();
            }
            else
            {
                rowCount = cell.marker % cell.SourceLeft();
                if (rowCount == 0)
                    rowCount = cell.SourceLeft();
            }

            int outputRow = 0;
            for (int blockRow = 0; blockRow < rowCount; blockRow++)
            {
                int outputColumn = 0;
                for (int column = 0; column < cell.DestLeft(); column++)
                {
                    context.QA.Z(cell.SourceWidth(), rows[blockRow][column].entries, output[component], outputRow, outputColumn);
                    outputColumn += cell.columns;
                }
                outputRow += cell.rows;
            }
        }

        // Only n advances here; J is advanced by DecodeNextBlocks.
        context.n++;
        if (context.n < context.MA)
            return Lm.RowCompleted;
        return Lm.ScanCompleted;
    }

    private Lm OutputSmoothed(RowBuffer[] output)
    {
        // Calls JA.Z until JA.ksl is true, or T passes g, or (with T equal to g) J exceeds n by
        // more than one when EA is zero, or by any amount otherwise. Only then are the blocks of
        // the row below read.
        while (context.T <= context.g && !context.JA.ksl())
        {
            if (context.T == context.g)
            {
                int delta = context.EA == 0 ? 1 : 0;
                if (context.J > context.n + delta)
                    break;
            }
            if ((int)context.JA.Z() == 0)
                return Lm.Suspended;
        }

        int lastRow = context.MA - 1;
        for (int component = 0; component < context.bpn; component++)
        {
            RegionCell cell = context.jhv()[component];
            if (!cell.hasMargin)
                continue;

            int rowCount;
            int accessRows;
            bool lastBlockRow;
            // Except in the last row, twice SourceLeft rows are read so that the next row's blocks
            // are available. The last row reads only its remainder and marks its final block row
            // as having no row below.
            if (context.n < lastRow)
            {
                rowCount = cell.SourceLeft();
                accessRows = rowCount * 2;
                lastBlockRow = false;
            }
            else
            {
                rowCount = cell.marker % cell.SourceLeft();
                if (rowCount == 0)
                    rowCount = cell.SourceLeft();
                accessRows = rowCount;
                lastBlockRow = true;
            }

            ShortTable[][] rows;
            int firstRow = 0;
            bool firstBlockRow;
            // After the first row, one extra set of SourceLeft rows above is also fetched, and
            // firstRow skips past it. For example, SourceLeft 2 and n 3 fetch six rows from row 4,
            // and current starts at index 2, which is row 6. In the first row, the top block row
            // uses itself as its row above.
            if (context.n > 0)
            {
                accessRows += cell.SourceLeft();
                rows = wholeImage[component].GetChunks((context.n - 1) * cell.SourceLeft(), accessRows);
                firstRow = cell.SourceLeft();
                firstBlockRow = false;
            }
            else
            {
                rows = wholeImage[component].GetChunks(0, accessRows);
                firstBlockRow = true;
            }

            // These are the table values at positions 0, 1, 8, 16, 9 and 2 that the estimates
            // below divide by; CanSmooth has already rejected a zero at any of them.
            int bitsOffset = component * 6;
            int q00 = cell.palette.values[0];
            int q01 = cell.palette.values[1];
            int q10 = cell.palette.values[8];
            int q20 = cell.palette.values[16];
            int q11 = cell.palette.values[9];
            int q02 = cell.palette.values[2];

            int outputRow = 0;
            for (int blockRow = 0; blockRow < rowCount; blockRow++)
            {
                int current = firstRow + blockRow;
                // At the edges the current row stands in: it is used as the row above at the very
                // first block row and as the row below at the very last.
                int above = firstBlockRow && blockRow == 0 ? current : current - 1;
                int below = lastBlockRow && blockRow == rowCount - 1 ? current : current + 1;

                // dc1 to dc9 hold entry 0 of a 3 by 3 neighbourhood: above, current and below rows
                // across left, centre and right columns. At column 0 the left and right values
                // start as copies of the centre.
                int dc1 = rows[above][0][0];
                int dc2 = dc1;
                int dc3 = dc1;
                int dc4 = rows[current][0][0];
                int dc5 = dc4;
                int dc6 = dc4;
                int dc7 = rows[below][0][0];
                int dc8 = dc7;
                int dc9 = dc7;

                int outputColumn = 0;
                int lastColumn = cell.DestLeft() - 1;
                for (int column = 0; column <= lastColumn; column++)
                {
                    // Works on a copy, so the stored block keeps its decoded values; BlockCopy
                    // counts bytes, hence two bytes per entry.
                    ShortTable block = new ShortTable();
                    Buffer.BlockCopy(rows[current][column].entries, 0, block.entries, 0, block.entries.Length * 2);
                    if (column < lastColumn)
                    {
                        dc3 = rows[above][column + 1][0];
                        dc6 = rows[current][column + 1][0];
                        dc9 = rows[below][column + 1][0];
                    }

                    // Each estimate runs only when that position's bit setting is nonzero and the
                    // decoded value is still zero, so decoded nonzero values are never replaced.
                    int bits = coefficientBits[bitsOffset + 1];
                    if (bits != 0 && block[1] == 0)
                        block[1] = EstimateCoefficient(36 * q00 * (dc4 - dc6), q01, bits);

                    bits = coefficientBits[bitsOffset + 2];
                    if (bits != 0 && block[8] == 0)
                        block[8] = EstimateCoefficient(36 * q00 * (dc2 - dc8), q10, bits);

                    bits = coefficientBits[bitsOffset + 3];
                    if (bits != 0 && block[16] == 0)
                        block[16] = EstimateCoefficient(9 * q00 * (dc2 + dc8 - 2 * dc5), q20, bits);

                    bits = coefficientBits[bitsOffset + 4];
                    if (bits != 0 && block[9] == 0)
                        block[9] = EstimateCoefficient(5 * q00 * (dc1 - dc3 - dc7 + dc9), q11, bits);

                    bits = coefficientBits[bitsOffset + 5];
                    if (bits != 0 && block[2] == 0)
                        block[2] = EstimateCoefficient(9 * q00 * (dc4 + dc6 - 2 * dc5), q02, bits);

                    context.QA.Z(cell.SourceWidth(), block.entries, output[component], outputRow, outputColumn);

                    // Shifts the window one column right. dc3, dc6 and dc9 are reloaded at the
                    // next column unless it is the last, where they keep the value of that column
                    // itself.
                    dc1 = dc2;
                    dc2 = dc3;
                    dc4 = dc5;
                    dc5 = dc6;
                    dc7 = dc8;
                    dc8 = dc9;
                    outputColumn += cell.columns;
                }
                outputRow += cell.rows;
            }
        }

        context.n++;
        if (context.n < context.MA)
            return Lm.RowCompleted;
        return Lm.ScanCompleted;
    }

    /// <summary>
    /// Divides product by quant * 256, rounding to nearest by adding quant * 128, and treats
    /// negatives symmetrically. It then caps the magnitude at 2^bits - 1 when bits is positive. For
    /// example, product 1000 with quant 2 gives (256 + 1000) / 512 = 2; with bits 1 this is capped
    /// to 1.
    /// </summary>
    private static short EstimateCoefficient(int product, int quant, int bits)
    {
        int value;
        if (product >= 0)
        {
            value = ((quant << 7) + product) / (quant << 8);
            if (bits > 0 && value >= 1 << bits)
                value = (1 << bits) - 1;
        }
        else
        {
            value = ((quant << 7) - product) / (quant << 8);
            if (bits > 0 && value >= 1 << bits)
                value = (1 << bits) - 1;
            value = -value;
        }
        return (short)value;
    }

    /// <summary>
    /// Requires context.s, a non-null context.Q, and for every component a table with nonzero
    /// values at all six positions used and a non-negative Q entry 0. Returns true only if some Q
    /// entry 1 to 5 is nonzero. Entries are copied into coefficientBits as it goes, even when a
    /// later component makes the result false.
    /// </summary>
    private bool CanSmooth()
    {
        if (!context.s || context.Q == null)
            return false;

        // Allocated on the first call with room for bpn components and reused afterwards.
        if (coefficientBits == null)
            coefficientBits = new int[context.bpn * 6];
        coefficientBitsOffset = 0;

        bool smoothingUseful = false;
        for (int component = 0; component < context.bpn; component++)
        {
            FlagState quant = context.jhv()[component].palette;
            if (quant == null)
                return false;

            if (quant.values[0] == 0 || quant.values[1] == 0 || quant.values[8] == 0
                || quant.values[16] == 0 || quant.values[9] == 0 || quant.values[2] == 0)
                return false;

            if (context.Q[component][0] < 0)
                return false;

            for (int k = 1; k <= 5; k++)
            {
                coefficientBits[coefficientBitsOffset + k] = context.Q[component][k];
                if (context.Q[component][k] != 0)
                    smoothingUseful = true;
            }
            coefficientBitsOffset += 6;
        }
        return smoothingUseful;
    }

    private void StartRow()
    {
        // With more than one component in the set, each pass covers one block row. With a single
        // component it covers SourceLeft block rows, or cell.count in the last input row. The
        // resume position is cleared either way.
        if (context.kA > 1)
        {
            rowsPerPass = 1;
        }
        else
        {
            RegionCell cell = context.jhv()[context.pA[0]];
            if (context.J < context.MA - 1)
                rowsPerPass = cell.SourceLeft();
            else
                rowsPerPass = cell.count;
        }
        blockColumn = 0;
        rowOffset = 0;
    }
}
