/*
 * Reads and writes worksheet autofilter records in the BIFF binary layout. XLSAutofilter holds the
 * filtered range, one XLSAutofilterItem per column, and the drawing that owns the dropdown-arrow
 * shapes. SetRange or SetFieldCount must run before items are read or written, because they
 * allocate the items array. ReadItem sends each incoming record to the item named by its first
 * word, and that item decodes a flag word, two ten-byte condition blocks and any trailing strings.
 * On output, the filter-mode and info blobs exist only while the filter is active or defined, and
 * WriteItems asks each active item for its record.
 */
using System;
using System.Linq;
using System.Drawing.Imaging;

using cyvera.Core;
using cyvera.Core.Escher;

namespace cyvera.Core {
    /// <summary>
    /// One column's filter criteria: up to two limits, the flag bits packed around them, and an
    /// optional dropdown shape.
    /// </summary>
    public class XLSAutofilterItem {
        // Span of current item
        // 0 only one row is autofilted. Header of autofilt range
        // 1 only one row is autofilted. Content of autofilt range
        // 3 cAutofilterItem contains the record at the end of autofilt range
        private const byte SPAN_EQUALTO0 = 0;
        private const byte SPAN_EQUALTO1 = 1;
        private const byte SPAN_LIMITEND = 3;
        private const byte SPAN_UNREAD = 5;
        private const byte SPAN_ERROR = 7;

        // Data types of a limit
        private const byte DATA_UNREAD0 = 0;
        /// <summary>
        /// These codes are the type byte of a condition block; ReadDoper switches on the same
        /// numbers written as literals.
        /// </summary>
        private const byte DATA_INT = 2;
        private const byte DATA_DBL = 4;
        private const byte DATA_STR = 6;
        private const byte DATA_BOOL = 8;
        private const byte DATA_UNREAD12 = 12;
        private const byte DATA_UNREAD14 = 14;

        private MSOShapeContainer mvarShape;	// Addional drawing information for the item (for dropdown arrow)
        private byte FirstRow;
        private byte mnvarSpan;					// Flags
        /// <summary>
        /// Packed into bits 7 and up of the flag word; ReadData reads it back from there.
        /// </summary>
        private ushort refcAutofilt;			// Index of parent autofilt range
        private XLSAutofilterDOPER Limit1;	// First limit
        private XLSAutofilterDOPER Limit2;	// Second limit

        /// <summary>
        /// Instatiates an AutofilterItem object
        /// </summary>
        public XLSAutofilterItem() {
            mvarShape = null;
            Limit1 = null;
            Limit2 = null;

            this.FirstRow = 0;
            this.mnvarSpan = 0;
            // default
            this.refcAutofilt = 10;
        }

