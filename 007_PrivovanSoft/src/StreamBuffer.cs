/// <summary>
/// Moves rows between calls to context.rA.XmFgZ and context.jA.kmFgZ in one of four modes picked by
/// SetPhase. These are a single pass through one block, a store pass that fills a paged virtual
/// buffer block by block, a direct hand-off with no buffering, and an output pass that reads the
/// stored rows back. Process dispatches to the current mode. firstRow and rowInBlock track the
/// position in the paged buffer across calls, so SetPhase must run before each pass.
/// </summary>
internal sealed class StreamBuffer
{
	private enum Mode
	{
		SinglePass,
		StorePass,
		Direct,
		OutputPass
	}

	private Mode mode;
	private DeviceContext context;
	private PagedArray<byte> virtualBuffer;
	private byte[][] blocks;
	private int rowsPerBlock;
	private int firstRow;
	private int rowInBlock;

	public StreamBuffer(DeviceContext context, bool useVirtualBuffer)
	{
		this.context = context;
		// Buffers are set up only when context.bpx is set. Otherwise nothing is allocated, and
		// reason 0 selects Direct mode.
		if (context.bpx)
		{
			rowsPerBlock = context.bA;
			if (useVirtualBuffer)
			{
				// With a virtual buffer, the block array is not allocated here; SetPhase takes it
				// from the buffer's first window when needed.
				virtualBuffer = ProcessorBase2.RentByteBuffer(context.H * context.c, BitmapOps.u(context.q, rowsPerBlock));
				virtualBuffer.SetHandler(context);
				return;
			}
			blocks = ProcessorBase2.AllocateByteBlocks(context.H * context.c, rowsPerBlock);
		}
	}

	public void SetPhase(ResetReason reason)
	{
		switch (reason)
		{
			case (ResetReason)0:
				if (context.bpx)
				{
					mode = Mode.SinglePass;
					if (blocks == null)
					{
						blocks = virtualBuffer?.GetChunks(0, rowsPerBlock);
					}
				}
				else
				{
					mode = Mode.Direct;
				}
				break;
			case (ResetReason)3:
				// The store and output passes go through the virtual buffer, so without one an
				// error code is sent.
				if (virtualBuffer == null)
				{
					((ProcessorBase2)context).Send((ErrorCode)1);
				}
				mode = Mode.StorePass;
				break;
			case (ResetReason)2:
				if (virtualBuffer == null)
				{
					((ProcessorBase2)context).Send((ErrorCode)1);
				}
				mode = Mode.OutputPass;
				break;
			default:
				((ProcessorBase2)context).Send((ErrorCode)1);
				break;
		}
		// Every phase restarts at the first row of the first block.
		firstRow = rowInBlock = 0;
	}

	public void Process(RowBuffer[] input, ref int inputRow, int inputRows, byte[][] output, ref int outputRow, int outputRows)
	{
		switch (mode)
		{
			case Mode.SinglePass:
				ProcessSinglePass(input, ref inputRow, inputRows, output, ref outputRow, outputRows);
				return;
			case Mode.StorePass:
				StoreRows(input, ref inputRow, inputRows, ref outputRow);
				return;
			case Mode.Direct:
				context.rA.XmFgZ(input, ref inputRow, inputRows, output, ref outputRow, outputRows);
				return;
			case Mode.OutputPass:
				OutputRows(output, ref outputRow, outputRows);
				return;
			default:
				((ProcessorBase2)context).Send((ErrorCode)40);
				return;
		}
	}

	private void ProcessSinglePass(RowBuffer[] input, ref int inputRow, int inputRows, byte[][] output, ref int outputRow, int outputRows)
	{
		// For example, outputRows 100, outputRow 90 and rowsPerBlock 16 give a count of 10; with
		// outputRow 0 the count is capped at 16. blocks is always filled from index 0, because
		// produced starts at 0 on each call.
		int count = outputRows - outputRow;
		if (count > rowsPerBlock)
		{
			count = rowsPerBlock;
		}
		int produced = 0;
		context.rA.XmFgZ(input, ref inputRow, inputRows, blocks, ref produced, count);
		context.jA.kmFgZ(blocks, 0, output, outputRow, produced);
		outputRow += produced;
	}

	private void StoreRows(RowBuffer[] input, ref int inputRow, int inputRows, ref int outputRow)
	{
		if (rowInBlock == 0)
		{
			// A new window of the virtual buffer is fetched only at a block boundary; a partly
			// filled block keeps the same window across calls.
			blocks = virtualBuffer.GetChunks(firstRow, rowsPerBlock);
		}
		int before = rowInBlock;
		context.rA.XmFgZ(input, ref inputRow, inputRows, blocks, ref rowInBlock, rowsPerBlock);
		if (rowInBlock > before)
		{
			int added = rowInBlock - before;
			// No output array is passed, so the rows only go to the block. outputRow still
			// advances by the number of rows stored.
			context.jA.kmFgZ(blocks, before, (byte[][])null, 0, added);
			outputRow += added;
		}
		if (rowInBlock >= rowsPerBlock)
		{
			firstRow += rowsPerBlock;
			rowInBlock = 0;
		}
	}

	private void OutputRows(byte[][] output, ref int outputRow, int outputRows)
	{
		if (rowInBlock == 0)
		{
			blocks = virtualBuffer.GetChunks(firstRow, rowsPerBlock);
		}
		// count becomes the smallest of the rows left in the block, the space left in output, and
		// context.q - firstRow. For example, 16, 20 and 5 give 5.
		int count = rowsPerBlock - rowInBlock;
		int available = outputRows - outputRow;
		if (count > available)
		{
			count = available;
		}
		available = context.q - firstRow;
		if (count > available)
		{
			count = available;
		}
		context.jA.kmFgZ(blocks, rowInBlock, output, outputRow, count);
		outputRow += count;
		rowInBlock += count;
		if (rowInBlock >= rowsPerBlock)
		{
			firstRow += rowsPerBlock;
			rowInBlock = 0;
		}
	}
}
