/*
 * Reads and writes an option-button drawing object. ParseObj walks a chain of id/length subrecords
 * into plain fields and two compiled formulas, and DoStoreObj writes those same values back as one
 * 0x005D record. Store writes the base shape data, then that record, then a 0x00EC record with an
 * 0xF00D header, and last the text runs, calling Flush between the parts. The text runs are filled
 * only through ParseTXO, apart from the object subrecords.
 */
using cyvera.Core;
using cyvera.Core.Excel;
using cyvera.Core.Table;
using cyvera.Formula;

namespace cyvera.Core.Escher
{
    /// <summary>
    /// 基于MSOShapeHostControl的选项按钮形状类,用于解析和保存选项按钮对象。
    /// </summary>

    internal class MSOShapeOptionButton : MSOShapeHostControl
    {
        /// <summary>
        /// 运行样式
        /// </summary>
        TXORuns textRuns;

        /// <summary>
        /// Payload of subrecord 0x0011; DoStoreObj writes that subrecord only when this value is
        /// nonzero.
        /// </summary>
        uint radioButtonData;

        /// <summary>
        /// First uint of subrecord 0x0012, which DoStoreObj always writes back together with
        /// checkBoxData2.
        /// </summary>
        uint checkBoxData1;

        uint checkBoxData2;

        /// <summary>
        /// Formula from subrecord 0x0004; it stays null unless parsed, and while it is null no
        /// 0x0004 subrecord is written.
        /// </summary>
        CompiledFormula macroFormula;

        /// <summary>
        /// Formula from subrecord 0x0014; while it is null no 0x0014 subrecord is written.
        /// </summary>
        CompiledFormula linkedCellFormula;

        public MSOShapeOptionButton(MSOShapeHostControl parentContainer) : base(parentContainer)
        {
            // The text runs use the same _drawing as this shape.
            textRuns = new TXORuns(this._drawing);
            macroFormula = null;
            linkedCellFormula = null;
        }

        public int ParseTXO(BlobList bl, bool biff8)
        {
            return this.textRuns.Parse(bl, biff8);
        }

        public override int ParseObj(Blob blb)
        {
            int i, iFmlaLen;
            ushort id;
            bool finish;
            int lDataLength = (int)blb.DataLength;

            i = 0;
            int result = 1;
            finish = false;
            // Each subrecord is a 2-byte id, a 2-byte length and that many data bytes. The loop
            // stops at id 0 or when fewer than 4 bytes remain, and it skips unknown ids by their
            // length.
            while ((lDataLength - i >= 4) && !finish)
            {
                id = blb.GetWord(i);
                i += 2;
                ushort ft = blb.GetWord(i);
                i += 2;
                switch (id)
                {
                    case 0x0000:
                        finish = true;
                        break;
                    case 0x0011:
                        this.radioButtonData = blb.GetLong((uint)i);
                        break;
                    case 0x0012:
                        this.checkBoxData1 = blb.GetLong((uint)i);
                        this.checkBoxData2 = blb.GetLong((uint)(i + 4));
                        break;
                    case 0x0004:
                        int curpos;
                        // The formula size is the low byte of the size word at i. The tokens start
                        // 6 bytes in, after that word and four more bytes, which is the layout
                        // DoStoreObj writes.
                        curpos = i + 6;
                        iFmlaLen = (int)blb.GetByte(i);
                        macroFormula = this._drawing.formulaengine.Load(blb, ref curpos, iFmlaLen, 1536);
                        break;
                    case 0x0014:
                        curpos = i + 6;
                        iFmlaLen = (int)blb.GetByte(i);
                        linkedCellFormula = this._drawing.formulaengine.Load(blb, ref curpos, iFmlaLen, 1536);
                        break;
                    case 0x0013:
                        break;
                    case 0x0015:
                        break;
                }
                i += ft;
            }
            return result;
        }

