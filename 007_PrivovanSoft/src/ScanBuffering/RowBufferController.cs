/*
 * Sits between an upstream row-group producer (t6VxB8xt6E.q4SlfJBOMr) and a downstream row stage
 * (VC0xrbGT4G.V1vltMCGg5) during image decompression. When cinfo.krR1BQG4WH is set, rows pass
 * through a strip buffer of stripHeight rows, either a private strip or a window into the
 * whole-image array. SetPhase must be called before Process: it picks a state and resets the row
 * counters. In the two-pass mode, the first pass fills wholeImage strip by strip, and the second
 * pass reads the strips back out to the caller.
 */
namespace ScanBuffering
{
    internal class RowBufferController
    {
        /// <summary>
        /// Chosen in SetPhase; Process dispatches on it.
        /// </summary>
        private RowBufferController.BufferState state;
        private pFXcIU13ZsFcLpDjdHP.DecompressInfo decompressInfo;
        /// <summary>
        /// Whole-image array, created only when the constructor is asked for a full buffer; the
        /// saving and reading passes require it.
        /// </summary>
        private cyvera.BitMiracle.LibJpeg.Classic.jvirt_array<byte> wholeImage;
        private byte[][] buffer;
        private int stripHeight;
        /// <summary>
        /// Image row where the current strip starts, and the next row to fill or emit within that
        /// strip; both return to 0 in SetPhase.
        /// </summary>
        private int startingRow;
        private int nextRow;
        /// <summary>
        /// Without krR1BQG4WH neither buffer is allocated, and only the Direct state can work. With
        /// a full buffer, wholeImage is allocated and no separate strip is, so PassThrough later
        /// borrows the first strip of wholeImage.
        /// </summary>
        public RowBufferController(pFXcIU13ZsFcLpDjdHP.DecompressInfo cinfo, bool need_full_buffer)
        {
            this.decompressInfo = cinfo;
            if (cinfo.krR1BQG4WH)
            {
                this.stripHeight = cinfo.aau;
                if (need_full_buffer)
                {
                    this.wholeImage = b9iWTr1NFkJ3P8PxJo3.BufferFactory.wb(cinfo.aao * cinfo.aap, yceOp1ICTT6I5S5IAHk.MemoryPool.RKb6uN0hZ(cinfo.IQd1fChExJ, this.stripHeight));
                    this.wholeImage.ErrorProcessor = cinfo;
                    return;
                }
                this.buffer = b9iWTr1NFkJ3P8PxJo3.BufferFactory.wc(cinfo.aao * cinfo.aap, this.stripHeight);
            }
        }
        public void SetPhase(q68RcPCNc1uTOK2vkX.BufferPhase phase)
        {
            switch (phase)
            {
            case q68RcPCNc1uTOK2vkX.BufferPhase.PassThrough:
                if (this.decompressInfo.krR1BQG4WH)
                {
                    this.state = RowBufferController.BufferState.Buffered;
                    if (this.buffer == null)
                    {
                        // A controller built with a full buffer has no private strip, so the first
                        // stripHeight rows of wholeImage serve as one.
                        this.buffer = this.wholeImage.Access(0, this.stripHeight);
                    }
                }
                else
                {
                    this.state = RowBufferController.BufferState.Direct;
                }
                break;
            case q68RcPCNc1uTOK2vkX.BufferPhase.SaveAndPass:
                // Saving or reading a whole image without wholeImage is reported as BadBufferMode
                // through n5tOH3Pr5.
                if (this.wholeImage == null)
                {
                    this.decompressInfo.n5tOH3Pr5(af.ErrorCode.BadBufferMode);
                }
                this.state = RowBufferController.BufferState.FullBuffer;
                break;
            case q68RcPCNc1uTOK2vkX.BufferPhase.CrankDestination:
                if (this.wholeImage == null)
                {
                    this.decompressInfo.n5tOH3Pr5(af.ErrorCode.BadBufferMode);
                }
                this.state = RowBufferController.BufferState.Streamed;
                break;
            default:
                this.decompressInfo.n5tOH3Pr5(af.ErrorCode.BadBufferMode);
                break;
            }
            // Every phase starts at row 0 of the first strip.
            this.startingRow = (this.nextRow = 0);
        }
        public void Process(ByteBlocks.BlockSequence[] input, ref int inputRowGroup, int inputRowGroupsAvail, byte[][] output, ref int outputRow, int outputRowsAvail)
        {
            switch (this.state)
            {
            case RowBufferController.BufferState.Buffered:
                this.ProcessOnePass(input, ref inputRowGroup, inputRowGroupsAvail, output, ref outputRow, outputRowsAvail);
                return;
            case RowBufferController.BufferState.FullBuffer:
                this.ProcessPrepass(input, ref inputRowGroup, inputRowGroupsAvail, ref outputRow);
                return;
            case RowBufferController.BufferState.Direct:
                this.decompressInfo.t6VxB8xt6E.q4SlfJBOMr(input, ref inputRowGroup, inputRowGroupsAvail, output, ref outputRow, outputRowsAvail);
                return;
            case RowBufferController.BufferState.Streamed:
                this.ProcessSecondPass(output, ref outputRow, outputRowsAvail);
                return;
            default:
                this.decompressInfo.n5tOH3Pr5(af.ErrorCode.NotImplemented);
                return;
            }
        }
        private void ProcessOnePass(ByteBlocks.BlockSequence[] input, ref int inputRowGroup, int inputRowGroupsAvail, byte[][] output, ref int outputRow, int outputRowsAvail)
        {
            // At most the smaller of the room left in output and one strip; for example, 10
            // available, outputRow 4 and stripHeight 16 give 6 rows.
            int maxRows = outputRowsAvail - outputRow;
            if (maxRows > this.stripHeight)
            {
                maxRows = this.stripHeight;
            }
            int rowCount = 0;
            this.decompressInfo.t6VxB8xt6E.q4SlfJBOMr(input, ref inputRowGroup, inputRowGroupsAvail, this.buffer, ref rowCount, maxRows);
            // The strip is filled from row 0 on every call, then passed on to output at outputRow,
            // and outputRow advances by the rows produced.
            this.decompressInfo.VC0xrbGT4G.V1vltMCGg5(this.buffer, 0, output, outputRow, rowCount);
            outputRow += rowCount;
        }
        private void ProcessPrepass(ByteBlocks.BlockSequence[] input, ref int inputRowGroup, int inputRowGroupsAvail, ref int outputRow)
        {
            // A strip is fetched from wholeImage only when a new one begins; a partial strip keeps
            // filling across calls.
            if (this.nextRow == 0)
            {
                this.buffer = this.wholeImage.Access(this.startingRow, this.stripHeight);
            }
            int oldNextRow = this.nextRow;
            this.decompressInfo.t6VxB8xt6E.q4SlfJBOMr(input, ref inputRowGroup, inputRowGroupsAvail, this.buffer, ref this.nextRow, this.stripHeight);
            if (this.nextRow > oldNextRow)
            {
                int rowCount = this.nextRow - oldNextRow;
                // Only newly filled rows are passed downstream, with a null output array;
                // outputRow still counts them.
                this.decompressInfo.VC0xrbGT4G.V1vltMCGg5(this.buffer, oldNextRow, null, 0, rowCount);
                outputRow += rowCount;
            }
            // A full strip moves the window down by stripHeight.
            if (this.nextRow >= this.stripHeight)
            {
                this.startingRow += this.stripHeight;
                this.nextRow = 0;
            }
        }
        private void ProcessSecondPass(byte[][] output, ref int outputRow, int outputRowsAvail)
        {
            if (this.nextRow == 0)
            {
                this.buffer = this.wholeImage.Access(this.startingRow, this.stripHeight);
            }
            // Rows left in the strip, capped by output room and by IQd1fChExJ minus startingRow.
            // With IQd1fChExJ 100, startingRow 96, nextRow 0, stripHeight 16 and room 10, this
            // gives 16, then 10, then 4.
            int rowCount = this.stripHeight - this.nextRow;
            int maxRows = outputRowsAvail - outputRow;
            if (rowCount > maxRows)
            {
                rowCount = maxRows;
            }
            maxRows = this.decompressInfo.IQd1fChExJ - this.startingRow;
            if (rowCount > maxRows)
            {
                rowCount = maxRows;
            }
            this.decompressInfo.VC0xrbGT4G.V1vltMCGg5(this.buffer, this.nextRow, output, outputRow, rowCount);
            outputRow += rowCount;
            this.nextRow += rowCount;
            if (this.nextRow >= this.stripHeight)
            {
                this.startingRow += this.stripHeight;
                this.nextRow = 0;
            }
        }
        /// <summary>
        /// Buffered and Direct are single-pass (through the strip, or straight to output);
        /// FullBuffer saves into wholeImage, and Streamed reads it back.
        /// </summary>
        private enum BufferState
        {
            Buffered,
            FullBuffer,
            Direct,
            Streamed
        }
    }
}
