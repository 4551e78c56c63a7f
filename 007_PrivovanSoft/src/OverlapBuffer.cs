/*
 * Gathers input rows for header.H row sets into groups of header.ZA rows. Each full group is
 * handed, with the output and current output row, to header.AA.Z. When header.AA.Z() is true, it
 * keeps a ring of 3*ZA rows per set framed by aliased margins and emits a group only after the
 * next one is filled; otherwise it fills and emits one group at a time. Counters persist between
 * Process calls so input can arrive in pieces, and Process depends on Reset having set them.
 * Missing final rows are paired with the last real row through ReplicateLastRow.
 */
using System;
using System.Linq;

internal sealed class OverlapBuffer
{
    private ImageHeader4 header;

    private int bufferOffset;

    private int remainingRows;

    private int filledRows;

    private int contextOffset;

    private int targetRows;

    /// <summary>
    /// Indexed by row set, so header.H cannot exceed 10.
    /// </summary>
    private byte[][][] buffers = new byte[10][][];

    public OverlapBuffer(ImageHeader4 header)
    {
        this.header = header;
        if (header.AA.Z())
        {
            this.AllocateContextBuffers();
            return;
        }
        for (int i = 0; i < header.H; i++)
        {
            this.bufferOffset = 0;
            this.buffers[i] = ProcessorBase2.AllocateByteBlocks((int)(header.oqw()[i].DestLeft() * header.uA * header.o / header.oqw()[i].SourceTop()), header.ZA);
        }
    }

    public void Reset(ResetReason reason)
    {
        if (reason != (ResetReason)0)
        {
            ((ProcessorBase2)header).Send((ErrorCode)1u);
        }
        this.remainingRows = header.jbo;
        this.filledRows = 0;
        this.contextOffset = 0;
        // Context mode emits for the first time only after two groups are filled. After that, each
        // target grows by one group.
        this.targetRows = 2 * this.header.ZA;
    }

    public void Process(byte[][] input, ref int inputRow, int inputLimit, byte[][][] output, ref int outputRow, int outputLimit)
    {
        if (header.AA.Z())
        {
            this.ProcessWithContext(input, ref inputRow, inputLimit, output, ref outputRow, outputLimit);
        }
        else
        {
            this.ProcessSimple(input, ref inputRow, inputLimit, output, ref outputRow, outputLimit);
        }
    }

    private void AllocateContextBuffers()
    {
        int groupSize = header.ZA;
        for (int i = 0; i < header.H; i++)
        {
            int rowWidth = header.oqw()[i].DestLeft() * header.uA * header.o / header.oqw()[i].SourceTop();
            // Slots ZA through 4*ZA-1 form the ring. Slots 0 to ZA-1 alias the ring's last ZA
            // rows, and slots 4*ZA to 5*ZA-1 alias its first ZA rows, so reading before or past
            // the ring lands on the other end. With ZA = 2, slots 2 to 7 are ring rows 0 to 5,
            // slots 0 and 1 are rows 4 and 5, and slots 8 and 9 are rows 0 and 1.
            byte[][] array = new byte[5 * groupSize][];
            for (int j = 1; j < 4 * groupSize; j++)
            {
                array[j] = new byte[rowWidth];
            }
            byte[][] array2 = ProcessorBase2.AllocateByteBlocks(rowWidth, 3 * groupSize);
            for (int j = 0; j < 3 * groupSize; j++)
            {
                array[groupSize + j] = array2[j];
            }
            for (int j = 0; j < groupSize; j++)
            {
                array[j] = array2[2 * groupSize + j];
                array[4 * groupSize + j] = array2[j];
            }
            buffers[i] = array;
            bufferOffset = groupSize;
        }
    }

