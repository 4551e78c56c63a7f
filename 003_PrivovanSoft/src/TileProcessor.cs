/*
 * Hands groups of short-valued buffers, one column at a time, to source.PA.eql, filled either
 * straight from the caller's byte arrays or from per-component stores loaded first. SetMode resets
 * progress and checks the mode against whether the constructor built stores. When eql returns
 * false, the row and column are saved and Process returns false, so the next call resumes at that
 * column. A finished pass advances rowIndex, and ResetRowState sets the next pass's row count.
 */
using System;

internal sealed class TileProcessor : Dm
{
	private BufferOp mode;

	private zm source;

	/// <summary>
	/// Count of finished passes; compared with source.yA - 1 to spot the last pass, which gets
	/// padding.
	/// </summary>
	private int rowIndex;

	private int columnStart;

	private int rowOffset;

	private int rowsPerPass;

	/// <summary>
	/// Without stores, blocks[i] views shared buffers i to 9, so blocks[i][m] and blocks[i + m][0]
	/// are one buffer; ProcessStored replaces these arrays with fresh ones.
	/// </summary>
	private ShortBuffer[][] blocks = new ShortBuffer[10][];

	/// <summary>
	/// A null stores[0] marks the direct mode that SetMode checks for.
	/// </summary>
	private ChunkStore<ShortBuffer>[] stores = new ChunkStore<ShortBuffer>[10];

	public TileProcessor(zm source, bool useStores)
	{
		this.source = source;
		int num;
		if (useStores)
		{
			for (num = 0; num < source.H; num++)
			{
				stores[num] = ChunkStoreFactory.jie(BufferMath.u(source.lqz()[num].GetPadding(), source.lqz()[num].GetBottom()), BufferMath.u(source.lqz()[num].rowSpan, source.lqz()[num].GetLeft()));
				stores[num].u(source);
			}
			return;
		}
		ShortBuffer[] array = new ShortBuffer[10];
		for (int num2 = 0; num2 < 10; num2++)
		{
			array[num2] = new ShortBuffer();
		}
		for (int num2 = 0; num2 < 10; num2++)
		{
			blocks[num2] = new ShortBuffer[10 - num2];
			for (num = num2; num < 10; num++)
			{
				blocks[num2][num - num2] = array[num];
			}
		}
		stores[0] = null;
	}

	public void SetMode(BufferOp op)
	{
		rowIndex = 0;
		ResetRowState();
		// PassThrough is valid only without stores, SaveAndPass and Output only with them.
		switch (op)
		{
		case BufferOp.PassThrough:
			if (stores[0] != null)
			{
				((ChunkStoreFactory)source).Z(BufferError.BadBufferMode);
			}
			break;
		case BufferOp.SaveAndPass:
			if (stores[0] == null)
			{
				((ChunkStoreFactory)source).Z(BufferError.BadBufferMode);
			}
			break;
		case BufferOp.Output:
			if (stores[0] == null)
			{
				((ChunkStoreFactory)source).Z(BufferError.BadBufferMode);
			}
			break;
		default:
			((ChunkStoreFactory)source).Z(BufferError.BadBufferMode);
			break;
		}
		mode = op;
	}

	public bool Process(byte[][][] data)
	{
		return mode switch
		{
			BufferOp.PassThrough => ProcessDirect(data), 
			BufferOp.SaveAndPass => StoreAndProcess(data), 
			BufferOp.Output => ProcessStored(), 
			_ => false, 
		};
	}

	private bool ProcessDirect(byte[][][] data)
	{
		int num = source.DA - 1;
		int num2 = source.yA - 1;
		for (int i = rowOffset; i < rowsPerPass; i++)
		{
			for (int j = columnStart; j <= num; j++)
			{
				int num4 = 0;
				for (int k = 0; k < source.UA; k++)
				{
					LayoutState state = source.lqz()[source.bA[k]];
					vm.awe copyBlocks = source.XA.hjj[state.GetRight()];
					int num5 = ((j >= num) ? state.tabCount : state.lineIndex);
					int num3 = j * state.offsetY;
					int num6 = i * state.endIndex;
					for (int l = 0; l < state.drawCount; l++)
					{
						// On the last pass, rows past nodeCount are blanked instead of copied, and
						// on the last column only tabCount buffers carry data.
						if (rowIndex < num2 || i + l < state.nodeCount)
						{
							copyBlocks(state, data[state.GetRight()], blocks[num4], num6, num3, num5);
							// Missing buffers are cleared and each takes the first value of the
							// buffer before it, e.g. lineIndex 2 with tabCount 1 blanks one
							// buffer.
							if (num5 < state.lineIndex)
							{
								for (int m = 0; m < state.lineIndex - num5; m++)
								{
									Array.Clear(blocks[num4 + num5][m].Values, 0, blocks[num4 + num5][m].Values.Length);
								}
								for (int n = num5; n < state.lineIndex; n++)
								{
									blocks[num4 + n][0][0] = blocks[num4 + n - 1][0][0];
								}
							}
						}
						else
						{
							for (int num7 = 0; num7 < state.lineIndex; num7++)
							{
								Array.Clear(blocks[num4][num7].Values, 0, blocks[num4][num7].Values.Length);
							}
							for (int num8 = 0; num8 < state.lineIndex; num8++)
							{
								blocks[num4 + num8][0][0] = blocks[num4 - 1][0][0];
							}
						}
						num4 += state.lineIndex;
						num6 += state.endIndex;
					}
				}
				// On false, i and j are saved so the next call redoes this column.
				if (!source.PA.eql(blocks))
				{
					rowOffset = i;
					columnStart = j;
					return false;
				}
			}
			columnStart = 0;
		}
		rowIndex++;
		ResetRowState();
		return true;
	}

