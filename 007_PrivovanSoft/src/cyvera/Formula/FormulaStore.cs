/*
 * Compiles a parsed formula tree into a length-prefixed token byte stream for one of two file
 * formats. GetFormulaData stores the current cell, the format and the root class in fields.
 * GetFormula then sizes the whole tree with CalculateSize and allocates a blob of that size plus
 * two, writing the size as a leading word. It then walks the tree again through GetSyntaxItem,
 * which sends each node to a writer that appends its bytes to the shared _currBlob. Operands are
 * written before their operator, so the output is postfix, and any failure during sizing or
 * writing discards the blob and yields null.
 */
using System;
using cyvera.Common;
using cyvera.Core;

namespace cyvera.Formula
{
    /// <summary>
    /// One instance is reused across calls, and the per-call fields are overwritten by
    /// GetFormulaData, so two calls on the same instance must not run at the same time.
    /// </summary>
    class FormulaStore
    {
        //externals and names
        IExternalAccessor _provider;
        //functions
        FunctionList _funcList;
        //current row
        int _curRow;
        //current column
        int _curCol;
        int _xc;
        //formula must know for what file format it is (for 3D referencies etc)
        XlFileFormat _currFormat;
        //output blob
        Core.Blob _currBlob;
        //Reference style: A - A1, B - R1C1
        char _style;

        /// <summary>
        /// Reference style starts as A1 until SetMode changes it. The accessor resolves name and
        /// extern indices, and the function list maps a function node's IntValue to its entry.
        /// </summary>
        public FormulaStore(IExternalAccessor port, FunctionList ports)
        {
            _provider = port;
            _funcList = ports;
            _style = 'A';
        }

        /// <summary>
        /// Only 'A' and 'B' get range clamping in GetRangeInfo; with any other character, a failed
        /// range comes only from the range item's own resolution.
        /// </summary>
        internal void SetMode(char style)
        {
            _style = style;
        }