        /// <summary>
        /// Gets the internal Excel representation of the object
        /// </summary>
        /// <param name="index">Index number</param>
        /// <param name="FileFormat">Excel file format version</param>
        /// <returns></returns>
        public Blob GetData(int index, XlFileFormat FileFormat) {
            Blob b;

            ushort rgbT, fAnd, fTop10Top;

            // An inactive item yields null, and WriteItems skips null results.
            if (Active) {
            // The fixed part is 24 bytes: index word, flag word and two ten-byte condition blocks
            // (2 + 2 + 10 + 10).
            int dwCchMergedCchLitStr0_1 = 24; // sizeof
            // String text follows the fixed part: one byte per character for xlExcel5, otherwise a
            // flag byte plus two bytes per character, so "abc" adds 3 or 7.
            if ((Limit1 != null) && (Limit1.DataType == DATA_STR)) {
                string lcs = (string) Limit1.Value;
                // strlen
                if (FileFormat == XlFileFormat.xlExcel5) {
                dwCchMergedCchLitStr0_1 += lcs.Length;
                } else {
                // ansi to uint16
                dwCchMergedCchLitStr0_1 += 1 + lcs.Length * 2;
                }
            }

            if ((Limit2 != null) && (Limit2.DataType == DATA_STR)) {
                string lcs = (string) this.Limit2.Value;
                // strlen
                if (FileFormat == XlFileFormat.xlExcel5) {
                dwCchMergedCchLitStr0_1 += lcs.Length;
                } else {
                // ansi to unit 16
                dwCchMergedCchLitStr0_1 += 1 + (lcs.Length * 2);
                }
            }

            // The extra four bytes hold the record id and the length word written just below.
            b = new Blob(4 + dwCchMergedCchLitStr0_1); // sizeof

            b.AddWord (158); // 09Eh
            b.AddWord (dwCchMergedCchLitStr0_1);
            b.AddWord (index);
            rgbT = 0;
            fAnd = 0;
            fTop10Top = 0;
            // FirstRow sits in the low bits; ReadData keeps only its low two bits.
            rgbT |= this.FirstRow;
            // A limit with sign code 2 sets bit 2 (first limit) or bit 3 (second limit); when both
            // do, rgbT gains 4 | 8 = 12.
            if ((Limit1 != null) && ((Limit1.DataType != 0))) {
            if (Limit1.grbitSgn == 2) {
                fAnd = 1; // operator And
            }
            }

            if ((Limit2 != null) && ((Limit2.DataType != 0))) {
            if (Limit2.grbitSgn == 2) {
                fTop10Top = 1; // operator And
            }
            }

            rgbT |= (ushort) ((fAnd << 2) | (fTop10Top << 3));

            // Span and parent index go into the flag word only for xlExcel97: span from bit 4,
            // parent index masked to bits 7–15. Span 1 with parent 10 gives 16 | 1280 = 1296.
            if (FileFormat == XlFileFormat.xlExcel97) {
            rgbT |= (ushort) (((ushort) this.mnvarSpan) << 4);
            if (this.mnvarSpan != 0) {
                rgbT |= (ushort) ((this.refcAutofilt << 7) & (ushort) 65408); // 0xFF80U
            }
            }

            b.AddWord(rgbT);

            // Both blocks come first and both strings after them, the order in which ReadData
            // consumes them.
            this.WriteDoper(b, this.Limit1);
            this.WriteDoper(b, this.Limit2);

            this.WriteDoperString(b, this.Limit1, FileFormat);
            this.WriteDoperString(b, this.Limit2, FileFormat);
            } else {
            b = null;
            }
            return b;
        }

        /// <summary>
        /// Specifies, if the item is used
        /// </summary>
        public bool Active {
            get {
                // An item counts as used if its span flags are nonzero or its first limit has a
                // nonzero type; the second limit does not count.
                bool lПриЗначении = this.mnvarSpan != 0;
                if (!lПриЗначении && (this.Limit1 != null)) {
                    lПриЗначении = this.Limit1.DataType != 0;
                }
                return lПриЗначении;
            }
        }

        /// <summary>
        /// Gets or sets the shape of the item
        /// </summary>
        public MSOShapeContainer Shape {
            get { return mvarShape; }
            set { mvarShape = value; }
        }

        /// <summary>
        /// Each known type and a null limit write exactly ten bytes: the type byte, the sign byte
        /// and eight bytes of value or padding.
        /// </summary>
        private void WriteDoper(Blob tempMemoryStream, XLSAutofilterDOPER doper) {
            byte nDataType, num2;

            if (doper != null) {
                nDataType = doper.DataType;
                num2 = doper.grbitSgn;

                tempMemoryStream.AddByte(nDataType);
                tempMemoryStream.AddByte(num2);

                switch (nDataType) {
                // not written any data (no DOPER further behind)
                case DATA_UNREAD0:
                case DATA_UNREAD12:
                case DATA_UNREAD14:
                    tempMemoryStream.AddLong(0);
                    tempMemoryStream.AddLong(0);
                    return;

                // value of uint32 (DWORD...)
                case DATA_INT:
                    // The value is unboxed as uint, the type ReadDoper stores for this code.
                    uint unt;
                    unt = (uint) doper.Value;

                    tempMemoryStream.AddLong(unt);
                    tempMemoryStream.AddLong(0);
                    return;

                // BIFF odd specification: ieee double buried in uint64, but not written as as such and no trailing word...
                case DATA_DBL:
                    // The double fills all eight bytes after the type and sign bytes, so no
                    // padding follows.
                    double num3;
                    num3 = (double) doper.Value;

                    tempMemoryStream.AddDouble(num3);
                    return;

                // Only the character count goes here, as one byte at position 6 of the block,
                // where ReadDoper reads it back; the text is written later by WriteDoperString.
                case DATA_STR:
                    string lcs;

                    tempMemoryStream.AddLong(0);
                    lcs = (string) doper.Value;

                    tempMemoryStream.AddByte((byte) lcs.Length);
                    tempMemoryStream.AddWord(0);

                    tempMemoryStream.AddByte(0);
                    return;

                // The boolean goes at position 3 of the block, matching ReadDoper's offset + 2 +
                // 1.
                case DATA_BOOL:
                    tempMemoryStream.AddByte(0);
                    tempMemoryStream.AddByte(Convert.ToByte(doper.Value));

                    tempMemoryStream.AddLong(0);
                    tempMemoryStream.AddWord(0);
                    return;
                }

            } else {
                // A missing limit becomes ten zero bytes, so it reads back with type 0.
                tempMemoryStream.AddLong(0);
                tempMemoryStream.AddLong(0);
                tempMemoryStream.AddWord(0);
            }
        }

