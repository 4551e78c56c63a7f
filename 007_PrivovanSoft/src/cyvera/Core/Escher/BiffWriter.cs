/*
 * Splits one record's payload into blocks of at most the given maximum, each preceded by a type
 * word and a length word. StartNewBiff opens the first block, AddData fills it and opens Continue
 * blocks as each fills, and full blocks are appended to the target list. A partly filled last
 * block stays pending until Flush or the next StartNewBiff.
 */
using cyvera.Core.Dff;

namespace cyvera.Core.Escher
{
	class BiffWriter
	{
		BlobList m_target;
		int m_length;
		int m_bytesLeft;
		int m_maximum;
		int m_blockLeft;
		Blob m_biff;

		public BiffWriter(BlobList target, int max)
		{
			m_target = target;
			m_length = 0;
			m_bytesLeft = 0;
			m_maximum = max;
			m_biff = null;
			m_blockLeft = 0;
		}

		public void StartNewBiff(ushort type, int length)
		{
			m_length = length;
			m_bytesLeft = length;

			int blockLength = length;
			if (blockLength > m_maximum)
				blockLength = m_maximum;

			// Appends any pending block from the previous record before replacing it.
			if (m_biff != null)
				Flush();

			// The extra 4 bytes hold the two header words.
			m_biff = new Blob(blockLength + 4);
			m_biff.AddWord((ushort)type);
			m_biff.AddWord((ushort)blockLength);
			m_blockLeft = blockLength;
		}

		public void AddData(Blob data)
		{
			if (data == null)
				return;

			int dataLength = (int)data.DataLength;
			int offset = 0;
			while (dataLength > 0)
			{
				// determine the amount of data we can write
				int nWriteLength = dataLength;
				if (nWriteLength > this.m_blockLeft)
					nWriteLength = this.m_blockLeft;

				this.m_biff.CopyData(data, (uint)offset, (uint)nWriteLength);
				offset += nWriteLength;
				dataLength -= nWriteLength;

				this.m_blockLeft -= nWriteLength;
				this.m_bytesLeft -= nWriteLength;

				if (this.m_blockLeft == 0)
				{
					Flush();
					// For example, with length 10000 and maximum 8224, the first block holds 8224
					// bytes and one Continue block holds the remaining 1776.
					if (this.m_bytesLeft > 0)
					{
						m_blockLeft = this.m_bytesLeft;
						if (m_blockLeft > m_maximum)
							m_blockLeft = m_maximum;
						this.m_biff = new Blob(m_blockLeft + 4);
						this.m_biff.AddWord(Biffs.Continue);
						this.m_biff.AddWord((ushort)m_blockLeft);
					}
				}
			}

		}

		public void Flush()
		{
			if (this.m_biff != null)
				this.m_target.Append(this.m_biff);
			this.m_biff = null;
		}


	}
}