        /// <summary>
        /// Predicts the exact byte count GetSyntaxItem will append for the subtree, or -1 for a
        /// null node, an unknown type or an invalid node; any child's -1 propagates upward.
        /// GetFormula allocates the blob and writes its length prefix from this value, so each case
        /// must match its writer byte for byte. Example: 1+2 sizes as 9 + 9 + 1 = 19.
        /// </summary>
        int CalculateSize(SyntaxItem s)
        {
            if (s == null)
                return -1;
            int size = 0;
            int tmp;
            switch (s.ItemType)
            {

                // One token byte plus an eight-byte double, as GetNumber writes.
                case SyntaxItemType.SA_NUMBER:
                    return 9;
                // Token byte plus one value byte, as GetBool writes.
                case SyntaxItemType.SA_BOOL:
                    return 2;
                case SyntaxItemType.SA_MISSINGARG:
                    return 1;
                // Excel5 counts a token byte, a length byte and one byte per character. The other
                // format adds a flag byte and two bytes per character, so "ab" counts 3 + 4 = 7
                // and an empty string counts 3, matching GetStringConstant.
                case SyntaxItemType.SA_STRING:
                    if (_currFormat == XlFileFormat.xlExcel5)
                    {
                        return 2 + s.Value.Length;
                    }
                    else
                    {
                        return 3 + s.Value.Length * 2;
                    }
                // Both operands must size positively; the operator adds one byte after them.
                case SyntaxItemType.SA_LIST:
                case SyntaxItemType.SA_ISECT:
                case SyntaxItemType.SA_ADD:
                case SyntaxItemType.SA_SUB:
                case SyntaxItemType.SA_CONCAT:
                case SyntaxItemType.SA_DIV:
                case SyntaxItemType.SA_MUL:
                case SyntaxItemType.SA_EQ:
                case SyntaxItemType.SA_NE:
                case SyntaxItemType.SA_GT:
                case SyntaxItemType.SA_LE:
                case SyntaxItemType.SA_GE:
                case SyntaxItemType.SA_LT:
                case SyntaxItemType.SA_POWER:
                    {
                        tmp = CalculateSize(s[1]);
                        if (tmp <= 0)
                            return -1;
                        size = tmp;
                        tmp = CalculateSize(s[2]);
                        if (tmp <= 0)
                            return -1;
                        size += tmp;
                        return size + 1;
                    }
                // A single operand plus one trailing operator byte.
                case SyntaxItemType.SA_GROUP:
                case SyntaxItemType.SA_UNARMINUS:
                case SyntaxItemType.SA_UNARPLUS:
                case SyntaxItemType.SA_PERCENT:
                    tmp = CalculateSize(s[1]);
                    if (tmp > 0)
                    {
                        return tmp + 1;
                    }
                    else
                    {
                        return -1;
                    }

                // Fixed sizes per range kind. The ERR variants take the same space as their plain
                // forms because the range writers only change the token byte for them.
                case SyntaxItemType.SA_RANGE:
                    SyntaxRangeType st = s.RangeValue.RangeType;
                    if (_currFormat == XlFileFormat.xlExcel5)
                    {
                        switch (st)
                        {
                            case SyntaxRangeType.REF2D:
                            case SyntaxRangeType.REF2DERR:
                                //1 (+ref type) + 2 (row) + 1 (column)
                                return 4;
                            case SyntaxRangeType.REF3D:
                            case SyntaxRangeType.REF3DERR:
                                //1 (+ref type) + 11 (SXEXT) + 2 (row) + 1 (column) + 3 (rr)?
                                return 18;
                            case SyntaxRangeType.RANGE2D:
                            case SyntaxRangeType.RANGE2DERR:
                                //1 (+ref type) +2 (frow) + 2 (lrow) + 1 (fcol) + 1 (lcol)
                                return 7;
                            case SyntaxRangeType.RANGE3D:
                            case SyntaxRangeType.RANGE3DERR:
                                //1 (+ref type) +11(SXEXT) + 2 (frow) + 2 (lrow) + 1 (fcol) + 1 (lcol)
                                return 21;
                            default:
                                return -1;
                        }
                    }
                    else
                    {
                        switch (st)
                        {
                            case SyntaxRangeType.REF2D:
                            case SyntaxRangeType.REF2DERR:
                                //1 (+ref type) + 2 (row) + 2 (column)
                                return 5;
                            case SyntaxRangeType.REF3D:
                            case SyntaxRangeType.REF3DERR:
                                //1 (+ref type) + 2 (extern index) + 2 (row) + 2 (column)
                                return 7;
                            case SyntaxRangeType.RANGE2D:
                            case SyntaxRangeType.RANGE2DERR:
                                //1 (+ref type) +2 (frow) + 2 (lrow) + 2 (fcol) + 2 (lcol)
                                return 9;
                            case SyntaxRangeType.RANGE3D:
                            case SyntaxRangeType.RANGE3DERR:
                                //1 (+ref type) +2 (SXEXT) + 2 (frow) + 2 (lrow) + 2 (fcol) + 2 (lcol)
                                return 11;
                            default:
                                return -1;
                        }
                    }

                // A token byte and a two-byte length word, then each child from index 1 through
                // Count; with no children the size is 3.
                case SyntaxItemType.SA_MEMFUNC:
                    {
                        int i, sz;
                        sz = s.Count;
                        size = 3;
                        if (sz > 0)
                        {
                            for (i = 1; i <= sz; i++)
                            {
                                tmp = CalculateSize(s[i]);
                                if (tmp <= 0)
                                    return -1;
                                size += tmp;
                            }
                        }
                        return size;
                    }

                // Fixed-arity entries take a token byte plus the function word (3) and reject a
                // child count that differs from ArgsCount. Variable-arity entries (negative
                // ArgsCount) add a byte for the argument count (4) and size every child present.
                case SyntaxItemType.SA_FUNC:
                    {
                        int j;
                        int c;
                        FunctionListEntry ple = _funcList[s.IntValue];
                        if (ple == null) return -1;
                        size = 0;
                        c = ple.ArgsCount;
                        if (c >= 0)
                        {
                            /* has a fixed number of parameters */
                            if (c != s.Count)
                                return -1;
                            size = 3;
                        }
                        else
                        {
                            /* has a variable number of parameters */
                            size = 4;
                            c = s.Count;
                        }
                        if (c > 0)
                        {
                            for (j = 1; j <= c; j++)
                            {
                                tmp = CalculateSize(s[j]);
                                if (tmp <= 0)
                                    return -1;
                                size += tmp;
                            }
                        }
                        return size;
                    }

                // External names (ExternId above zero) take 7 bytes in the newer format and 25 in
                // Excel5; local names take 5 and 15. These match GetNameExtern and GetName, and a
                // null RangeValue counts as local.
                case SyntaxItemType.SA_NAME:
                    {
                        bool bext;
                        bext = false;
                        if (s.RangeValue != null)
                            bext = s.RangeValue.ExternId > 0;
                        if (bext)
                        {
                            size = 3;
                            if (_currFormat == XlFileFormat.xlExcel5)
                            {
                                size += 22;
                            }
                            else
                            {
                                size += 4;
                            }
                        }
                        else
                        {
                            size = 3;
                            if (_currFormat == XlFileFormat.xlExcel5)
                            {
                                size += 12;
                            }
                            else
                            {
                                size += 2;
                            }
                        }
                        return size;
                    }
                default:
                    return -1;
            }

        }