        /// <summary>
        /// For xlExcel5 the text is raw single-byte; otherwise a flag byte of 1 precedes UTF-16
        /// text, matching the length that GetData counted.
        /// </summary>
        private void WriteDoperString(Blob pcbt, XLSAutofilterDOPER doper, XlFileFormat fileFormat) {
            if (doper != null && doper.DataType == DATA_STR) {
                string lptsutAutofilterValue;
                lptsutAutofilterValue = (string) doper.Value;
                if (fileFormat == XlFileFormat.xlExcel5) {
                    pcbt.AddAnsiString(lptsutAutofilterValue);
                    return;
                }

                pcbt.AddByte(1);
                pcbt.AddWideString(lptsutAutofilterValue);
            }
        }

        /// <summary>
        /// The blob starts at the index word, so the flag word is at 2, the condition blocks at 4
        /// and 14, and strings from 24 on. Sid 0x0500 selects the single-byte layout with no flag
        /// byte. Returns 1.
        /// </summary>
        internal int ReadData(Blob Blob, ushort sid) {
            ushort dexp;
            uint num2, num3;
            string str;

            int xlsLoadFile = 1;

            dexp = Blob.GetWord(0x2);
            // Bits 0–1 hold FirstRow, bits 4–5 the span, and bits 7–15 the parent index; flag 1296
            // decodes to row 0, span 1, parent 10.
            FirstRow = (byte)(dexp & 3);
            mnvarSpan = (byte)((dexp >> 4) & 3);
            refcAutofilt = (byte)((dexp & 65408) >> 7);
            Limit1 = null;
            Limit2 = null;
            num2 = 4;
            Limit1 = this.ReadDoper(Blob, num2, sid);
            num2 += 10;
            Limit2 = this.ReadDoper(Blob, num2, sid);
            num2 += 10;

            // Before this step Value holds the character count from ReadDoper, and the text
            // replaces it. A count of 3 with flag byte 1 reads 6 bytes and advances num2 by 7.
            if (Limit1.DataType == DATA_STR) {

                // strlen
                num3 = (uint) Limit1.Value;
                if (sid == 0x0500) {
                    str = Blob.GetAnsiString(num2, num3);
                    num2 += num3;
                } else {
            	if (Blob.GetByte(num2) == 1) {
                    //utf16
                    str = Blob.GetWideString(num2 + 1, num3 * 2);
                    num2 += 1 +(num3 * 2);
            	} else {
                    str = Blob.GetAnsiString(num2 + 1, num3);
                    num2 += 1 + num3;
            	}
                }

                Limit1.Value = str;
            }

            // The second string starts where the first ended, or at 24 if the first limit has no
            // string.
            if (Limit2.DataType == DATA_STR) {

                // strlen
                num3 = (uint) Limit2.Value;
                if (sid == 0x0500) {
            	str = (string) Blob.GetAnsiString(num2, num3);
            	num2 += num3;
                } else {
            	if ( Blob.GetByte(num2) == 1) {
					str = Blob.GetWideString(num2 + 1, num3 * 2);
					num2 += 1 + (num3 * 2);
				} else {
					str = Blob.GetAnsiString(num2 + 1, num3);
					num2 += 1 + num3;
				}
                }

                Limit2.Value = str;
            }
            return xlsLoadFile;
        }

