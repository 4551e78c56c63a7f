/*
 * Converts RTF hex-escaped character bytes into Unicode characters according to the current font
 * charset, and settles the layout of finished table rows. ReplaseHexToUnicod reads one or two
 * escaped bytes through ReadTwoHexForUnicode or ReadHex, decodes them through a code page with
 * ConvertEncodingNumToNum, and stores the character and its flags in the shared TextFormat.
 * PaintAllTable paints the cells of row 0 and then calls DispatchRow, which fixes cell bottoms and
 * vertical merges and moves pp.cury. It then resets the shared tbl state and removes rows without
 * text from tblp. The AddHeigth helpers turn line spacing and the recorded up/down offsets into a
 * line height, and tf.posRtf is the read cursor that all of these methods share.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

using PdfMetamorphosis;

namespace cyvera
{
    public partial class Parser
    {
        /// <summary>
        /// Decodes the hex escape at tf.posRtf into one Unicode character in tf.valueUnicod. The
        /// charset numbers in the first list take the two-byte path; those in the second list take
        /// a single byte. A charset in neither list leaves tf untouched, and 178 is handled by the
        /// first list because that branch returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReplaseHexToUnicod(
            XRef xref,
            Fonts f,
            Colors c,
            TextFormat tf,
            PageProperties pp,
            CTextStyle ts,
            byte[] rtfByte,
            ByteClass newLine,
            byte[] keyWord)
        {
            int num = tf.fCharSet;
            if (num == 128 || num == 129 || num == 130 || num == 136 || num == 163 || num == 178 || num == 134)
            {
                // Steps posRtf back until it rests on a backslash byte or on the byte just before
                // an apostrophe, so the scan starts at the escape prefix.
                while (rtfByte[tf.posRtf] != 92 && rtfByte[tf.posRtf + 1] != 39)
                {
                    tf.posRtf--;
                }
                // Skips the two prefix bytes so that ReadTwoHexForUnicode starts on the hex
                // digits.
                tf.posRtf += 2;
                int num4 = this.ReadTwoHexForUnicode(rtfByte, ref tf.posRtf);
                // A -1 means the escape was followed by neither a second escape nor a space. The
                // method then returns with every tf flag unchanged, but posRtf has already been
                // moved by the reader.
                if (num4 == -1)
                {
                    return;
                }
                // The combined value is stored as one char only as a carrier.
                // ConvertEncodingNumToNum splits it back into its low and high bytes before
                // decoding.
                string text2 = "";
                text2 += ((char)num4).ToString();
                switch (num)
                {
                    // For this charset, a fixed set of combined values maps straight to chosen
                    // characters, and only the remaining values go through code page 936.
                    case 134:
                        switch (num4)
                        {
                            case 55473:
                                text2 = "";
                                text2 += '必'.ToString();
                                break;
                            case 55483:
                                text2 = "";
                                text2 += '回'.ToString();
                                break;
                            case 55492:
                                text2 = "";
                                text2 += '呢'.ToString();
                                break;
                            case 55498:
                                text2 = "";
                                text2 += '守'.ToString();
                                break;
                            case 55500:
                                text2 = "";
                                text2 += '特'.ToString();
                                break;
                            case 55742:
                                text2 = "";
                                text2 += '举'.ToString();
                                break;
                            case 55753:
                                text2 = "";
                                text2 += '少'.ToString();
                                break;
                            case 55989:
                                text2 = "";
                                text2 += '第'.ToString();
                                break;
                            case 55994:
                                text2 = "";
                                text2 += '黑'.ToString();
                                break;
                            case 56004:
                                text2 = "";
                                text2 += '内'.ToString();
                                break;
                            case 56006:
                                text2 = "";
                                text2 += '期'.ToString();
                                break;
                            case 56019:
                                text2 = "";
                                text2 += '于'.ToString();
                                break;
                            case 56020:
                                text2 = "";
                                text2 += '在'.ToString();
                                break;
                            case 56505:
                                text2 = "";
                                text2 += '管'.ToString();
                                break;
                            case 56508:
                                text2 = "";
                                text2 += '架'.ToString();
                                break;
                            case 56513:
                                text2 = "";
                                text2 += '淋'.ToString();
                                break;
                            case 56522:
                                text2 = "";
                                text2 += '受'.ToString();
                                break;
                            case 56534:
                                text2 = "";
                                text2 += '周'.ToString();
                                break;
                            case 56757:
                                text2 = "";
                                text2 += '递'.ToString();
                                break;
                            case 56759:
                                text2 = "";
                                text2 += '份'.ToString();
                                break;
                            case 56766:
                                text2 = "";
                                text2 += '据'.ToString();
                                break;
                            case 57038:
                                text2 = "";
                                text2 += '无'.ToString();
                                break;
                            case 57272:
                                text2 = "";
                                text2 += '高'.ToString();
                                break;
                            case 57301:
                                text2 = "";
                                text2 += '者'.ToString();
                                break;
                            default:
                                text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(936), Encoding.Unicode);
                                break;
                        }
                        break;
                    case 128:
                        text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(932), Encoding.Unicode);
                        break;
                    case 129:
                        text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(949), Encoding.Unicode);
                        break;
                    case 130:
                        text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(1361), Encoding.Unicode);
                        break;
                    case 136:
                        // Charset 136 has a single such override; every other value is decoded
                        // with code page 950.
                        if (num4 != 55478)
                        {
                            text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(950), Encoding.Unicode);
                        }
                        else
                        {
                            text2 = "";
                            text2 += '嗟'.ToString();
                        }
                        break;
                    case 163:
                        text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(1258), Encoding.Unicode);
                        break;
                    case 178:
                        text2 = Parser.ConvertEncodingNumToNum(text2, Encoding.GetEncoding(1256), Encoding.Unicode);
                        break;
                }
                // Only the first decoded character is kept. Any extra character produced by the
                // zero padding byte in ConvertEncodingNumToNum is dropped here.
                tf.valueUnicod = text2[0];
                tf.symbolUnicodDeleteNext = false;
                tf.posRtf--;
                tf.symbolHexWrite = false;
                tf.symbolUnicod = true;
                tf.unicodeWrite = 1;
                // The font face is added once, and writeProp is set even when newLine is null, so
                // a later call with a line will not add it.
                if (!tf.writeProp)
                {
                    if (newLine != null)
                    {
                        newLine.Add(this.AddFontFace(c, pp, tf));
                    }
                    tf.writeProp = true;
                }
                // The PDF font name is looked up again on every decoded character, whether or not
                // the face was written.
                tf.fontNamePdf = ((FontOne)f.GetFontByNum(xref, tf, ts)).fnamePdf;
                return;
            }
            // Single-byte charsets read exactly one escaped byte. Charset 2 has no case in the
            // switch below, so its byte value is used unchanged as the character code.
            if (num == 161 || num == 162 || num == 177 || num == 178 || num == 179 || num == 180 || num == 181 || num == 204 || num == 222 || num == 238 || num == 0 || num == 2 || num == 186)
            {
                // This non-ref ReadHex overload reads two hex digits starting one byte before
                // posRtf and does not move the cursor itself.
                int num2 = this.ReadHex(rtfByte, tf.posRtf - 1, 2);
                if (num2 == -1)
                {
                    return;
                }
                string text = "";
                text += ((char)num2).ToString();
                switch (num)
                {
                    case 0:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1252), Encoding.Unicode);
                        break;
                    case 161:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1253), Encoding.Unicode);
                        break;
                    case 162:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1254), Encoding.Unicode);
                        break;
                    case 177:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1255), Encoding.Unicode);
                        break;
                    case 178:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1256), Encoding.Unicode);
                        break;
                    case 179:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1256), Encoding.Unicode);
                        break;
                    case 180:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1256), Encoding.Unicode);
                        break;
                    case 181:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1255), Encoding.Unicode);
                        break;
                    case 186:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1257), Encoding.Unicode);
                        break;
                    case 204:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1251), Encoding.Unicode);
                        break;
                    case 222:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(874), Encoding.Unicode);
                        break;
                    case 238:
                        text = Parser.ConvertEncodingNumToNum(text, Encoding.GetEncoding(1250), Encoding.Unicode);
                        break;
                }
                tf.valueUnicod = text[0];
                tf.symbolUnicodDeleteNext = false;
                tf.posRtf--;
                tf.symbolHexWrite = false;
                tf.symbolUnicod = true;
                tf.unicodeWrite = 1;
                if (!tf.writeProp)
                {
                    if (newLine != null)
                    {
                        newLine.Add(this.AddFontFace(c, pp, tf));
                    }
                    tf.writeProp = true;
                }
                tf.fontNamePdf = ((FontOne)f.GetFontByNum(xref, tf, ts)).fnamePdf;
            }
        }

        /// <summary>
        /// Decodes str as bytes of the code page inenc. A one-character input carries its bytes in
        /// the char code, low byte first. For example, 45729 (0xB2A1) becomes the bytes A1 B2,
        /// which a double-byte code page decodes as one character. A longer input is first encoded
        /// with enc and those bytes are decoded instead, so enc is used only on that path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static private string ConvertEncodingNumToNum(string str, Encoding inenc, Encoding enc)
        {
            byte[] bytes = null;

            if (str.Length == 1)
            {
                // A single-byte value such as 0x80 becomes the pair 80 00, and the zero byte
                // decodes to an extra trailing character that callers ignore.
                bytes = new byte[2];
                int num1 = str[0];
                bytes[1] = (byte)(num1 / 256);
                bytes[0] = (byte)(num1 % 256);
            }
            else
                bytes = enc.GetBytes(str);
            Decoder decoderin = inenc.GetDecoder();

            // A new decoder is sized with GetCharCount and then filled with GetChars on the same
            // byte range, so the array matches the output exactly.
            int len = decoderin.GetCharCount(bytes, 0, bytes.Length);

            char[] htmlchar = new char[len];
            decoderin.GetChars(bytes, 0, bytes.Length, htmlchar, 0);
            string strin = new String(htmlchar);
            return strin;
        }

        /// <summary>
        /// Reads one hex-escaped byte and, if another escape follows after skipping filler bytes, a
        /// second one. The first byte is returned as the low byte and the second as the high byte.
        /// For example, \'a1\'b2 gives 0xA1 + 256 × 0xB2 = 161 + 45568 = 45729.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadTwoHexForUnicode(
            byte[] _rtfByte,
            ref int posStart)
        {
            #region Variables

            int start = 0;

            int simple2 = 0;

            #endregion

            // The start is kept so that both one-byte outcomes can rewind the cursor to start + 1.
            start = posStart;
            simple2 = ReadHex(_rtfByte, ref posStart, 2);
            posStart += 1;

            //Examine the "control"
            while (_rtfByte[posStart] == '\n' 
                || _rtfByte[posStart] == '\r'
                || _rtfByte[posStart] == '\t'
                || _rtfByte[posStart] == 0
                || _rtfByte[posStart] == 0x07
                || _rtfByte[posStart] == 0x07
                || _rtfByte[posStart] == 0x07)
            {
                posStart++;
            }

            // The second byte counts only when a backslash-apostrophe prefix comes right after the
            // filler.
            if (_rtfByte[posStart] == '\\' && _rtfByte[posStart + 1] == '\'')
            {
                posStart += 2;
            }
            else
            {
                // A space ends a single-byte character, so the first value alone is returned.
                if (_rtfByte[posStart] == ' ')
                {
                    posStart = start + 1;
                    return simple2;
                }
                // Any other byte means no usable character, and the -1 tells ReplaseHexToUnicod to
                // stop.
                posStart = start + 1;
                return -1;
            }
            int simple = ReadHex(_rtfByte, ref posStart, 2);
            // After a second byte is read, posStart stays where that ReadHex leaves it and is not
            // rewound.
            simple2 += 256 * simple;
            return simple2;
        }

        /// <summary>
        /// A positive lineSpacing is a multiplier of maxHeigthLine with 10% added, and a
        /// non-positive one is negated into an absolute height. maxDnAdd is subtracted and maxUpAdd
        /// is added. With maxHeigthLine 12, lineSpacing 1, maxDnAdd -2 and maxUpAdd 3, the result
        /// is 13.2 + 2 + 3 = 18.2; a lineSpacing of -14 gives 14 before the offsets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float AddHeigthLine(TextFormat tf)
        {
            float ret = 0f;
			float num = (tf.lineSpacing > 0f) ? ((float)tf.maxHeigthLine * tf.lineSpacing * 1.1f) : (-tf.lineSpacing);
            ret +=num;
            ret += -tf.maxDnAdd;
            ret += tf.maxUpAdd;
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float AddHeigthCurrentSize(TextFormat tf)
        {
            float ret = 0f;
			// Same rule, but the base size is the item of the last PosStruct in tf.arFs, so arFs
			// must hold at least one entry.
			float num = (tf.lineSpacing > 0f) ? ((float)((PosStruct)tf.arFs[tf.arFs.Count - 1]).item * tf.lineSpacing * 1.1f) : (-tf.lineSpacing);
            ret += num;
            ret += -tf.maxDnAdd;
            ret += tf.maxUpAdd;
            return ret;
        }

        /// <summary>
        /// Ends the current row tbl.r. In view12 mode 2 with flag 1 or 2, it settles vertical
        /// merges and cell bottoms, and sets pp.cury to the row's bottom edge. In every mode it
        /// leaves the table, marks the row end and rescans paragraph alignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DispatchRow(XRef xref, byte[] rtfByte, Fonts f, Colors c, Pictures img,
            PageProperties pp, TextFormat tf, CTextStyle ts, CPageStyle ps)
        {
            if (tbl.view12 == 1)
            {
                if (tbl.flag == 1 || tbl.flag == 2)
                {
                    tbl.flag = 0;
                }
            }
            if (tbl.view12 == 2)
            {
                if (tbl.flag == 1 || tbl.flag == 2)
                {
                    tbl.flag = 0;
                    // First clears color[3] on every cell that takes part in a vertical merge, and
                    // also clears color[1] on cells whose mrgv is 1.
                    for (int nnm1 = 0; nnm1 < (tbl.arTrow[tbl.r] as ArrayList).Count; nnm1++)
                    {
                        if (tbl.GetCell(tbl.r, nnm1).mrgv >= 0)
                        {
                            tbl.GetCell(tbl.r, nnm1).color[3] = -1;
                            if (tbl.GetCell(tbl.r, nnm1).mrgv == 1)
                            {
                                tbl.GetCell(tbl.r, nnm1).color[1] = -1;
                            }
                        }
                    }
                    // ScanForward yields one byte per column. A cell with mrgv 1 whose column has
                    // no entry, or has entry 0, is not continued in the next row. It gets its
                    // color[3] back from color[0] and becomes unmerged (mrgv -1).
                    ArrayList arMerg = this.ScanForward(rtfByte, tf.posRtf);
                    int j;
                    for (j = 0; j < (tbl.arTrow[tbl.r] as ArrayList).Count; j++)
                    {
                        if (tbl.GetCell(tbl.r, j).mrgv == 1)
                            if (arMerg.Count == 0)
                            {
                                tbl.GetCell(tbl.r, j).color[3] = tbl.GetCell(tbl.r, j).color[0];
                                tbl.GetCell(tbl.r, j).mrgv = -1;
                            }
                            else
                                if (arMerg.Count <= j)
                                {
                                    tbl.GetCell(tbl.r, j).color[3] = tbl.GetCell(tbl.r, j).color[0];
                                    tbl.GetCell(tbl.r, j).mrgv = -1;
                                }
                                else
                                    if ((byte)arMerg[j] == 0)
                                    {
                                        tbl.GetCell(tbl.r, j).color[3] = tbl.GetCell(tbl.r, j).color[0];
                                        tbl.GetCell(tbl.r, j).mrgv = -1;
                                    }
                    }
                    float marginBottom = pp.pageMarginBottom;

                    this.TextFormatRestore(tf.numPageInSect, tf);

                    // Over unmerged cells only, fyend takes the smallest y2, starting from
                    // pageHeight, and fy1000 takes the largest y1.
                    float fyend = pp.pageHeight;
                    float fy1000 = 0f;
                    for (j = 0; j < (tbl.arTrow[tbl.r] as ArrayList).Count; j++)
                    {
                        if (tbl.GetCell(tbl.r, j).mrgv < 0)
                        {
                            if (fyend > tbl.GetCell(tbl.r, j).y2)
                                fyend = tbl.GetCell(tbl.r, j).y2;
                            if (fy1000 < tbl.GetCell(tbl.r, j).y1)
                                fy1000 = tbl.GetCell(tbl.r, j).y1;
                        }
                    }
                    // With no unmerged cell, the fallback uses the last cell, where j - 1 equals
                    // Count - 1. The row therefore needs at least one cell.
                    if (fy1000 == 0f)
                        fy1000 = tbl.GetCell(tbl.r, j - 1).y1 - tbl.rh;

                    // fyend is capped at fy1000 plus two thirds of the row height, then the pad[3]
                    // padding is taken off, truncated to an integer. For example, y2 values of 500
                    // and 480 and y1 values of 450 and 460 give fyend 480 and fy1000 460. With rh
                    // 20 and pad[3] 2 this gives 479, capped to 473.2, then 471.2.
                    fyend -= 1;
                    if (fy1000 + tbl.rh * 0.66f < fyend)
                        fyend = fy1000 + tbl.rh * 0.66f;

                    fyend -= (int)tbl.pad[3];

                    // Walking back from the last cell, unmerged cells always get the new bottom.
                    // Merged cells are only brought down to it when their y2 is greater.
                    while (j > 0)
                    {
                        j--;
                        if (tbl.GetCell(tbl.r, j).mrgv < 0)
                        {
                            tbl.GetCell(tbl.r, j).y2 = fyend;
                        }
                        else
                            if (tbl.GetCell(tbl.r, j).y2 > fyend)
                            {
                                tbl.GetCell(tbl.r, j).y2 = fyend;
                            }
                    }
                    // The row bottom becomes the current y, less the space after the paragraph
                    // when the row ended a paragraph.
                    pp.cury = fyend;
                    if (tf.lineSpacingAfterPar > 0 && tf.endLinePar == true)
                        pp.cury -= tf.lineSpacingAfterPar;
                }
            }
            tbl.intbl = 0;
            if (tbl.view12 == 1)
            {
                tf.endLine = true;
            }

            tf.RowEnd = true;
            GetAlignmentPar(rtfByte, tf.posRtf, tf, pp, ts);
        }

        /// <summary>
        /// Paints row 0 only if at least one of its cells has a text range, meaning btext differs
        /// from etext and etext is not -1. The cell output, then the row output from RowSeemly, is
        /// placed with AddToStart, and the HeaderRow output is appended. Afterwards the shared
        /// table state is reset and copied with TableCopy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PaintAllTable(XRef xref, byte[] rtfByte, Fonts f, Colors c, Pictures img, PageProperties pp, TextFormat tf, int posEnd
            , CTextStyle ts, CPageStyle ps, Table tblp)
        {
            {
                bool flag = true;
                for (int x = 0; x < (tbl.arTrow[0] as ArrayList).Count; x++)
                    if (((tbl.arTrow[0] as ArrayList)[x] as Cell).btext != ((tbl.arTrow[0] as ArrayList)[x] as Cell).etext &&
                        ((tbl.arTrow[0] as ArrayList)[x] as Cell).etext != -1)
                    {
                        flag = false;
                        break;
                    }
                if (flag == false)
                {
                    int currtfpos = tf.posRtf;
                    bool okRow = false;
                    for (int x = 0; x < (tbl.arTrow[0] as ArrayList).Count; x++)
                    {
                        okRow = true;
                        int oldLen = this.toStream.len;
                        // Each cell is painted with its own saved text format, copied into the
                        // shared tf.
                        tf.TextFormatCopy(((tbl.arTrow[0] as ArrayList)[x] as Cell).tf_cell);
                        toStream.AddToStart(this.CellPaint0(0, x, f, c, img, tf, pp, rtfByte, xref, ts, ps, tblp));
                        // On this page state, a non-zero posNumPages offset is moved forward by
                        // however much toStream grew, so it stays aligned with the stream after
                        // the insertion.
                        if (pp.curPage == -1 && tf.posNumPages != 0)
                            tf.posNumPages = tf.posNumPages + (this.toStream.len - oldLen);
                    }
                    // okRow is true whenever row 0 has at least one cell. DispatchRow must run
                    // before RowSeemly because it fixes the cell bottoms and pp.cury.
                    if (okRow)
                    {
                        DispatchRow(xref, rtfByte, f, c, img, pp, tf, ts, ps);
                        int oldLenTT = this.toStream.len;
                        toStream.AddToStart(this.RowSeemly(c, tf));
                        if (pp.curPage == -1 && tf.posNumPages != 0)
                            tf.posNumPages = tf.posNumPages + (this.toStream.len - oldLenTT);
                        // The header output is appended with Add, so posNumPages is not shifted
                        // for it.
                        toStream.Add(this.HeaderRow(c, tf, pp));
                    }
                }

            }
            // These resets return the table to its idle state: row 0, outside a table and flag -1.
            tbl.r = 0;
            tbl.intbl = 0;
            tbl.flag = -1;
            this.tbl.TableCopy(this.tbls);
            // Only when tbl.c + 1 equals tbl.cn are rows removed from tblp. A row is removed when
            // every cell has btext equal to etext, and a row with no cells also counts as empty.
            if (tbl.c + 1 == tbl.cn)
            {
                for (int j = 0; j < tblp.arTrow.Count; j++)
                {
                    bool fok = true;
                    for (int x = 0; x < (tblp.arTrow[j] as ArrayList).Count; x++)
                    {
                        Cell lk = (Cell)(tblp.arTrow[j] as ArrayList)[x];
                        if (lk.btext != lk.etext)
                            fok = false;
                    }
                    if (fok)
                    {
                        tblp.arTrow.RemoveAt(j);
                        // The index is stepped back after RemoveAt so the row that moves into slot
                        // j is checked too.
                        j--;
                    }
                }
            }
        }
    }
}