        /// <summary>
        /// Works in two passes: it sizes first, so the blob can be created at len + 2 with the
        /// length word in front, and then writes. A nonpositive size or any writer failure leaves
        /// _currBlob null, which GetFormulaData turns into a null result.
        /// </summary>
        bool GetFormula(SyntaxItem s, int reqClass)
        {
            int len = CalculateSize(s);
            if (len > 0)
            {
                _currBlob = new Core.Blob(len + 2);
                _currBlob.AddWord(len);
                if (GetSyntaxItem(s, reqClass))
                    return true;
                _currBlob = null;
                return false;
            }
            else
            {
                _currBlob = null;
                return false;
            }
        }

        /// <summary>
        /// Recursive writer. reqClass is the operand class the parent expects, and it is encoded
        /// into reference, name and function token bytes. Returns false on null or an unhandled
        /// node type; a false from any child stops the walk, and the caller discards the partly
        /// filled blob.
        /// </summary>
        bool GetSyntaxItem(SyntaxItem s, int reqClass)
        {
            if (s == null)
                return false;
            switch (s.ItemType)
            {
                case SyntaxItemType.SA_NUMBER:
                    return GetNumber(s, reqClass);
                case SyntaxItemType.SA_BOOL:
                    return GetBool(s, reqClass);
                case SyntaxItemType.SA_RANGE:
                    return GetRange(s, reqClass);
                case SyntaxItemType.SA_FUNC:
                    return GetFunction(s, reqClass);
                case SyntaxItemType.SA_NAME:
                    return GetName(s, reqClass);
                case SyntaxItemType.SA_MEMFUNC:
                    return GetMemFunction(s, reqClass);
                case SyntaxItemType.SA_STRING:
                    return GetStringConstant(s, reqClass);
                case SyntaxItemType.SA_MISSINGARG:
                    _currBlob.AddByte(Ptg.sptg_MissArg);
                    return true;
                case SyntaxItemType.SA_GROUP:
                case SyntaxItemType.SA_UNARMINUS:
                case SyntaxItemType.SA_UNARPLUS:
                case SyntaxItemType.SA_PERCENT:
                    // The operand is emitted first, then the postfix operator byte; the requested
                    // class passes through unchanged to the operand.
                    if (!GetSyntaxItem(s[1], reqClass))
                        return false;
                    switch (s.ItemType)
                    {
                        case SyntaxItemType.SA_GROUP:
                            _currBlob.AddByte(Ptg.sptg_Paren);
                            return true;
                        case SyntaxItemType.SA_UNARMINUS:
                            _currBlob.AddByte(Ptg.sptg_UMinus);
                            return true;
                        case SyntaxItemType.SA_UNARPLUS:
                            _currBlob.AddByte(Ptg.sptg_UPlus);
                            return true;
                        case SyntaxItemType.SA_PERCENT:
                            _currBlob.AddByte(Ptg.sptg_Percent);
                            return true;
                        default:
                            return false;
                    }
                case SyntaxItemType.SA_ADD:
                case SyntaxItemType.SA_SUB:
                case SyntaxItemType.SA_MUL:
                case SyntaxItemType.SA_DIV:
                case SyntaxItemType.SA_POWER:
                case SyntaxItemType.SA_CONCAT:
                case SyntaxItemType.SA_LT:
                case SyntaxItemType.SA_LE:
                case SyntaxItemType.SA_EQ:
                case SyntaxItemType.SA_GE:
                case SyntaxItemType.SA_GT:
                case SyntaxItemType.SA_NE:
                    // Arithmetic, concatenation and comparison operands are always requested in
                    // class 1, whatever class the parent asked for.
                    if (!GetSyntaxItem(s[1], 1))
                        return false;
                    if (!GetSyntaxItem(s[2], 1))
                        return false;
                    switch (s.ItemType)
                    {
                        case SyntaxItemType.SA_ADD:
                            _currBlob.AddByte(Ptg.sptg_Add);
                            return true;
                        case SyntaxItemType.SA_SUB:
                            _currBlob.AddByte(Ptg.sptg_Sub);
                            return true;
                        case SyntaxItemType.SA_MUL:
                            _currBlob.AddByte(Ptg.sptg_Mul);
                            return true;
                        case SyntaxItemType.SA_DIV:
                            _currBlob.AddByte(Ptg.sptg_Div);
                            return true;
                        case SyntaxItemType.SA_POWER:
                            _currBlob.AddByte(Ptg.sptg_Power);
                            return true;
                        case SyntaxItemType.SA_CONCAT:
                            _currBlob.AddByte(Ptg.sptg_Concat);
                            return true;
                        case SyntaxItemType.SA_LT:
                            _currBlob.AddByte(Ptg.sptg_LT);
                            return true;
                        case SyntaxItemType.SA_LE:
                            _currBlob.AddByte(Ptg.sptg_LE);
                            return true;
                        case SyntaxItemType.SA_EQ:
                            _currBlob.AddByte(Ptg.sptg_EQ);
                            return true;
                        case SyntaxItemType.SA_GE:
                            _currBlob.AddByte(Ptg.sptg_GE);
                            return true;
                        case SyntaxItemType.SA_GT:
                            _currBlob.AddByte(Ptg.sptg_GT);
                            return true;
                        case SyntaxItemType.SA_NE:
                            _currBlob.AddByte(Ptg.sptg_NE);
                            return true;
                        default:
                            return false;
                    }

                case SyntaxItemType.SA_ISECT:

                case SyntaxItemType.SA_LIST:
                    // Intersection and list operands are requested in class 0 instead.
                    if (!GetSyntaxItem(s[1], 0))
                        return false;
                    if (!GetSyntaxItem(s[2], 0))
                        return false;
                    switch (s.ItemType)
                    {
                        case SyntaxItemType.SA_ISECT:
                            _currBlob.AddByte(Ptg.sptg_Isect);
                            return true;
                        case SyntaxItemType.SA_LIST:
                            _currBlob.AddByte(Ptg.sptg_List);
                            return true;
                        default:
                            return false;
                    }
            }

            // Reached only when the outer switch has no case for the node type, since every case
            // above returns.
            return false;
        }