        /// <summary>
        /// Reads the type and sign bytes, then the value by type: a 4-byte int or an 8-byte double
        /// at +2, a string's length byte at +6, or a boolean byte at +3; other types keep 0.
        /// </summary>
        private XLSAutofilterDOPER ReadDoper(Blob Blob, uint offset, ushort sid) {
            byte dataType;
            byte grbitSgn;

            object objValue;

            uint num2;
            double num3;
            dataType = Blob.GetByte(offset);
            grbitSgn = Blob.GetByte(offset + ((uint) 1));

            num2 = ((uint) 0);
            objValue = num2;

            switch (dataType) {
                case 0:
                case 12:
                case 14:
                {
            	    num2 = ((uint) 0);
            	    objValue = num2;
            	    break;
                }
                case 2:
            	    num2 = Blob.GetLong(offset + 2);
            	    objValue = num2;
            	    break;

                case 4:
            	    num3 = Blob.GetDouble(offset + 2);
            	    objValue = num3;
            	    break;

                case 6:
            	    num2 = (uint) Blob.GetByte(offset + 2 + ((uint) 4));
            	    objValue = num2;
            	    break;

                case 8:
            	    num2 = (uint) Blob.GetByte(offset + 2 + ((uint) 1));
            	    objValue = num2;
            	    break;
            }

            return new XLSAutofilterDOPER(dataType, grbitSgn, objValue);
        }
    }

    /// <summary>
    /// The filtered range plus one item per column, starting at firstCol.
    /// </summary>
    public class XLSAutofilter {
        private int fieldCount;
        private int firstRow;
        private int firstCol;
        private int lastRow;
        private int lastCol;
        private MSODrawing drawing;
        private XLSAutofilterItem[] items;

        /// <summary>
        /// Instatiates a AutofilterInfo object
        /// </summary>
        /// <param name="adrawing">ADW drawing overlay</param>
        public XLSAutofilter(MSODrawing adrawing) {
            drawing = adrawing;
            fieldCount = 0;
            // An origin of -1 marks the filter as undefined; SetOrigin stores 1-based values, so
            // Defined requires them to be positive.
            firstRow =  -1;
            firstCol =  -1;
        }

        /// <summary>
        /// Checks, if the autofilter is available
        /// </summary>
        public bool Defined {
            get {
                // For example, SetShape with row 0 and column 0 on an undefined filter sets both
                // origins to 1, so the filter becomes defined once fieldCount is above zero.
                return ((fieldCount > 0) && (firstCol > 0) && (firstRow > 0));
            }
        }

        /// <summary>
        /// Gets the first filtered row
        /// </summary>
        public int FirstRow {
            get {
                return firstRow;
            }
        }

        /// <summary>
        /// Gets the count of filtered columns
        /// </summary>
        public int FieldCount {
            get {
                return fieldCount;
            }
        }

        /// <summary>
        /// Gets the first filtered columns
        /// </summary>
        public int FirstCol {
            get {
                return firstCol;
            }
        }

        /// <summary>
        /// Gets the last filtered row
        /// </summary>
        public int LastRow {
            get {
                return lastRow;
            }
        }

        /// <summary>
        /// Gets the last filtered column
        /// </summary>
        public int LastCol {
            get {
                return lastCol;
            }
        }

        /// <summary>
        /// Gets the state of the autofilter (if it is active)
        /// </summary>
        public bool Active {
            // True only when the filter is defined and at least one item reports Active.
            get {
                bool defined = false;
                if (this.Defined == true) {
                    for (int i = 0; i < this.fieldCount; i++) {
                        if (this.items[i].Active == true) {
                            defined = true;
                            break;
                        }
                    }
                }
                return defined;
            }
        }

