/*
 * Holds one conditional-format block: a list of cell ranges, a list of rules, a bounding range
 * covering every range, and a recalc flag. Parse reads the header's ranges, ParseRule adds one
 * rule per record, and Store writes the header followed by the rule records from StoreRules.
 * ClearRange and MoveRanges rebuild the range list by cutting each range around a target
 * rectangle, then recompute the bounding range. The bounding range is only current after
 * UpdateBoundingRange runs, and IsEmpty and Store depend on it.
 */
using System;
using System.Collections;
using cyvera.Formula;

namespace cyvera.Core
{
    internal class TCondFormat
    {
        /// <summary>
        /// Union extent of all ranges, rebuilt by UpdateBoundingRange; null means the range list is
        /// empty.
        /// </summary>
        private TCondRange boundingRange;
        /// <summary>
        /// TCondRange items; ClearRange and MoveRanges swap in a freshly built list rather than
        /// editing this one in place.
        /// </summary>
        private ArrayList ranges;
        private ArrayList rules;
        /// <summary>
        /// Parse keeps only bit 0 of the header word at offset 2; Store writes the value back
        /// unchanged.
        /// </summary>
        private UInt16 recalcFlag;
        internal TCondFormat()
        {
            boundingRange = null;
            ranges = new ArrayList();
            rules = new ArrayList();
        }

