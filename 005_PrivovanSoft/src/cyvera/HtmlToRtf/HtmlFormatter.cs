/*
 * Tracks formatting and paragraph state while HTML is turned into RTF, and writes paragraph and
 * line breaks into a ByteClass buffer. InsertOpenParagraph and InsertCloseParagraph write \par
 * only while paragraphIsReady is false and then set it, so repeated block tags give a single
 * break. InsertOpenParagraphBR writes \line and clears that flag, so the next block tag writes
 * \par again. Before a break, RemoveBRs can delete a \line written after the last \par.
 * CopyParagraph reads textFormats with its last entry as the innermost format, and Reset clears
 * the paragraph flags.
 */
using System;
using System.Collections;

namespace cyvera.HtmlToRtf
{
    public class HtmlFormatter
    {
        /// <summary>
        /// Holds TextFormat entries; CopyParagraph starts from the last one and walks down toward
        /// index 1.
        /// </summary>
        public ArrayList textFormats = new ArrayList();
        public ArrayList textFormatsPure = new ArrayList();
        public TextFormat curTf = new TextFormat();
        public TextFormatDefault defTf = new TextFormatDefault();
        public bool curTfchanged = false;
        public bool newParagraph = false;
        public bool paragraphIsReady = false;
        public bool brParagraphIsReady = false;
        public bool parIsReady = false;
        public bool bulletsOn = false;
        public string postBuffer;
        public eCondition hyperlink;
        public bool li;
        public bool pre;
        public bool putSpace;
        public ArrayList bullets = new ArrayList();
        public bool insertImage;
        public bool removeFirstSpace = false;
        public ArrayList css = new ArrayList();
        public ArrayList tags = new ArrayList();
        public ArrayList color_list = new ArrayList();
        public ArrayList font_list = new ArrayList();
        /// <summary>
        /// Line spacing for \sl; -1 means no spacing word is written.
        /// </summary>
        public int sl = -1;
        /// <summary>
        /// RTF readers ignore a bare CR/LF, so this only breaks lines in the RTF text and adds
        /// nothing to the document.
        /// </summary>
        string rtfEncoded_BR = "\r\n";

        /// <summary>
        /// Clears only the paragraph and line-break flags; the format lists, sl, pre, li and the
        /// current TextFormat keep their values.
        /// </summary>
        public void Reset()
        {
            newParagraph = false;
            paragraphIsReady = false;
            bulletsOn = false;
            parIsReady = false;
            removeFirstSpace = false;
            brParagraphIsReady = false;
        }
        /// <summary>
        /// Writes \sl with the spacing appended, e.g. sl = 240 gives \sl240; nothing is written
        /// while sl is -1.
        /// </summary>
        public void InsertSl(ByteClass buf)
        {
            if (sl > -1)
            {
                buf.Add("\\sl" + sl.ToString());
            }
        }


