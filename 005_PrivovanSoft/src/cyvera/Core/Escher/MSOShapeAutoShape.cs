/*
 * Turns an AutoShape's OBJ record into shape state and writes it back. ParseObj walks the record's
 * sub-records and keeps only the macro formula, which WriteFtCmo later re-encodes. ParseTXO
 * creates the text runs on first use. Store emits the base shape, then the object record, then,
 * only when text runs exist, a drawing block followed by the runs. GetDgSize follows the same txo
 * condition, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    /// <summary>
    /// Represents the main AutoShape class of MSODF.
    /// </summary>
    public class MSOShapeAutoShape : MSOShapeContainer
    {
        /// <summary>
        /// List of representations of text in the shape.
        /// </summary>
        private TXORuns txo = null;
        /// <summary>
        /// Compiled macro formula taken from sub-record 0x0004 in ParseObj; when null, WriteFtCmo
        /// writes no macro sub-record.
        /// </summary>
        private CompiledFormula _macroST;
        
        /// <summary>
        /// Construct new AutoShape record.
        /// </summary>
        public MSOShapeAutoShape(MSODrawing adrawing, byte aver, ushort ashapetype, uint apersistent)
            : base(adrawing, aver, ashapetype, apersistent)
        {
        }

        /// <summary>
        /// Construct Autoshape from blob stream.
        /// </summary>
        public MSOShapeAutoShape(MSODrawing adrawing, MSOHeader header, Blob shapedata)
            : base(adrawing, header, shapedata)
        {
        }
        #region ParseTXO(BlobList datalist, bool ADecrypt)
        /// <summary>
        /// Parse TXO from list of blobs.
        /// </summary>
        /// <param name="datalist">List of blobs.</param>
        /// <param name="ADecrypt">Need decrypt? (Obsolete parameter)</param>
        public int ParseTXO(BlobList datalist, bool ADecrypt)
        {
            // Created lazily, so a shape whose text is never parsed keeps txo null and Store skips
            // the text block.
            if (txo==null)
                txo = new TXORuns(worksheet);
            return txo.Parse(datalist, ADecrypt);
        }
        #endregion

        #region ParseObj(Blob data)
        /// <summary>
        /// Parse OBJ Biff8 record.
        /// </summary>
        /// <param name="data">Input blob.</param>
        public override int ParseObj(Blob data)
        {
            base.ParseObj(data);

            // Each sub-record is a 2-byte code and a 2-byte size followed by size bytes; the loop
            // stops when fewer than 4 bytes remain, so a trailing fragment is ignored.
            int len = (int)data.DataLength;

            int ptr = 0;
            int ret = 1;
            bool done = false;
            while (len - ptr >= 4 && !done)
            {

                ushort ftCmoCode = data.GetWord(ptr);
                ptr += 2;
                ushort ftCmoSize = data.GetWord(ptr);
                ptr += 2;
                switch (ftCmoCode)
                {
                    // A zero code ends the list even if bytes remain.
                    case 0x0000:
                        done = true;
                        break;
                    case 0x0004:
                        // The formula's token data starts 6 bytes past the sub-record header: the
                        // cce count field and 4 more bytes are skipped, matching the layout
                        // WriteFtCmo writes.
                        int formataddr = ptr + 6;
                        byte cce = data.GetByte(ptr);
                        _macroST = worksheet.formulaengine.Load(data,
                            ref formataddr, cce, 1536);
                        break;
                    case 0x0015:
                        break;
                    default:
                        break;
                }
                // Advancing by the declared size skips unknown codes such as 0x0015 without
                // reading their contents.
                ptr += ftCmoSize;
            }

            // The result is always 1.
            return ret;
        }
        #endregion
        #region WriteFtCmo(Blob a, ushort type, ushort id, ushort options)
        private int WriteFtCmo(Blob a, ushort type, ushort id, ushort options)
        {
            // The 26 bytes are the fixed body: two words, then type, id and options (6 bytes), 12
            // zero bytes and two closing words.
            int length = 26;
            Blob cf = null;
            int cce = 0;
            if (_macroST != null)
            {
                cf = worksheet.formulaengine.GetFormulaData(
                    XlFileFormat.xlExcel97, this._macroST, 0, 0, 0, 0);
                if (cf != null)
                {
                    // CopyData below skips the first two bytes of cf, so the token count is its
                    // length minus 2.
                    cce = (int)cf.DataLength - 2;
                    length += 4 + cce + 2 + 4;
                    // Example: a 9-byte cf gives cce 7 and a macro sub-record of 4+7+2+4 = 17.
                    // Because 13 is odd, a pad byte is added, making length 44.
                    if (((cce + 2 + 4) & 1) == 1) length += 1;
                }
            }

            a.AddWord((ushort)Biff8RecordType.mso_drawingobject);
            a.AddWord((ushort)(length));
            a.AddWord(21);
            a.AddWord(18);
            a.AddWord((ushort)this.ObjectType);
            a.AddWord(ObjectID);
            a.AddWord(options);
            for (long i = 0; i <= 11; i++)
            {
                a.AddByte(0);
            }

            if (cce > 0)
            {
                // Body size of the macro sub-record: the cce word, 4 zero bytes and the tokens,
                // padded to even. The same value is added to length above, so the two calculations
                // must agree.
                ushort len = (ushort)(cce + 2 + 4);
                // Align;
                if (((len) & 1) == 1) len++;
                a.AddWord(0x0004);
                a.AddWord(len);

                a.AddWord((ushort)cce);
                a.AddLong(0);

                a.CopyData(cf, 2, (uint)cce);

                // Writes the pad byte only when the alignment above bumped len.
                if ((len) != (cce + 2 + 4)) a.AddByte(0);
                
            }


            // These two zero words close the sub-record list; ParseObj treats a zero code as the
            // end.
            a.AddWord(0);
            a.AddWord(0);

            return 1;
        }
        #endregion

        #region GetDgSize()
        /// <summary>
        /// Calculates MSODF data size for the current MSOShapeAutoShap.
        /// </summary>
        /// <returns>Size.</returns>
        public override int GetDgSize()
        {
            int size = base.GetDgSize();
            // The extra 8 is counted only when base size is nonzero and txo exists, the same
            // condition Store uses to write the text block.
            if (txo != null && size > 0) size += 8;
            return size;
        }
        #endregion
        #region Store(Blob data, BlobList datalist)
        /// <summary>
        /// Save MSODF data to blob data.
        /// </summary>
        /// <param name="data">Output blob.</param>
        /// <param name="datalist">List of blobs.</param>
        /// <returns>OK.</returns>
        public override int Store(Blob data, BlobList datalist, bool AEncrypt)
        {
            int res = base.Store(data, datalist, AEncrypt);

            // Flushing before and after the object record keeps it in a separate blob from the
            // drawing data on either side.
            Flush(data, datalist);
            // Clear Flush
            WriteFtCmo(data, (ushort)this.ObjectType, ObjectID, this.ObjectOptions);
            // FtCmo record
            Flush(data, datalist);

            // Without text runs, no drawing block or TXO follows the object record.
            if (txo == null)
                return res;

            data.AddWord((UInt16)0xEC);
            data.AddWord(0);
            MSOHeader.AddHeader(data, 0x00, 0x00, 0xF00D, 0);
            

            Flush(data, datalist);

            // Если есть ссылки на текст, то сохраняем их в data
            txo.Store(data, datalist, AEncrypt);
            return res;
        }
        #endregion
    }
}