	private bool StoreAndProcess(byte[][][] data)
	{
		int num = source.yA - 1;
		for (int i = 0; i < source.H; i++)
		{
			LayoutState state = source.lqz()[i];
			ShortBuffer[][] array = stores[i].C(rowIndex * state.GetLeft(), state.GetLeft());
			// In the last pass only the remainder is filled: rowSpan 10 with GetLeft() 4 gives 2,
			// and a remainder of 0 means all 4.
			int num2 = ((rowIndex < num) ? state.GetLeft() : (state.rowSpan % state.GetLeft()));
			if (num2 == 0)
			{
				num2 = state.GetLeft();
			}
			int num3 = state.GetPadding();
			int num4 = state.GetBottom();
			// Pads the width up to a multiple of GetBottom(): padding 10 with bottom 4 adds 2
			// entries.
			int num5 = num3 % num4;
			if (num5 > 0)
			{
				num5 = num4 - num5;
			}
			vm.awe copyBlocks = source.XA.hjj[i];
			for (int j = 0; j < num2; j++)
			{
				copyBlocks(state, data[i], array[j], j * state.endIndex, 0, num3);
				if (num5 > 0)
				{
					// The first extra entry is cleared, and every extra entry takes the first
					// value of the last real one.
					Array.Clear(array[j][num3].Values, 0, array[j][num3].Values.Length);
					short num6 = array[j][num3 - 1][0];
					for (int k = 0; k < num5; k++)
					{
						array[j][num3 + k][0] = num6;
					}
				}
			}
			if (rowIndex != num)
			{
				continue;
			}
			// In the last pass, unfilled rows are blanked, and each group of GetBottom() entries
			// takes the first value of the row above's last entry in that group; with bottom 4,
			// entries 4 to 7 copy entry 7.
			num3 += num5;
			int num7 = num3 / num4;
			for (int l = num2; l < state.GetLeft(); l++)
			{
				for (int m = 0; m < num3; m++)
				{
					Array.Clear(array[l][m].Values, 0, array[l][m].Values.Length);
				}
				int num8 = 0;
				int num9 = 0;
				for (int n = 0; n < num7; n++)
				{
					short num10 = array[l - 1][num9 + num4 - 1][0];
					for (int num11 = 0; num11 < num4; num11++)
					{
						array[l][num8 + num11][0] = num10;
					}
					num8 += num4;
					num9 += num4;
				}
			}
		}
		return ProcessStored();
	}

	private bool ProcessStored()
	{
		// Room for four components, so source.UA must not exceed 4.
		ShortBuffer[][][] array = new ShortBuffer[4][][];
		for (int i = 0; i < source.UA; i++)
		{
			LayoutState state = source.lqz()[source.bA[i]];
			array[i] = stores[state.GetRight()].C(rowIndex * state.GetLeft(), state.GetLeft());
		}
		int num = rowOffset;
		while (num < rowsPerPass)
		{
			for (int j = columnStart; j < source.DA; j++)
			{
				int num2 = 0;
				for (int k = 0; k < source.UA; k++)
				{
					LayoutState state2 = source.lqz()[source.bA[k]];
					int num3 = j * state2.lineIndex;
					for (int l = 0; l < state2.drawCount; l++)
					{
						for (int m = 0; m < state2.lineIndex; m++)
						{
							int num4 = array[k][l + num].Length;
							int num5 = num3 + m;
							blocks[num2] = new ShortBuffer[num4 - num5];
							for (int n = num5; n < num4; n++)
							{
								blocks[num2][n - num5] = array[k][l + num][n];
							}
							num2++;
						}
					}
				}
				if (source.PA.eql(blocks))
				{
					continue;
				}
				rowOffset = num;
				columnStart = j;
				return false;
			}
			columnStart = 0;
			num++;
		}
		rowIndex++;
		ResetRowState();
		return true;
	}

	/// <summary>
	/// Called from SetMode and after each finished pass: several components mean one row per pass,
	/// while a single one covers GetLeft() rows, or nodeCount in the last pass.
	/// </summary>
	private void ResetRowState()
	{
		if (source.UA > 1)
		{
			rowsPerPass = 1;
		}
		else if (rowIndex < source.yA - 1)
		{
			rowsPerPass = source.lqz()[source.bA[0]].GetLeft();
		}
		else
		{
			rowsPerPass = source.lqz()[source.bA[0]].nodeCount;
		}
		columnStart = 0;
		rowOffset = 0;
	}
}