        private int DoStoreObj(Blob blb, ushort idOT, ushort idObj, ushort productOptions)
        {
            // 26 covers the 0x0015 subrecord (4 header bytes plus 18 data bytes) and the 4-byte
            // terminator. 8 is the 0x0011 header and its uint, and 12 is the 0x0012 header and its
            // two uints.
            int FtObjLength = 26;
            if (this.radioButtonData != 0)
            {
                FtObjLength += 8;
            }
            FtObjLength += 12;
            int i, iFmlaLen;
            ushort iSaveLen;
            Blob fmltbloblinked;
            i = 0;
            fmltbloblinked = null;
            if (this.macroFormula != null)
            {
                fmltbloblinked = this._drawing.formulaengine.GetFormulaData(XlFileFormat.xlExcel97, this.macroFormula, 0, 0, 0, 0);
                if (fmltbloblinked != null)
                {
                    // The first two bytes of the formula data are skipped. The subrecord holds 4
                    // header bytes, a size word, four zero bytes and the tokens, padded to an even
                    // length. For example, 5 token bytes give 5+2+4=11, padded to 12, so the total
                    // grows by 16.
                    i = (int)fmltbloblinked.DataLength - 0x02;
                    FtObjLength += 4 + i + 2 + 4;
                    if ((i + 2 + 4 & 0x01) == 1)
                        FtObjLength++;
                }
            }
            Blob fmltblobrange;
            fmltblobrange = null;
            iFmlaLen = 0;
            if (this.linkedCellFormula != null)
            {
                fmltblobrange = this._drawing.formulaengine.GetFormulaData(XlFileFormat.xlExcel97, this.linkedCellFormula, 0, 0, 0, 0);
                if (fmltblobrange != null)
                {
                    iFmlaLen = (int)fmltblobrange.DataLength - 0x02;
                    FtObjLength += 4 + iFmlaLen + 2 + 4;
                    if ((iFmlaLen + 2 + 4 & 0x01) == 1)
                        FtObjLength++;
                }
            }
            // Writes record 0x005D with the total length, then the 0x0015 subrecord, whose type,
            // id, options and 12 zero bytes make up its 18 bytes.
            blb.AddWord(0x005D);
            blb.AddWord(FtObjLength);
            blb.AddWord(0x0015);
            blb.AddWord(0x0012);
            blb.AddWord(idOT);
            blb.AddWord(idObj);
            blb.AddWord(productOptions);
            for (int k = 0; k <= 11; k++)
                blb.AddByte(0);
            if (i > 0)
            {
                iSaveLen = (ushort)(i + 2 + 4);
                if ((iSaveLen & 0x01) == 1)
                    iSaveLen++;
                blb.AddWord(0x0004);
                blb.AddWord(iSaveLen);
                blb.AddWord(i);
                blb.AddLong(0);
                blb.CopyData(fmltbloblinked, 0x02, (uint)i);
                // When the length was odd, one zero byte is added so the bytes written match
                // iSaveLen.
                if (iSaveLen != i + 2 + 4)
                {
                    blb.AddByte(0x00);
                }
            }
            if (iFmlaLen > 0)
            {
                iSaveLen = (ushort)(iFmlaLen + 2 + 4);
                if ((iSaveLen & 0x01) == 1)
                    iSaveLen++;
                blb.AddWord(0x0014);
                blb.AddWord(iSaveLen);
                blb.AddWord(iFmlaLen);
                blb.AddLong(0);
                blb.CopyData(fmltblobrange, 0x02, (uint)iFmlaLen);
                if (iSaveLen != iFmlaLen + 2 + 4)
                {
                    blb.AddByte(0x00);
                }
            }
            if (this.radioButtonData != 0)
            {
                blb.AddWord(0x0011);
                blb.AddWord(0x0004);
                blb.AddLong(this.radioButtonData);
            }
            blb.AddWord(0x0012);
            blb.AddWord(0x0008);
            blb.AddLong(this.checkBoxData1);
            blb.AddLong(this.checkBoxData2);
            // Id 0 with length 0 ends the subrecord chain, and ParseObj stops reading at this
            // point.
            blb.AddWord(0x0000);
            blb.AddWord(0x0000);
            return 1;
        }

        public override int GetDgSize()
        {
            int result = base.GetDgSize();
            // 8 bytes are added only when the base shape reports a positive size.
            if (result > 0)
                result = result + 8;
            return result;
        }

        public override int Store(Blob blb, BlobList blblst, bool isStorePic)
        {
            int result = base.Store(blb, blblst, isStorePic);
            this.Flush(blb, blblst);
            this.DoStoreObj(blb, (ushort)this.ObjectType, this.ObjectID, this.ObjectOptions);
            this.Flush(blb, blblst);
            // Record 0x00EC with no data, followed by an 0xF00D drawing header, comes between the
            // object record and the text run data.
            blb.AddWord(0x00EC);
            blb.AddWord(0x0000);
            MSOHeader.AddHeader(blb, 0, 0, 0xF00D, 0);
            this.Flush(blb, blblst);
            textRuns.Store(blb, blblst, isStorePic);
            return result;
        }
    }
}
