/*
 * Splits one record's payload into BIFF records no longer than a set size and appends them as
 * blobs to a destination list. StartNewBiff writes the header of the first piece, capped at the
 * maximum length. AddData copies payload in, and each time a piece fills it appends that piece and
 * opens a Continue record for the rest. A piece that is not yet full is appended only by Flush or
 * by the next StartNewBiff.
 */
using System.Runtime.CompilerServices;

namespace cyvera.Core.Escher
{
    public class BiffWriter
	{
        private BlobList m_pDst_list;
        private int m_nRecordLeft;
        /// <summary>
        /// Bytes of the declared record length not yet copied, across all pieces.
        /// </summary>
        private int m_nTotalRecordLeft;
        private int m_nMaxBiffRecLength;
        /// <summary>
        /// Bytes still free in the current piece.
        /// </summary>
        private int m_nCurrentRecordLeft;
        private Blob m_pCurrent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BiffWriter(BlobList ADstList, int ABiffRecSize)
        {
            m_pDst_list = ADstList;
            m_nRecordLeft = 0;
            m_nTotalRecordLeft = 0;
            m_nMaxBiffRecLength = ABiffRecSize;
            m_pCurrent = null;
            m_nCurrentRecordLeft = 0;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
		public void StartNewBiff(ushort RecID, int RecLength)
		{
			m_nRecordLeft = RecLength;
			m_nTotalRecordLeft = RecLength;
			// With a maximum of 100 and RecLength 250, this piece holds 100 bytes and Continue
			// pieces of 100 and 50 follow.
			int cur_rec_len = RecLength;
			if (cur_rec_len > m_nMaxBiffRecLength)
				cur_rec_len = m_nMaxBiffRecLength;
			// A previous piece that never filled is appended before the new record starts.
			if (m_pCurrent != null)
				Flush();
			// The 4 extra bytes hold the two header words, record ID and piece length.
			m_pCurrent = new Blob(cur_rec_len + 4);
			m_pCurrent.AddWord(RecID);
			m_pCurrent.AddWord(cur_rec_len);
			m_nCurrentRecordLeft = cur_rec_len;
		}


        public void AddData(Blob data)
        {
            if (data == null)
                return;

            int length = (int)data.DataLength;
            int pos = 0;

            while (length > 0)
            {
                int cur_length = length;
                // Copy only what fits in the current piece; the rest goes to later pieces.
                if (cur_length > m_nCurrentRecordLeft)
                    cur_length = m_nCurrentRecordLeft;

                m_pCurrent.CopyData(data, (uint)pos, (uint)cur_length);
                pos += cur_length;
                length -= cur_length;
                m_nCurrentRecordLeft -= cur_length;
                m_nTotalRecordLeft -= cur_length;
                if (m_nCurrentRecordLeft == 0)
                {
                    Flush();
                    if (m_nTotalRecordLeft > 0)
                    {
                        // The next Continue piece takes the remaining total capped at the maximum,
                        // so 150 bytes left with a maximum of 100 gives 100 now and 50 later.
                        m_nCurrentRecordLeft = m_nTotalRecordLeft;

                        if (m_nCurrentRecordLeft > m_nMaxBiffRecLength)
                            m_nCurrentRecordLeft = m_nMaxBiffRecLength;

                        m_pCurrent = new Blob(m_nCurrentRecordLeft + 4);
                        m_pCurrent.AddWord(0x003C); // Continue
                        m_pCurrent.AddWord(m_nCurrentRecordLeft);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
		{
			if (m_pCurrent != null)
                m_pDst_list.Append(m_pCurrent);
			// Clearing the current piece stops a second Flush from appending it again.
			m_pCurrent = null;
		}
	}
}
