/*
 * Classifies one RTF control word, held as bytes in bControlWord, applies its effect to the shared
 * parse state, and returns an eCharType value for the caller. The word is matched by comparing
 * bytes from index 1 onward against fixed spellings in a long if-chain; the first match wins, and
 * an unmatched word falls through to Fivegroup. Branches write output text into data.symbolPdf,
 * push formatting runs bounded by GetPosEndGroup onto TextFormat lists, update shape, picture and
 * footnote state, build rows and cells in the tbl model, or move page.curx. Many branches read or
 * move the shared cursor data.posRtf, and the nested parses (a new Parser for footnotes,
 * ParseLineCorrect for table properties) move it too, so it is saved and restored around them.
 */
using System;
using System.Collections;

namespace cyvera
{
    public partial class Parser
    {
		/// <summary>
		/// The xref, fonts, colors and pictures parameters are not read here; they are only passed
		/// on to Parse, ParseLineCorrect and DispatchRow. Digits must pass IsDelimetr, because
		/// words such as fs test IsDelimetr on the byte right after the name and then read their
		/// number from that same offset. That is why the zero forms (b0, i0, caps0, strike0, ul0)
		/// are tested before the bare word: the bare test would otherwise accept them. NoInlining
		/// keeps the JIT from inlining this method.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private eCharType ParseControlWord(byte[] rtf, byte[] bControlWord, XRef xref, Fonts fonts, Colors colors, Pictures pictures, PageProperties page, TextFormat data, PdfMetamorphosis.CTextStyle cTextStyle, PdfMetamorphosis.CPageStyle cPageStyle)
        {
            string str;
            str = "";
            if (data.posRtf == 24)
            {
                str = System.Text.UTF8Encoding.UTF8.GetString(bControlWord);
                if (str == null)
                {
                    str = "";
                }
            }
            // rquote
            if (bControlWord[1] == 'r' && bControlWord[2] == 'q' && bControlWord[3] == 'u' && bControlWord[4] == 'o' && bControlWord[5] == 't' && bControlWord[6] == 'e' && IsDelimetr(bControlWord[7]))
            {
                // Emits a plain apostrophe as the whole output for this word. The delimiter that
                // ended the word is held at index 7 of the buffer. Stepping data.posRtf back one
                // byte makes that byte be read again.
                data.symbolPdf.Clear();
                data.symbolPdf.Add("'");
                data.posRtf--;
                return eCharType.Char;
            }
            // lquote
            if (bControlWord[1] == 'l' && bControlWord[2] == 'q' && bControlWord[3] == 'u' && bControlWord[4] == 'o' && bControlWord[5] == 't' && bControlWord[6] == 'e' && IsDelimetr(bControlWord[7]))
            {
                // lquote takes the same path as rquote: the same apostrophe and the same one-byte
                // step back.
                data.symbolPdf.Clear();
                data.symbolPdf.Add("'");
                data.posRtf--;
                return eCharType.Char;
            }
            // bullet
            if (bControlWord[1] == 'b' && bControlWord[2] == 'u' && bControlWord[3] == 'l' && bControlWord[4] == 'l' && bControlWord[5] == 'e' && bControlWord[6] == 't' && IsDelimetr(bControlWord[7]))
            {
                // Rewrites the shared word buffer in place into the hex-escape form \'95 followed
                // by a space, and returns Bulet. Bullet therefore comes back in the same shape and
                // with the same result code as a \' escape. The caller holds the same array, so it
                // sees the rewritten bytes.
                bControlWord[1] = (byte)'\'';
                bControlWord[2] = (byte)'9';
                bControlWord[3] = (byte)'5';
                bControlWord[4] = (byte)' ';
                return eCharType.Bulet;
            }
            // u8230
			if (bControlWord[1] == 'u' && bControlWord[2] == '8' && bControlWord[3] == '2'
               			&& bControlWord[4] == '3' && bControlWord[5] == '0')
            {
                // The same rewrite for the value 8230, giving \'85 and the Bulet code. The
                // comparison stops after the fifth byte, so any word that begins with u8230 takes
                // this branch.
                bControlWord[1] = (byte)'\'';
                bControlWord[2] = (byte)'8';
                bControlWord[3] = (byte)'5';
                bControlWord[4] = (byte)' ';
                return eCharType.Bulet;
            }
            // u-
            if (bControlWord[1] == 'u' && bControlWord[2] == '-' && IsDelimetr(bControlWord[3]))
            {
                // Walks data.posRtf backward through rtf until it sits on a backslash followed by
                // u, the start of this word. It then moves three bytes forward, past the
                // backslash, the u and the minus sign, so the digits come next.
                while (!(rtf[data.posRtf] == '\\' && rtf[data.posRtf+1]=='u'))
                    data.posRtf--;
                data.posRtf+=3;
                data.valueUnicod = 65536 - ReadInt(rtf, data.posRtf);

                // Advances over the digits, then steps back one. The cursor is left on the last
                // digit of the number, not on the byte after it.
                while (rtf[data.posRtf] >= '0' && rtf[data.posRtf] <= '9')
                    data.posRtf++;
                data.posRtf--;
                return eCharType.Unicode;
            }
            // u
            if (bControlWord[1] == 'u' && IsDelimetr(bControlWord[2]))
            {
                while (!(rtf[data.posRtf] == '\\' && rtf[data.posRtf + 1] == 'u'))
                    data.posRtf--;
                data.posRtf+=2;
                data.valueUnicod = ReadInt(rtf, data.posRtf);

                while (rtf[data.posRtf] >= '0' && rtf[data.posRtf] <= '9')
                    data.posRtf++;
                data.posRtf--;
                return eCharType.Unicode;
            }
            // Hex escape \'hh. The loop finds the first zero byte, which ends the word in the
            // buffer. A zero at index 4 or earlier leaves the cursor alone. A zero at a later
            // index i means i - 4 extra bytes were read, and they are given back: a zero at index
            // 6 moves data.posRtf back by 2. The buffer itself is returned unchanged with the
            // Bulet code.
            if (bControlWord[1] == '\'')
            {
                for (int i = 0; i < bControlWord.Length; i++)
                {
                    if (bControlWord[i] == 0)
                    {
                        if (i <= 4)
                            break;
                        data.posRtf -= i - 4;
                        break;
                    }
                }
                return eCharType.Bulet;
            }
            // Escaped braces are emitted with a backslash in front. Unlike the alphabetic words
            // above, these one-byte symbols do not step the cursor back.
            if (bControlWord[1] == '{')
            {
                data.symbolPdf.Clear();
                data.symbolPdf.Add("\\{");
                return eCharType.Char;
            }
            if (bControlWord[1] == '}')
            {
                data.symbolPdf.Clear();
                data.symbolPdf.Add("\\}");
                return eCharType.Char;
            }
            // A literal backslash is emitted as two backslashes.
            if (bControlWord[1] == '\\')
            {
                data.symbolPdf.Clear();
                data.symbolPdf.Add("\\\\");
                return eCharType.Char;
            }
            // An escaped space gives a single space.
            if (bControlWord[1] == ' ')
            {
                data.symbolPdf.Clear();
                data.symbolPdf.Add(" ");
                return eCharType.Char;
            }
            // endash
            if (bControlWord[1] == 'e' && bControlWord[2] == 'n' && bControlWord[3] == 'd' && bControlWord[4] == 'a' && bControlWord[5] == 's' && bControlWord[6] == 'h')
            {
                // endash is emitted as an ASCII hyphen. This test has no delimiter check, so any
                // word starting with endash matches. The cursor steps back one byte, as for the
                // quote words.
                data.symbolPdf.Clear();
                data.symbolPdf.Add("-");
                data.posRtf--;
                return eCharType.Char;
            }
            // non-breaking space
            if (bControlWord[1] == '~')
            {
                // Non-breaking space. Each non-zero byte after index 1 moves the cursor back one,
                // and one more step follows, so every byte read past the tilde goes back to the
                // input. Example: a buffer holding \~ab then a zero steps back 2 in the loop and 1
                // after it, 3 in total.
                for (int i = 2; i < bControlWord.Length; i++)
                {
                    if (bControlWord[i] == 0)
                        break;
                    data.posRtf--;
                }
                data.symbolPdf.Clear();
                data.symbolPdf.Add(" ");
                data.posRtf--;
                return eCharType.Char;
            }
            if (bControlWord[1] == 'v' && IsDelimetr(bControlWord[2]))
            {
                // Hidden-text toggle. v0 pushes an entry with value 1 that ends at the group end
                // found from the cursor. Bare v pushes value 0, with the end found from one byte
                // further on. plain, further down, also pushes value 1, matching v0.
                if (bControlWord[2] == '0')
                    data.arV.Add(new PosStruct(data.posRtf, GetPosEndGroup(data, data.posRtf), 1, 0));
                else
                    data.arV.Add(new PosStruct(data.posRtf, GetPosEndGroup(data, data.posRtf + 1), 0, 0));
                return eCharType.Four;
            }
            // titlepg
            if (bControlWord[1] == 't' && bControlWord[2] == 'i' && bControlWord[3] == 't' && bControlWord[4] == 'l' && bControlWord[5] == 'e' && bControlWord[6] == 'p' && bControlWord[7] == 'g' && IsDelimetr(bControlWord[8]))
            {
                // Only records that a separate title-page header is requested; the word itself
                // yields Fivegroup.
                data.headerTitlepg = true;
                return eCharType.Fivegroup;
            }
            // header
            if (bControlWord[1] == 'h' && bControlWord[2] == 'e' && bControlWord[3] == 'a' && bControlWord[4] == 'd' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && IsDelimetr(bControlWord[7]))
            {
                // header, footer and their r, l and f variants all return Skip here; nothing is
                // recorded for any of them.
                return eCharType.Skip;
            }

            //footer
            if (bControlWord[1] == 'f' && bControlWord[2] == 'o' && bControlWord[3] == 'o' && bControlWord[4] == 't' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && IsDelimetr(bControlWord[7]))
            {
                return eCharType.Skip;
            }

            // headerr
            if (bControlWord[1] == 'h' && bControlWord[2] == 'e' && bControlWord[3] == 'a' && bControlWord[4] == 'd' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && bControlWord[7] == 'r' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Skip;
            }

            //footerr
            if (bControlWord[1] == 'f' && bControlWord[2] == 'o' && bControlWord[3] == 'o' && bControlWord[4] == 't' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && bControlWord[7] == 'r' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Skip;
            }

            // headerl
            if (bControlWord[1] == 'h' && bControlWord[2] == 'e' && bControlWord[3] == 'a' && bControlWord[4] == 'd' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Skip;
            }

            //footerl
            if (bControlWord[1] == 'f' && bControlWord[2] == 'o' && bControlWord[3] == 'o' && bControlWord[4] == 't' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Skip;
            }

            // headerf
            if (bControlWord[1] == 'h' && bControlWord[2] == 'e' && bControlWord[3] == 'a' && bControlWord[4] == 'd' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && bControlWord[7] == 'f' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Skip;
            }

            //footerf
            if (bControlWord[1] == 'f' && bControlWord[2] == 'o' && bControlWord[3] == 'o' && bControlWord[4] == 't' && bControlWord[5] == 'e' && bControlWord[6] == 'r' && bControlWord[7] == 'f' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Skip;
            }

            // footnote
            if (bControlWord[1] == 'f' && bControlWord[2] == 'o' && bControlWord[3] == 'o' && bControlWord[4] == 't' && bControlWord[5] == 'n' && bControlWord[6] == 'o' && bControlWord[7] == 't' && bControlWord[8] == 'e' && IsDelimetr(bControlWord[9]))
            {
                // The footnote body is laid out by a second Parser over the same rtf bytes,
                // working on copies of the state. The new FootNote is appended first, so the last
                // entry of data.arFootnote is the one filled during the rest of this branch.
                data.arFootnote.Add(new FootNote());

                // data2 starts as a copy of the current text state through TextFormatCopy, and
                // page2 as a copy of the page. Cursor and margin changes made by the nested parse
                // therefore land on the copies, not on data and page.
                TextFormat data2 = new TextFormat();
                data2.TextFormatCopy(data);

                PageProperties page2 = new PageProperties(page);

                Parser parser = new Parser();
                // pos is the group end that GetPosEndGroup reports from the cursor, and it is what
                // the nested Parse call receives.
                int pos = GetPosEndGroup(data, data.posRtf);

                data2.FootnoteWrite = true;

                // The nested run starts at the main page's bottom margin, and page2's bottom
                // margin is set to -100000, far outside the page. Before the run, each style stack
                // of data2 (bold, italic, background colour, up/down, expansion, super/sub) is cut
                // back to its first entry. The footnote therefore starts from base formatting
                // rather than the formatting active at the reference mark.
                data2.posEndY = page.pageMarginBottom;
                page2.pageMarginBottom = -100000f;
                while (data2.arBold.Count > 1) data2.arBold.RemoveAt(1);
                while (data2.arItalic.Count > 1) data2.arItalic.RemoveAt(1);
                while (data2.arColorBk.Count > 1) data2.arColorBk.RemoveAt(1);
                while (data2.arUpDn.Count > 1) data2.arUpDn.RemoveAt(1);
                while (data2.arExpnd.Count > 1) data2.arExpnd.RemoveAt(1);
                while (data2.arSuperSub.Count > 1) data2.arSuperSub.RemoveAt(1);
                // The copy starts at the left margin, with no paragraph indent, at y equal to
                // posEndY.
                page2.curx = page.pageMarginLeft;
                data2.pageLi = 0;
                page2.cury = data2.posEndY;
                // headerHeight first holds the starting y. After the nested Parse it becomes the
                // start minus the end, the vertical space the footnote used: starting at 72 and
                // ending at 40 gives 32.
                float headerHeight = page2.cury;

                parser.Parse(xref, rtf, fonts, colors, pictures, page2, data2, pos, cTextStyle, cPageStyle, new Table());


                headerHeight -= page2.cury;

                ((FootNote)data.arFootnote[data.arFootnote.Count - 1]).addUpY = headerHeight;
                // The measured height is stored on the footnote as addUpY and added to
                // data.posEndY, so the next footnote starts that much further on. The stream
                // rendered by the nested parser is attached to the same FootNote.
                data.posEndY += headerHeight;

                ((FootNote)data.arFootnote[data.arFootnote.Count - 1]).Stream.Add(parser.toStream);
                // numFootnote is raised only after the body is parsed; chftn prints this counter.
                data.numFootnote++;

                // Copies each arPos entry of data2's last footnote onto data's last footnote.
                for (int i = 0; i < ((FootNote)data2.arFootnote[data2.arFootnote.Count - 1]).arPos.Count; i++)
                {
                    ((FootNote)data.arFootnote[data.arFootnote.Count - 1]).arPos.Add(((FootNote)data2.arFootnote[data2.arFootnote.Count - 1]).arPos[i]);
                }

                return eCharType.Skip;
            }

            //chftn
            if (bControlWord[1] == 'c' && bControlWord[2] == 'h' && bControlWord[3] == 'f' && bControlWord[4] == 't' && bControlWord[5] == 'n' && IsDelimetr(bControlWord[6]))
            {
                // Appends the current footnote counter and a space without clearing symbolPdf
                // first, unlike the symbol branches above, then steps the cursor back one byte.
                data.symbolPdf.Add(data.numFootnote.ToString());
                data.symbolPdf.Add(" ");
                data.posRtf--;
                return eCharType.Char;
            }
            // shprslt
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 'r' && bControlWord[5] == 's' && bControlWord[6] == 'l' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Four;
            }
            // shpgrp
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 'g' && bControlWord[5] == 'r' && bControlWord[6] == 'p' && IsDelimetr(bControlWord[7]))
            {
                // Keeps the furthest group end seen for any shape group in shpGrpPosClose.
                // GetPosEndGroup is called a second time for the store. par compares the cursor
                // against this value.
                if (data.shpGrpPosClose < GetPosEndGroup(data, data.posRtf))
                    data.shpGrpPosClose = GetPosEndGroup(data, data.posRtf);
                return eCharType.Four;
            }
            // sn
            if (bControlWord[1] == 's' && bControlWord[2] == 'n' && IsDelimetr(bControlWord[3]))
            {
                // Shape property name. The name is not in the word buffer but in rtf right after
                // the cursor, so it is compared byte by byte there. A numeric code is left in
                // data.shpGrpName for the next sv word to act on: relLeft 1, relTop 2, relRight 3,
                // relBottom 4, fLine 10, LineColor 19, LineWidth 18, fillColor 20, pib 22. Names
                // not listed leave the code as it was.
                if (rtf[data.posRtf + 1] == 'r' && rtf[data.posRtf + 2] == 'e' && rtf[data.posRtf + 3] == 'l' && rtf[data.posRtf + 4] == 'L' && rtf[data.posRtf + 5] == 'e' && rtf[data.posRtf + 6] == 'f' && rtf[data.posRtf + 7] == 't' && IsDelimetr(rtf[data.posRtf + 8]))
                {
                    data.shpGrpName = 1;
                }
                if (rtf[data.posRtf + 1] == 'r' && rtf[data.posRtf + 2] == 'e' && rtf[data.posRtf + 3] == 'l' && rtf[data.posRtf + 4] == 'T' && rtf[data.posRtf + 5] == 'o' && rtf[data.posRtf + 6] == 'p' && IsDelimetr(rtf[data.posRtf + 7]))
                {
                    data.shpGrpName = 2;
                }
                if (rtf[data.posRtf + 1] == 'r' && rtf[data.posRtf + 2] == 'e' && rtf[data.posRtf + 3] == 'l' && rtf[data.posRtf + 4] == 'R' && rtf[data.posRtf + 5] == 'i' && rtf[data.posRtf + 6] == 'g' && rtf[data.posRtf + 7] == 'h' && rtf[data.posRtf + 8] == 't' && IsDelimetr(rtf[data.posRtf + 9]))
                {
                    data.shpGrpName = 3;
                }
                if (rtf[data.posRtf + 1] == 'r' && rtf[data.posRtf + 2] == 'e' && rtf[data.posRtf + 3] == 'l' && rtf[data.posRtf + 4] == 'B' && rtf[data.posRtf + 5] == 'o' && rtf[data.posRtf + 6] == 't' && rtf[data.posRtf + 7] == 't' && rtf[data.posRtf + 8] == 'o' && rtf[data.posRtf + 9] == 'm' && IsDelimetr(rtf[data.posRtf + 10]))
                {
                    data.shpGrpName = 4;
                }
                // fLine marks the shape as a line only if no type was set yet, so a type chosen
                // earlier is kept.
                if (rtf[data.posRtf + 1] == 'f' && rtf[data.posRtf + 2] == 'L' && rtf[data.posRtf + 3] == 'i' && rtf[data.posRtf + 4] == 'n' && rtf[data.posRtf + 5] == 'e' && IsDelimetr(rtf[data.posRtf + 6]))
                {
                    if (data.shpType == eShp.None)
                        data.shpType = eShp.Line;
                    data.shpGrpName = 10;
                }
                if (rtf[data.posRtf + 1] == 'L' && rtf[data.posRtf + 2] == 'i' && rtf[data.posRtf + 3] == 'n' && rtf[data.posRtf + 4] == 'e' && rtf[data.posRtf + 5] == 'C' && rtf[data.posRtf + 6] == 'o' && rtf[data.posRtf + 7] == 'l' && rtf[data.posRtf + 8] == 'o' && rtf[data.posRtf + 9] == 'r' && IsDelimetr(rtf[data.posRtf + 10]))
                {
                    data.shpGrpName = 19;
                }
                if (rtf[data.posRtf + 1] == 'L' && rtf[data.posRtf + 2] == 'i' && rtf[data.posRtf + 3] == 'n' && rtf[data.posRtf + 4] == 'e' && rtf[data.posRtf + 5] == 'W' && rtf[data.posRtf + 6] == 'i' && rtf[data.posRtf + 7] == 'd' && rtf[data.posRtf + 8] == 't' && rtf[data.posRtf + 9] == 'h' && IsDelimetr(rtf[data.posRtf + 10]))
                {
                    data.shpGrpName = 18;
                }
                // fillColor and pib set shpType unconditionally, replacing any earlier type.
                if (rtf[data.posRtf + 1] == 'f' && rtf[data.posRtf + 2] == 'i' && rtf[data.posRtf + 3] == 'l' && rtf[data.posRtf + 4] == 'l' && rtf[data.posRtf + 5] == 'C' && rtf[data.posRtf + 6] == 'o' && rtf[data.posRtf + 7] == 'l' && rtf[data.posRtf + 8] == 'o' && rtf[data.posRtf + 9] == 'r' && IsDelimetr(rtf[data.posRtf + 10]))
                {
                    data.shpType = eShp.BkGround;
                    data.shpGrpName = 20;
                }
                if (rtf[data.posRtf + 1] == 'p' && rtf[data.posRtf + 2] == 'i' && rtf[data.posRtf + 3] == 'b' && IsDelimetr(rtf[data.posRtf + 10]))
                {
                    data.shpType = eShp.Image;
                    data.shpGrpName = 22;
                }
                return eCharType.Skip;
            }
            // sv
            if (bControlWord[1] == 's' && bControlWord[2] == 'v' && IsDelimetr(bControlWord[3]))
            {
                // Shape value. The number is read from rtf at cursor + 1 and stored wherever the
                // pending shpGrpName code points. Each handled code is reset to -1 afterwards, so
                // a later sv with no sn before it changes nothing. The four coordinates use
                // integer division by 20: a value of 1450 gives 72, and 1459 also gives 72.
                if (data.shpGrpName == 1)
                {
                    data.shpGrpLeft = ReadInt(rtf, data.posRtf + 1) / 20;
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                if (data.shpGrpName == 2)
                {
                    data.shpGrpTop = ReadInt(rtf, data.posRtf + 1) / 20;
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                if (data.shpGrpName == 3)
                {
                    data.shpGrpRight = ReadInt(rtf, data.posRtf + 1) / 20;
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                if (data.shpGrpName == 4)
                {
                    data.shpGrpBottom = ReadInt(rtf, data.posRtf + 1) / 20;
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                if (data.shpGrpName == 18)
                {
                    data.shpLineWidth = ReadInt(rtf, data.posRtf + 1);
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                if (data.shpGrpName == 19)
                {
                    data.shpLineColor = ReadInt(rtf, data.posRtf + 1);
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                // fLine: a value of 1 or more moves the code to 11. No sv case handles 11, so
                // later sv words fall through to the final Skip. A value of 0 turns a shape that
                // fLine marked as a line back to None.
                if (data.shpGrpName == 10)
                {
                    if (ReadInt(rtf, data.posRtf + 1) >= 1)
                    {
                        data.shpGrpName = 11;
                        return eCharType.Skip;
                    }
                    if (data.shpType == eShp.Line)
                        data.shpType = eShp.None;
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                // pib clears the pending code and returns Fivegroup instead of Skip.
                if (data.shpGrpName == 22)
                {
                    data.shpGrpName = -1;
                    return eCharType.Fivegroup;
                }
                if (data.shpGrpName == 20)
                {
                    data.shpFillColor = ReadInt(rtf, data.posRtf + 1);
                    data.shpGrpName = -1;
                    return eCharType.Skip;
                }
                return eCharType.Skip;
            }
            // shp close
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && IsDelimetr(bControlWord[4]))
            {
                // Same furthest-end tracking as shpgrp, kept in shpPosClose. pict, par and posx
                // compare the cursor against it.
                if (data.shpPosClose < GetPosEndGroup(data, data.posRtf))
                    data.shpPosClose = GetPosEndGroup(data, data.posRtf);
                return eCharType.Four;
            }

            // shpwr
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 'w' && bControlWord[5] == 'r' && IsDelimetr(bControlWord[6]))
            {
                // shpwr keeps the raw number read from buffer offset 6.
                data.shpwr = ReadInt(bControlWord, 6);
                return eCharType.Four;
            }
            // SHAPELEFT
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 'l' && bControlWord[5] == 'e' && bControlWord[6] == 'f' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                // shpleft, shptop, shpright and shpbottom store the number after the word divided
                // by 20 with integer division; 1450 becomes 72.
                data.shpLeft = ReadInt(bControlWord, 8) / 20;
                return eCharType.Four;
            }
            // SHAPETOP
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 't' && bControlWord[5] == 'o' && bControlWord[6] == 'p' && IsDelimetr(bControlWord[7]))
            {
                data.shpTop = ReadInt(bControlWord, 7) / 20;
                return eCharType.Four;
            }
            // SHAPERIGHT
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 'r' && bControlWord[5] == 'i' && bControlWord[6] == 'g' && bControlWord[7] == 'h' && bControlWord[8] == 't' && IsDelimetr(bControlWord[9]))
            {
                data.shpRight = ReadInt(bControlWord, 9) / 20;
                return eCharType.Four;
            }
            // SHAPEBOTTOM
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'p' && bControlWord[4] == 'b' && bControlWord[5] == 'o' && bControlWord[6] == 't' && bControlWord[7] == 't' && bControlWord[8] == 'o' && bControlWord[9] == 'm' && IsDelimetr(bControlWord[10]))
            {
                data.shpBottom = ReadInt(bControlWord, 10) / 20;
                return eCharType.Four;
            }
            // PAGE X RIGHT
            if (bControlWord[1] == 'p' && bControlWord[2] == 'o' && bControlWord[3] == 's' && bControlWord[4] == 'x' && bControlWord[5] == 'r' && IsDelimetr(bControlWord[6]))
            {
                // posxr and posxc set pgnAlignment to 3 and 2 only when page.curPage is -1; on any
                // other page they change nothing.
                if (page.curPage == -1)
                    data.pgnAlignment = 3;
                return eCharType.Fivegroup;
            }
            // PAGE X CENT
            if (bControlWord[1] == 'p' && bControlWord[2] == 'o' && bControlWord[3] == 's' && bControlWord[4] == 'x' && bControlWord[5] == 'c' && IsDelimetr(bControlWord[6]))
            {
                if (page.curPage == -1)
                    data.pgnAlignment = 2;
                return eCharType.Fivegroup;
            }
            // PAGE X
            if (bControlWord[1] == 'p' && bControlWord[2] == 'o' && bControlWord[3] == 's' && bControlWord[4] == 'x' && IsDelimetr(bControlWord[5]))
            {
                // posx moves the horizontal cursor, in points, only when page.curPage is -1 and
                // the cursor is already past the last shape's group end.
                if (page.curPage == -1 && data.shpPosClose < data.posRtf)
                    page.curx = ReadInt(bControlWord, 5) / 20;
                return eCharType.Four;
            }
			
            // Destination marker. The word after \* is read from rtf following the cursor. Only
            // fldinst, shppict, shpinst and nesttableprops are handled; any other starred
            // destination returns Skip.
            if (bControlWord[1] == '*')
            {
                if (rtf[data.posRtf + 1] == '\\' && rtf[data.posRtf + 2] == 'f' && rtf[data.posRtf + 3] == 'l' && rtf[data.posRtf + 4] == 'd' && rtf[data.posRtf + 5] == 'i' && rtf[data.posRtf + 6] == 'n' && rtf[data.posRtf + 7] == 's' && rtf[data.posRtf + 8] == 't' && IsDelimetr(rtf[data.posRtf + 9]))
                {
                    // fldinst: dd keeps the cursor so it can be restored if no known field name
                    // appears, and ep bounds the scan to this group. The loop moves the shared
                    // cursor byte by byte while it looks for PAGE or NUMPAGES.
                    int dd = data.posRtf, ep = GetPosEndGroup(data, data.posRtf);
                    while (data.posRtf <= ep)
                    {
                        if ((rtf[data.posRtf + 1] == ' ' && rtf[data.posRtf + 2] == 'P' && rtf[data.posRtf + 3] == 'A' && rtf[data.posRtf + 4] == 'G' && rtf[data.posRtf + 5] == 'E' && IsDelimetr(rtf[data.posRtf + 6])) || (rtf[data.posRtf + 1] == 'p' && rtf[data.posRtf + 2] == 'a' && rtf[data.posRtf + 3] == 'g' && rtf[data.posRtf + 4] == 'e' && IsDelimetr(rtf[data.posRtf + 5])))
                        {
                            // Page numbers are handled here only when cPageStyle.PageNumFormat is
                            // empty. With page.curPage at -1, the placeholder %(PAGE)% is emitted
                            // and Char is returned. Otherwise the one-based number curPage + 1 is
                            // appended and Skip is returned; curPage 2 appends 3. Both paths leave
                            // the cursor at ep - 2.
                            if (cPageStyle.PageNumFormat == "")
                            {
                                if (page.curPage == -1)
                                {
                                    data.symbolPdf.Add("%(PAGE)%");
                                    data.posRtf = ep - 2;
                                    return eCharType.Char;
                                }
                                data.symbolPdf.Add((page.curPage + 1).ToString());
                                data.posRtf = ep - 2;
                                return eCharType.Skip;
                            }
                        }
                        if ((rtf[data.posRtf + 1] == ' ' && rtf[data.posRtf + 2] == 'N' && rtf[data.posRtf + 3] == 'U' && rtf[data.posRtf + 4] == 'M' && rtf[data.posRtf + 5] == 'P' && rtf[data.posRtf + 6] == 'A' && rtf[data.posRtf + 7] == 'G' && rtf[data.posRtf + 8] == 'E' && rtf[data.posRtf + 9] == 'S' && IsDelimetr(rtf[data.posRtf + 10])) ||
                            (rtf[data.posRtf + 1] == ' ' && rtf[data.posRtf + 2] == 'n' && rtf[data.posRtf + 3] == 'u' && rtf[data.posRtf + 4] == 'm' && rtf[data.posRtf + 5] == 'p' && rtf[data.posRtf + 6] == 'a' && rtf[data.posRtf + 7] == 'g' && rtf[data.posRtf + 8] == 'e' && rtf[data.posRtf + 9] == 's' && IsDelimetr(rtf[data.posRtf + 10])))
                        {
                            // NUMPAGES produces its placeholder only while page.curPage is -1; on
                            // other pages the scan continues past it.
                            if (page.curPage == -1)
                            {
                                data.symbolPdf.Add("%(NUMPAGES)%");
                                data.posRtf = ep - 2;
                                return eCharType.Char;
                            }
                        }
                        data.posRtf++;
                    }
                    // No handled field name was found, so the cursor returns to where the scan
                    // began.
                    data.posRtf = dd;
                    return eCharType.Skip;
                }
                // shppict and shpinst return Fivegroup.
                if (rtf[data.posRtf + 1] == '\\' && rtf[data.posRtf + 2] == 's' && rtf[data.posRtf + 3] == 'h' && rtf[data.posRtf + 4] == 'p' && rtf[data.posRtf + 5] == 'p' && rtf[data.posRtf + 6] == 'i' && rtf[data.posRtf + 7] == 'c' && rtf[data.posRtf + 8] == 't' && IsDelimetr(rtf[data.posRtf + 9]))
                {
                    return eCharType.Fivegroup;
                }
                if (rtf[data.posRtf + 1] == '\\' && rtf[data.posRtf + 2] == 's' && rtf[data.posRtf + 3] == 'h' && rtf[data.posRtf + 4] == 'p' && rtf[data.posRtf + 5] == 'i' && rtf[data.posRtf + 6] == 'n' && rtf[data.posRtf + 7] == 's' && rtf[data.posRtf + 8] == 't' && IsDelimetr(rtf[data.posRtf + 9]))
                {
                    return eCharType.Fivegroup;
                }
                // nesttableprops acts only when itap is one above the current nesting. At nesting
                // 0 it is skipped. At deeper levels, a row still being built in view12 mode 1 is
                // first passed to DispatchRow, and then posEndRow is set to the end of this group.
                if (rtf[data.posRtf + 1] == '\\' && rtf[data.posRtf + 2] == 'n' && rtf[data.posRtf + 3] == 'e' && rtf[data.posRtf + 4] == 's' && rtf[data.posRtf + 5] == 't' && rtf[data.posRtf + 6] == 't' && rtf[data.posRtf + 7] == 'a' && rtf[data.posRtf + 8] == 'b' && rtf[data.posRtf + 9] == 'l' && rtf[data.posRtf + 10] == 'e' && rtf[data.posRtf + 11] == 'p' && rtf[data.posRtf + 12] == 'r' && rtf[data.posRtf + 13] == 'o' && rtf[data.posRtf + 14] == 'p' && rtf[data.posRtf + 15] == 's' && IsDelimetr(rtf[data.posRtf + 16]) && data.itap == data.nesting + 1)
                {
                    if (data.nesting == 0)
                        return eCharType.Skip;
                    if (tbl.view12 == 1)
                        DispatchRow(xref, rtf, fonts, colors, pictures, page, data, cTextStyle, cPageStyle);

                    tbl.posEndRow = GetPosEndGroup(data, data.posRtf + 1);
                    return eCharType.Skip;
                }
                return eCharType.Skip;
            }

            // FONTTBL
            if (bControlWord[1] == 'f' && bControlWord[2] == 'o' && bControlWord[3] == 'n' && bControlWord[4] == 't' && bControlWord[5] == 't' && bControlWord[6] == 'b' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]))
            {
                // This and the following destinations return Skip with no state change: font
                // table, nonshppict, colour table, style, stylesheet, info and pntxta.
                return eCharType.Skip;
            }

            // nonshppict
            if (bControlWord[1] == 'n' && bControlWord[2] == 'o' && bControlWord[3] == 'n' && bControlWord[4] == 's' && bControlWord[5] == 'h' && bControlWord[6] == 'p' && bControlWord[7] == 'p' && bControlWord[8] == 'i' && bControlWord[9] == 'c' && bControlWord[10] == 't' && IsDelimetr(bControlWord[11]))
            {
                return eCharType.Skip;
            }

            // COLORTABLE
            if (bControlWord[1] == 'c' && bControlWord[2] == 'o' && bControlWord[3] == 'l' && bControlWord[4] == 'o' && bControlWord[5] == 'r' && bControlWord[6] == 't' && bControlWord[7] == 'b' && bControlWord[8] == 'l' && IsDelimetr(bControlWord[9]))
            {
                return eCharType.Skip;
            }

            // style
            if (bControlWord[1] == 's' && bControlWord[2] == 't' && bControlWord[3] == 'y' && bControlWord[4] == 'l' && bControlWord[5] == 'e' && IsDelimetr(bControlWord[6]))
            {
                return eCharType.Skip;
            }

            // stylesheet
            if (bControlWord[1] == 's' && bControlWord[2] == 't' && bControlWord[3] == 'y' && bControlWord[4] == 'l' && bControlWord[5] == 'e' && bControlWord[6] == 's' && bControlWord[7] == 'h' && bControlWord[8] == 'e' && bControlWord[9] == 'e' && bControlWord[10] == 't' && IsDelimetr(bControlWord[11]))
            {
                return eCharType.Skip;
            }
            // info
            if (bControlWord[1] == 'i' && bControlWord[2] == 'n' && bControlWord[3] == 'f' && bControlWord[4] == 'o' && IsDelimetr(bControlWord[5]))
            {
                return eCharType.Skip;
            }

            // PNTXTA
            if (bControlWord[1] == 'p' && bControlWord[2] == 'n' && bControlWord[3] == 't' && bControlWord[4] == 'x' && bControlWord[5] == 't' && bControlWord[6] == 'a' && IsDelimetr(bControlWord[7]))
            {
                return eCharType.Skip;
            }

            // pict
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 't' && IsDelimetr(bControlWord[5]))
            {
                // Opens a new image record. Later picw, pich, goal, scale and blip words write
                // into the last arImage entry while imageWrite is true. ePosRtf marks the picture
                // group's end.
                data.imageWrite = true;
                data.arImage.Add(new ImgStruct());
                ((ImgStruct)data.arImage[data.arImage.Count - 1]).ePosRtf = GetPosEndGroup(data, data.posRtf);
                // Outside a shape (cursor at or past shpPosClose), the image is anchored at the
                // current cursor x and y.
                if (data.shpPosClose > data.posRtf)
                {
                    int maxHeigthLine1 = data.maxHeigthLine;
                    if (data.maxHeigthLine < 1)
                        data.maxHeigthLine = ((PosStruct)data.arFs[data.arFs.Count - 1]).item;
                    data.maxHeigthLine = maxHeigthLine1;
                }
                else
                {
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).bposx = page.curx; 
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).bposy = page.cury;
                }
                // startPosRtfImage remembers where the picture group began.
                data.startPosRtfImage = data.posRtf;
                return eCharType.Four;
            }
            // PICW
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 'w' && IsDelimetr(bControlWord[5]))
            {
                // picw and pich store the raw numbers from the buffer.
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).width = ReadInt(bControlWord, 5);
                return eCharType.Four;
            }
            // PICH
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 'h' && IsDelimetr(bControlWord[5]))
            {
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).heigth = ReadInt(bControlWord, 5);
                return eCharType.Four;
            }
            // PICWGOAL
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 'w' && bControlWord[5] == 'G' && bControlWord[6] == 'o' && bControlWord[7] == 'a' && bControlWord[8] == 'l' && IsDelimetr(bControlWord[9]))
            {
                // Goal sizes are twips and are divided by 20 into points, so 2880 becomes 144.
                // Separate branches match the capital-G and lower-case spellings with the same
                // effect.
                if (data.imageWrite)
					((ImgStruct)data.arImage[data.arImage.Count - 1]).dposx = ReadInt(bControlWord, 9) / 20f;
                return eCharType.Four;
            }

            // PICHGOAL
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 'h' && bControlWord[5] == 'G' && bControlWord[6] == 'o' && bControlWord[7] == 'a' && bControlWord[8] == 'l' && IsDelimetr(bControlWord[9]))
            {
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).dposy = ReadInt(bControlWord, 9) / 20f;
                return eCharType.Four;
            }
            // PICWGOAL
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 'w' && bControlWord[5] == 'g' && bControlWord[6] == 'o' && bControlWord[7] == 'a' && bControlWord[8] == 'l' && IsDelimetr(bControlWord[9]))
            {
                if (data.imageWrite)
					((ImgStruct)data.arImage[data.arImage.Count - 1]).dposx = ReadInt(bControlWord, 9) / 20f;
                return eCharType.Four;
            }

            // PICHGOAL
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 'h' && bControlWord[5] == 'g' && bControlWord[6] == 'o' && bControlWord[7] == 'a' && bControlWord[8] == 'l' && IsDelimetr(bControlWord[9]))
            {
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).dposy = ReadInt(bControlWord, 9) / 20f;
                return eCharType.Four;
            }
            // PICSCALEX
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 's' && bControlWord[5] == 'c' && bControlWord[6] == 'a' && bControlWord[7] == 'l' && bControlWord[8] == 'e' && bControlWord[9] == 'x' && IsDelimetr(bControlWord[10]))
            {
                // Scale percentages become factors: 50 becomes 0.5.
                if (data.imageWrite)
					((ImgStruct)data.arImage[data.arImage.Count - 1]).scalx = ReadInt(bControlWord, 10) / 100.0f;
                return eCharType.Four;
            }
            // PICSCALEY
            if (bControlWord[1] == 'p' && bControlWord[2] == 'i' && bControlWord[3] == 'c' && bControlWord[4] == 's' && bControlWord[5] == 'c' && bControlWord[6] == 'a' && bControlWord[7] == 'l' && bControlWord[8] == 'e' && bControlWord[9] == 'y' && IsDelimetr(bControlWord[10]))
            {
                if (data.imageWrite)
					((ImgStruct)data.arImage[data.arImage.Count - 1]).scaly = ReadInt(bControlWord, 10) / 100.0f;
                return eCharType.Four;
            }

            // JPEGBLIP
            if (bControlWord[1] == 'j' && bControlWord[2] == 'p' && bControlWord[3] == 'e' && bControlWord[4] == 'g' && bControlWord[5] == 'b' && bControlWord[6] == 'l' && bControlWord[7] == 'i' && bControlWord[8] == 'p' && IsDelimetr(bControlWord[9]))
            {
                // Blip words set typeImage codes: jpegblip 1, pngblip 2, wmetafile 3, wbitmap and
                // dibitmap 10.
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).typeImage = 1;
                return eCharType.Four;
            }

            // PNGBLIP
            if (bControlWord[1] == 'p' && bControlWord[2] == 'n' && bControlWord[3] == 'g' && bControlWord[4] == 'b' && bControlWord[5] == 'l' && bControlWord[6] == 'i' && bControlWord[7] == 'p' && IsDelimetr(bControlWord[8]))
            {
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).typeImage = 2;
                return eCharType.Four;
            }

            // WMETAFILE
            if (bControlWord[1] == 'w' && bControlWord[2] == 'm' && bControlWord[3] == 'e' && bControlWord[4] == 't' && bControlWord[5] == 'a' && bControlWord[6] == 'f' && bControlWord[7] == 'i' && bControlWord[8] == 'l' && bControlWord[9] == 'e' && IsDelimetr(bControlWord[10]))
            {
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).typeImage = 3;
                return eCharType.Four;
            }
            // WBITMAP

            if (bControlWord[1] == 'w' && bControlWord[2] == 'b' && bControlWord[3] == 'i' && bControlWord[4] == 't' && bControlWord[5] == 'm' && bControlWord[6] == 'a' && bControlWord[7] == 'p' && IsDelimetr(bControlWord[8]))
            {
                // wbitmap and dibitmap also append a fixed hex header string to the image data.
                // That append is outside the imageWrite test and indexes the last arImage entry,
                // so a pict word must have created one first.
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).typeImage = 10;
                ((ImgStruct)data.arImage[data.arImage.Count - 1]).image.Add("424D7A0000000000000076000000");
                return eCharType.Four;
            }
            // DIBITMAP
            if (bControlWord[1] == 'd' && bControlWord[2] == 'i' && bControlWord[3] == 'b' && bControlWord[4] == 'i' && bControlWord[5] == 't' && bControlWord[6] == 'm' && bControlWord[7] == 'a' && bControlWord[8] == 'p' && IsDelimetr(bControlWord[9]))
            {
                if (data.imageWrite)
                    ((ImgStruct)data.arImage[data.arImage.Count - 1]).typeImage = 10;
                ((ImgStruct)data.arImage[data.arImage.Count - 1]).image.Add("424D7A0000000000000076000000");
                return eCharType.Four;
            }
            // tab
            if (bControlWord[1] == 't' && bControlWord[2] == 'a' && bControlWord[3] == 'b' && IsDelimetr(bControlWord[4]))
            {
                // Tab stops in arTabTx are offsets from the left margin. The first stop where
                // margin + stop + 15 lies beyond the cursor wins, and the cursor moves to exactly
                // that point. Example: margin 72, stops 36 and 108, cursor 100. 100 - 15 = 85 is
                // below 72 + 36 = 108, so the cursor moves to 123.
                for (int y = 0; y < data.arTabTx.Count; y++)
                {
                    if (page.curx - 15f < page.pageMarginLeft + (float)data.arTabTx[y])
                    {
                        page.curx = 15f + page.pageMarginLeft + (float)data.arTabTx[y];
                        return eCharType.Four;
                    }
                }
                // With no stop left, inside the range before pnText, a cursor already past margin
                // plus indent stays where it is. A cursor at or left of margin plus indent moves
                // one point past it.
                if (data.pnText > data.posRtf)
                    if (page.curx > page.pageMarginLeft + data.pageLi)
                    {
                        return eCharType.Four;
                    }
                if (page.curx - data.pageLi <= page.pageMarginLeft)
                {
                    page.curx = data.pageLi + page.pageMarginLeft + 1;
                    return eCharType.Four;
                }

                // Otherwise the cursor moves to the next point that is 1 past a multiple of 34
                // from the left margin. Example: margin 72, cursor 100. (100 - 72 + 33) % 34 = 27,
                // so it advances 7 to 107 = 72 + 34 + 1. A cursor already at 107 gives remainder 0
                // and moves a full 34.
                page.curx += 34f - (page.curx - page.pageMarginLeft + 33f) % 34f;
                return eCharType.Four;
            }

            // fs
            if (bControlWord[1] == 'f' && bControlWord[2] == 's' && IsDelimetr(bControlWord[3]))
            {
                // Font size is recorded only when cTextStyle.FontSize is 0; a non-zero style size
                // leaves arFs untouched. The value is halved with integer division, so fs24 and
                // fs25 both give 12.
                if (cTextStyle.FontSize == 0)
                    data.arFs.Add(new PosStruct((int)data.posRtf, GetPosEndGroup(data, data.posRtf), ReadInt(bControlWord, 3) / 2, 0));
                return eCharType.Four;
            }

            // plain
            if (bControlWord[1] == 'p' && bControlWord[2] == 'l' && bControlWord[3] == 'a' && bControlWord[4] == 'i' && bControlWord[5] == 'n' && IsDelimetr(bControlWord[6]))
            {
                // Resets character formatting until the group closes. Each list gets a new entry
                // bounded by posEnd: size 12 (only without a style size), bold, italic and
                // expansion off, underline and strike off, hidden-text value 1 as for v0, colour
                // index 0 and font index 0.
                int posEnd = GetPosEndGroup(data, data.posRtf);
                if (cTextStyle.FontSize == 0)
                    data.arFs.Add(new PosStruct((int)data.posRtf, posEnd, 12, 0));

                data.arBold.Add(new PosStruct(page.curx, posEnd, 0, 0));
                data.arItalic.Add(new PosStruct(page.curx, posEnd, 0, 0));
                data.arExpnd.Add(new PosStruct(0, posEnd, 0, 0));
                AddUl(0, posEnd, page.curx, data);
                AddStrike(0, posEnd, page.curx, data);
                data.arV.Add(new PosStruct(data.posRtf, GetPosEndGroup(data, data.posRtf), 1, 0));

                PosStruct posStruct1 = new PosStruct();
                posStruct1.item = 0;
                posStruct1.epos = posEnd;
                data.arColor.Add(posStruct1);

                PosStruct posStruct2 = new PosStruct();
                posStruct2.item = 0;
                posStruct2.epos = posEnd;
                data.arFont.Add(posStruct2);

                return eCharType.Four;
            }

            // pard
            if (bControlWord[1] == 'p' && bControlWord[2] == 'a' && bControlWord[3] == 'r' && bControlWord[4] == 'd' && IsDelimetr(bControlWord[5]))
            {
                // pard returns Four and changes nothing.
                return eCharType.Four;
            }
            // par
            if (bControlWord[1] == 'p' && bControlWord[2] == 'a' && bControlWord[3] == 'r' && IsDelimetr(bControlWord[4]))
            {
				// Inside a row being built in view12 mode 1, a paragraph mark only realigns the
				// text and does not end the line.
				if (tbl.flag == 1 && tbl.view12 == 1)
                {
                    GetAlignmentPar(rtf, data.posRtf, data, page, cTextStyle);
                    return eCharType.Four;
                }
                // Outside that case the mark ends both line and paragraph and sets
                // deleteSpaceBeginLine to 2. maxHeigthLine grows to the size in the last arFs
                // entry only when the cursor is past both shape end markers, so text inside shapes
                // leaves it alone. arFs must hold at least one entry.
                data.endLine = true;
                data.endLinePar = true;
                data.deleteSpaceBeginLine = 2;
                if (data.shpGrpPosClose < data.posRtf && data.shpPosClose < data.posRtf && data.maxHeigthLine < ((PosStruct)data.arFs[data.arFs.Count - 1]).item)
                    data.maxHeigthLine = ((PosStruct)data.arFs[data.arFs.Count - 1]).item;
                GetAlignmentPar(rtf, data.posRtf, data, page, cTextStyle);
                return eCharType.Four;
            }
            // line feed
            if (bControlWord[1] == '\x0A' && IsDelimetr(bControlWord[4]))
            {
                // A raw line-feed byte in the buffer is handled exactly as par.
                if (tbl.flag == 1 && tbl.view12 == 1)
                {
                    GetAlignmentPar(rtf, data.posRtf, data, page, cTextStyle);
                    return eCharType.Four;
                }
                data.endLine = true;
                data.endLinePar = true;
                data.deleteSpaceBeginLine = 2;
                if (data.shpGrpPosClose < data.posRtf && data.shpPosClose < data.posRtf && data.maxHeigthLine < ((PosStruct)data.arFs[data.arFs.Count - 1]).item)
                    data.maxHeigthLine = ((PosStruct)data.arFs[data.arFs.Count - 1]).item;
                GetAlignmentPar(rtf, data.posRtf, data, page, cTextStyle);
                return eCharType.Four;
            }
            // page
            if (bControlWord[1] == 'p' && bControlWord[2] == 'a' && bControlWord[3] == 'g' && bControlWord[4] == 'e' && IsDelimetr(bControlWord[5]))
            {
                // Inside a nested table a page break returns Fivegroup. Otherwise the line, the
                // paragraph and the page all end.
                if (data.nesting > 0)
                    return eCharType.Fivegroup;
                data.endLinePar = true;
                data.endLine = true;
                data.endPage = true;
                return eCharType.Four;
            }

            // sect
            if (bControlWord[1] == 's' && bControlWord[2] == 'e' && bControlWord[3] == 'c' && bControlWord[4] == 't' && IsDelimetr(bControlWord[5]))
            {
                // Moves to the next section and restarts its page count. sectSbk is indexed by the
                // new section number and must have an entry there; a value of 3 also forces a new
                // page.
                data.sectNumber++;
                data.numPageInSect = 0;
                data.endLine = true;
                data.endLinePar = true;
                if ((int)data.sectSbk[data.sectNumber] == 3)
                    data.endPage = true;
                return eCharType.Four;
            }

            // LINE
            if (bControlWord[1] == 'l' && bControlWord[2] == 'i' && bControlWord[3] == 'n' && bControlWord[4] == 'e' && IsDelimetr(bControlWord[5]))
            {
                // Soft line break: ends the line and sets deleteSpaceBeginLine to 2, but leaves
                // endLinePar alone. It is ignored inside a row being built in view12 mode 1.
                if (tbl.flag == 1 && tbl.view12 == 1)
                    return eCharType.Four;
                data.endLineLine = true;
                data.endLine = true;
                data.deleteSpaceBeginLine = 2;
                return eCharType.Four;
            }
            // pntxtb
            if (bControlWord[1] == 'p' && bControlWord[2] == 'n' && bControlWord[3] == 't' && bControlWord[4] == 'x' && bControlWord[5] == 't' && bControlWord[6] == 'b' && IsDelimetr(bControlWord[7]))
            {
                // Jumps the cursor to the end of this group, so its content is not parsed.
                data.posRtf = GetPosEndGroup(data, data.posRtf);
                return eCharType.Four;
            }
            // pntext
            if (bControlWord[1] == 'p' && bControlWord[2] == 'n' && bControlWord[3] == 't' && bControlWord[4] == 'e' && bControlWord[5] == 'x' && bControlWord[6] == 't' && IsDelimetr(bControlWord[7]))
            {
                // pntext and listtext return Skip.
                return eCharType.Skip;
            }
            //  LISTTEXT									
            if (bControlWord[1] == 'l' && bControlWord[2] == 'i' && bControlWord[3] == 's' && bControlWord[4] == 't' && bControlWord[5] == 't' && bControlWord[6] == 'e' && bControlWord[7] == 'x' && bControlWord[8] == 't' && IsDelimetr(bControlWord[9]))
            {
                return eCharType.Skip;
            }

            // f
            if (bControlWord[1] == 'f' && IsDelimetr(bControlWord[2]))
            {
                // Font index from the digits after f, in effect until the group end.
                PosStruct posStruct = new PosStruct();
                (posStruct).item = ReadInt(bControlWord, 2);
                posStruct.epos = GetPosEndGroup(data, data.posRtf);
                data.arFont.Add(posStruct);
                return eCharType.Four;
            }

            // cf
            if (bControlWord[1] == 'c' && bControlWord[2] == 'f' && IsDelimetr(bControlWord[3]))
            {
                // cf applies only when at least one component of cTextStyle.FontColor is -1; a
                // style colour with all three components set makes cf a no-op.
                if (cTextStyle.FontColor.R == -1 || cTextStyle.FontColor.G == -1 || cTextStyle.FontColor.B == -1)
                {
                    PosStruct posStruct = new PosStruct();
                    (posStruct).item = ReadInt(bControlWord, 3);
                    posStruct.epos = GetPosEndGroup(data, data.posRtf);
                    // Each active underline entry (item 1) is split at the colour change. Walking
                    // downward, the entry becomes item 3 and takes the old colour (last arColor
                    // entry) in item2. A new entry with 1 and the new colour is appended from the
                    // cursor to the same end. Entries appended in the loop sit above o, so they
                    // are not visited again. arColor must not be empty.
                    for (int o = data.arUline.Count - 1; o >= 0; o--)
                    {
                        if (((PosStruct)data.arUline[o]).item == 1)
                        {
                            ((PosStruct)data.arUline[o]).item = 3;
                            ((PosStruct)data.arUline[o]).item2 = ((PosStruct)data.arColor[data.arColor.Count - 1]).item;
                            data.arUline.Add(new PosStruct(page.curx, ((PosStruct)data.arUline[o]).epos, 1, posStruct.item));
                        }
                    }
                    data.arColor.Add(posStruct);
                }
                return eCharType.Four;
            }

            // highlight
            if (bControlWord[1] == 'h' && bControlWord[2] == 'i' && bControlWord[3] == 'g' && bControlWord[4] == 'h' && bControlWord[5] == 'l' && bControlWord[6] == 'i' && bControlWord[7] == 'g' && bControlWord[8] == 'h' && bControlWord[9] == 't' && IsDelimetr(bControlWord[10]))
            {
                // Closes the current highlight run, the entry GetColorBkIndex selects: if its
                // width dposx is still 0, it becomes the distance from its start to the cursor. A
                // new run then opens at the cursor with the highlight colour, height
                // -maxHeigthLine and posClose at the group end.
                if (((ColorBkStruct)data.arColorBk[GetColorBkIndex(data)]).dposx == 0)
                    ((ColorBkStruct)data.arColorBk[GetColorBkIndex(data)]).dposx = page.curx - ((ColorBkStruct)data.arColorBk[GetColorBkIndex(data)]).bposx;

                ColorBkStruct colorBkStruct1 = new ColorBkStruct();
                colorBkStruct1.color = ReadInt(bControlWord, 10);
                colorBkStruct1.bposx = page.curx;
                colorBkStruct1.bposy = page.cury;
                colorBkStruct1.dposy = -data.maxHeigthLine;
                colorBkStruct1.posClose = GetPosEndGroup(data, data.posRtf);

                data.arColorBk.Add(colorBkStruct1);
                return eCharType.Four;
            }

            // chcbpat
            if (bControlWord[1] == 'c' && bControlWord[2] == 'h' && bControlWord[3] == 'c' && bControlWord[4] == 'b' && bControlWord[5] == 'p' && bControlWord[6] == 'a' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                // Same run handling as highlight, kept in the separate list arColorBk2.
                if (((ColorBkStruct)data.arColorBk2[GetColorBk2Index(data)]).dposx == 0)
                    ((ColorBkStruct)data.arColorBk2[GetColorBk2Index(data)]).dposx = page.curx - ((ColorBkStruct)data.arColorBk2[GetColorBk2Index(data)]).bposx;

                ColorBkStruct colorBkStruct1 = new ColorBkStruct();
                colorBkStruct1.color = ReadInt(bControlWord, 8);
                colorBkStruct1.bposx = page.curx;
                colorBkStruct1.bposy = page.cury;
                colorBkStruct1.dposy = -data.maxHeigthLine;
                colorBkStruct1.posClose = GetPosEndGroup(data, data.posRtf);

                data.arColorBk2.Add(colorBkStruct1);
                return eCharType.Four;
            }

            // shading
            if (bControlWord[1] == 's' && bControlWord[2] == 'h' && bControlWord[3] == 'a' && bControlWord[4] == 'd' && bControlWord[5] == 'i' && bControlWord[6] == 'n' && bControlWord[7] == 'g' && IsDelimetr(bControlWord[8]))
            {
                // Paragraph shading spans the text width, which is pageWidth minus both margins:
                // width 612 with margins of 72 gives 468. If the last band still has dposy 0, only
                // its shading value is replaced. Otherwise a new band starts at the cursor's y.
                if (data.arColorBkWidth.Count > 0)
                {
                    if (((ColorBkStruct)data.arColorBkWidth[data.arColorBkWidth.Count - 1]).dposy == 0)
                        ((ColorBkStruct)data.arColorBkWidth[data.arColorBkWidth.Count - 1]).shading = ReadInt(bControlWord, 8);
                    else
                    {
                        ColorBkStruct colorBkStruct1 = new ColorBkStruct();
                        colorBkStruct1.bposy = page.cury;
                        colorBkStruct1.bposx = page.pageMarginLeft;
                        colorBkStruct1.dposx = page.pageWidth - page.pageMarginLeft - page.pageMarginRight;
                        colorBkStruct1.posClose = GetPosEndGroup(data, data.posRtf + 8);
                        colorBkStruct1.shading = ReadInt(bControlWord, 8);
                        data.arColorBkWidth.Add(colorBkStruct1);
                    }
                }
                else
                {
                    ColorBkStruct colorBkStruct1 = new ColorBkStruct();
                    colorBkStruct1.bposy = page.cury;
                    colorBkStruct1.bposx = page.pageMarginLeft;
                    colorBkStruct1.dposx = page.pageWidth - page.pageMarginLeft - page.pageMarginRight;
                    colorBkStruct1.shading = ReadInt(bControlWord, 8);
                    colorBkStruct1.posClose = GetPosEndGroup(data, data.posRtf + 8);
                    data.arColorBkWidth.Add(colorBkStruct1);
                }
            }

            // ulnone, ul0
            if ((bControlWord[1] == 'u' && bControlWord[2] == 'l' && bControlWord[3] == 'n' && bControlWord[4] == 'o' && bControlWord[5] == 'n' && bControlWord[6] == 'e' && IsDelimetr(bControlWord[7])) || (bControlWord[1] == 'u' && bControlWord[2] == 'l' && bControlWord[3] == '0' && IsDelimetr(bControlWord[4])))
            {
                // The underline words act only when tbl.flag is -1. ul0 and ulnone pass the group
                // end plus one, while ul, ulw, uld and uldb pass the group end itself; strike0 and
                // strike follow the same plus-one pattern.
                if (tbl.flag == -1)
                    AddUl(0, GetPosEndGroup(data, data.posRtf) + 1, page.curx, data);
                return eCharType.Four;
            }

            // ul, ulw, uld, uldb
            if ((bControlWord[1] == 'u' && bControlWord[2] == 'l' && IsDelimetr(bControlWord[3])) || (bControlWord[1] == 'u' && bControlWord[2] == 'l' && bControlWord[3] == 'w' && IsDelimetr(bControlWord[4])) || (bControlWord[1] == 'u' && bControlWord[2] == 'l' && bControlWord[3] == 'd' && IsDelimetr(bControlWord[4])) || (bControlWord[1] == 'u' && bControlWord[2] == 'l' && bControlWord[3] == 'd' && bControlWord[4] == 'b' && IsDelimetr(bControlWord[5])))
            {
                if (tbl.flag == -1)
                    AddUl(1, GetPosEndGroup(data, data.posRtf), page.curx, data);
                return eCharType.Four;
            }

            // strike0
            if (bControlWord[1] == 's' && bControlWord[2] == 't' && bControlWord[3] == 'r' && bControlWord[4] == 'i' && bControlWord[5] == 'k' && bControlWord[6] == 'e' && bControlWord[7] == '0' && IsDelimetr(bControlWord[8]))
            {
                AddStrike(0, GetPosEndGroup(data, data.posRtf) + 1, page.curx, data);
                return eCharType.Four;
            }

            // strike
            if (bControlWord[1] == 's' && bControlWord[2] == 't' && bControlWord[3] == 'r' && bControlWord[4] == 'i' && bControlWord[5] == 'k' && bControlWord[6] == 'e' && IsDelimetr(bControlWord[7]))
            {
                AddStrike(1, GetPosEndGroup(data, data.posRtf), page.curx, data);
                return eCharType.Four;
            }

            // b0
            if (bControlWord[1] == 'b' && bControlWord[2] == '0' && IsDelimetr(bControlWord[3]))
            {
                // b0, b, i0, i, caps0 and caps each push a 0 or 1 entry that carries the cursor's
                // x and ends at the group end.
                data.arBold.Add(new PosStruct(page.curx, GetPosEndGroup(data, data.posRtf), 0, 0));
                return eCharType.Four;
            }

            // b
            if (bControlWord[1] == 'b' && IsDelimetr(bControlWord[2]))
            {
                data.arBold.Add(new PosStruct(page.curx, GetPosEndGroup(data, data.posRtf), 1, 0));
                return eCharType.Four;
            }

            // i0
            if (bControlWord[1] == 'i' && bControlWord[2] == '0' && IsDelimetr(bControlWord[3]))
            {
                data.arItalic.Add(new PosStruct(page.curx, GetPosEndGroup(data, data.posRtf), 0, 0));
                return eCharType.Four;
            }

            // i
            if (bControlWord[1] == 'i' && IsDelimetr(bControlWord[2]))
            {
                data.arItalic.Add(new PosStruct(page.curx, GetPosEndGroup(data, data.posRtf), 1, 0));
                return eCharType.Four;
            }

            // caps0
            if (bControlWord[1] == 'c' && bControlWord[2] == 'a' && bControlWord[3] == 'p' && bControlWord[4] == 's' && bControlWord[5] == '0' && IsDelimetr(bControlWord[6]))
            {
                data.arCaps.Add(new PosStruct(page.curx, GetPosEndGroup(data, data.posRtf), 0, 0));
                return eCharType.Four;
            }

            // caps
            if (bControlWord[1] == 'c' && bControlWord[2] == 'a' && bControlWord[3] == 'p' && bControlWord[4] == 's' && IsDelimetr(bControlWord[5]))
            {
                data.arCaps.Add(new PosStruct(page.curx, GetPosEndGroup(data, data.posRtf), 1, 0));
                return eCharType.Four;
            }

            // up
            if (bControlWord[1] == 'u' && bControlWord[2] == 'p' && IsDelimetr(bControlWord[3]))
            {
                // up and dn divide by 2 and store opposite signs in arUpDn: up6 gives 3, dn6 gives
                // -3.
                data.arUpDn.Add(new PosStruct(0, GetPosEndGroup(data, data.posRtf), (int)(ReadInt(bControlWord, 3) / 2f), 0));
                return eCharType.Four;
            }

            // expndtw
            if (bControlWord[1] == 'e' && bControlWord[2] == 'x' && bControlWord[3] == 'p' && bControlWord[4] == 'n' && bControlWord[5] == 'd' && bControlWord[6] == 't' && bControlWord[7] == 'w' && IsDelimetr(bControlWord[8]))
            {
                // expndtw divides by 20 and expnd by 4, both with integer division, so expnd8
                // gives 2 and expnd9 also gives 2.
                data.arExpnd.Add(new PosStruct(0, GetPosEndGroup(data, data.posRtf), ReadInt(bControlWord, 8) / 20, 0));
                return eCharType.Four;
            }

            // expnd
            if (bControlWord[1] == 'e' && bControlWord[2] == 'x' && bControlWord[3] == 'p' && bControlWord[4] == 'n' && bControlWord[5] == 'd' && IsDelimetr(bControlWord[6]))
            {
                data.arExpnd.Add(new PosStruct(0, GetPosEndGroup(data, data.posRtf), ReadInt(bControlWord, 6) / 4, 0));
                return eCharType.Four;
            }

            // dn
            if (bControlWord[1] == 'd' && bControlWord[2] == 'n' && IsDelimetr(bControlWord[3]))
            {
                data.arUpDn.Add(new PosStruct(0, GetPosEndGroup(data, data.posRtf), (int)(0f - ReadInt(bControlWord, 3) / 2f), 0));
                return eCharType.Four;
            }

            // super
            if (bControlWord[1] == 's' && bControlWord[2] == 'u' && bControlWord[3] == 'p' && bControlWord[4] == 'e' && bControlWord[5] == 'r' && IsDelimetr(bControlWord[6]))
            {
                // super, sub and nosupersub push the pairs (0.5, 3), (0.5, -4) and (1, 1) into
                // arSuperSub.
                data.arSuperSub.Add(new PosStruct(0.5f, GetPosEndGroup(data, data.posRtf), 3, 0));
                return eCharType.Four;
            }

            // sub
            if (bControlWord[1] == 's' && bControlWord[2] == 'u' && bControlWord[3] == 'b' && IsDelimetr(bControlWord[4]))
            {
                data.arSuperSub.Add(new PosStruct(0.5f, GetPosEndGroup(data, data.posRtf), -4, 0));
                return eCharType.Four;
            }

            // nosupersub
            if (bControlWord[1] == 'n' && bControlWord[2] == 'o' && bControlWord[3] == 's' && bControlWord[4] == 'u' && bControlWord[5] == 'p' && bControlWord[6] == 'e' && bControlWord[7] == 'r' && bControlWord[8] == 's' && bControlWord[9] == 'u' && bControlWord[10] == 'b' && IsDelimetr(bControlWord[11]))
            {
                data.arSuperSub.Add(new PosStruct(1f, GetPosEndGroup(data, data.posRtf), 1, 0));
                return eCharType.Four;
            }

            // field
            if (bControlWord[1] == 'f' && bControlWord[2] == 'i' && bControlWord[3] == 'e' && bControlWord[4] == 'l' && bControlWord[5] == 'd' && IsDelimetr(bControlWord[6]))
            {
                // Collects the bytes between the first pair of double quotes inside the field
                // group into urlStruct.UrlAddres. ProcessUrlEscape may handle a byte itself; only
                // bytes it does not handle are added directly. For an instruction such as
                // HYPERLINK "abc", the bytes a, b and c are collected.
                UrlStruct urlStruct = new UrlStruct();
                urlStruct.posClose = GetPosEndGroup(data, data.posRtf);
                int posStart = data.posRtf;
                bool inQuotes = false;
                while (data.posRtf < urlStruct.posClose)
                {
                    if (rtf[data.posRtf] == '"')
                    {
                        if (inQuotes)
                            break;
                        inQuotes = true;
                    }
                    else if (inQuotes && !ProcessUrlEscape(rtf, urlStruct.UrlAddres, data))
                    {
                        urlStruct.UrlAddres.Add(rtf[data.posRtf]);
                    }
                    data.posRtf++;
                }
                // The cursor goes back to where the scan started, so the field's content is still
                // parsed normally. The record takes the cursor's x and y as its start point.
                data.posRtf = posStart;
                urlStruct.bposx = page.curx;
                urlStruct.bposy = page.cury;
                data.arUrlAddres.Add(urlStruct);
                return eCharType.Four;
            }

            // Fixed divisor for row height and padding values below. Integer division applies, so
            // trrh300 gives 20 and trgaph108 gives 7.
            int tblDivider = 15;

            // trowd
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'o' && bControlWord[4] == 'w' && bControlWord[5] == 'd' && IsDelimetr(bControlWord[6]))
            {
                // Ignored while ignorTrowd is set inside a nested level. The itap branch sets
                // ignorTrowd to true after each forward properties parse.
                if (data.ignorTrowd && data.nesting != 0)
                    return eCharType.Four;
                if (tbl.view12 == 1)
                {
                    // Starts a new row when none is open (flag 0 or -1). flag becomes 1, a row is
                    // added, the pending cell and row border state are cleared, and the first cell
                    // starts at the left margin and the current y. cn is the count of entries
                    // ScanForward returns from six bytes before the cursor. A trowd while a row is
                    // already open sets flag to 2.
                    if (tbl.flag == 0 || tbl.flag == -1)
                    {
                        tbl.flag = 1;
                        tbl.AddRow();
                        tbl.r++;
                        tbl.c = 0;
                        tbl.tmpCell.Clear();
                        tbl.rowParameters.Clear();
                        tbl.tmpCell.x1 = page.pageMarginLeft;
                        tbl.tmpCell.y1 = page.cury;
                        tbl.bx = 0;
                        if (tbl.intbl != 0)
                            tbl.intbl = 0;
                        tbl.cn = ScanForward(rtf, data.posRtf - 6).Count;
                    }
                    else
                    {
                        tbl.flag = 2;
                    }
                }
                // In view12 mode 2, trowd only steps to the next stored row, and only if one
                // exists.
                if (tbl.view12 == 2 && tbl.r + 1 < tbl.arTrow.Count)
                {
                    if (tbl.flag == 0 || tbl.flag == -1)
                    {
                        tbl.flag = 1;
                        tbl.r += 1;
                        tbl.c = 0;
                    }
                }
                return eCharType.Four;
            }

            // trrh-
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'r' && bControlWord[4] == 'h' && bControlWord[5] == '-' && IsDelimetr(bControlWord[6]))
            {
                // trrh- stores a negative height: trrh-300 gives -20.
                if (tbl.view12 == 1)
                    tbl.rh = -(ReadInt(bControlWord, 6) / tblDivider);
                return eCharType.Four;
            }

            // trrh
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'r' && bControlWord[4] == 'h' && IsDelimetr(bControlWord[5]))
            {
                if (tbl.view12 == 1)
                    tbl.rh = ReadInt(bControlWord, 5) / tblDivider;
                return eCharType.Four;
            }

            // trleft
            if ((bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'l' && bControlWord[4] == 'e' && bControlWord[5] == 'f' && bControlWord[6] == 't' && IsDelimetr(bControlWord[7])) || (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'l' && bControlWord[4] == 'e' && bControlWord[5] == 'f' && bControlWord[6] == 't' && bControlWord[7] == '-' && IsDelimetr(bControlWord[8])))
            {
                // trleft converts twips to points and shifts the first cell's left edge. bx is
                // kept so that cellx can subtract it again; trleft108 gives bx 5.4.
                if (tbl.view12 == 1 && tbl.flag == 1)
                {
                    if (bControlWord[7] == '-')
                        tbl.bx = -(float)ReadInt(bControlWord, 8) / 20f;
                    else
                        tbl.bx = ReadInt(bControlWord, 7) / 20f;
                    tbl.tmpCell.x1 += tbl.bx;
                }
                return eCharType.Four;
            }

            // trgaph
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'g' && bControlWord[4] == 'a' && bControlWord[5] == 'p' && bControlWord[6] == 'h' && IsDelimetr(bControlWord[7]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                {
                    // trgaph sets left and right padding alike. The integer division happens
                    // before the conversion to double, so 108 gives 7, not 7.2.
                    double gap = ReadInt(bControlWord, 7) / tblDivider;
                    tbl.pad[0] = gap;
                    tbl.pad[2] = gap;
                }
                return eCharType.Four;
            }

            // trpaddl
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'd' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]))
            {
                // Padding slots are 0 left, 1 top, 2 right and 3 bottom, for both trpadd and clpad
                // words; a later word overwrites an earlier one.
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[0] = ReadInt(bControlWord, 8) / tblDivider;
                return eCharType.Four;
            }

            // trpaddt
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'd' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[1] = ReadInt(bControlWord, 8) / tblDivider;
                return eCharType.Four;
            }

            // trpaddr
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'd' && bControlWord[7] == 'r' && IsDelimetr(bControlWord[8]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[2] = ReadInt(bControlWord, 8) / tblDivider;
                return eCharType.Four;
            }

            // trpaddb
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'd' && bControlWord[7] == 'b' && IsDelimetr(bControlWord[8]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[3] = ReadInt(bControlWord, 8) / tblDivider;
                return eCharType.Four;
            }

            // clpadl
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'l' && IsDelimetr(bControlWord[7]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[0] = ReadInt(bControlWord, 7) / tblDivider;
                return eCharType.Four;
            }

            // clpadt
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 't' && IsDelimetr(bControlWord[7]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[1] = ReadInt(bControlWord, 7) / tblDivider;
                return eCharType.Four;
            }

            // clpadr
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && IsDelimetr(bControlWord[7]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[2] = ReadInt(bControlWord, 7) / tblDivider;
                return eCharType.Four;
            }

            // clpadb
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'p' && bControlWord[4] == 'a' && bControlWord[5] == 'd' && bControlWord[6] == 'b' && IsDelimetr(bControlWord[7]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.pad[3] = ReadInt(bControlWord, 7) / tblDivider;
                return eCharType.Four;
            }

            // clvmgf
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'v' && bControlWord[4] == 'm' && bControlWord[5] == 'g' && bControlWord[6] == 'f' && IsDelimetr(bControlWord[7]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                // Merge codes for the pending cell, read by cellx: clvmgf 0, clvmrg 1, clmgf 2,
                // clmrg 3.
                tbl.tmpCell.mrg = 0;
                return eCharType.Four;
            }

            // clvmrg
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'v' && bControlWord[4] == 'm' && bControlWord[5] == 'r' && bControlWord[6] == 'g' && IsDelimetr(bControlWord[7]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                tbl.tmpCell.mrg = 1;
                return eCharType.Four;
            }

            // clmgf
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'm' && bControlWord[4] == 'g' && bControlWord[5] == 'f' && IsDelimetr(bControlWord[6]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                tbl.tmpCell.mrg = 2;
                return eCharType.Four;
            }

            // clmrg
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'm' && bControlWord[4] == 'r' && bControlWord[5] == 'g' && IsDelimetr(bControlWord[6]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                tbl.tmpCell.mrg = 3;
                return eCharType.Four;
            }

            // clbrdrl
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                // clbrdr words select one side of the pending cell (0 left, 1 top, 2 right, 3
                // bottom) and set its colour to 0. Setting rowParameters.brdr to -1 makes the
                // following brdr words apply to the cell side only.
                tbl.tmpCell.color[0] = 0;
                tbl.tmpCell.brdr = 0;
                tbl.rowParameters.brdr = -1;
                return eCharType.Four;
            }

            // clbrdrt
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                tbl.tmpCell.color[1] = 0;
                tbl.tmpCell.brdr = 1;
                tbl.rowParameters.brdr = -1;
                return eCharType.Four;
            }

            // clbrdrr
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 'r' && IsDelimetr(bControlWord[8]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                tbl.tmpCell.color[2] = 0;
                tbl.tmpCell.brdr = 2;
                tbl.rowParameters.brdr = -1;
                return eCharType.Four;
            }

            // clbrdrb
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 'b' && IsDelimetr(bControlWord[8]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                tbl.tmpCell.color[3] = 0;
                tbl.tmpCell.brdr = 3;
                tbl.rowParameters.brdr = -1;
                return eCharType.Four;
            }

            // brdrcf
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'c' && bControlWord[6] == 'f' && IsDelimetr(bControlWord[7]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                // brdrcf: with no side selected on either the cell or the row, all four cell sides
                // take the colour. With only a row side selected, that row side takes it.
                // Otherwise the selected cell side does.
                int borderColor = ReadInt(bControlWord, 7);
                if (tbl.tmpCell.brdr == -1 && tbl.rowParameters.brdr == -1)
                {
                    tbl.tmpCell.color[0] = borderColor;
                    tbl.tmpCell.color[1] = borderColor;
                    tbl.tmpCell.color[2] = borderColor;
                    tbl.tmpCell.color[3] = borderColor;
                }
                else if (tbl.tmpCell.brdr == -1)
                    tbl.rowParameters.color[tbl.rowParameters.brdr] = borderColor;
                else
                    tbl.tmpCell.color[tbl.tmpCell.brdr] = borderColor;
                return eCharType.Four;
            }

            // brdrnone
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'n' && bControlWord[6] == 'o' && bControlWord[7] == 'n' && bControlWord[8] == 'e' && IsDelimetr(bControlWord[9]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                // brdrnone and brdrtbl both set colour -1 on the selected cell side and row side.
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.color[tbl.tmpCell.brdr] = -1;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.color[tbl.rowParameters.brdr] = -1;
                return eCharType.Four;
            }

            // brdrtbl
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 't' && bControlWord[6] == 'b' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.color[tbl.tmpCell.brdr] = -1;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.color[tbl.rowParameters.brdr] = -1;
                return eCharType.Four;
            }

            // brdrw
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'w' && IsDelimetr(bControlWord[6]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                // Border width in points: brdrw15 gives 0.75.
                double borderWidth = ReadInt(bControlWord, 6) / 20d;
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.width[tbl.tmpCell.brdr] = borderWidth;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.width[tbl.rowParameters.brdr] = borderWidth;
                return eCharType.Four;
            }

            // brdrdash
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'a' && bControlWord[7] == 's' && bControlWord[8] == 'h' && IsDelimetr(bControlWord[9]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                // The border style words set the style of whichever cell side and row side are
                // selected.
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.borderType[tbl.tmpCell.brdr] = Cell.eBorder.Dashed_brdrdash;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.borderType[tbl.rowParameters.brdr] = Cell.eBorder.Dashed_brdrdash;
                return eCharType.Four;
            }

            // brdrdot
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'o' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.borderType[tbl.tmpCell.brdr] = Cell.eBorder.Dotted_brdrdot;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.borderType[tbl.rowParameters.brdr] = Cell.eBorder.Dotted_brdrdot;
                return eCharType.Four;
            }

            // brdrdashsm
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'a' && bControlWord[7] == 's' && bControlWord[8] == 'h' && bControlWord[9] == 's' && bControlWord[10] == 'm' && IsDelimetr(bControlWord[11]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.borderType[tbl.tmpCell.brdr] = Cell.eBorder.Dashed_brdrdashsm;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.borderType[tbl.rowParameters.brdr] = Cell.eBorder.Dashed_brdrdashsm;
                return eCharType.Four;
            }

            // brdrdb
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'b' && IsDelimetr(bControlWord[7]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.borderType[tbl.tmpCell.brdr] = Cell.eBorder.Double_brdrdb;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.borderType[tbl.rowParameters.brdr] = Cell.eBorder.Double_brdrdb;
                return eCharType.Four;
            }

            // brdrs
            if (bControlWord[1] == 'b' && bControlWord[2] == 'r' && bControlWord[3] == 'd' && bControlWord[4] == 'r' && bControlWord[5] == 's' && IsDelimetr(bControlWord[6]) && tbl.view12 == 1 && tbl.flag == 1)
            {
                if (tbl.tmpCell.brdr != -1)
                    tbl.tmpCell.borderType[tbl.tmpCell.brdr] = Cell.eBorder.Solid_brdrs;
                if (tbl.rowParameters.brdr != -1)
                    tbl.rowParameters.borderType[tbl.rowParameters.brdr] = Cell.eBorder.Solid_brdrs;
                return eCharType.Four;
            }

            // trbrdrl
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 'l' && IsDelimetr(bControlWord[8]))
            {
                // trbrdr words select a row side and set its colour to 0. The pending cell gets
                // the same side selected, except that the left side applies only when c is 0 and
                // the right side only when c is cn - 1. In those other cases the cell selection is
                // -1.
                tbl.rowParameters.color[0] = 0;
                tbl.rowParameters.brdr = 0;
                tbl.tmpCell.brdr = 0;
                if (tbl.c != 0)
                    tbl.tmpCell.brdr = -1;
                return eCharType.Four;
            }

            // trbrdrt
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                tbl.rowParameters.color[1] = 0;
                tbl.rowParameters.brdr = 1;
                tbl.tmpCell.brdr = 1;
                return eCharType.Four;
            }

            // trbrdrr
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 'r' && IsDelimetr(bControlWord[8]))
            {
                tbl.rowParameters.color[2] = 0;
                tbl.rowParameters.brdr = 2;
                tbl.tmpCell.brdr = 2;
                if (tbl.c != tbl.cn - 1)
                    tbl.tmpCell.brdr = -1;
                return eCharType.Four;
            }

            // trbrdrb
            if (bControlWord[1] == 't' && bControlWord[2] == 'r' && bControlWord[3] == 'b' && bControlWord[4] == 'r' && bControlWord[5] == 'd' && bControlWord[6] == 'r' && bControlWord[7] == 'b' && IsDelimetr(bControlWord[8]))
            {
                tbl.rowParameters.color[3] = 0;
                tbl.rowParameters.brdr = 3;
                tbl.tmpCell.brdr = 3;
                return eCharType.Four;
            }

            // clcbpat
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'c' && bControlWord[4] == 'b' && bControlWord[5] == 'p' && bControlWord[6] == 'a' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                // clcbpat stores the cell background colour; clcfpat is accepted and ignored.
                tbl.tmpCell.bkcolor = ReadInt(bControlWord, 8);
                return eCharType.Four;
            }
            // clcfpat
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 'c' && bControlWord[4] == 'f' && bControlWord[5] == 'p' && bControlWord[6] == 'a' && bControlWord[7] == 't' && IsDelimetr(bControlWord[8]))
            {
                return eCharType.Four;
            }
            //  shading
            if (bControlWord[1] == 'c' && bControlWord[2] == 'l' && bControlWord[3] == 's' && bControlWord[4] == 'h' && bControlWord[5] == 'd' && bControlWord[6] == 'n' && bControlWord[7] == 'g' && IsDelimetr(bControlWord[8]))
            {
                // clshdng is divided by 10000: 2500 gives 0.25.
                tbl.tmpCell.shdng = ReadInt(bControlWord, 8) / 10000d;
                return eCharType.Four;
            }

            // CELLX
            if (bControlWord[1] == 'c' && bControlWord[2] == 'e' && bControlWord[3] == 'l' && bControlWord[4] == 'l' && bControlWord[5] == 'x' && IsDelimetr(bControlWord[6]) || (bControlWord[1] == 'c' && bControlWord[2] == 'e' && bControlWord[3] == 'l' && bControlWord[4] == 'l' && bControlWord[5] == 'x' && bControlWord[6] == '-' && IsDelimetr(bControlWord[7])))
            {
                // cellx closes the pending cell at the given right edge. It acts only while a row
                // is being built in view12 mode 1.
                if (tbl.view12 == 1 && tbl.flag == 1)
                {
                    float x1;
                    if (bControlWord[6] == '-')
                        x1 = -(float)ReadInt(bControlWord, 6) / 20f;
                    else
                        x1 = (float)ReadInt(bControlWord, 6) / 20f;
                    // The right edge is measured from the first cell's left edge minus bx.
                    // Example: margin 72 and trleft108 (bx 5.4) put the first x1 at 77.4.
                    // cellx2880 is 144 points, so x2 = 77.4 - 5.4 + 144 = 216.
                    if (tbl.c == 0)
                        tbl.tmpCell.x2 = tbl.tmpCell.x1 - tbl.bx + x1;
                    else
                        tbl.tmpCell.x2 = tbl.GetCell(tbl.r, 0).x1 - tbl.bx + x1;

                    // clmrg: instead of adding a cell, the previous cell is widened to this edge
                    // and its mrg raised by one. c and cn each drop by one for the merge, and c is
                    // raised again at the end, so the pending slot is reused for the next cellx.
                    if (tbl.tmpCell.mrg == 3)
                    {
                        tbl.c--;
                        tbl.cn--;
                        Cell cell1 = tbl.GetCell(tbl.r, tbl.c);
                        cell1.x2 = tbl.tmpCell.x2;
                        cell1.mrg++;
                        tbl.tmpCell.Clear();
                        tbl.tmpCell.x1 = cell1.x2;
                        if (cell1.mrgv == 1 && ((ArrayList)tbl.arTrow[tbl.r - 1]).Count > tbl.c + 1)
                            tbl.tmpCell.y1 = tbl.GetCell(tbl.r - 1, tbl.c + 1).y2;
                        else
                            tbl.tmpCell.y1 = cell1.y1;
                        tbl.c++;
                    }
                    else
                    {
                        // Normal case: the pending cell becomes a real cell with mrg -1
                        // (unmerged). clvmgf and clvmrg set mrgv to 0 or 1, and clmgf sets mrg to
                        // 0 so that following clmrg cells can add to it.
                        Cell cell1 = tbl.AddCell();
                        cell1.x1 = tbl.tmpCell.x1;
                        cell1.y1 = tbl.tmpCell.y1;
                        cell1.x2 = tbl.tmpCell.x2;
                        cell1.mrg = -1;
                        switch (tbl.tmpCell.mrg)
                        {
                            case 0:
                                cell1.mrgv = 0;
                                break;
                            case 1:
                                cell1.mrgv = 1;
                                break;
                            case 2:
                                cell1.mrg = 0;
                                break;
                        }
                        for (int o = 0; o < 4; o++)
                        {
                            cell1.color[o] = tbl.tmpCell.color[o];
                            cell1.width[o] = tbl.tmpCell.width[o];
                            cell1.borderType[o] = tbl.tmpCell.borderType[o];
                        }
                        cell1.bkcolor = tbl.tmpCell.bkcolor;
                        cell1.shdng = tbl.tmpCell.shdng;
                        tbl.tmpCell.Clear();
                        // The next pending cell inherits the row's top and bottom borders in every
                        // case. It inherits the row's right border only when it will be the last
                        // cell (c == cn - 2 before the increment), and never the row's left
                        // border.
                        for (int o = 0; o < 4; o++)
                        {
                            if (o != 0)
                            {
                                if (!(tbl.c != tbl.cn - 2 && (o == 0 || o == 2)))
                                {
                                    tbl.tmpCell.color[o] = tbl.rowParameters.color[o];
                                    tbl.tmpCell.width[o] = tbl.rowParameters.width[o];
                                    tbl.tmpCell.borderType[o] = tbl.rowParameters.borderType[o];
                                }
                            }
                        }

                        // The next cell starts at this cell's right edge. Under a vertical merge
                        // it starts at the bottom of the matching cell in the row above, when that
                        // row has enough cells; otherwise it starts at this cell's top.
                        tbl.tmpCell.x1 = cell1.x2;
                        if (cell1.mrgv == 1 && ((ArrayList)tbl.arTrow[tbl.r - 1]).Count > tbl.c + 1)
                            tbl.tmpCell.y1 = tbl.GetCell(tbl.r - 1, tbl.c + 1).y2;
                        else
                            tbl.tmpCell.y1 = cell1.y1;
                        tbl.c++;
                    }
                    // After the last cellx, the first cell's text start is set one byte past the
                    // cursor, and c wraps to 0 for the cell words.
                    if (tbl.c == tbl.cn)
                    {
                        tbl.GetCell(tbl.r, 0).btext = data.posRtf + 1;
                        tbl.c = 0;
                    }
                }

                return eCharType.Four;
            }

            // ExcelNoWrap
            if (bControlWord[1] == 'E' && bControlWord[2] == 'x' && bControlWord[3] == 'c' && bControlWord[4] == 'e' && bControlWord[5] == 'l' && bControlWord[6] == 'N' && bControlWord[7] == 'o' && bControlWord[8] == 'W' && bControlWord[9] == 'r' && bControlWord[10] == 'a' && bControlWord[11] == 'p' && IsDelimetr(bControlWord[12]))
            {
                // ExcelNoWrap and TextNotExist only set flags on the current cell while a row is
                // being built.
                if (tbl.view12 == 1 && tbl.flag == 1)
                {
                    tbl.GetCell(tbl.r, tbl.c).NoWrap = true;
                }
                return eCharType.Four;
            }

            // TextNotExist
            if (bControlWord[1] == 'T' && bControlWord[2] == 'e' && bControlWord[3] == 'x' && bControlWord[4] == 't' && bControlWord[5] == 'N' && bControlWord[6] == 'o' && bControlWord[7] == 't' && bControlWord[8] == 'E' && bControlWord[9] == 'x' && bControlWord[10] == 'i' && bControlWord[11] == 's' && bControlWord[12] == 't' && IsDelimetr(bControlWord[13]))
            {
                if (tbl.view12 == 1 && tbl.flag == 1)
                    tbl.GetCell(tbl.r, tbl.c).TextNotExsist = true;
                return eCharType.Four;
            }

            // intbl

            if (bControlWord[1] == 'i' && bControlWord[2] == 'n' && bControlWord[3] == 't' && bControlWord[4] == 'b' && bControlWord[5] == 'l' && IsDelimetr(bControlWord[6]))
            {
                // Marks the paragraph as inside a table. If the current row's first cell has no
                // text start yet (-1), it is set five bytes before the cursor.
                tbl.intbl = 1;
                if (tbl.r >= 0 && tbl.GetCell(tbl.r, 0).btext == -1)
                {
                    tbl.GetCell(tbl.r, 0).btext = data.posRtf - 5;
                }
                // view12 mode 2: after a row has closed (flag -1) at the top level, the next row
                // opens by moving r forward when another stored row exists.
                if (tbl.view12 == 2)
                {
                    if ((tbl.flag == 0 || tbl.flag == -1))
                    {
                        int tmp = 0;
                        ScanIntblEmbeded(rtf, data.posRtf, data, ref tmp);
                        if (data.nesting == 0 && tbl.flag == -1)
                        {
                            tbl.flag = 1;
                            if (tbl.r + 1 < tbl.arTrow.Count)
                                tbl.r++;
                            tbl.c = 0;
                        }

                    }
                }

                // view12 mode 1 with no row open, at the top level: decides whether the coming
                // content begins a row with new properties or repeats the previous row.
                if (tbl.view12 == 1)
                {
                    if (tbl.flag == 0 || tbl.flag == -1)
                    {
                        if (data.nesting == 0)
                        {
                            if (tbl.c >= 0 && tbl.r >= 0)
                            {
                                int itapCurrent1 = 0, itapCurrent2 = 0;
                                if (tbl.flag == -1)
                                {
                                    // The value from ScanIntblEmbeded is compared with
                                    // data.nesting. When it is deeper, properties found ahead by
                                    // ScanTblPropForward are parsed first.
                                    itapCurrent1 = ScanIntblEmbeded(rtf, data.posRtf, data, ref itapCurrent2);
                                    if (itapCurrent1 > data.nesting)
                                    {
                                        int posEq1 = 0, posEq2 = 0;
                                        bool eqTableProp1 = ScanTblPropForward(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                        if (eqTableProp1)
                                        {
                                            // The cursor is saved, moved to posEq1,
                                            // ParseLineCorrect parses up to posEq2, and the cursor
                                            // is restored. The outer parse therefore resumes at
                                            // this word rather than where the properties ended.
                                            // The same save, parse and restore pattern repeats
                                            // below.
                                            int tmppos = data.posRtf;
                                            data.posRtf = posEq1;
                                            ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                            data.posRtf = tmppos;
                                            tbl.c = 0;
                                        }
                                    }
                                    else
                                    {
                                        int posEq1 = 0, posEq2 = 0;
                                        bool eqTableProp1 = ScanTblPropForward(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                        if (eqTableProp1)
                                        {
                                            int tmppos = data.posRtf;
                                            data.posRtf = posEq1;
                                            ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                            data.posRtf = tmppos;
                                            ((Cell)((ArrayList)tbl.arTrow[tbl.r])[0]).btext = data.posRtf + 1;
                                            tbl.c = 0;
                                        }
                                        else
                                        {
                                            // No properties ahead: a new row is built as a copy of
                                            // the previous row's cells. Each cell keeps its left
                                            // and right edges, background and four border
                                            // settings, but starts at the current y.
                                            tbl.flag = 1;
                                            tbl.AddRow();
                                            tbl.r++;
                                            tbl.c = -1;
                                            for (int ind1 = 0; ind1 < ((ArrayList)tbl.arTrow[tbl.r - 1]).Count; ind1++)
                                            {
                                                tbl.c++;
                                                Cell cell1 = tbl.AddCell();
                                                cell1.x1 = tbl.GetCell(tbl.r - 1, tbl.c).x1;
                                                cell1.y1 = page.cury;
                                                cell1.x2 = tbl.GetCell(tbl.r - 1, tbl.c).x2;
                                                cell1.bkcolor = tbl.GetCell(tbl.r - 1, tbl.c).bkcolor;
                                                for (int o = 0; o < 4; o++)
                                                {
                                                    cell1.color[o] = tbl.GetCell(tbl.r - 1, tbl.c).color[o];
                                                    cell1.width[o] = tbl.GetCell(tbl.r - 1, tbl.c).width[o];
                                                    cell1.borderType[o] = tbl.GetCell(tbl.r - 1, tbl.c).borderType[o];
                                                }
                                            }
                                            tbl.c = 0;
                                            tbl.GetCell(tbl.r, 0).btext = data.posRtf + 1;
                                        }
                                    }
                                }
                                // mrg2 keeps the starting merge count of the current cell, so that
                                // cell words can count mrg down against it.
                                if (tbl.GetCell(tbl.r, tbl.c).mrg >= 0)
                                    tbl.GetCell(tbl.r, tbl.c).mrg2 = tbl.GetCell(tbl.r, tbl.c).mrg;
                                if (itapCurrent1 > data.nesting)
                                {
                                    int posEq1 = 0, posEq2 = 0;
                                    bool eqTableProp1 = ScanTblPropForward(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                    if (eqTableProp1)
                                    {
                                        int tmppos = data.posRtf;
                                        data.posRtf = posEq1;
                                        ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                        data.posRtf = tmppos;
                                    }
                                    // For a deeper nested table, the first cell's text start is
                                    // placed by walking back from three bytes before the cursor.
                                    int posEnd = data.posRtf - 3;
                                    while (rtf[posEnd] != '\\' && rtf[posEnd + 1] != 'i' && rtf[posEnd + 2] != 'n' && rtf[posEnd + 3] != 't')
                                        posEnd--;
                                    tbl.GetCell(tbl.r, 0).btext = posEnd;
                                }
                                tbl.intbl = 1;
                            }
                            else
                            {
                                if (data.nesting == 0)
                                {
                                    int posEq1 = 0, posEq2 = 0;
                                    bool eqTableProp1 = ScanTblPropForward(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                    if (eqTableProp1)
                                    {
                                        int tmppos = data.posRtf;
                                        data.posRtf = posEq1;
                                        ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                        data.posRtf = tmppos;
                                        tbl.c = 0;
                                        tbl.GetCell(tbl.r, 0).btext = data.posRtf + 1 - 6;
                                    }
                                }
                            }
                        }
                    }
                }
                return eCharType.Four;
            }

            // cell
            if (bControlWord[1] == 'c' && bControlWord[2] == 'e' && bControlWord[3] == 'l' && bControlWord[4] == 'l' && IsDelimetr(bControlWord[5]))
            {
                // In a nested table, paragraph alignment is computed at each cell end.
                if (data.nesting > 0)
                    GetAlignmentPar(rtf, data.posRtf, data, page, cTextStyle);

                // Returns without change when r is outside arTrow, or when c is negative or
                // greater than the row's cell count.
                if ((!(tbl.arTrow.Count > tbl.r && tbl.r >= 0)) || !(((ArrayList)tbl.arTrow[tbl.r]).Count >= tbl.c && tbl.c >= 0))
                    return eCharType.Four;

                if (tbl.view12 == 1)
                {
                    // Horizontal merges: a cell that absorbed n clmrg cells receives n + 1 cell
                    // words. Example with mrg and mrg2 both 2: the first word takes the text
                    // bounds and sets mrg to 1. The next two count it down to 0 and then -1, and
                    // only then does c advance.
                    if (tbl.GetCell(tbl.r, tbl.c).mrg >= 0 && tbl.GetCell(tbl.r, tbl.c).mrg < tbl.GetCell(tbl.r, tbl.c).mrg2)
                    {
                        tbl.GetCell(tbl.r, tbl.c).mrg--;
                    }
                    else
                    {
                        Cell cell = tbl.GetCell(tbl.r, tbl.c);
                        // etext starts three bytes before the cursor and moves back toward the
                        // cell word.
                        cell.etext = (int)data.posRtf - 3;

                        while (rtf[cell.etext] != '\\' && rtf[cell.etext + 1] != 'c' && rtf[cell.etext + 2] != 'e')
                            cell.etext--;

                        // For later cells, the text begins after the previous cell's cell word:
                        // five bytes past its etext when that byte is a backslash, six otherwise.
                        // Leading spaces are then skipped, and btext is never left past etext.
                        if (tbl.c > 0)
                        {
                            if (rtf[tbl.GetCell(tbl.r, tbl.c - 1).etext] == '\\')
                                cell.btext = tbl.GetCell(tbl.r, tbl.c - 1).etext + 5;
                            else
                                cell.btext = tbl.GetCell(tbl.r, tbl.c - 1).etext + 6;
                        }
                        while (rtf[cell.btext] == ' ' && cell.btext != cell.etext)
                            cell.btext++;

                        if (cell.btext > cell.etext)
                            cell.etext = cell.btext;
                        cell.mrg--;
                    }
                    if (tbl.GetCell(tbl.r, tbl.c).mrg < 0)
                        tbl.c++;
                }
                // view12 mode 2 counts merges down in mrg2. Each cell word lowers it, and c moves
                // on once the value before lowering was 0 or less.
                if (tbl.view12 == 2)
                {
                    if (tbl.r >= 0 && tbl.c < ((ArrayList)tbl.arTrow[tbl.r]).Count)
                    {
                        if (tbl.GetCell(tbl.r, tbl.c).mrg2 > 0)
                        {
                            tbl.GetCell(tbl.r, tbl.c).mrg2--;
                        }
                        else
                        {
                            tbl.GetCell(tbl.r, tbl.c).mrg2--;
                            tbl.c++;
                        }
                    }
                }

                return eCharType.Four;
            }

            // nestcell
            if (bControlWord[1] == 'n' && bControlWord[2] == 'e' && bControlWord[3] == 's' && bControlWord[4] == 't' && bControlWord[5] == 'c' && bControlWord[6] == 'e' && bControlWord[7] == 'l' && bControlWord[8] == 'l' && IsDelimetr(bControlWord[9]))
            {
                // Same text-bound logic as cell, for nested tables. It acts only when this
                // parser's nesting is one below itap and a row is open. The offsets are 7 and 9 or
                // 10, in place of 3 and 5 or 6.
                GetAlignmentPar(rtf, data.posRtf, data, page, cTextStyle);
                if (tbl.view12 == 1)
                {
                    if (data.nesting > 0 && data.nesting + 1 == data.itap && tbl.flag == 1)
                    {
                        if (tbl.GetCell(tbl.r, tbl.c).mrg >= 0 && tbl.GetCell(tbl.r, tbl.c).mrg < tbl.GetCell(tbl.r, tbl.c).mrg2)
                        {
                            tbl.GetCell(tbl.r, tbl.c).mrg--;
                        }
                        else
                        {
                            Cell cell = tbl.GetCell(tbl.r, tbl.c);
                            cell.etext = data.posRtf - 7;
                            while (rtf[cell.etext] != '\\' && rtf[cell.etext + 1] != 'n' && rtf[cell.etext + 2] != 'e' && rtf[cell.etext + 3] != 's' && rtf[cell.etext + 4] != 't' && rtf[cell.etext + 5] != 'c' && rtf[cell.etext + 6] != 'e')
                                cell.etext--;

                            if (tbl.c > 0)
                            {
                                if (rtf[tbl.GetCell(tbl.r, tbl.c - 1).etext] == '\\')
                                    cell.btext = tbl.GetCell(tbl.r, tbl.c - 1).etext + 9;
                                else
                                    cell.btext = tbl.GetCell(tbl.r, tbl.c - 1).etext + 10;
                            }
                            while (rtf[cell.btext] == ' ' && cell.btext != cell.etext)
                                cell.btext++;

                            if (cell.btext > cell.etext)
                                cell.etext = cell.btext;
                            cell.mrg--;
                        }
                        if (tbl.GetCell(tbl.r, tbl.c).mrg < 0)
                            tbl.c++;
                    }
                }

                if (tbl.view12 == 2)
                {
                    if (data.nesting + 1 == data.itap)
                    {
                        if (tbl.r > -1)
                        {
                            if (tbl.flag == 1 || tbl.flag == 2)
                                if (tbl.c < ((ArrayList)tbl.arTrow[tbl.r]).Count)
                                {
                                    if (tbl.GetCell(tbl.r, tbl.c).mrg2 > 0)
                                    {
                                        tbl.GetCell(tbl.r, tbl.c).mrg2--;
                                    }
                                    else
                                    {
                                        tbl.GetCell(tbl.r, tbl.c).mrg2--;
                                        tbl.c++;
                                    }
                                }
                        }
                    }
                }

                return eCharType.Four;
            }

            // row
            if (bControlWord[1] == 'r' && bControlWord[2] == 'o' && bControlWord[3] == 'w' && IsDelimetr(bControlWord[4]))
            {
                // Passes the finished row to DispatchRow, then records the cursor as the row's
                // end. In view12 mode 2 the row counts as closed (flag -1) once c + 1 equals cn.
                DispatchRow(xref, rtf, fonts, colors, pictures, page, data, cTextStyle, cPageStyle);

                tbl.posEndRow = data.posRtf;
                if (tbl.c + 1 == tbl.cn && tbl.view12 == 2)
                    tbl.flag = -1;
                return eCharType.Four;
            }

            // nestrow
            if (bControlWord[1] == 'n' && bControlWord[2] == 'e' && bControlWord[3] == 's' && bControlWord[4] == 't' && bControlWord[5] == 'r' && bControlWord[6] == 'o' && bControlWord[7] == 'w' && IsDelimetr(bControlWord[8]))
            {
                // nestrow only passes the row to DispatchRow, without touching posEndRow or flag.
                DispatchRow(xref, rtf, fonts, colors, pictures, page, data, cTextStyle, cPageStyle);
                return eCharType.Four;
            }

            // nonesttables
            if (bControlWord[1] == 'n' && bControlWord[2] == 'o' && bControlWord[3] == 'n' && bControlWord[4] == 'e' && bControlWord[5] == 's' && bControlWord[6] == 't' && bControlWord[7] == 't' && bControlWord[8] == 'a' && bControlWord[9] == 'b' && bControlWord[10] == 'l' && bControlWord[11] == 'e' && bControlWord[12] == 's' && IsDelimetr(bControlWord[13]))
            {
                return eCharType.Skip;
            }

            // itap
            if (bControlWord[1] == 'i' && bControlWord[2] == 't' && bControlWord[3] == 'a' && bControlWord[4] == 'p' && IsDelimetr(bControlWord[5]))
            {
                // itap1 at the top level changes nothing. Other values are stored in data.itap and
                // drive the same row setup as intbl, for nested tables.
                if (data.nesting == 0 && ReadInt(bControlWord, 5) == 1)
                {
                    return eCharType.Four;
                }
                data.itap = ReadInt(bControlWord, 5);

                // view12 mode 2: a closed row (flag -1) followed by an itap deeper than the
                // current nesting opens the next row.
                if (tbl.view12 == 2)
                {
                    if ((tbl.flag == 0 || tbl.flag == -1))
                    {
                        int tmp = 0;
                        ScanIntblEmbeded(rtf, data.posRtf, data, ref tmp);
                        if ((tbl.flag == -1) && data.itap > data.nesting)
                        {
                            tbl.flag = 1;
                            tbl.r += 1;
                            tbl.c = 0;
                        }

                    }
                }

                if (tbl.view12 == 1)
                {
                    if (tbl.flag == 0 || tbl.flag == -1)
                    {
                        if (tbl.c >= 0 && tbl.r >= 0)
                        {
                            int itapCurrent1 = 0, itapCurrent2 = 0;
                            if (tbl.flag == -1)
                            {
                                itapCurrent1 = ScanIntblEmbeded(rtf, data.posRtf, data, ref itapCurrent2);
                                if (data.itap > data.nesting)
                                {
                                    int posEq1 = 0, posEq2 = 0;
                                    bool eqTableProp1 = ScanTblPropForwardNested(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                    if (eqTableProp1)
                                    {
                                        int tmppos = data.posRtf;
                                        data.posRtf = posEq1;
                                        // ignorTrowd is cleared while the properties are parsed,
                                        // so their trowd is acted on. It is then set to true,
                                        // which makes later trowd words at nested levels be
                                        // ignored; it stays true afterward whatever it was before.
                                        data.ignorTrowd = false;
                                        ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                        data.ignorTrowd = true;
                                        data.posRtf = tmppos;

                                        tbl.c = 0;
                                        tbl.GetCell(tbl.r, 0).btext = data.posRtf + 1;
                                    }
                                }
                            }
                            if (tbl.GetCell(tbl.r, tbl.c).mrg >= 0)
                                tbl.GetCell(tbl.r, tbl.c).mrg2 = tbl.GetCell(tbl.r, tbl.c).mrg;
                            if (itapCurrent1 > data.nesting)
                            {
                                int posEq1 = 0, posEq2 = 0;
                                bool eqTableProp1 = ScanTblPropForward(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                if (eqTableProp1)
                                {
                                    int tmppos = data.posRtf;
                                    data.posRtf = posEq1;
                                    data.ignorTrowd = false;
                                    ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                    data.ignorTrowd = true;
                                    data.posRtf = tmppos;
                                }
                                int posEnd = data.posRtf - 3;
                                while (rtf[posEnd] != '\\' && rtf[posEnd + 1] != 'i' && rtf[posEnd + 2] != 'n' && rtf[posEnd + 3] != 't')
                                    posEnd--;
                                tbl.GetCell(tbl.r, 0).btext = posEnd;
                            }
                            tbl.intbl = 1;
                        }
                        else
                        {
                            // With no valid row and cell yet, only an itap deeper than the nesting
                            // triggers the forward properties parse.
                            if (data.itap > data.nesting)
                            {
                                int posEq1 = 0, posEq2 = 0;
                                bool eqTableProp1 = ScanTblPropForwardNested(rtf, data, data.posRtf, ref posEq1, ref posEq2);
                                if (eqTableProp1)
                                {
                                    int tmppos = data.posRtf;
                                    data.posRtf = posEq1;
                                    data.ignorTrowd = false;
                                    ParseLineCorrect(xref, rtf, posEq2, fonts, colors, pictures, page, data, null, cTextStyle, cPageStyle, new Table());
                                    data.ignorTrowd = true;
                                    data.posRtf = tmppos;
                                    tbl.c = 0;
                                    tbl.GetCell(tbl.r, 0).btext = data.posRtf + 1 - 6;
                                    // The first cell's text start goes five bytes before the
                                    // cursor, and the last cell's text end goes to posEq2, the end
                                    // of the parsed properties.
                                    tbl.GetCell(tbl.r, ((ArrayList)tbl.arTrow[tbl.r]).Count - 1).etext = posEq2;
                                }
                            }
                        }
                    }
                }
                return eCharType.Four;
            }

            // Any word not matched above ends here with Fivegroup.
            return eCharType.Fivegroup;
        }
        
    }

}
