/*
 * Scans raw RTF bytes ahead of the main parse for table control words such as \trowd, \cellx,
 * \clvmrg, \itap, \row and \nesttableprops, and inspects built Table objects for page-end and
 * zero-height cells. Every scanner takes the start position by value, so the caller's cursor does
 * not move; results come back through the return value and ref parameters. ScanForward and the
 * first phase of ScanIntblEmbeded compare bytes directly after a backslash. The property scanners
 * instead read whole words through GetCWord, which moves pos past each word. The two Table checks
 * look only at the table's current row and recurse into nested tables.
 */
using System;
using System.Drawing.Text;
using System.Collections;


namespace cyvera
{
    public partial class Parser
    {
        public ByteClass toStream = null;
        public Table tbl = null;
        private Table tblpArent = null;
        public Table tbls = null;
        public Table tblpG = null;

    
        /// <summary>
        /// Returns one byte per \cellx in the next row definition: 1 if a \clvmrg came after \trowd
        /// or the previous \cellx, else 0. Example: "\trowd\clvmrg\cellx100\cellx200\row" gives [1,
        /// 0].
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ArrayList ScanForward(byte[] rtfByte, int pos)
        {
            // isText is 0 before any row definition, 1 inside a \trowd definition, and -1 once
            // \intbl appears before any \trowd.
            ArrayList arrayList = null;
            int isText = 0;
            byte cclp = 0;

            arrayList = new ArrayList();
            isText = 0;
            cclp = 0;
            // Each check reads up to seven bytes past pos, so the loop stops five bytes short of
            // the end.
            for (; pos < rtfByte.Length - 5; pos++)
            {
                if (rtfByte[pos] == '\\')
                {
                    // A \row inside a definition ends the scan with the cells found so far;
                    // otherwise the state and the pending merge flag are reset.
                    if (rtfByte[pos + 1] == 'r' && rtfByte[pos + 2] == 'o' && rtfByte[pos + 3] == 'w' && (this.IsDelimiter(rtfByte[pos + 4])))
                    {
                        if (isText == 1)
                            return arrayList;

                        isText = 0;
                        cclp = 0;
                        // Moves pos onto the last letter of the matched word so the loop's pos++
                        // steps past it; the later checks in this pass then test from the new
                        // position.
                        pos = pos + 3;
                    }


                    // The first \trowd starts collecting cells; a second \trowd while collecting
                    // ends the scan, so only one row definition is read.
                    if ((rtfByte[pos + 1] == 't' && rtfByte[pos + 2] == 'r' && rtfByte[pos + 3] == 'o' && rtfByte[pos + 4] == 'w' && rtfByte[pos + 5] == 'd' && (this.IsDelimiter(rtfByte[pos + 6]))))
                        if (isText == 1)
                            return arrayList;
                        else
                        {
                            isText = 1;
                            pos += 5;
                        }

                    // \intbl before any \trowd marks the text as table content, so a later \par no
                    // longer stops the scan.
                    if ((rtfByte[pos + 1] == 'i' && rtfByte[pos + 2] == 'n' && rtfByte[pos + 3] == 't' && rtfByte[pos + 4] == 'b' && rtfByte[pos + 5] == 'l' && rtfByte[pos + 5] == 'l' && (this.IsDelimiter(rtfByte[pos + 6]))))
                    {
                        if (isText == 0)
                            isText = -1;

                        pos = pos + 5;
                    }

                    // The merge flag is only recorded inside a row definition and is consumed by
                    // the next \cellx.
                    if ((rtfByte[pos + 1] == 'c' && rtfByte[pos + 2] == 'l' && rtfByte[pos + 3] == 'v' && rtfByte[pos + 4] == 'm' && rtfByte[pos + 5] == 'r' && rtfByte[pos + 6] == 'g' && ((this.IsDelimiter(rtfByte[pos + 7])))))
                    {
                        if (isText == 1)
                            cclp = 1;

                        pos = pos + 6;
                    }

                    if (rtfByte[pos + 1] == 'c' && rtfByte[pos + 2] == 'e' && rtfByte[pos + 3] == 'l' && rtfByte[pos + 4] == 'l' && rtfByte[pos + 5] == 'x' && this.IsDelimiter(rtfByte[pos + 6]))
                    {
                        if (isText == 1)
                        {
                            arrayList.Add(cclp);
                            cclp = 0;
                        }

                        pos = pos + 5;
                    }

                    // A \par reached before any row definition or \intbl, with no cells yet,
                    // returns an empty list.
                    if ((rtfByte[pos + 1] == 'p' && rtfByte[pos + 2] == 'a' && rtfByte[pos + 3] == 'r' && this.IsDelimiter(rtfByte[pos + 4])))
                    {
                        if (isText == 0 && arrayList.Count == 0)
                            return arrayList;

                        pos = pos + 3;
                    }
                }
            }

            return arrayList;
        }