        /// <summary>
        /// Starts from a new TCondRange built from the first range and widens it with ExtendRange
        /// for each later one; with no ranges it stays null, which makes IsEmpty true.
        /// </summary>
        private void UpdateBoundingRange()
        {
            boundingRange = null;
            int nLimit = ranges.Count;

            if (nLimit > 0)
            {
                for (int n = 0; n < nLimit; n++)
                {
                    if (boundingRange != null)
                    {
                        boundingRange.ExtendRange(this[n]);
                    }
                    else
                    {
                        boundingRange = new TCondRange(this[n]);
                    }
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return boundingRange == null;
            }
        }

        public TCondRange this[int index]
        {
            get
            {
                object obj = ranges[index];
                if (obj != null)
                {
                    return (TCondRange)obj;
                }

                return null;
            }
        }

        private void AddRule(TCondFormatRule r)
        {
            rules.Add(r);
        }

        private void AddRange(TCondRange r)
        {
            ranges.Add(r);
        }

        /// <summary>
        /// When af's IsContainRange accepts the target, returns true and fills result with the
        /// parts of af left after cutting the target out. The order is a top strip above theRow1, a
        /// right strip past theCol2, a bottom strip below theRow2, then a left strip before
        /// theCol1. Each step shrinks the remaining box, so the pieces never overlap, and a
        /// negative bound leaves that side unlimited. Example: af rows 0-9, cols 0-9, target
        /// (5,-1,5,-1) gives rows 0-4 and rows 6-9 at full width. Otherwise result stays null.
        /// </summary>
        private bool SplitRange(TCondRange af, int theRow1, int theCol1, int theRow2, int theCol2, out ArrayList result)
        {
            int r1, r2, c1, c2, n;
            bool isContain = false;
            result = null;
            n = 0;
            if (af.IsContainRange(theRow1, theCol1, theRow2, theCol2))
            {
                isContain = true;
                result = new ArrayList();

                r1 = af.Row1;
                r2 = af.Row2;
                c1 = af.Col1;
                c2 = af.Col2;

                if (theRow1 >= 0 && theRow1 > r1)
                {
                    result.Add(new TCondRange(r1, c1, theRow1 - 1, c2));
                    r1 = theRow1;
                    n++;
                }

                if (theCol2 >= 0 && r1 <= r2 && theCol2 < c2)
                {
                    result.Add(new TCondRange(r1, theCol2 + 1, r2, c2));
                    c2 = theCol2;
                    n++;
                }

                if (theRow2 >= 0 && theRow2 < r2 && r1 <= r2 && c1 <= c2)
                {
                    result.Add(new TCondRange(theRow2 + 1, c1, r2, c2));
                    r2 = theRow2;
                    n++;
                }

                if (theCol1 >= 0 && theCol1 > c1 && r1 <= r2 && c1 <= c2)
                {
                    result.Add(new TCondRange(r1, c1, r2, theCol1 - 1));
                }
            }
            return isContain;
        }

        /// <summary>
        /// Produces the same leftover pieces as SplitRange plus the overlap of af with the target,
        /// moved by the offsets. The moved piece is added only when ShiftRange returns true;
        /// otherwise it is dropped. Example: af rows 0-9, cols 0-3, target (5,-1,9,-1), row offset
        /// 2 gives rows 0-4 unchanged plus rows 5-9 moved to 7-11.
        /// </summary>
        private bool SplitAndShiftRange(TCondRange af, int theRow1, int theCol1, int theRow2, int theCol2,
                       int rowOffset, int colOffset, out ArrayList result)
        {
            int r1, r2, c1, c2;

            r1 = af.Row1;
            r2 = af.Row2;
            c1 = af.Col1;
            c2 = af.Col2;

            bool isContain = SplitRange(af, theRow1, theCol1, theRow2, theCol2, out result);
            if (isContain)
            {
                // These clamps use af's corners saved before the split, so together they produce
                // the intersection of af with the target.
                if (theRow1 >= 0 && r1 < theRow1)
                {
                    r1 = theRow1;
                }
                if (theRow2 >= 0 && r2 > theRow2)
                {
                    r2 = theRow2;
                }
                if (theCol1 >= 0 && c1 < theCol1)
                {
                    c1 = theCol1;
                }
                if (theCol2 >= 0 && c2 > theCol2)
                {
                    c2 = theCol2;
                }

                if (c1 <= c2 && r1 <= r2)
                {
                    TCondRange nr = new TCondRange(r1, c1, r2, c2);
                    if (nr.ShiftRange(rowOffset, colOffset))
                    {
                        result.Add(nr);
                        return isContain;
                    }
                    nr = null;
                }
            }
            return isContain;
        }

        internal void ClearRow(int theRow)
        {
            // A column bound of -1 leaves columns unlimited, so the whole row is cut out of every
            // range.
            ClearRange(theRow, -1, theRow, -1);
        }

        internal void ClearCol(int theCol)
        {
            // Row bounds of -1 leave rows unlimited, so the whole column is cut out of every
            // range.
            ClearRange(-1, theCol, -1, theCol);
        }

        internal void ClearRange(int theRow1, int theCol1, int theRow2, int theCol2)
        {
            // remove condition range {(theRow1, theCol1) - (theRow2, theCol2)}
            int n, n2;
            ArrayList newres = null;

            // Nothing changes unless the bounding range's IsContainRange accepts the target.
            if (!IsEmpty && boundingRange.IsContainRange(theRow1, theCol1, theRow2, theCol2))
            {
                ArrayList newlst = new ArrayList();
                // Walking from last to first while appending means the rebuilt list comes out in
                // reverse order. A range lying wholly inside the target leaves no pieces, so it
                // disappears, and if every range does, IsEmpty becomes true after the bounding
                // update.
                for (n = ranges.Count - 1; n >= 0; n--)
                {
                    if (SplitRange(this[n], theRow1, theCol1, theRow2, theCol2, out newres))
                    {
                        int nLimit = newres.Count;
                        if (nLimit > 0)
                        {
                            for (n2 = 0; n2 < nLimit; n2++)
                            {
                                newlst.Add(newres[n2]);
                                newres[n2] = null;
                            }
                        }
                        ranges[n] = null;
                        newres = null;
                    }
                    else
                    {
                        newlst.Add(ranges[n]);
                        ranges[n] = null;
                    }
                }

                ranges = null;
                ranges = newlst;
                UpdateBoundingRange();
            }
        }

        /// <summary>
        /// Works like ClearRange, but uses SplitAndShiftRange so that the part inside the begin/end
        /// rectangle is moved by the offsets instead of removed.
        /// </summary>
        internal void MoveRanges(int theBeginRow, int theBeginCol, int theEndRow, int theEndCol, int theRowOffset, int theColOffset)
        {
            int n, n2;
            ArrayList newres = null;

            if (!IsEmpty && boundingRange.IsContainRange(theBeginRow, theBeginCol, theEndRow, theEndCol))
            {
                ArrayList newlst = new ArrayList();
                for (n = ranges.Count - 1; n >= 0; n--)
                {
                    if (SplitAndShiftRange(this[n], theBeginRow, theBeginCol, theEndRow, theEndCol, theRowOffset, theColOffset, out newres))
                    {
                        int count = newres.Count;
                        if (count > 0)
                        {
                            for (n2 = 0; n2 < count; n2++)
                            {
                                newlst.Add(newres[n2]);
                                newres[n2] = null;
                            }
                        }
                        ranges[n] = null;
                        newres = null;
                    }
                    else
                    {
                        newlst.Add(ranges[n]);
                        ranges[n] = null;
                    }
                }

                ranges = null;
                ranges = newlst;
                UpdateBoundingRange();
            }
        }

        /// <summary>
        /// Writes nothing and returns 0 when either ranges or rules is empty. The header is 18
        /// fixed bytes plus 8 per range, and the length word leaves out the 4-byte id and length
        /// prefix; for example, 2 ranges give 34 bytes with a length word of 30. Returns the header
        /// bytes plus the rule bytes, or -1 if StoreRules reports a failure.
        /// </summary>
        internal int Store(XlFileFormat ff, BlobList data, FormulaEngine engine, int book)
        {
            Blob buf1 = null;
            int nLen = 18, n, nLimit = ranges.Count;
            int nr;
            int nLimit2 = rules.Count;
            nr = 0;
            if (nLimit <= 0) nLen = 0;
            if (nLimit2 <= 0) nLen = 0;

            if (nLen > 0)
            {
                try
                {
                    nLen += nLimit * 8;
                    buf1 = new Blob(nLen);
                    buf1.AddWord((UInt16)CondFmtRecords.CondFormatHeader);
                    buf1.AddWord(nLen - 4);
                    buf1.AddWord(nLimit2);
                    buf1.AddWord(recalcFlag);
                    boundingRange.AddData(buf1);
                    buf1.AddWord(nLimit);
                    for (n = 0; n < nLimit; n++)
                    {
                        TCondRange r = this[n];
                        r.AddData(buf1);
                    }

                    data.Append(buf1);
                    nr += nLen;
                    buf1 = null;
                }
                finally
                {
                    buf1 = null;
                }

                n = StoreRules(ff, data, engine, book);
                if (n < 0)
                {
                    nr = -1;
                }
                else
                {
                    nr += n;
                }
            }

            return nr;
        }

        /// <summary>
        /// Expects one blob holding the header body without its id and length prefix, which matches
        /// Store's layout: rule count at 0, recalc word at 2, range count at 12 and ranges from 14.
        /// The stored bounding range is skipped and rebuilt from the ranges. It reads nothing
        /// unless the list holds exactly one blob, and it returns 1 in every case.
        /// </summary>
        internal int Parse(BlobList data)
        {
            if (data.Count == 1)
            {
                Blob buf1 = data[0];
                recalcFlag = (UInt16)(buf1.GetWord(2) & 0x00000001);
                int nLen = 12, nLimit;
                nLimit = buf1.GetWord(nLen);
                nLen += 2;
                if (nLimit > 0)
                {
                    for (int n = 0; n < nLimit; n++)
                    {
                        // Each 8-byte range holds first row, last row, first column, last column,
                        // reordered here into the (row1, col1, row2, col2) order that TCondRange
                        // takes elsewhere in this class.
                        UInt16 n1 = buf1.GetWord(nLen);
                        int n2 = buf1.GetWord(nLen + 2);
                        int n3 = buf1.GetWord(nLen + 4);
                        int n4 = buf1.GetWord(nLen + 6);
                        TCondRange r = new TCondRange(n1, n3, n2, n4);
                        AddRange(r);
                        nLen += 8;
                    }
                }

                UpdateBoundingRange();
            }

            return 1;
        }

        /// <summary>
        /// Writes each non-null rule and sums their byte counts. It stops at the first negative
        /// result from a rule and returns that value instead of the sum.
        /// </summary>
        internal int StoreRules(XlFileFormat ff, BlobList data, FormulaEngine engine, int book)
        {
            int n, n0 = 1;

            int nLimit = rules.Count, n1, nResult = 0;
            if (nLimit > 0)
            {
                for (n = 0; n < nLimit; n++)
                {
                    TCondFormatRule r = rules[n] as TCondFormatRule;
                    if (r != null)
                    {
                        n1 = r.Store(ff, data, engine, book);
                        if (n1 >= 0)
                        {
                            nResult += n1;
                        }
                        else
                        {
                            n0 = n1;
                        }
                    }

                    if (n0 != 1) break;
                }
            }
            if (n0 != 1)
            {
                return n0;
            }

            return nResult;
        }

        /// <summary>
        /// The rule is kept only when its Parse returns 1; otherwise it is discarded. The method
        /// returns 1 regardless, so callers cannot see a rejected rule.
        /// </summary>
        internal int ParseRule(BlobList data, FormulaEngine engine)
        {
            if (data.Count == 1)
            {
                TCondFormatRule r = new TCondFormatRule();
                if (r.Parse(data, engine) == 1)
                {
                    AddRule(r);
                }
                else
                {
                    r = null;
                }
            }

            return 1;
        }
    }
}
