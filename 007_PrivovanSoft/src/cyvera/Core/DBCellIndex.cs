/*
 * Records each row block's file position and widens a shared first/last row range as blocks are
 * registered, then GetData serializes both into one blob. The blob is sized by GetDataSize, and it
 * is null until a block is registered.
 */
namespace cyvera.Core;

internal class DBCellIndex
{
	private uint[] mRowBlocksPosition;

	private int mRowBlocksCount;

	private int mFirstRow;

	private int mLastRow;

	public DBCellIndex()
	{
		mRowBlocksPosition = new uint[2048 + 1];
		mRowBlocksCount = 0;
		mFirstRow = -1;
		mLastRow = -1;
	}

	public int GetDataSize(XlFileFormat version)
	{
		if (mFirstRow == -1)
		{
			return 0;
		}
		// The header takes 16 bytes when row fields are words (xlExcel5) and 20 when they are
		// longs. For example, three blocks in 20-byte form give 20+12=32.
		int num = ((version != XlFileFormat.xlExcel5) ? 20 : 16);
		return num + mRowBlocksCount * 4;
	}

	public Blob GetData(XlFileFormat version, uint t0)
	{
		int dataSize = GetDataSize(version);
		if (dataSize > 0)
		{
			Blob blob = new Blob(dataSize);
			blob.AddWord(523);
			blob.AddWord((ushort)(dataSize - 4));
			blob.AddLong(0u);
			if (version == XlFileFormat.xlExcel5)
			{
				blob.AddWord((ushort)mFirstRow);
				// Written as exclusive: one past the highest row.
				blob.AddWord((ushort)(mLastRow + 1));
			}
			else
			{
				blob.AddLong((uint)mFirstRow);
				blob.AddLong((uint)(mLastRow + 1));
			}
			blob.AddLong(0u);
			for (int i = 0; i < mRowBlocksCount; i++)
			{
				// The offset is shifted by t0 plus this blob's size, so position 100 with t0 50
				// and size 32 becomes 182.
				blob.AddLong((uint)((ulong)(mRowBlocksPosition[i] + t0) + (ulong)(long)dataSize));
			}
			return blob;
		}
		return null;
	}

	public void RegisterRowBlock(int firstRow, int lastRow, uint filePosition)
	{
		mRowBlocksPosition[mRowBlocksCount] = filePosition;
		mRowBlocksCount++;
		// -1 marks that no block has been registered yet.
		if (mFirstRow == -1 || firstRow < mFirstRow)
		{
			mFirstRow = firstRow;
		}
		if (mLastRow == -1 || lastRow > mLastRow)
		{
			mLastRow = lastRow;
		}
	}
}