        /// <summary>
        /// The length is stored in a single byte. In the newer format a flag byte follows: 1 before
        /// the wide characters, or 0 alone for an empty string. This gives an empty string exactly
        /// the three bytes CalculateSize reserves.
        /// </summary>
        bool GetStringConstant(SyntaxItem s, int reqClass)
        {

            if (_currFormat == XlFileFormat.xlExcel5)
            {
                _currBlob.AddByte(23);
                _currBlob.AddByte((byte)s.Value.Length);
                _currBlob.AddAnsiString(s.Value);

            }
            else
            {
                _currBlob.AddByte(23);
                _currBlob.AddByte((byte)s.Value.Length);
                if (s.Value.Length > 0)
                {
                    _currBlob.AddByte(1);
                    _currBlob.AddWideString(s.Value);

                }
                else
                {
                    _currBlob.AddByte(0);
                }
            }
            return true;
        }


        /// <summary>
        /// Rejects an unknown function index or, for fixed arity, a child count other than
        /// ArgsCount. Each argument i is written in the class that ArgClass(i) gives.
        /// </summary>
        bool GetFunction(SyntaxItem s, int reqClass)
        {
            int i, count, ptgClass;
            FunctionListEntry fle;
            count = s.Count;
            fle = _funcList[s.IntValue];
            if (fle == null)
                return false;

            int cc;
            cc = fle.ArgsCount;
            if (cc >= 0 && cc != count)
                return false;
            if (count > 0)
            {
                for (i = 1; i <= count; i++)
                {
                    if (!GetSyntaxItem(s[i], fle.ArgClass(i)))
                        return false;
                }
            }

            // The return class is raised from 0 to 1 only when the caller requires class 1. The
            // token byte is the base plus CONV_PTG times that class.
            ptgClass = fle.RetClass;
            if (ptgClass == 0 && reqClass == 1)
                ptgClass = 1;
            // Fixed-arity functions write the token and the function word. Variable-arity ones put
            // the argument count byte between them, e.g. 3 for a call with three arguments.
            if (cc >= 0)
            {
                _currBlob.AddByte((byte)(Ptg.sptg_Func + Ptg.CONV_PTG * ptgClass));
                _currBlob.AddWord(fle.Ptg);
            }
            else
            {
                _currBlob.AddByte((byte)(Ptg.sptg_FuncVar + Ptg.CONV_PTG * ptgClass));
                _currBlob.AddByte((byte)count);
                _currBlob.AddWord(fle.Ptg);
            }
            return true;
        }