        /// <summary>
        /// Reads the first \itap before any other table word and returns its value minus one:
        /// \itap2 gives 1, and a missing \itap gives 0. For nested levels it then sets posProp to
        /// the byte just past the \nesttableprops-style word at that level.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Int32 ScanIntblEmbeded(byte[] rtfByte, int pos, TextFormat tf, ref int posProp)
        {
            Int32 numberItap = 0;
            Boolean isText = false;

            // Stops at the first table word or \itap; the loop's increment leaves pos one byte
            // past that backslash, where the second phase starts.
            for (; pos < rtfByte.Length - 5 && !(isText); pos++)
            {
                if (rtfByte[pos] == '\\')
                {
                    if ((rtfByte[pos + 1] == 't' && rtfByte[pos + 2] == 'r' && rtfByte[pos + 3] == 'o' && rtfByte[pos + 4] == 'w' && rtfByte[pos + 5] == 'd' && (this.IsDelimiter(rtfByte[pos + 6]))) || ((rtfByte[pos + 1] == 'i' && rtfByte[pos + 2] == 'n' && rtfByte[pos + 3] == 't' && rtfByte[pos + 4] == 'b' && rtfByte[pos + 5] == 'l' && (this.IsDelimiter(rtfByte[pos + 6]))) || ((rtfByte[pos + 1] == 'c' && rtfByte[pos + 2] == 'l' && rtfByte[pos + 3] == 'v' && rtfByte[pos + 4] == 'm' && rtfByte[pos + 5] == 'r' && rtfByte[pos + 6] == 'g' && (this.IsDelimiter(rtfByte[pos + 7]))) || ((rtfByte[pos + 1] == 'c' && rtfByte[pos + 2] == 'e' && rtfByte[pos + 3] == 'l' && rtfByte[pos + 4] == 'l' && rtfByte[pos + 5] == 'x' && (this.IsDelimiter(rtfByte[pos + 6]))) || (rtfByte[pos + 1] == 'r' && rtfByte[pos + 2] == 'o' && rtfByte[pos + 3] == 'w' && (this.IsDelimiter(rtfByte[pos + 4])))))))
                    {
                        isText = true;
                    }

                    if ((rtfByte[pos + 1] == 'i' && rtfByte[pos + 2] == 't' && rtfByte[pos + 3] == 'a' && rtfByte[pos + 4] == 'p'))
                    {
                        numberItap = this.ReadInt(rtfByte, pos + 5) - 1;
                        isText = true;
                    }
                }
            }


            // posProp is reset and searched only for nested tables; at the outer level the
            // caller's value is left unchanged.
            if (numberItap > 0)
            {
                posProp = 0;
                // nesting follows the depth as the scan meets \itap words; a match counts only
                // while it equals tf.nesting + 1.
                int nesting = tf.nesting + 1;
                byte[] cWord = new byte[25];
                for (; pos < rtfByte.Length - 5 && posProp == 0; pos++)
                {
                    if (rtfByte[pos] == '\\')
                    {
                        // GetCWord moves pos past the word, so the following pos++ and the \*
                        // branch's extra pos++ step over the bytes after it.
                        cWord = this.GetCWord(rtfByte, ref pos, new TextFormat());
                        if ((cWord[0] == '\\' && cWord[1] == '*'))
                        {
                            pos++;
                            cWord = this.GetCWord(rtfByte, ref pos, new TextFormat());
                            // The nine letters match any word starting with \nesttable, read as
                            // the word after \*.
                            if ((cWord[0] == '\\' && cWord[1] == 'n' && cWord[2] == 'e' && cWord[3] == 's' && cWord[4] == 't' && cWord[5] == 't' && cWord[6] == 'a' && cWord[7] == 'b' && cWord[8] == 'l' && cWord[9] == 'e' && nesting == tf.nesting + 1))
                            {
                                posProp = pos;
                                posProp = posProp + 1;
                            }
                        }

                        if (cWord[0] == '\\' && cWord[1] == 'i' && cWord[2] == 't' && cWord[3] == 'a' && cWord[4] == 'p')
                        {
                            // Moves nesting by at most one level per \itap, up if the value is
                            // higher and down if lower. \itap3 seen at nesting 2 gives 3.
                            int itap = this.ReadInt(cWord, 5);
                            if (itap > nesting)
                                nesting = nesting + 1;
                            else if (itap < nesting)
                                nesting = nesting - 1;
                        }
                    }
                }
            }

            return numberItap;
        }

