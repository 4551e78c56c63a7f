internal sealed partial class RowBufferController
{
	/// <summary>
	/// With context rows each component buffer gets two extra row groups, and the pointer lists are
	/// allocated. Rows per buffer are the group size times the group count: factor 2, scale 8 and 8
	/// groups give group size 2 and 20 rows.
	/// </summary>
	public RowBufferController(ChunkSource source)
	{
		this.source = source;
		int rowGroups = source.RowGroupCount;
		if (source.Sampler.NeedsContextRows())
		{
			if (source.RowGroupCount < 2)
			{
				((ChunkStoreFactory)source).ReportError(BufferError.NotImplemented);
			}
			this.AllocatePointers();
			rowGroups = source.RowGroupCount + 2;
		}
		for (int i = 0; i < source.ComponentCount; i++)
		{
			int groupSize = source.GetComponents()[i].VerticalFactor() * source.GetComponents()[i].VerticalScale / source.RowGroupCount;
			this.buffers[i] = ChunkStoreFactory.Allocate(source.GetComponents()[i].WidthInBlocks() * source.GetComponents()[i].HorizontalScale, groupSize * rowGroups);
		}
	}

	public void SetMode(BufferOp op)
	{
		switch (op)
		{
		// Resets the read position and the context state machine so a new pass starts at the first
		// row group.
		case BufferOp.PassThrough:
			if (this.source.Sampler.NeedsContextRows())
			{
				this.mode = WriteMode.Context;
				this.InitPointers();
				this.whichBuffer = 0;
				this.contextState = 0;
				this.rowCounter = 0;
			}
			else
			{
				this.mode = WriteMode.Simple;
			}
			this.bufferFull = false;
			this.rowGroup = 0;
			return;
		case BufferOp.CrankDest:
			this.mode = WriteMode.CrankPost;
			return;
		default:
			((ChunkStoreFactory)this.source).ReportError(BufferError.BadBufferMode);
			return;
		}
	}

	public void Process(byte[][] output, ref int rowCount, int maxRows)
	{
		switch (this.mode)
		{
		case WriteMode.Simple:
			this.ProcessSimple(output, ref rowCount, maxRows);
			return;
		case WriteMode.Context:
			this.ProcessContext(output, ref rowCount, maxRows);
			return;
		case WriteMode.CrankPost:
			this.ProcessCrank(output, ref rowCount, maxRows);
			return;
		default:
			((ChunkStoreFactory)this.source).ReportError(BufferError.NotImplemented);
			return;
		}
	}

	private void ProcessSimple(byte[][] output, ref int rowCount, int maxRows)
	{
		// Items are built for all ten buffer slots regardless of ComponentCount.
		BufferItem[] array = new BufferItem[10];
		for (int i = 0; i < 10; i++)
		{
			array[i] = new BufferItem();
			array[i].Initialize(this.buffers[i], null, 0);
		}
		if (!this.bufferFull)
		{
			// A zero result means no data is ready; bufferFull stays false so the next call tries
			// to decompress again.
			if (this.source.Coefficients.Decompress(array) == 0)
			{
				return;
			}
			this.bufferFull = true;
		}
		int rowGroups = this.source.RowGroupCount;
		this.source.PostProcessor.Process(array, ref this.rowGroup, rowGroups, output, ref rowCount, maxRows);
		// Once every row group has been handed out, the next call decompresses fresh data.
		if (this.rowGroup >= rowGroups)
		{
			this.bufferFull = false;
			this.rowGroup = 0;
		}
	}

	private void ProcessContext(byte[][] output, ref int rowCount, int maxRows)
	{
		BufferItem[] array = new BufferItem[this.source.ComponentCount];
		for (int i = 0; i < this.source.ComponentCount; i++)
		{
			array[i] = new BufferItem();
			array[i].Initialize(this.buffers[i], this.pointerLists[this.whichBuffer][i], this.groupSizes[i]);
		}
		if (!this.bufferFull)
		{
			if (this.source.Coefficients.Decompress(array) == 0)
			{
				return;
			}
			this.bufferFull = true;
			this.rowCounter++;
		}
		// State 2 emits only the group held back from the previous set, at index RowGroupCount+1,
		// after the next set has been decompressed. Output full leaves state 0 for the next call.
		if (this.contextState == 2)
		{
			this.source.PostProcessor.Process(array, ref this.rowGroup, this.rowGroupsAvailable, output, ref rowCount, maxRows);
			if (this.rowGroup < this.rowGroupsAvailable)
			{
				return;
			}
			this.contextState = 0;
			if (rowCount >= maxRows)
			{
				return;
			}
		}
		if (this.contextState == 0)
		{
			this.rowGroup = 0;
			// All but the last row group are emitted in state 1; with 8 groups that is groups 0 to
			// 6.
			this.rowGroupsAvailable = this.source.RowGroupCount - 1;
			if (this.rowCounter == this.source.TotalRows)
			{
				// On the final set SetBottom may lower rowGroupsAvailable to the rows actually
				// present.
				this.SetBottom();
			}
			this.contextState = 1;
		}
		if (this.contextState == 1)
		{
			this.source.PostProcessor.Process(array, ref this.rowGroup, this.rowGroupsAvailable, output, ref rowCount, maxRows);
			if (this.rowGroup < this.rowGroupsAvailable)
			{
				return;
			}
			if (this.rowCounter == 1)
			{
				this.SetWraparound();
			}
			// Switches to the other pointer list and holds back one group for state 2.
			this.whichBuffer ^= 1;
			this.bufferFull = false;
			this.rowGroup = this.source.RowGroupCount + 1;
			this.rowGroupsAvailable = this.source.RowGroupCount + 2;
			this.contextState = 2;
		}
	}

	private void ProcessCrank(byte[][] output, ref int rowCount, int maxRows)
	{
		int num = 0;
		this.source.PostProcessor.Process(null, ref num, 0, output, ref rowCount, maxRows);
	}

	private void AllocatePointers()
	{
		int rowGroups = this.source.RowGroupCount;
		for (int i = 0; i < this.source.ComponentCount; i++)
		{
			int num = this.source.GetComponents()[i].VerticalFactor() * this.source.GetComponents()[i].VerticalScale / this.source.RowGroupCount;
			// Each list has room for the group count plus four groups, indexed from group size
			// num.
			this.pointerLists[0][i] = new int[num * (rowGroups + 4)];
			this.pointerLists[1][i] = new int[num * (rowGroups + 4)];
			this.groupSizes[i] = num;
		}
	}

	private void InitPointers()
	{
		int rowGroups = this.source.RowGroupCount;
		for (int i = 0; i < this.source.ComponentCount; i++)
		{
			int num = this.source.GetComponents()[i].VerticalFactor() * this.source.GetComponents()[i].VerticalScale / this.source.RowGroupCount;
			int[] array = this.pointerLists[0][i];
			int[] array2 = this.pointerLists[1][i];
			// From offset num both lists map straight onto buffer rows, and list 0's first num
			// entries repeat entry num.
			for (int j = 0; j < num * (rowGroups + 2); j++)
			{
				array[j + num] = j;
				array2[j + num] = j;
			}
			for (int k = 0; k < num * 2; k++)
			{
				// List 1 swaps two 2-group blocks. With num 1 and 8 groups, entries 7 and 8 point
				// to rows 8 and 9, and entries 9 and 10 point to rows 6 and 7.
				array2[num * (rowGroups - 1) + k] = num * rowGroups + k;
				array2[num * (rowGroups + 1) + k] = num * (rowGroups - 2) + k;
			}
			for (int l = 0; l < num; l++)
			{
				array[l] = array[num];
			}
		}
	}

	private void SetWraparound()
	{
		int rowGroups = this.source.RowGroupCount;
		for (int i = 0; i < this.source.ComponentCount; i++)
		{
			int num = this.source.GetComponents()[i].VerticalFactor() * this.source.GetComponents()[i].VerticalScale / this.source.RowGroupCount;
			int[] array = this.pointerLists[0][i];
			int[] array2 = this.pointerLists[1][i];
			for (int j = 0; j < num; j++)
			{
				// The first group of each list copies the group at rowGroups+2, and the group at
				// rowGroups+3 copies the group at num.
				array[j] = array[num * (rowGroups + 2) + j];
				array2[j] = array2[num * (rowGroups + 2) + j];
				array[num * (rowGroups + 3) + j] = array[j + num];
				array2[num * (rowGroups + 3) + j] = array2[j + num];
			}
		}
	}

	private void SetBottom()
	{
		for (int i = 0; i < this.source.ComponentCount; i++)
		{
			int num = this.source.GetComponents()[i].VerticalFactor() * this.source.GetComponents()[i].VerticalScale;
			int num2 = num / this.source.RowGroupCount;
			// Rows left in the last set are Height modulo the set size, with zero meaning a full
			// set. For example 37 rows with a set of 16 and group size 2 leave 5 rows and 3
			// available groups.
			int num3 = this.source.GetComponents()[i].Height % num;
			if (num3 == 0)
			{
				num3 = num;
			}
			if (i == 0)
			{
				this.rowGroupsAvailable = (num3 - 1) / num2 + 1;
			}
			for (int j = 0; j < num2 * 2; j++)
			{
				// The last real row pointer is repeated into the two groups after it, so later
				// reads past the bottom get that row.
				this.pointerLists[this.whichBuffer][i][num3 + j + num2] = this.pointerLists[this.whichBuffer][i][num3 - 1 + num2];
			}
		}
	}

	private ChunkSource source;

	private WriteMode mode;

	private byte[][][] buffers = new byte[10][][];

	private bool bufferFull;

	private int rowGroup;

	private int whichBuffer;

	/// <summary>
	/// Context state: 0 sets up a new set, 1 emits its first groups, and 2 emits the held-back
	/// group.
	/// </summary>
	private int contextState;

	private int rowGroupsAvailable;

	private int rowCounter;

	/// <summary>
	/// Two pointer lists per component, picked by whichBuffer and swapped after each set in context
	/// mode.
	/// </summary>
	private int[][][] pointerLists = new int[][][]
	{
		new int[10][],
		new int[10][]
	};

	private int[] groupSizes = new int[10];
}