        /// <summary>
        /// Writes its token in the caller's class with a zero length word as a placeholder, emits
        /// every child in class 0, then back-patches the word with the bytes the children took.
        /// </summary>
        bool GetMemFunction(SyntaxItem s, int reqClass)
        {
            int i, count;
            uint pg;
            int ptgClass;
            count = s.Count;

            ptgClass = reqClass;
            _currBlob.AddByte((byte)(Ptg.sptg_MemFunc + Ptg.CONV_PTG * ptgClass));

            // pg is the offset of the placeholder word. Example: if the children end at DataLength
            // 31 and pg is 10, the patched length is 31 - 10 - 2 = 19. With no children the zero
            // word stays.
            pg = _currBlob.DataLength;
            _currBlob.AddWord(0);

            if (count > 0)
            {
                for (i = 1; i <= count; i++)
                {
                    if (!GetSyntaxItem(s[i], 0))
                        return false;
                }
                uint datalen;
                datalen = _currBlob.DataLength - pg - 2;
                _currBlob.SetWord((ushort)datalen, pg);
            }
            return true;
        }

        bool GetNameExtern(SyntaxItem s, int reqClass)
        {
            int ptgClass;
            int exId = s.RangeValue.ExternId;
            int nameID;
            int NameIndex;
            ptgClass = Ptg.sptg_NameX + Ptg.CONV_PTG * reqClass;

            // The name index comes from the accessor; a negative result fails the whole formula.
            nameID = _provider.GetNameStoreIndexByID(s.IntValue);
            if (nameID < 0)
                return false;

            // The Excel5 form writes the token, then the 16-bit negation of the book extern ID (1
            // becomes 0xFFFF, 2 becomes 0xFFFE). It then writes eight zero bytes, the name index,
            // eight more zero bytes and a zero long, 25 bytes as CalculateSize counts.
            if (_currFormat == XlFileFormat.xlExcel5)
            {
                int xl5ext;
                xl5ext = _provider.GetExcel5BookExternID();
                _currBlob.AddByte((byte)ptgClass);
                _currBlob.AddWord(0xffff - xl5ext + 1);
                _currBlob.AddDouble(0.0);
                _currBlob.AddWord(nameID);
                _currBlob.AddDouble(0.0);
                _currBlob.AddLong(0);
            }
            else
            {
                // The newer form writes the extern index for the item's ExternId, failing when it
                // is negative, then the name index and a zero word.
                NameIndex = _provider.GetExternIndex(exId);
                if (NameIndex < 0)
                    return false;
                _currBlob.AddByte((byte)ptgClass);
                _currBlob.AddWord(NameIndex);
                _currBlob.AddWord(nameID);
                _currBlob.AddWord(0);
            }
            return true;
        }

        bool GetName(SyntaxItem s, int reqClass)
        {
            int ptgClass;
            int Ext_ID = 0;
            // Names with a positive ExternId go to GetNameExtern; a null RangeValue is treated as
            // a local name.
            if (s.RangeValue != null && s.RangeValue.ExternId > 0)
                Ext_ID = s.RangeValue.ExternId;
            if (Ext_ID > 0)
            {
                return GetNameExtern(s, reqClass);
            }

            ptgClass = Ptg.sptg_Name + Ptg.CONV_PTG * reqClass;
            _currBlob.AddByte((byte)ptgClass);
            // A local name whose index lookup is negative is written as index 0 rather than
            // failing the formula.
            int nameID = _provider.GetNameStoreIndexByID(s.IntValue);
            if (nameID < 0)
                nameID = 0;
            _currBlob.AddWord(nameID);
            _currBlob.AddWord(0);
            // Excel5 appends zero padding, two longs and a word, after the two words both formats
            // share.
            if (_currFormat == XlFileFormat.xlExcel5)
            {
                _currBlob.AddLong(0);
                _currBlob.AddLong(0);
                _currBlob.AddWord(0);
            }
            return true;
        }