    private void ProcessSimple(byte[][] input, ref int inputRow, int inputLimit, byte[][][] output, ref int outputRow, int outputLimit)
    {
        while (inputRow < inputLimit && outputRow < outputLimit)
        {
            int available = inputLimit - inputRow;
            int count = header.ZA - this.filledRows;
            count = Math.Min(count, available);
            header.cA.fzx(input, inputRow, buffers, bufferOffset + this.filledRows, count);
            inputRow += count;
            this.filledRows += count;
            this.remainingRows -= count;
            // A short final group is completed here. With ZA = 8 and 5 rows received,
            // ReplicateLastRow pairs slots 5, 6 and 7 with slot 4.
            if (this.remainingRows == 0 && this.filledRows < header.ZA)
            {
                for (int i = 0; i < header.H; i++)
                {
                    OverlapBuffer.ReplicateLastRow(buffers[i], bufferOffset, header.jbn, this.filledRows, header.ZA);
                }
                this.filledRows = header.ZA;
            }
            if (this.filledRows == header.ZA)
            {
                header.AA.Z(buffers, bufferOffset, output, outputRow);
                this.filledRows = 0;
                outputRow++;
            }
            // After the last input row, the output rows left before outputLimit, scaled by each
            // set's rows per group, are paired with the row just before them. outputRow then jumps
            // to outputLimit.
            if (this.remainingRows == 0 && outputRow < outputLimit)
            {
                for (int i = 0; i < header.H; i++)
                {
                    RegionCell cell = header.oqw()[i];
                    int rowsPerGroup = cell.SourceLeft() * cell.rows / header.CA;
                    OverlapBuffer.ReplicateLastRow(output[i], 0, cell.DestLeft() * cell.columns, outputRow * rowsPerGroup, outputLimit * rowsPerGroup);
                }
                outputRow = outputLimit;
                return;
            }
        }
    }

    private void ProcessWithContext(byte[][] input, ref int inputRow, int inputLimit, byte[][][] output, ref int outputRow, int outputLimit)
    {
        while (outputRow < outputLimit)
        {
            if (inputRow < inputLimit)
            {
                int available = inputLimit - inputRow;
                int count = this.targetRows - this.filledRows;
                count = Math.Min(count, available);
                header.cA.fzx(input, inputRow, buffers, bufferOffset + this.filledRows, count);
                // True only for the first batch after Reset, before any rows are counted. For each
                // set, BitmapOps.Z pairs the first ring slot with each of the ZA margin slots
                // above it.
                if (this.remainingRows == header.jbo)
                {
                    for (int i = 0; i < header.H; i++)
                    {
                        for (int j = 1; j <= header.ZA; j++)
                        {
                            BitmapOps.Z(buffers[i], bufferOffset, buffers[i], bufferOffset - j, 1, header.jbn);
                        }
                    }
                }
                inputRow += count;
                this.filledRows += count;
                this.remainingRows -= count;
            }
            else
            {
                if (this.remainingRows != 0)
                {
                    // Input for this call is used up but more rows are still expected, so the loop
                    // stops and waits for the next call.
                    break;
                }
                if (this.filledRows < this.targetRows)
                {
                    for (int i = 0; i < header.H; i++)
                    {
                        OverlapBuffer.ReplicateLastRow(buffers[i], bufferOffset, header.jbn, this.filledRows, this.targetRows);
                    }
                    this.filledRows = this.targetRows;
                }
            }
            if (this.filledRows == this.targetRows)
            {
                // The emitted group trails the newest filled group by one. With ZA = 2, emissions
                // use ring offsets 0, 2 and 4. The one at offset 4 happens after filledRows has
                // wrapped to 0 and rows 0 and 1 have been refilled, and those rows sit in slots 8
                // and 9 right after it.
                header.AA.Z(buffers, bufferOffset + this.contextOffset, output, outputRow);
                outputRow++;
                this.contextOffset += header.ZA;
                int wrapLimit = header.ZA * 3;
                if (this.contextOffset >= wrapLimit)
                {
                    this.contextOffset = 0;
                }
                if (this.filledRows >= wrapLimit)
                {
                    this.filledRows = 0;
                }
                this.targetRows = this.filledRows + header.ZA;
            }
        }
    }

    /// <summary>
    /// Calls BitmapOps.Z pairing slot offset+start-1 with each slot from start to end-1. That slot
    /// must exist, and start equal to end does nothing.
    /// </summary>
    private static void ReplicateLastRow(byte[][] rows, int offset, int width, int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            BitmapOps.Z(rows, offset + start - 1, rows, offset + i, 1, width);
        }
    }
}
