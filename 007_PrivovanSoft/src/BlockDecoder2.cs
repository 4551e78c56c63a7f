/// <summary>
/// Reads blocks into per-component byte buffers and hands each completed row to the header's
/// writer, stopping after TotalRows rows. The constructor sizes one buffer set per component from
/// that component's cell. Decode can stop part-way and be called again: blockCount keeps a partly
/// filled row, and stepped records a row the writer refused. Reset clears this state only for
/// non-progressive headers.
/// </summary>
internal sealed class BlockDecoder2
{
    private ImageHeader4 header;

    private int rowIndex;

    private int blockCount;

    private bool stepped;

    private byte[][][] buffers = new byte[10][][];

    public BlockDecoder2(ImageHeader4 header)
    {
        this.header = header;
        for (int i = 0; i < header.ComponentCount; i++)
        {
            RegionCell cell = header.GetComponents()[i];
            buffers[i] = ProcessorBase2.AllocateByteBlocks(cell.DestLeft() * cell.columns, cell.SourceLeft() * cell.rows);
        }
    }

    public void Reset(ResetReason reason)
    {
        if (!header.IsProgressive)
        {
            rowIndex = 0;
            blockCount = 0;
            stepped = false;
            if (reason != 0)
            {
                ((ProcessorBase2)header).Send(ErrorCode.Interrupted);
            }
        }
    }

    public void Decode(byte[][] input, ref int inputIndex, int inputCount)
    {
        while (rowIndex < header.TotalRows)
        {
            if (blockCount < header.BlocksPerRow)
            {
                header.Reader.ReadBlocks(input, ref inputIndex, inputCount, buffers, ref blockCount, header.BlocksPerRow);
            }

            // Running out of input leaves blockCount below BlocksPerRow, so the next Decode call
            // goes on filling this same row.
            if (blockCount != header.BlocksPerRow)
            {
                break;
            }

            if (!header.Writer.TryWriteRow(buffers))
            {
                if (!stepped)
                {
                    // The input index moves back only once per refused row, since stepped blocks
                    // repeats. The next successful write moves it forward again.
                    inputIndex--;
                    stepped = true;
                }

                break;
            }

            if (stepped)
            {
                inputIndex++;
                stepped = false;
            }

            blockCount = 0;
            rowIndex++;
        }
    }
}