        /// <summary>
        /// Writes token byte 31 and then the value as a double; reqClass is not encoded for
        /// numbers.
        /// </summary>
        bool GetNumber(SyntaxItem s, int reqClass)
        {
            _currBlob.AddByte(31);
            _currBlob.AddDouble(s.DecValue);
            return true;
        }

        /// <summary>
        /// Writes the token, then IntValue cast to one byte.
        /// </summary>
        bool GetBool(SyntaxItem s, int reqClass)
        {
            _currBlob.AddByte(Ptg.sptg_Bool);
            _currBlob.AddByte((byte)s.IntValue);
            return true;
        }

        /// <summary>
        /// Error variants share the writer of their plain kind; any other range type fails.
        /// </summary>
        bool GetRange(SyntaxItem r, int reqClass)
        {
            SyntaxRangeItem sri;
            sri = r.RangeValue;

            switch (sri.RangeType)
            {
                case SyntaxRangeType.REF2D:
                case SyntaxRangeType.REF2DERR:
                    return GetRef2d(sri, reqClass);
                case SyntaxRangeType.RANGE2D:
                case SyntaxRangeType.RANGE2DERR:
                    return GetRange2d(sri, reqClass);
                case SyntaxRangeType.REF3D:
                case SyntaxRangeType.REF3DERR:
                    return GetRef3d(sri, reqClass);
                case SyntaxRangeType.RANGE3D:
                case SyntaxRangeType.RANGE3DERR:
                    return GetRange3d(sri, reqClass);
            }
            return false;
        }

        /// <summary>
        /// Resolves the item against the current cell through SyntaxRangeItem.GetRangeInfo, then
        /// clamps the first four outputs to what the target format can encode. i1 and i3 are
        /// treated as rows, i2 and i4 as columns. Any clamp marks the result false, which callers
        /// turn into a shifted token while still writing the clamped values; i5 and i6 pass through
        /// unchecked.
        /// </summary>
        bool GetRangeInfo(SyntaxRangeItem sri, out int i1, out int i2, out int i3, out int i4, out int i5, out int i6)
        {
            bool ret = sri.GetRangeInfo(_provider, 1, _curRow, _curCol, _style, out i1, out i2, out i3, out i4, out i5, out i6);
            // A1 style holds absolute positions, so values must lie between zero and the format's
            // last row and column.
            if (_style == 'A')
            {

                if (_currFormat == XlFileFormat.xlExcel5)
                {
                    // Excel5 rows stop at 16383. Exactly 65535 is clamped to 16383 without
                    // failing, and any other larger row fails; any column above 255 fails.
                    if (i1 > 16383)
                    {
                        if (i1 != 65535)
                            ret = false;
                        i1 = 16383;
                    }
                    if (i3 > 16383)
                    {
                        if (i3 != 65535)
                            ret = false;
                        i3 = 16383;
                    }
                    if (i2 > 255)
                    {
                        if (i2 != 255)
                            ret = false;
                        i2 = 255;
                    }
                    if (i4 > 255)
                    {
                        if (i4 != 255)
                            ret = false;
                        i4 = 255;
                    }

                }
                else
                {
                    // In the newer format rows go up to 65535 and columns up to 255; anything
                    // above is clamped and fails.
                    if (i1 > 65535)
                    {
                        i1 = 65535;
                        ret = false;
                    }
                    if (i3 > 65535)
                    {
                        i3 = 65535;
                        ret = false;
                    }
                    if (i2 > 255)
                    {
                        i2 = 255;
                        ret = false;
                    }
                    if (i4 > 255)
                    {
                        i4 = 255;
                        ret = false;
                    }
                }

                // Negative A1 positions are clamped to zero and fail, in either format.
                if (i1 < 0)
                {
                    i1 = 0;
                    ret = false;
                }
                if (i3 < 0)
                {
                    i3 = 0;
                    ret = false;
                }
                if (i2 < 0)
                {
                    i2 = 0;
                    ret = false;
                }
                if (i4 < 0)
                {
                    i4 = 0;
                    ret = false;
                }

            }
            else if (_style == 'B')
            {
                // R1C1 values are signed offsets from the current cell. Excel5 allows rows
                // -8192..8191, the newer format -32768..32767, and both allow columns -128..127.
                // For example, an Excel5 row offset of 9000 becomes 8191 and fails.
                if (_currFormat == XlFileFormat.xlExcel5)
                {
                    if (i1 > 8191)
                    {
                        i1 = 8191;
                        ret = false;
                    }
                    if (i3 > 8191)
                    {
                        i3 = 8191;
                        ret = false;
                    }
                    if (i2 > 127)
                    {
                        i2 = 127;
                        ret = false;
                    }
                    if (i4 > 127)
                    {
                        i4 = 127;
                        ret = false;
                    }
                }
                else
                {
                    if (i1 > 32767)
                    {
                        i1 = 32767;
                        ret = false;
                    }
                    if (i3 > 32767)
                    {
                        i3 = 32767;
                        ret = false;
                    }
                    if (i2 > 127)
                    {
                        i2 = 127;
                        ret = false;
                    }
                    if (i4 > 127)
                    {
                        i4 = 127;
                        ret = false;
                    }
                }

                if (_currFormat == XlFileFormat.xlExcel5)
                {
                    if (i1 < -8192)
                    {
                        i1 = -8192;
                        ret = false;
                    }
                    if (i3 < -8192)
                    {
                        i3 = -8192;
                        ret = false;
                    }
                    if (i2 < -128)
                    {
                        i2 = -128;
                        ret = false;
                    }
                    if (i4 < -128)
                    {
                        i4 = -128;
                        ret = false;
                    }
                }
                else
                {
                    if (i1 < -32768)
                    {
                        i1 = -32768;
                        ret = false;
                    }
                    if (i3 < -32768)
                    {
                        i3 = -32768;
                        ret = false;
                    }
                    if (i2 < -128)
                    {
                        i2 = -128;
                        ret = false;
                    }
                    if (i4 < -128)
                    {
                        i4 = -128;
                        ret = false;
                    }
                }
            }

            // Flag bits are added only on success, so an out-of-range result is written without
            // them. A bit is set when the matching Rel property is false. Excel5 puts both row and
            // column flags on the row values i1 and i3, so row 5 with neither part relative
            // becomes 5 | 0xC000 = 0xC005. The newer format puts them on the column values i2 and
            // i4.
            if (ret)
            {
                if (_currFormat == XlFileFormat.xlExcel5)
                {
                    if (!sri.FirstRowRel)
                        i1 = i1 | 0x8000;
                    if (!sri.FirstColRel)
                        i1 = i1 | 0x4000;
                    if (!sri.LastRowRel)
                        i3 = i3 | 0x8000;
                    if (!sri.LastColRel)
                        i3 = i3 | 0x4000;
                }
                else
                {
                    if (!sri.FirstRowRel)
                        i2 = i2 | 0x8000;
                    if (!sri.FirstColRel)
                        i2 = i2 | 0x4000;
                    if (!sri.LastRowRel)
                        i4 = i4 | 0x8000;
                    if (!sri.LastColRel)
                        i4 = i4 | 0x4000;
                }
            }
            return ret;
        }