        /// <summary>
        /// When eraseShapes is set, each item's shape is removed from the drawing before the slot
        /// is dropped, so an empty array remains.
        /// </summary>
        internal void Clear(bool eraseShapes) {
            if (this.fieldCount > 0) {
                for (int i = 0; i < this.fieldCount; i++) {
                    if (eraseShapes && (items[i].Shape != null)) {
                        drawing.RemoveShape(items[i].Shape);
                    }

                    items[i] = null;
                }

                this.fieldCount = 0;
                items = new XLSAutofilterItem[0];
            }
        }

        private void SetOrigin(int row, int column) {
            firstRow = row + 1;
            firstCol = column + 1;
        }

        /// <summary>
        /// Clearing with shape removal comes first, so shapes of the previous items leave the
        /// drawing before the fresh, empty items replace them.
        /// </summary>
        internal void SetFieldCount(int fieldCount) {
            Clear(true);
            this.fieldCount = fieldCount;
            items = new XLSAutofilterItem[this.fieldCount];
            for (int i = 0; i < this.fieldCount; i++) {
                items[i] = new XLSAutofilterItem();
            }
        }

        /// <summary>
        /// Row and column are 0-based. Only the header row is accepted; with firstCol 3, column 4
        /// maps to item 2. Out-of-range columns are ignored, and any earlier shape for the slot is
        /// removed from the drawing.
        /// </summary>
        internal void SetShape(int row, int column, MSOShapeContainer shape) {
            if (!Defined) {
                SetOrigin(row, column);
            }
            if (row + 1 == firstRow) {
                int item = ((column + 1) - firstCol);
                if ((item >= 0) && (item < fieldCount)) {
                    if (items[item].Shape != null) {
                        drawing.RemoveShape(items[item].Shape);
                    }

                    items[item].Shape = shape;
                }
            }
        }

        /// <summary>
        /// Record 0x9B with an empty body, emitted only while some item is active.
        /// </summary>
        internal Blob GetFilterModeData(XlFileFormat FileFormat) {
            Blob p = null;
            if (this.Active) {
            p = new Blob(4);
            p.AddWord(0x9B);
            p.AddWord(0);
        }

            return p;
        }

        /// <summary>
        /// Record 0x9D with a two-byte body that holds the number of filtered columns.
        /// </summary>
        internal Blob GetAutofilterInfoData(XlFileFormat FileFormat) {
            Blob p = null;
            if (this.Defined) {
            p = new Blob(6);
            p.AddWord(0x09D);
            p.AddWord(2);
            p.AddWord(this.fieldCount);
            }

            return p;
        }

        /// <summary>
        /// Items keep their own column index in the record; the return value is always 1.
        /// </summary>
        internal int WriteItems(BlobList namesTable, XlFileFormat FileFormat) {
            for (int i = 0; i < this.fieldCount; i++) {
                if (this.items[i].Active) {
                    Blob p = items[i].GetData(i, FileFormat);
                    if (p != null) {
                        namesTable.Append(p);
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Unlike SetOrigin, these coordinates are stored as given. The field count is the
        /// inclusive column span, so columns 2 to 5 give 4 items.
        /// </summary>
        internal void SetRange(int rowCellFirst, int colCellFirst, int rowCellLast, int colCellLast) {
            if (this.Defined) {
            this.Clear(true);
            }

            this.firstRow = rowCellFirst;
            this.firstCol = colCellFirst;
            this.lastRow = rowCellLast;
            this.lastCol = colCellLast;

            this.SetFieldCount((colCellLast - colCellFirst) + 1);

            for (int i = 0; i < this.fieldCount; i++) {
                // Subtracting 1 turns the stored coordinates back into the 0-based cells the
                // drawing is asked about.
                items[i].Shape = this.drawing.GetAutofilterShape(rowCellFirst - 1, (colCellFirst + i) - 1);
            }
        }

        /// <summary>
        /// The first word selects the item; an index at or beyond fieldCount is skipped and 1 is
        /// returned.
        /// </summary>
        internal int ReadItem(Blob Blob, ushort sid) {
            int Damager = 1;

            int index = Blob.GetWord(0);
            if (index < this.fieldCount) {
            Damager = items[index].ReadData(Blob, sid);
            }

            return Damager;
        }
    }
    
}
