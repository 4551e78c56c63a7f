/*
 * Holds one conditional-format rule: condition type, comparison operator, option flags, up to two
 * compiled formulas and a raw block of formatting bytes. Parse reads a rule body and Store writes
 * it back as a full record. The flags fix how many formatting bytes exist, so both directions
 * agree on the layout, and the formula engine converts between compiled formulas and their stored
 * bytes.
 */
using System;
using cyvera.Formula;

namespace cyvera.Core
{
    internal class TCondFormatRule
    {
        private UInt16 conditionType;
        private UInt16 comparisonOperator;
        private UInt32 optionFlags;
        private CompiledFormula formula1;
        private CompiledFormula formula2;
        private Blob formatBlocks;

        internal TCondFormatRule()
        {
            formatBlocks = null;
        }

        /// <summary>
        /// Sums the sizes of the formatting blocks whose flag bits are set; for example, flags with
        /// 0x08000000 and 0x40000000 give 8 + 2 = 10 bytes.
        /// </summary>
        private int GetFormatBlocksLength(UInt32 mask)
        {
            int nLen = 0;
            if ((mask & 0x04000000) > 0) nLen += 118;
            if ((mask & 0x08000000) > 0) nLen += 8;
            if ((mask & 0x10000000) > 0) nLen += 8;
            if ((mask & 0x20000000) > 0) nLen += 4;
            if ((mask & 0x40000000) > 0) nLen += 2;
            return nLen;
        }

        /// <summary>
        /// Record layout is a 2-byte id, a length word (total minus 4), type and operator bytes,
        /// the two formula sizes, 4-byte flags, a zero word, then format blocks and formula bytes.
        /// The first 2 bytes of each GetFormulaData blob are left out, hence the -2 and the copy
        /// offset of 2. Example: 10 block bytes and formulas of 7 and 0 bytes give 16 + 10 + 7 = 33
        /// bytes with a length word of 29, and 33 is returned.
        /// </summary>
        internal int Store(XlFileFormat ff, BlobList data, FormulaEngine engine, int book)
        {
            int n1 = 0, n2 = 0, nLen, nLen1;
            Blob buf = null, buf1 = null;
            if (formula1 != null)
            {
                buf = engine.GetFormulaData(ff, formula1, 0, 0, book, ArgTransformMode.DefineName);
                if (buf != null)
                {
                    n1 = (int)buf.DataLength - 2;
                }
            }

            if (formula2 != null)
            {
                buf1 = engine.GetFormulaData(ff, formula2, 0, 0, book, ArgTransformMode.DefineName);
                if (buf1 != null)
                {
                    n2 = (int)buf1.DataLength - 2;
                }
            }

            int lenBlocks = GetFormatBlocksLength(optionFlags);

            nLen = 16 + lenBlocks + n1 + n2;
            Blob buf2 = new Blob(nLen);
            buf2.AddWord((UInt16)CondFmtRecords.TCondFormatRule);
            buf2.AddWord(nLen - 4);
            buf2.AddByte((Byte)conditionType);
            buf2.AddByte((Byte)comparisonOperator);
            buf2.AddWord(n1);
            buf2.AddWord(n2);
            buf2.AddLong(optionFlags);
            buf2.AddWord(0);

            if (lenBlocks > 0)
            {
                buf2.CopyData(formatBlocks, 0, (uint)lenBlocks);
            }

            if (n1 > 0)
            {
                buf2.CopyData(buf, 2, (uint)n1);
            }

            if (n2 > 0)
            {
                buf2.CopyData(buf1, 2, (uint)n2);
            }
            data.Append(buf2);

            buf = null;
            buf1 = null;

            nLen1 = nLen;
            return nLen1;
        }

        /// <summary>
        /// Offsets are relative to the record body: type at 0, operator at 1, formula sizes at 2
        /// and 4, flags at 6, format blocks from 12, then the formulas. Returns -1 when a formula
        /// fails to load, and the second formula is tried only if the first succeeded. With
        /// anything other than one blob, it returns 1 without reading.
        /// </summary>
        internal int Parse(BlobList data, FormulaEngine engine)
        {
            Blob stream;
            int rslt = 1;
            if (data.Count == 1)
            {
                stream = data[0];
                conditionType = stream.GetByte(0);
                comparisonOperator = stream.GetByte(1);
                UInt16 n1 = stream.GetWord(2), n2 = stream.GetWord(4);
                optionFlags = stream.GetLong(6);

                int nLen, nLen1;
                nLen = GetFormatBlocksLength(optionFlags);
                nLen1 = 12;
                if (nLen > 0)
                {
                    // formatBlocks is allocated only when the flags call for blocks; otherwise it
                    // stays null, and Store copies nothing because its computed length is 0.
                    formatBlocks = new Blob(nLen);
                    formatBlocks.CopyData(stream, (uint)nLen1, (uint)nLen);
                    nLen1 += nLen;
                }

                formula1 = null;
                formula2 = null;
                if (n1 > 0)
                {
                    // nLen1 is passed by ref, and formula2 is loaded from whatever offset Load
                    // leaves in it.
                    formula1 = engine.Load(stream, ref nLen1, n1,
                                    (int)ExcelArrayFormula.Unshared);
                    if (formula1 == null)
                    {
                        rslt = -1;
                    }
                }

                if (n2 > 0 && rslt == 1)
                {
                    formula2 = engine.Load(stream, ref nLen1, n2,
                                    (int)ExcelArrayFormula.Unshared);

                    if (formula2 == null)
                    {
                        rslt = -1;
                    }
                }
            }
            return rslt;
        }
    }
}