        /// <summary>
        /// Starts from the base token for the requested class. A failed resolution shifts it by 6;
        /// otherwise a Relative item in R1C1 mode shifts it by 8. Only the first row and column are
        /// written: a row word, then the column as one byte in Excel5 or a word otherwise.
        /// </summary>
        bool GetRef2d(SyntaxRangeItem r, int reqClass)
        {
            int ptgClass = Ptg.sptg_Ref + Ptg.CONV_PTG * reqClass;
            int fr, fc, lr, lc;
            if (!GetRangeInfo(r, out fr, out fc, out lr, out lc, out lr, out lc))
            {
                ptgClass += 6;
            }
            else if (r.Relative && (_style == 'B'))
            {
                ptgClass += 8;
            }
            _currBlob.AddByte((byte)ptgClass);
            _currBlob.AddWord(fr);
            if (_currFormat == XlFileFormat.xlExcel5)
                _currBlob.AddByte((byte)fc);
            else
                _currBlob.AddWord(fc);
            return true;
        }

        /// <summary>
        /// Uses the same token choice as GetRef2d. Writes the first and last row words, then the
        /// first and last columns as bytes in Excel5 (7 bytes in total) or as words (9).
        /// </summary>
        bool GetRange2d(SyntaxRangeItem r, int reqClass)
        {
            int ptgClass = Ptg.sptg_Range + Ptg.CONV_PTG * reqClass;
            int fr, fc, lr, lc;
            int rr;
            if (!GetRangeInfo(r, out fr, out fc, out lr, out lc, out rr, out rr))
            {
                ptgClass += 6;
            }
            else if (r.Relative && (_style == 'B'))
            {
                ptgClass += 8;
            }
            _currBlob.AddByte((byte)ptgClass);
            _currBlob.AddWord(fr);
            _currBlob.AddWord(lr);
            if (_currFormat == XlFileFormat.xlExcel5)
            {
                _currBlob.AddByte((byte)fc);
                _currBlob.AddByte((byte)lc);
            }
            else
            {
                _currBlob.AddWord(fc);
                _currBlob.AddWord(lc);
            }
            return true;
        }

