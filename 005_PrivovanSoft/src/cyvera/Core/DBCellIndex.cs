/*
 * Collects the file offsets of row blocks and the row range they span, then writes them out as one
 * 0x020B record. RegisterRowBlock must be called before GetData produces anything: until then the
 * size is 0 and GetData returns null.
 */
namespace cyvera.Core
{
	public class DBCellIndex
	{
		private uint[] m_blockOffsets;
		private int m_blockCount;
		private int m_rowMin;
		private int m_rowMaxIndex;

		public DBCellIndex()
		{
			// Fixed capacity: at most 2049 blocks can be registered, and one more makes
			// RegisterRowBlock throw IndexOutOfRangeException.
			m_blockOffsets = new uint[2049];
			m_blockCount = 0;
			m_rowMin = m_rowMaxIndex = -1;
		}

		public int GetDataSize(XlFileFormat AFileFormat)
		{
			if (m_rowMin == -1) return 0;

			int minsz;
			if (AFileFormat == XlFileFormat.xlExcel5) 
				minsz = 16;
			else 
				minsz = 20;
			// Excel5 writes the row bounds as 2-byte words, so its fixed part is 16 bytes instead
			// of 20. For example, 3 blocks in a later format give 20 + 12 = 32 bytes.
			return minsz + m_blockCount * 4;
		}

		public Blob GetData(XlFileFormat AFileFormat, uint Offset)
		{
			if (GetDataSize(AFileFormat) > 0)
			{
				Blob result = new Blob(GetDataSize(AFileFormat));
				// DBCELL record type
				result.AddWord(0x020B);
				// record length field
				result.AddWord((ushort)(GetDataSize(AFileFormat) - 4));
				result.AddLong(0);
				if (AFileFormat == XlFileFormat.xlExcel5) 
				{
					result.AddWord((ushort)m_rowMin);
					// The upper bound is written one past the last registered row, so rows 0..31
					// give 0 and 32.
					result.AddWord((ushort)(m_rowMaxIndex + 1));
				} 
				else 
				{
					result.AddLong((uint)m_rowMin);
					result.AddLong((uint)m_rowMaxIndex + 1);
				}
				result.AddLong(0);
				for (int i = 0; i < m_blockCount; i++) 
				{
					// Compute offsets relative to the beginning of the DBCell and not to the beginning of the workbook
					result.AddLong((uint)(m_blockOffsets[i] + (uint)Offset + GetDataSize(AFileFormat)));
				}
				return result;
			}
			return null;
		}

		public void RegisterRowBlock(int AFirstRow, int ALastRow, uint ADBCellOffset)
		{
			m_blockOffsets[m_blockCount] = ADBCellOffset;
			m_blockCount++;
			if ((m_rowMin == -1) || (AFirstRow < m_rowMin))
				m_rowMin = AFirstRow;
			if ((m_rowMaxIndex == -1) || (ALastRow > m_rowMaxIndex))
				m_rowMaxIndex = ALastRow;
		}

	}
}
