/*
 * Reads and writes a command-button host control that keeps an optional macro formula next to its
 * text runs. ParseObj walks the sub-records of an object record and loads the formula through the
 * drawing's formula engine. WriteObjRecord turns the formula back into Excel 97 bytes and sizes
 * the record around them. Store writes the base shape, the object record, a drawing fragment and
 * the text runs in that order, calling Flush after each part.
 */
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    internal class MSOShapeCommandButton : MSOShapeHostControl
    {
        private TXORuns _textRuns;

        private CompiledFormula _macroFormula;

        public MSOShapeCommandButton(MSOShapeHostControl control)
            : base((MSOShapeContainer)control)
        {
            _textRuns = new TXORuns(_drawing);
            // Null means there is no macro, and WriteObjRecord then writes a record with the fixed
            // length 26.
            _macroFormula = null;
        }

        public int ParseTXO(BlobList list, bool flag)
        {
            return _textRuns.Parse(list, flag);
        }

        public override int ParseObj(Blob data)
        {
            int offset;
            ushort subRecordType;
            bool done;
            int length = (int)data.DataLength;
            offset = 0;
            int result = 1;
            done = false;
            // Each sub-record starts with a 2-byte type and a 2-byte size. The loop stops at a
            // type 0 entry or when fewer than 4 bytes remain, and types other than 4 are skipped
            // by their size.
            while (length - offset >= 4 && !done)
            {
                subRecordType = data.GetWord(offset);
                offset += 2;
                ushort subRecordSize = data.GetWord(offset);
                offset += 2;
                switch (subRecordType)
                {
                    case 4:
                        int formulaSize;
                        // The formula length is the first byte of the sub-record data, and the
                        // formula itself starts six bytes in.
                        int formulaOffset = offset + 6;
                        formulaSize = data.GetByte(offset);
                        _macroFormula = _drawing.formulaengine.Load(data, ref formulaOffset, formulaSize, 1536);
                        break;
                    case 0:
                        done = true;
                        break;
                    case 21:
                        break;
                }
                // The offset has already moved past the 4-byte header, so it grows even when the
                // size is zero and the loop always ends.
                offset += subRecordSize;
            }
            return result;
        }

        private int WriteObjRecord(Blob data, ushort objectType, ushort objectId, ushort options)
        {
            int formulaLength;
            int recordLength = 26;
            ushort subRecordSize;
            Blob formulaData = null;
            formulaLength = 0;
            if (_macroFormula != null)
            {
                formulaData = _drawing.formulaengine.GetFormulaData(XlFileFormat.xlExcel97, _macroFormula, 0, 0, 0, 0);
                if (formulaData != null)
                {
                    // The first two bytes of the formula data are left out, and CopyData below
                    // matches this by starting at offset 2. Example: 9 bytes of data give
                    // formulaLength 7, a body of 7 + 6 = 13 rounded up to 14, and recordLength 26
                    // + 4 + 13 + 1 = 44.
                    formulaLength = (int)formulaData.DataLength - 2;
                    recordLength += 4 + formulaLength + 2 + 4;
                    if ((formulaLength + 2 + 4 & 1) == 1)
                    {
                        recordLength++;
                    }
                }
            }
            data.AddWord(93);
            data.AddWord(recordLength);
            data.AddWord(21);
            data.AddWord(18);
            data.AddWord(ObjectType);
            data.AddWord(ObjectID);
            data.AddWord(options);
            for (int i = 0; i <= 11; i++)
            {
                data.AddByte(0);
            }
            if (formulaLength > 0)
            {
                subRecordSize = (ushort)(formulaLength + 2 + 4);
                if ((subRecordSize & 1) == 1)
                {
                    subRecordSize++;
                }
                data.AddWord(4);
                data.AddWord(subRecordSize);
                data.AddWord(formulaLength);
                data.AddLong(0);
                data.CopyData(formulaData, 2u, (uint)formulaLength);
                // A pad byte is written only when the size was rounded up to an even number.
                if (subRecordSize != formulaLength + 2 + 4)
                {
                    data.AddByte(0);
                }
            }
            data.AddWord(0);
            data.AddWord(0);
            return 1;
        }

        public override int GetDgSize()
        {
            int size = base.GetDgSize();
            if (size > 0)
            {
                size += 8;
            }
            return size;
        }

        public override int Store(Blob data, BlobList list, bool flag)
        {
            int result = base.Store(data, list, flag);
            Flush(data, list);
            WriteObjRecord(data, (ushort)ObjectType, ObjectID, ObjectOptions);
            Flush(data, list);
            data.AddWord(236);
            data.AddWord(0);
            MSOHeader.AddHeader(data, 0, 0, 61453, 0u);
            Flush(data, list);
            _textRuns.Store(data, list, flag);
            return result;
        }
    }
}