        /// <summary>
        /// A failed resolution shifts the token by 2 only, and no R1C1 shift applies. The fifth and
        /// sixth resolved values, lr and lc, build the Excel5 header: the 16-bit negation of lr (lr
        /// = 3 gives 0xFFFD), eight zero bytes, then lr - 1 and lc - 1 before the cell.
        /// </summary>
        bool GetRef3d(SyntaxRangeItem r, int reqClass)
        {
            int ptgClass = Ptg.sptg_Ref3D + Ptg.CONV_PTG * reqClass;
            int fr, fc, lr, lc, rr, cc;
            if (!GetRangeInfo(r, out fr, out fc, out rr, out cc, out lr, out lc))
            {
                ptgClass += 2;
            }
            if (_currFormat == XlFileFormat.xlExcel5)
            {
                _currBlob.AddByte((byte)ptgClass);
                _currBlob.AddWord(0xffff - lr + 1);
                _currBlob.AddDouble(0.0);
                //index of extern
                _currBlob.AddWord(lr - 1);
                //range ends
                _currBlob.AddWord(lc - 1);
                //range info
                _currBlob.AddWord(fr);
                _currBlob.AddByte((byte)fc);
            }
            else
            {
                // The newer format writes the accessor's extern index for the item's ExternId in
                // place of the Excel5 header.
                int i = _provider.GetExternIndex(r.ExternId);
                _currBlob.AddByte((byte)ptgClass);
                //index of extern
                _currBlob.AddWord(i);
                //range info
                _currBlob.AddWord(fr);
                _currBlob.AddWord(fc);
            }
            return true;
        }

        /// <summary>
        /// Builds the same header as GetRef3d, followed by the first and last rows and then the
        /// first and last columns. The columns are single bytes in Excel5, giving 21 bytes there
        /// and 11 in the newer format, as CalculateSize reserves.
        /// </summary>
        bool GetRange3d(SyntaxRangeItem r, int reqClass)
        {
            int ptgClass = Ptg.sptg_Range3D + Ptg.CONV_PTG * reqClass;
            int fr, fc, lr, lc, cc, rr;
            if (!GetRangeInfo(r, out fr, out fc, out rr, out cc, out lr, out lc))
            {
                ptgClass += 2;
            }
            if (_currFormat == XlFileFormat.xlExcel5)
            {
                _currBlob.AddByte((byte)ptgClass);
                _currBlob.AddWord(0xffff - lr + 1);
                _currBlob.AddDouble(0.0);
                //index of extern
                _currBlob.AddWord(lr - 1);
                //range ends
                _currBlob.AddWord(lc - 1);
                //range info
                _currBlob.AddWord(fr);
                _currBlob.AddWord(rr);
                _currBlob.AddByte((byte)fc);
                _currBlob.AddByte((byte)cc);
            }
            else
            {
                int i = _provider.GetExternIndex(r.ExternId);
                _currBlob.AddByte((byte)ptgClass);
                //index of extern
                _currBlob.AddWord(i);
                //range info
                _currBlob.AddWord(fr);
                _currBlob.AddWord(rr);
                _currBlob.AddWord(fc);
                _currBlob.AddWord(cc);
            }
            return true;
        }
        /// <summary>
        /// Entry point: stores the cell position and format for the whole walk, and uses coltype as
        /// the class requested for the root node. On success the blob is detached from the field
        /// before it is returned, so a later call starts without it; on failure null is returned.
        /// </summary>
        public Blob GetFormulaData(XlFileFormat fmt, CompiledFormula f, int curRow, int curCol, int xc, int coltype)
        {
            _curRow = curRow;
            _curCol = curCol;
            _xc = xc;
            _currFormat = fmt;
            if (GetFormula(f.Tree, coltype))
            {
                Blob res = _currBlob;
                _currBlob = null;
                return res;
            }
            _currBlob = null;
            return null;
        }
    }
}