        /// <summary>
        /// Starts a block: it trims a trailing \line and trailing spaces, then writes \par unless a
        /// break is already pending. Only pre, li, bullets and curTf are read from ht; the
        /// paragraph flags come from this instance.
        /// </summary>
        public void InsertOpenParagraph(ByteClass buf, int nest, nest_tables[] nested_table,  HtmlFormatter ht, eTagName tagName)
        {
            // Inside an open table with no open cell, nothing is written and no flag changes.
            if (nested_table[nest].tableStatus == eCondition.Opened && !nested_table[nest].td_open)
            {
                return;
            }
            // For hr, a \line after the last \par within the last 30 bytes is removed without the
            // flag test that RemoveParagraphBR makes.
            if (tagName == eTagName.hr)
            {
                RemoveBRs(buf, 30, "\\line", "\\par");
            }
            // Outside pre, a trailing \line goes when both break flags are set; inside pre it goes
            // only outside li while a list is open, so ordinary line breaks in pre are kept.
            if (!ht.pre)
            {
                RemoveParagraphBR(buf);
            }
            else if (ht.pre && !ht.li)
            {
                //removing a paragraph rtf word inside <pre></pre> outside of <li> while a list is open
                if (ht.bullets.Count > 0)
                {
                    RemoveParagraphBR(buf);
                }
            }

            // Trailing spaces are cut by shrinking len until a non-space byte or an empty buffer
            // is reached, e.g. "abc  " becomes "abc".
            if (paragraphIsReady || newParagraph)
            {
                while (buf.len > 0)
                {
                    //removing space from the buffer
                    if (buf.b[buf.len - 1] == (byte)' ')
                    {
                        --buf.len;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // A nobr format suppresses the break, but the trimming above has already happened.
            if (ht.curTf.nobr)
            {
                return;
            }

            // Only the first call after a \line or Reset writes \par; later calls find
            // paragraphIsReady set and write nothing.
            if (!paragraphIsReady)
            {
                paragraphIsReady = true;
                parIsReady = true;
                // Inside a table the new paragraph gets \intbl so it belongs to the cell, and a
                // nested table adds \itap with its level, e.g. level 2 gives \itap2.
                if (nested_table[nest].table)
                {
                    InsertSl(buf);
                    buf.Add("\\par" + rtfEncoded_BR);
                    InsertSl(buf);
                    buf.Add("\\intbl ");
                    if (nest > 0)
                    {
                        buf.Add("\\itap" + nested_table[nest].table_level + " ");
                    }
                }
                else
                {
                    // \sl is written before \par for the ending paragraph and again after it for
                    // the next one; outside a table two CRLFs follow.
                    InsertSl(buf);
                    buf.Add("\\par" + rtfEncoded_BR);
                    InsertSl(buf);
                    buf.Add(rtfEncoded_BR);
                }

            }
        }


        /// <summary>
        /// Writes a br as \line, records that a line break was written and clears paragraphIsReady
        /// so the next block tag writes \par; a nobr format writes nothing and leaves the flags
        /// alone.
        /// </summary>
        public void InsertOpenParagraphBR(HtmlFormatter ht, ByteClass buf, int nest, nest_tables[] nested_table)
        {
            if (ht.curTf.nobr)
            {
                return;
            }
            brParagraphIsReady = true;
            InsertSl(buf);
            buf.Add("\\line" + rtfEncoded_BR);
            paragraphIsReady = false;
        }
        /// <summary>
        /// Drops the last \line only when a line break has been written and a paragraph break is
        /// pending; brParagraphIsReady is cleared only by Reset.
        /// </summary>
        public void RemoveParagraphBR(ByteClass buf)
        {
            if (brParagraphIsReady && paragraphIsReady)
            {// removing <br> if there is <p>
                RemoveBRs(buf, 30, "\\line", "\\par");
            }
        }
        /// <summary>
        /// Ends a block: outside pre, a \line after the last \par is dropped once a line break has
        /// been written, then \par is written unless a break is pending. paragraphIsReady is set at
        /// the end even when newParagraph skipped the write.
        /// </summary>
        public void InsertCloseParagraph(ByteClass buf, int nest, nest_tables[] nested_table,  HtmlFormatter ht)
        {
            if (!ht.pre && brParagraphIsReady)
            {// removing <br> if there is </p>
                RemoveBRs(buf, 30, "\\line", "\\par");
            }
            if (ht.curTf.nobr)
            {
                return;
            }
            if (!newParagraph)
            {
                // In a table, \intbl (and \itap when nested) is written on every close, even when
                // no new \par is written.
                if (nested_table[nest].table)
                {
                    if (!paragraphIsReady)
                    {
                        InsertSl(buf);
                        buf.Add("\\par" + rtfEncoded_BR);
                        InsertSl(buf);
                        parIsReady = true;
                    }
                    buf.Add("\\intbl ");
                    if (nest > 0)
                    {
                        buf.Add("\\itap" + nested_table[nest].table_level + " ");
                    }
                }
                else
                    if (!paragraphIsReady)
                    {
                        InsertSl(buf);
                        buf.Add("\\par" + rtfEncoded_BR);
                        InsertSl(buf);
                        parIsReady = true;
                    }
            }
            paragraphIsReady = true;
        }

        /// <summary>
        /// Fills tf from textFormats: paragraph flags come from the last entry, then, walking down
        /// to index 1, font family, size, color and li come from the nearest font, td, body, span
        /// or div entry. li, ul and ol entries passed on the way set tf.li, but a container found
        /// below them overrides it, e.g. [html, body, ul, li] takes li from body. An empty list
        /// leaves tf unchanged.
        /// </summary>
        public void CopyParagraph(TextFormat tf)
        {
            if (textFormats.Count > 0)
            {
                tf.CopyParagraph((TextFormat)textFormats[textFormats.Count - 1]);
                for (int cc = textFormats.Count - 1; cc > 0; cc--)
                {
                    if (((TextFormat)textFormats[cc]).tagName == eTagName.font ||
                        ((TextFormat)textFormats[cc]).tagName == eTagName.td ||
                        ((TextFormat)textFormats[cc]).tagName == eTagName.body ||
                        ((TextFormat)textFormats[cc]).tagName == eTagName.span ||
                        ((TextFormat)textFormats[cc]).tagName == eTagName.div
                        )
                    {

                        tf.fontFamily = ((TextFormat)textFormats[cc]).fontFamily;
                        tf.fontSize = ((TextFormat)textFormats[cc]).fontSize;
                        tf.fontColor = ((TextFormat)textFormats[cc]).fontColor;
                        tf.li = ((TextFormat)textFormats[cc]).li;
                        break;
                    }
                    else
                        if (((TextFormat)textFormats[cc]).tagName == eTagName.li ||
                        ((TextFormat)textFormats[cc]).tagName == eTagName.ul ||
                       ((TextFormat)textFormats[cc]).tagName == eTagName.ol
                        )
                    {
                        tf.li = ((TextFormat)textFormats[cc]).li;
                    }
                }
            }
        }

        /// <summary>
        /// Case-insensitive match of sub at position i of tagText, where '*' takes at least one
        /// character and the input is then scanned forward to the next pattern character. Returns
        /// the number of bytes consumed, or -1 for no match or an empty pattern. E.g. "a*c" on
        /// "abbc" from 0: 'a' matches, '*' takes the first 'b', the scan passes the second 'b' and
        /// stops on 'c', giving 4.
        /// </summary>
        private int SubMatch(ByteClass tagText, int i, ByteClass sub)
        {
            int j = 0;
            int k = i;
            bool cap = false;

            if (sub.len < 1)
            {
                return -1;
            }

            while (i < tagText.len && (j < sub.len || cap))
            {
                byte b;
                if ((b = (byte)char.ToLower((char)tagText.b[i])) == (byte)char.ToLower((char)sub.b[j]))
                {
                    if (cap && b != (byte)'*')
                    {
                        cap = false;
                    }
                    i++;
                    j++;
                    continue;
                }
                else
                {
                    if (sub.b[j] == (byte)'*')
                    {
                        cap = true;
                        if (sub.len - 1 == j)
                        {
                            j = tagText.len;
                            break;
                        }
                        i++;
                        j++;
                        continue;
                    }
                    else
                        if (!cap)
                        {
                            break;
                        }
                }

                for (; i < tagText.len; i++)
                {
                    b = (byte)char.ToLower((char)tagText.b[i]);
                    if (b == (byte)char.ToLower((char)sub.b[j]))
                    {
                        cap = false;
                        break;
                    }
                }

                i++;
                j++;
            }

            if (j == 0 || j != sub.len)
            {
                return -1;
            }
            else
            {
                return i - k;
            }
        }

        /// <summary>
        /// Searches back from the end over at most count positions for br and deletes the first
        /// occurrence found by shifting the later bytes left and shortening len. Returns 0 if one
        /// was removed and -1 otherwise; position 0 is never checked.
        /// </summary>
        private int RemoveLastBR(ByteClass buf, int count, string br)
        {
            int i = -1; int ii = buf.len - 1;
            ByteClass b1 = new ByteClass(); b1.Add(br);
            while (ii > 0 && count > 0)
            {
                if (buf.b[ii] == b1.b[0] && buf.b[ii + 1] == b1.b[1] && MatchInRange(buf, ii, ii + b1.len, b1) > 0)
                {
                    for (int j = 0; ii + j < buf.len - b1.len; j++)
                    {
                        buf.b[ii + j] = buf.b[ii + j + b1.len];
                    }
                    buf.len -= b1.len;
                    i = 0;
                    break;
                }
                ii--;
                count--;
            }
            return i;
        }

        /// <summary>
        /// Like RemoveLastBR, but the backward search stops with -1 once it meets replace, so only
        /// a br after the last replace within the window is deleted. With \line and \par, "\par
        /// x\line" loses its \line while "\line\par" keeps it.
        /// </summary>
        private int RemoveBRs(ByteClass buf, int count, string br, string replace)
        {
            int i = -1; int ii = buf.len - 1;
            ByteClass b1 = new ByteClass(); b1.Add(br);
            ByteClass b2 = new ByteClass(); b2.Add(replace);
            while (ii > 0 && count > 0)
            {
                // The quick test looks for the bytes \ and p before the whole replace string is
                // compared.
                if (buf.b[ii] == '\\' && buf.b[ii + 1] == 'p' && MatchInRange(buf, ii, ii + b2.len, b2) > 0)
                {
                    break;
                }
                if (buf.b[ii] == b1.b[0] && buf.b[ii + 1] == b1.b[1] && MatchInRange(buf, ii, ii + b1.len, b1) > 0)
                {
                    // Closes the gap by moving every later byte left by br's length, e.g. removing
                    // the 5-byte \line pulls the trailing CRLF back 5 places.
                    for (int j = 0; ii + j < buf.len - b1.len; j++)
                    {
                        buf.b[ii + j] = buf.b[ii + j + b1.len];
                    }
                    buf.len -= b1.len;
                    i = 0;
                    break;
                }
                ii--;
                count--;
            }
            return i;
        }

        /// <summary>
        /// Case-insensitive search for sub at positions from start up to, but not including, end; a
        /// position is compared in full only when its first and last bytes match. Returns a
        /// positive index past the match, or -1 when there is none or sub is empty; callers only
        /// test for a positive result.
        /// </summary>
        private int MatchInRange(ByteClass buf, int start, int end, ByteClass sub)
        {
            int j = 0;
            bool found = false;

            if (sub.len < 1)
            {
                return -1;
            }

            while (start < buf.len && start < end)
            {
                byte b = (byte)char.ToLower((char)buf.b[start]);
                if (b == (byte)char.ToLower((char)sub.b[0]) &&
                    (byte)char.ToLower((char)sub.b[sub.len - 1]) == (byte)char.ToLower((char)buf.b[start + sub.len - 1]))
                {
                    found = true;
                    for (j = 0; j < sub.len; j++, start++)
                    {
                        if ((byte)char.ToLower((char)sub.b[j]) != (byte)char.ToLower((char)buf.b[start]))
                        {
                            found = false;
                            break;
                        }
                    }
                }
                start++;
            }

            if (found)
            {
                return start;
            }
            return -1;
        }
    }
    // end of HtmlFormatter
}