        /// <summary>
        /// Returns true when any cell in the current row t.r has a format flagged endPage, or when
        /// a nested table continued on the next page does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean ScanTblForEndPage(Table t)
        {
            int row;
            // A current row index outside arTrow means there is nothing to check.
            if ((t.arTrow.Count <= t.r || t.r < 0))
                return false;
            row = t.r;
            int cCol = t.cn;
            int rowCount = t.arTrow.Count;
            int cellCount = ((ArrayList)t.arTrow[t.r]).Count;
            // Walks t.cn columns through GetCell, not the length of the row's own list.
            for (int i = 0; i < cCol; ++i)
            {
                if (t.GetCell(row, i).tf_cell != null && t.GetCell(row, i).tf_cell.endPage)
                    return true;

                if (t.GetCell(row, i).nested_table_in_next_page != null && this.ScanTblForEndPage(t.GetCell(row, i).nested_table_in_next_page))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when any formatted cell in the current row has no height yet (y1 equal to
        /// y2) or an unset bottom (y2 of 0), searching nested continued tables as well.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean ScanTblForY(Table t)
        {
            if ((t.arTrow.Count <= t.r || t.r < 0))
                return false;
            int row;
            row = t.r;
            int cCol = t.cn;
            int rowCount = t.arTrow.Count;
            int cellCount = ((ArrayList)t.arTrow[t.r]).Count;
            for (int i = 0; i < cCol; ++i)
            {
                if ((t.GetCell(row, i).tf_cell != null && (t.GetCell(row, i).y1 == t.GetCell(row, i).y2 || t.GetCell(row, i).y2 == 0f)))
                    return true;

                if (t.GetCell(row, i).nested_table_in_next_page != null && this.ScanTblForY(t.GetCell(row, i).nested_table_in_next_page))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the byte range of the next row's properties. tblb is the backslash of the first
        /// \trowd, and tble is the byte before the next \trowd or the next word starting with
        /// "row". The return value says whether a \trowd was found. Both refs are left untouched
        /// when none is found.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean ScanTblPropForward(byte[] rtfByte, TextFormat tf, int pos, ref int tblb, ref int tble)
        {

            Boolean isFindFirst = false;
            Boolean IsAnalizStart = true;

            byte[] cWord = new byte[25];
            for (; pos < rtfByte.Length - 5 && IsAnalizStart; pos++)
            {
                if (rtfByte[pos] == '\\')
                {
                    // The start of the word is kept because GetCWord has already moved pos past
                    // it.
                    int startPosPoint = pos;
                    cWord = this.GetCWord(rtfByte, ref pos, new TextFormat());
                    // Skips a \* destination by jumping past the end RemoveDestination reports, so
                    // words inside it are not counted.
                    if ((cWord[1] == '*' && this.IsDelimiter(cWord[2])))
                    {
                        pos = this.RemoveDestination(tf, pos) + 1;
                    }

                    if ((cWord[1] == 't' && cWord[2] == 'r' && cWord[3] == 'o' && cWord[4] == 'w' && cWord[5] == 'd' && (this.IsDelimiter(cWord[6]))))
                    {
                        if (!(isFindFirst))
                        {
                            isFindFirst = true;
                            tblb = startPosPoint;
                        }
                        else
                        {
                            IsAnalizStart = false;
                            tble = startPosPoint - 1;
                        }
                    }

                    // Matches any word starting with "row" and returns at once, whether or not a
                    // \trowd was seen.
                    if ((cWord[1] == 'r' && cWord[2] == 'o' && cWord[3] == 'w'))
                    {
                        if (isFindFirst)
                        {
                            IsAnalizStart = false;
                            tble = startPosPoint - 1;
                        }

                        return isFindFirst;
                    }
                }
            }

            return isFindFirst;
        }

        /// <summary>
        /// Nested variant of ScanTblPropForward. It follows the \itap level in spTap and also ends
        /// the range at words starting with \nestrow and at \cell. It does not return early on a
        /// row word, so it stops only when the loop condition fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean ScanTblPropForwardNested(byte[] rtfByte, TextFormat tf, int pos, ref int tblb, ref int tble)
        {
            Boolean isFindFirst = false;
            Boolean IsAnalizStart = true;
            Int32 spTap = tf.itap;
            byte[] cWord = new byte[25];
            for (; pos < rtfByte.Length - 5 && IsAnalizStart; pos++)
            {
                if (rtfByte[pos] == '\\')
                {
                    int startPosPoint = pos;
                    cWord = this.GetCWord(rtfByte, ref pos, new TextFormat());
                    // Only skips \* destinations when the current \itap level differs from
                    // tf.itap, so destinations at the table's own level are scanned.
                    if ((cWord[1] == '*' && this.IsDelimiter(cWord[2]) && spTap != tf.itap))
                    {
                        pos = this.RemoveDestination(tf, pos) + 1;
                    }

                    if ((cWord[1] == 't' && cWord[2] == 'r' && cWord[3] == 'o' && cWord[4] == 'w' && cWord[5] == 'd' && (this.IsDelimiter(cWord[6]))))
                    {
                        if (!(isFindFirst))
                        {
                            isFindFirst = true;
                            tblb = startPosPoint;
                        }
                        else
                        {
                            IsAnalizStart = false;
                            tble = startPosPoint - 1;
                        }
                    }


                    // spTap is updated from each \itap value and decides whether later \*
                    // destinations are skipped.
                    if ((cWord[1] == 'i' && cWord[2] == 't' && cWord[3] == 'a' && cWord[4] == 'p' && (this.IsDelimiter(cWord[5]))))
                    {
                        spTap = this.ReadInt(cWord, 5);
                    }

                    if ((cWord[1] == 'r' && cWord[2] == 'o' && cWord[3] == 'w'))
                    {
                        if (isFindFirst)
                        {
                            IsAnalizStart = false;
                            tble = startPosPoint - 1;
                        }
                    }

                    if ((cWord[1] == 'n' && cWord[2] == 'e' && cWord[3] == 's' && cWord[4] == 't' && cWord[5] == 'r' && cWord[6] == 'o' && cWord[7] == 'w'))
                    {
                        if (isFindFirst)
                        {
                            IsAnalizStart = false;
                            tble = startPosPoint - 1;
                        }
                    }

                    // \cell counts only when a delimiter follows, so \cellx does not end the range
                    // here.
                    if ((cWord[1] == 'c' && cWord[2] == 'e' && cWord[3] == 'l' && cWord[4] == 'l' && (this.IsDelimiter(cWord[5]))))
                    {
                        if (isFindFirst)
                        {
                            IsAnalizStart = false;
                            tble = startPosPoint - 1;
                        }
                    }
                }
            }

            return isFindFirst;
        }
    }
}
