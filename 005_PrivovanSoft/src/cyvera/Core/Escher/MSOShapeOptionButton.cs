/*
 * Represents an option-button control shape. ParseObj reads its OBJ record sub-records and keeps
 * the thunk value, the selection index and scroll value, and the linked-cell and list-fill
 * formulas. Store writes the base shape first, then rebuilds the OBJ record from those fields.
 * After that it writes an empty 0x00EC record and an empty 0xF00D header, and finally the text
 * runs that ParseTXO loaded. Flush is called between these parts.
 */
using System;
using cyvera.Core.Escher;
using cyvera.Formula;
using cyvera.Core;

namespace cyvera.Core.Escher
{
    public class MSOShapeOptionButton : MSOShapeHostControl
    {
        private TXORuns txoruns;
        private uint FThunkData;
        private uint FSelectionIdx;
        private uint FScrollValue;
        private CompiledFormula FCFLinkedCell;
        private CompiledFormula FCFListFillRange;

        public MSOShapeOptionButton(MSOShapeHostControl hostcontrol)
            : base((MSOShapeContainer)hostcontrol)
        {
            // txoruns takes FDocument, which is why it is created in the body, after the base
            // constructor has run.
            txoruns = new TXORuns(FDocument);
            FCFLinkedCell = null;
            FCFListFillRange = null;
        }

        public int ParseTXO(BlobList datalist, bool ADecrypt)
        {
            return txoruns.Parse(datalist, ADecrypt);
        }

        public override int ParseObj(Blob data)
        {
            int Result = 0;
            int DataLength, I, J;
            UInt16 FieldType;
            bool FEnd;
            int FLen;
            DataLength = (int)data.DataLength;
            I = 0;
            Result = 1;
            FEnd = false;
            // Each sub-record has a 2-byte type and a 2-byte length. The loop needs at least those
            // 4 bytes left, and it stops on type 0.
            while (((DataLength - I) >= 4) && !FEnd)
            {
                FieldType = data.GetWord(I);
                I += 2;
                FLen = data.GetWord(I);
                I += 2;
                switch (FieldType)
                {
                    case 0:
                        FEnd = true;
                        break;
                    case 17:
                        FThunkData = data.GetLong((uint)I);
                        break;
                    case 18:
                        FSelectionIdx = data.GetLong((uint)I);
                        FScrollValue = data.GetLong((uint)(I + 4));
                        break;
                    case 4:
                        // The formula bytes start 6 bytes into the sub-record body, after a length
                        // word and 4 further bytes. StoreObj writes the same layout. Only the low
                        // byte of the length word is used as the formula length.
                        J = I + 6;
                        UInt16 iFmlalen = data.GetByte(I);
                        
                        FCFLinkedCell = FDocument.formulaengine.Load(data, ref J, iFmlalen, 1536);
                        break;
                    case 20:
                        J = I + 6;
                        UInt16 iFmlalen1 = data.GetByte(I);
                        FCFListFillRange = FDocument.formulaengine.Load(data, ref J, iFmlalen1, 1536);
                        break;
                    default:
                        break;
                }
                // The position is advanced by the declared length whatever the type, so unknown
                // sub-records are skipped.
                I += FLen;
            }
            return Result;
        }

