/*
 * Records the file offsets of bookmarked rows within a block of rows and serializes them as a
 * record. Callers construct it with the block's first row and offset, call AddRowBookmark per row,
 * FinalRowBlock for the block's end offset, then GetData to emit the record: word 215, a length
 * word, a 32-bit block size, then one offset delta per bookmarked row.
 */
using System.Runtime.CompilerServices;
namespace cyvera.Core
{
	public class DBCell
	{
		private int startRow;

		private int finalRow;

		private uint finalOffset;

		private uint startOffset;

		private int bookmarkFirstRow;

		private int bookmarkLastRow;

		/// <summary>
		/// Indexed by row minus startRow, so only the 32 rows from startRow fit; any other row
		/// throws IndexOutOfRangeException.
		/// </summary>
		private uint[] rowOffsets;

		private bool[] rowBookmarked;

		private int bookmarkCount;

		public int BookmarkFirstRow
		{
			get
			{
				return bookmarkFirstRow;
			}
		}

		public int BookmarkLastRow
		{
			get
			{
				return bookmarkLastRow;
			}
		}

		public DBCell(int AStartRow, uint AStartOffset)
		{
			Initialize(AStartRow, AStartOffset);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize(int a, uint b)
		{
			startRow = a;
			startOffset = b;
			finalRow = a;
			finalOffset = b;
			bookmarkFirstRow = -1;
			bookmarkLastRow = -1;
			bookmarkCount = 0;
			rowOffsets = new uint[32];
			rowBookmarked = new bool[32];
			for (int i = 0; i < 32; i++)
			{
				rowBookmarked[i] = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddRowBookmark(int ARow, uint AOffset)
		{
			if ((bookmarkFirstRow == (-1)) || (bookmarkFirstRow > ARow))
			{
				bookmarkFirstRow = ARow;
			}
			if (bookmarkLastRow < ARow)
			{
				bookmarkLastRow = ARow;
			}
			rowOffsets[ARow - startRow] = AOffset;
			// A repeated row overwrites its offset but is counted once.
			if (!rowBookmarked[ARow - startRow])
			{
				bookmarkCount++;
			}
			rowBookmarked[ARow - startRow] = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FinalRowBlock(int AFinalRow, uint AFinalOffset)
		{
			finalRow = AFinalRow;
			finalOffset = AFinalOffset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private uint GetBlockSize()
		{
			return finalOffset - startOffset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Blob GetData(XlFileFormat AFileFormat)
		{
			bool flag = false;
			Blob blob = null;
			uint num = 0u;
			// Length counts the 4-byte block size plus 2 bytes per bookmarked row.
			int num2 = 4 + 2 * bookmarkCount;
			flag = false;
			blob = new Blob(4 + num2);
			blob.AddWord(215);
			blob.AddWord(num2);
			if (bookmarkCount > 0)
			{
				blob.AddLong(GetBlockSize());
				// Deltas are taken in row order, the first from startOffset + 20: startOffset 100
				// and offsets 150, 180 give 30, 30.
				uint num3 = startOffset + 20;
				for (int i = 0; i < 32; i++)
				{
					if (rowBookmarked[i])
					{
						num = rowOffsets[i] - num3;
						num3 = rowOffsets[i];
						// Once a delta exceeds a word, that delta and all later ones are written
						// as 0.
						if ((num > 65535) || flag)
						{
							blob.AddWord(0);
							flag = true;
						}
						else
						{
							blob.AddWord((ushort)num);
						}
					}
				}
			}
			else
			{
				blob.AddLong(0);
			}
			return blob;
		}
	}
}
