/*
 * Tracks one sheet's autofilter: the filtered range as 1-based row and column numbers, one
 * XLSAutofilterItem per filtered column, and the drop-down shapes those items hold in the shared
 * MSODrawing. The range and items are created either by Add, which also creates one shape per
 * column, or by SetFieldCount followed by SetAutofilterShape and ParseAutofilterData. For writing,
 * GetDataFilterMode, GetData and AddAutofilterData return blobs only when the filter is active or
 * defined, and otherwise return null or add nothing.
 */
using cyvera.Core.Escher;

namespace cyvera.Core
{
    internal class XLSAutofilter
    {
        /// <summary>
        /// Number of AutoFilter fields in this sheet
        /// </summary>
        int c_FieldCount = 0;
        /// <summary>
        /// The first row
        /// </summary>
        int c_FirstRow = -1;
        /// <summary>
        /// The first column
        /// </summary>
        int c_FirstCol = -1;
        /// <summary>
        /// The last row
        /// </summary>
        int c_LastRow = 0;
        /// <summary>
        /// The last column
        /// </summary>
        int c_LastCol = 0;
        /// <summary>
        /// Shapes
        /// </summary>
        private cyvera.Core.Escher.MSODrawing m_pDrawing;
        /// <summary>
        /// One item per field, created by SetFieldCount. It stays null until then and becomes empty
        /// after Clear.
        /// </summary>
        private XLSAutofilterItem[] m_aAIs;

        public XLSAutofilter(MSODrawing pDrawing)
        {
            this.m_pDrawing = pDrawing;
            this.c_FieldCount = 0;
            this.c_FirstRow = -1;
            this.c_FirstCol = -1;
        }

        public bool Defined
        {
            // FirstRow and FirstCol are 1-based, so the constructor's -1 and any 0 keep this false
            // even when fields exist.
            get { return (c_FieldCount > 0 && c_FirstCol > 0 && c_FirstRow > 0); }
        }

        public int FirstRow
        {
            get { return this.c_FirstRow; }
        }

        public int FieldCount
        {
            get { return c_FieldCount; }
        }

        public int FirstCol { get { return this.c_FirstCol; } }

        public int LastRow { get { return this.c_LastRow; } }

        public int LastCol { get { return this.c_LastCol; } }

        /// <summary>
        /// True when at least one item reports itself active. Undefined filters are never active,
        /// and the item array is not touched in that case.
        /// </summary>
        public bool Active
        {
            get
            {
                bool Active = false;
                if (Defined)
                {
                    for (int i = 0; i < c_FieldCount; i++)
                    {
                        if (m_aAIs[i].Active)
                        {
                            Active = true;
                            break;
                        }
                    }
                }
                return Active;
            }
        }
        /// <summary>
        /// Removes the items' shapes from the drawing only when deleteshape is true. The range
        /// fields keep their values.
        /// </summary>
        internal void Clear(bool deleteshape)
        {
            if (c_FieldCount > 0)
            {
                for (int i = 0; i < c_FieldCount; i++)
                {
                    if (deleteshape && m_aAIs[i].Shape != null)
                        this.m_pDrawing.DeleteShape(m_aAIs[i].Shape);
                    m_aAIs[i] = null;
                }
                this.c_FieldCount = 0;
                this.m_aAIs = new XLSAutofilterItem[0];
            }
        }

        /// <summary>
        /// Converts 0-based coordinates to the 1-based form that Defined checks. Example: (0, 2)
        /// gives FirstRow 1 and FirstCol 3.
        /// </summary>
        private void SetPosition(int nRow, int nCol)
        {
            this.c_FirstRow = nRow + 1;
            this.c_FirstCol = nCol + 1;
        }

        /// <summary>
        /// Replaces every item: the old shapes are deleted, and fresh items are created, one per
        /// field.
        /// </summary>
        internal void SetFieldCount(int nFieldCount)
        {
            this.Clear(true);
            this.c_FieldCount = nFieldCount;
            this.m_aAIs = new XLSAutofilterItem[c_FieldCount];
            for (int i = 0; i < this.c_FieldCount; i++)
                this.m_aAIs[i] = new XLSAutofilterItem();
        }

        internal void SetAutofilterShape(int nRow, int nCol, MSOShapeContainer pShape)
        {
            // When no filter is defined yet, the first shape seen sets the position. Only shapes
            // on that first row are attached to a field.
            if (!Defined)
                this.SetPosition(nRow, nCol);
            if (nRow + 1 == c_FirstRow)
            {
                // The column is made 1-based and offset by FirstCol, so the first filtered
                // column maps to field 0.
                int nIndex = (nCol + 1) - c_FirstCol;
                // Example: FirstCol 3 and nCol 4 give field 2. Columns outside the field range are
                // ignored.
                if (nIndex >= 0 && nIndex < c_FieldCount)
                {
                    // A field holds one shape, so any shape it already has is deleted from the
                    // drawing before the new one is attached.
                    if (m_aAIs[nIndex].Shape != null)
                        this.m_pDrawing.DeleteShape(m_aAIs[nIndex].Shape);
                    m_aAIs[nIndex].Shape = pShape;
                }
            }
        }

        internal Blob GetDataFilterMode(XlFileFormat file_format)
        {
            Blob pData = null;

            if (this.Active)
            {
                // 4-byte blob holding the words 155 and 0, produced only when some field is
                // active.
                pData = new Blob(4);
                pData.AddWord(155);
                pData.AddWord(0);
            }

            return pData;
        }

        internal Blob GetData(XlFileFormat file_format)
        {
            Blob pData = null;
            if (Defined)
            {
                // 6-byte blob holding the words 157 and 2 followed by the field count, produced
                // only when the filter is defined.
                pData = new Blob(6);
                pData.AddWord(157);
                pData.AddWord(2);
                pData.AddWord(c_FieldCount);
            }
            return pData;

        }

        /// <summary>
        /// Each active item writes its own blob and receives its field number i. Blobs that come
        /// back null are skipped. The method returns 1 in every case.
        /// </summary>
        internal int AddAutofilterData(BlobList data_list, XlFileFormat file_format)
        {
            for (int i = 0; i < c_FieldCount; i++)
            {
                if (m_aAIs[i].Active)
                {
                    Blob p = m_aAIs[i].GetData(i, file_format);
                    if (p != null) data_list.Append(p);
                }
            }
            return 1;
        }

        /// <summary>
        /// The arguments are 1-based, because the drawing is given row and column minus one.
        /// Example: Add(1, 2, 10, 4) creates three fields with shapes at row 0 and columns 1, 2 and
        /// 3.
        /// </summary>
        internal void Add(int nRow1, int nCol1, int nRow2, int nCol2)
        {

            if (this.Defined) { this.Clear(true); }

            this.c_FirstRow = nRow1;
            this.c_FirstCol = nCol1;
            this.c_LastRow = nRow2;
            this.c_LastCol = nCol2;

            this.SetFieldCount(nCol2 - nCol1 + 1);
            for (int j = 0; j < c_FieldCount; j++)
            {
                m_aAIs[j].Shape = m_pDrawing.AddAutofilterShape(nRow1 - 1, nCol1 + j - 1);
            }
        }

        internal int ParseAutofilterData(Blob data, ushort size)
        {
            int Res = 1;
            // The record's first word selects the field. A field number at or beyond the field
            // count is ignored, and 1 is returned.
            int nCol = data.GetWord(0);
            if (nCol < c_FieldCount)
                Res = m_aAIs[nCol].ParseData(data, size);
            return Res;
        }



    }
}