        private int StoreObj(Blob a, UInt16 AObjectType, UInt16 FObjectID, UInt16 FFlags)
        {
            int Result = 0;
            int FLen;
            Blob FLinkedCellData = null;
            int FLinkedCellLen = 0;
            Blob FMultiSelectionCellData = null;
            int FMultiSelectionCellLen = 0;
            // 26 covers the 4-byte header and 18-byte body of the type-21 sub-record, plus the
            // 4-byte terminating type-0 sub-record.
            FLen = 26;
            if (FThunkData != 0)
                FLen += 8;
            // The type-18 sub-record is always written: a 4-byte header plus two 4-byte values.
            FLen += 12;
            if (FCFLinkedCell != null)
            {
                FLinkedCellData = FDocument.formulaengine.GetFormulaData(XlFileFormat.xlExcel97, FCFLinkedCell, 0, 0, 0, 0);
                if (FLinkedCellData != null)
                {
                    // The first 2 bytes of the formula data are left out. The rest is copied after
                    // a length word and a zero long.
                    FLinkedCellLen = (int)FLinkedCellData.DataLength - 2;
                    FLen += 4 + FLinkedCellLen + 2 + 4;
                    // The body is padded to an even length. For example, 9 bytes of formula data
                    // give a length of 7, a body of 13, a padded body of 14, and 18 bytes added to
                    // FLen.
                    if (((FLinkedCellLen + 2 + 4) & 1) == 1)
                        FLen += 1;
                }
            }
            if (FCFListFillRange != null)
            {
                FMultiSelectionCellData = FDocument.formulaengine.GetFormulaData(XlFileFormat.xlExcel97, FCFListFillRange, 0, 0, 0, 0);
                if (FMultiSelectionCellData != null)
                {
                    FMultiSelectionCellLen = (int)FMultiSelectionCellData.DataLength - 2;
                    FLen += 4 + FMultiSelectionCellLen + 2 + 4;
                    if (((FMultiSelectionCellLen + 2 + 4) & 1) == 1)
                        FLen += 1;
                }
            }
            a.AddWord(93);
            a.AddWord(FLen);
            a.AddWord(21);
            a.AddWord(18); // Len of CMO structure
            a.AddWord((UInt16)AObjectType);
            a.AddWord((UInt16)FObjectID);
            a.AddWord((UInt16)FFlags);
            // Object type, id and flags take 6 bytes of the 18-byte body; these 12 zero bytes fill
            // the rest.
            for (int B = 0; B <= 11; B++)
                a.AddByte(0);
            if (FLinkedCellLen > 0)
            {
                UInt16 FRecLen = (UInt16)(FLinkedCellLen + 2 + 4);
                if (((FRecLen & 1) == 1))
                    FRecLen += 1;
                a.AddWord(4); // cell link
                a.AddWord(FRecLen);
                a.AddWord((UInt16)FLinkedCellLen);
                a.AddLong(0);
                a.CopyData(FLinkedCellData, 2, (uint)FLinkedCellLen);
                // A pad byte is written only when the length was rounded up to even, matching the
                // size computed above.
                if (FRecLen != (UInt16)(FLinkedCellLen + 2 + 4))
                {
                    a.AddByte(0);
                }
            }
            if (FMultiSelectionCellLen > 0)
            {
                UInt16 FRecLen = (UInt16)(FMultiSelectionCellLen + 2 + 4);
                if (((FRecLen & 1) == 1))
                    FRecLen += 1;
                a.AddWord(20); // Range
                a.AddWord(FRecLen);
                a.AddWord((UInt16)FMultiSelectionCellLen);
                a.AddLong(0);
                a.CopyData(FMultiSelectionCellData, 2, (uint)FMultiSelectionCellLen);
                if (FRecLen != (UInt16)(FMultiSelectionCellLen + 2 + 4))
                {
                    a.AddByte(0);
                }
            }
            if (FThunkData != 0)
            {
                a.AddWord(17);
                a.AddWord(4);
                a.AddLong((uint)FThunkData);
            }
            a.AddWord(18);
            a.AddWord(8); // sizeOptionData
            a.AddLong(FSelectionIdx);
            a.AddLong(FScrollValue);
            // The terminating sub-record: type 0 with length 0.
            a.AddWord(0);
            a.AddWord(0);
            Result = 1;
            return Result;
        }

        public override int GetDgSize()
        {
            int Result = 0;
            Result = base.GetDgSize();
            // Adds 8, the size of the 0xF00D header that Store writes, and only when the base
            // reports a non-zero size.
            if (Result > 0)
                Result += 8;
            return Result;
        }

        public override int Store(Blob data, BlobList datalist, bool AEncrypt)
        {
            int Result = 0;
            // The base result is what is returned. StoreObj's result is not used.
            Result = base.Store(data, datalist, AEncrypt);
            Flush(data, datalist);
            StoreObj(data, (UInt16)this.ObjectType, ObjectID, ObjectOptions);
            Flush(data, datalist);
            data.AddWord(0x00EC);
            data.AddWord(0);
            MSOHeader.AddHeader(data, 0, 0, 0xF00D, 0);
            Flush(data, datalist);
            txoruns.Store(data, datalist, AEncrypt);
            return Result;
        }
    }
}
