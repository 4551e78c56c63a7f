/*
 * Turns an RTF byte stream into an RtfDocument made of sections, paragraphs, tables, shapes,
 * pictures, fields and the font, color, style and list tables. GetNextToken is the tokenizer: it
 * leaves the current token in the fields tokenType, keyword and keywordParam, and a one-token
 * push-back flag lets a parser peek at a token and return it. GetNextParagraph gathers text and
 * formatting until a paragraph, cell or row break, and ParseContent, ParseTable, ParseTableRow and
 * ParseTableCell group those paragraphs through the shared lastParagraph field. Group nesting is
 * tracked by local level counters and by the destination stack inside the RtfState created in
 * ParseDocument, which must be the first call made.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections.Generic;

using PrivovanSoft.Document.WMF;
using PrivovanSoft.Document.EMF;

namespace PrivovanSoft.Document.Html
{    
    enum RtfTokType
    {
        /// <summary>
        /// Left in place when a control word is not found in RtfKeyword.staticKeywords, so such a
        /// word has keyword null and is skipped by GetNextKeyword.
        /// </summary>
        Unknown,
        EndOfFile,
        Keyword,
        Char,
        Hex
    }


    /// <summary>
    /// Recursive-descent parser whose methods share one current token held in fields, so every
    /// method expects that token to be where the previous call left it, or pushed back for it.
    /// </summary>
    internal class RtfParser
    {
        /// <summary>
        /// Byte source with its own byte-level PushBack, separate from the token-level pushBack
        /// flag below; the tokenizer uses it to return the delimiter that ends a control word.
        /// </summary>
        RandomAccessFileOrArray file;

        /// <summary>
        /// When true, the next GetNextToken returns the current token again without reading input;
        /// only one token can be held, and tokenType, keyword and keywordParam must not be changed
        /// in between.
        /// </summary>
        bool pushBack;
        RtfTokType tokenType;
        /// <summary>
        /// Null for plain characters, hex escapes and control words that are not in the keyword
        /// table, so many checks compare it against a known keyword rather than testing tokenType.
        /// </summary>
        RtfKeyword keyword;
        /// <summary>
        /// Numeric parameter of a control word, or the character code of a Char or Hex token; a
        /// brace token does not reset it, so it can still hold the value of an earlier token.
        /// </summary>
        int keywordParam;

        /// <summary>
        /// Created by ParseDocument; holds the destination stack, the current character, paragraph,
        /// row and section formats, and the document being filled.
        /// </summary>
        RtfState state;

        /// <summary>
        /// Paragraph most recently returned by GetNextParagraph, or null after a row end, an empty
        /// closed destination or end of input; the table parsers read it instead of a return value.
        /// </summary>
        RtfParagraph lastParagraph;

        int unicodeSkipCount = 1;
        Stack<int> unicodeSkipStack = new Stack<int>();


        #region Stuff

        bool IsAlpha(int ch)
        {
            return (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
        }

        bool IsDigit(int ch)
        {
            return (ch >= '0' && ch <= '9');
        }

        bool IsHexDigit(int ch)
        {
            return IsDigit(ch) || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
        }

        /// <summary>
        /// Converts one hex digit character to its value, e.g. 'B' gives 11; any other character
        /// gives 0, so a malformed \'zz escape reads as 0.
        /// </summary>
        int HexToDec(int v)
        {
            if (v >= '0' && v <= '9')
                return v - '0';

            if (v >= 'A' && v <= 'F')
                return v - 'A' + 10;

            if (v >= 'a' && v <= 'f')
                return v - 'a' + 10;

            return 0;
        }


        /// <summary>
        /// Makes the next GetNextToken return the current token again; used after reading one token
        /// too far.
        /// </summary>
        public void PushBack()
        {
            pushBack = true;
        }


        /// <summary>
        /// Returns one raw byte as an int, with -1 at end of input, which GetNextToken treats as
        /// EndOfFile.
        /// </summary>
        int ReadChar()
        {
            return file.Read();
        }

        /// <summary>
        /// Line breaks carry no content in RTF, so they are dropped between tokens; inside a
        /// control word plain ReadChar is used, so a line break there ends the word.
        /// </summary>
        int ReadCharSkipLFCR()
        {
            int c;
            do
            {
                c = ReadChar();
            } while (c == '\n' || c == '\r');
            return c;
        }


        /// <summary>
        /// Reads a run of hex digit characters as bytes, the first digit of each pair giving the
        /// high nibble: "4F" gives 0x40 then adds 15 to write 0x4F. Char tokens that are not hex
        /// digits, such as spaces, are passed over without breaking a pair, and a final unpaired
        /// digit is dropped.
        /// </summary>
        public byte[] ReadHexData()
        {
            MemoryStream ms = new MemoryStream();

            bool low = true;
            byte val = 0;

            GetNextToken();
            while (tokenType == RtfTokType.Char)
            {
                if (IsHexDigit(keywordParam))
                {
                    if (low)
                    {
                        val = (byte)(HexToDec(keywordParam) << 4);
                    }
                    else
                    {
                        val += (byte)HexToDec(keywordParam);
                        ms.WriteByte(val);
                        val = 0;
                    }
                    low = !low;
                }
                GetNextToken();
            }
            // The first token that is not a Char, usually '}', belongs to the caller, so it is
            // pushed back rather than consumed.
            PushBack();

            return ms.ToArray();
        }

        /// <summary>
        /// Reads a fixed number of raw bytes straight from the byte source, bypassing the
        /// tokenizer, so braces and backslashes inside the data have no effect.
        /// </summary>
        public byte[] ReadBinData(int length)
        {
            byte[] data = new byte[length];
            file.ReadFully(data);
            return data;
        }


        /// <summary>
        /// Collects the text of consecutive Char and Hex tokens after skipping leading spaces; hex
        /// bytes are appended as their raw codes without any font mapping. The token that ends the
        /// run is pushed back for the caller.
        /// </summary>
        public string ReadString()
        {
            StringBuilder ret = new StringBuilder();
            SkipWhiteSpace();
            while (tokenType == RtfTokType.Char || tokenType == RtfTokType.Hex)
            {
                ret.Append((char) keywordParam);
                GetNextToken();
            }
            PushBack();
            return ret.ToString();
        }

        /// <summary>
        /// The separator is not appended and is left as the pushed-back token, so the caller sees
        /// it next; ParseFontTable relies on this to find the ';' that ends a font entry.
        /// </summary>
        public string ReadString(char separator)
        {
            StringBuilder ret = new StringBuilder();
            SkipWhiteSpace();
            while (tokenType == RtfTokType.Char || tokenType == RtfTokType.Hex)
            {
                if ((char) keywordParam == separator)
                    break;
                ret.Append((char)keywordParam);
                GetNextToken();
            }
            PushBack();
            return ret.ToString();
        }

        /// <summary>
        /// Reads raw bytes outside the tokenizer until a double quote, which is included in the
        /// result, or until '}' or end of input.
        /// </summary>
        public string ReadStringFully()
        {
            StringBuilder ret = new StringBuilder();
            if (pushBack)
            {
                ret.Append(keywordParam);
                pushBack = false;
            }
            char c;
            do
            {
                c = (char) ReadChar();
                // A '}' is returned to the byte source so the tokenizer still sees the group end.
                if (c == unchecked((char)-1) || c == '}')
                {
                    file.PushBack((byte)c);
                    break;
                }

                ret.Append(c);
            } while (c != '\"');
            return ret.ToString();
        }

        /// <summary>
        /// Called just after a destination keyword inside its group: collects the text of the rest
        /// of that group, counting nested braces, until the '}' that closes it. That '}' is pushed
        /// back so the caller's own level counter and state restore handle it; end of input throws.
        /// </summary>
        string ReadDestinationString()
        {
            StringBuilder sb = new StringBuilder();
            int level = 1;
            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();
                if (keyword == RtfKeyword.kw_groupbegin)
                    level++;
                else if (keyword == RtfKeyword.kw_groupend)
                    level--;
                else
                {
                    if (tokenType == RtfTokType.Char || tokenType == RtfTokType.Hex)
                        sb.Append((char)keywordParam);
                }
            }
            PushBack();

            return sb.ToString();
        }

        /// <summary>
        /// Parses the next integer, first skipping Char tokens that are neither digits nor '-',
        /// such as ';', '(' and ','. For "8;2;3" the first call returns 8 and pushes back ';', and
        /// the next call skips that ';' and returns 2.
        /// </summary>
        public bool ReadInt(out int result)
        {
            StringBuilder sb = new StringBuilder();
            do
            {
                GetNextToken();
            } while (tokenType == RtfTokType.Char && !IsDigit(keywordParam) && keywordParam != '-');

            // Collects the run of digits and minus signs; the token that stops it, often a
            // separator or '}', is pushed back.
            while (tokenType == RtfTokType.Char && (IsDigit(keywordParam) || keywordParam == '-'))
            {
                sb.Append((char)keywordParam);
                GetNextToken();
            }

            PushBack();
            // Reached when a non-Char token such as '}' came before any digit, so the caller sees
            // false with 0 and the token is still pending.
            if (sb.Length == 0)
            {
                result = 0;
                return false;
            }
            // A collected run such as "1-2" or one too large for an int fails TryParse, which also
            // yields false.
            return Int32.TryParse(sb.ToString(), out result);
        }


        /// <summary>
        /// Advances the byte source past raw bytes, as needed for the payload of a \binN control
        /// word.
        /// </summary>
        public void SkipBytes(int n)
        {
            file.SkipBytes(n);
        }

        /// <summary>
        /// Leaves the first non-space token as the current token without pushing it back, so
        /// callers test tokenType directly afterwards.
        /// </summary>
        public void SkipWhiteSpace()
        {
            do
            {
                GetNextToken();
            } while (tokenType == RtfTokType.Char && keywordParam == ' ');
        }

        void SkipGroup()
        {
            int level = 1;
            while (level > 0)
            {
                GetNextKeyword();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                // The payload of \binN is raw bytes, so it is skipped by count; otherwise brace
                // bytes inside it would upset the level.
                if (keyword == RtfKeyword.kw_bin)
                    SkipBytes(keywordParam);

                else if (keyword == RtfKeyword.kw_groupbegin)
                    level++;

                else if (keyword == RtfKeyword.kw_groupend)
                    level--;
            }
        }


        /// <summary>
        /// Flushes collected text into the paragraph with the current character format and empties
        /// the builder. Callers run it before any formatting change or structural item so earlier
        /// text keeps the formatting it was typed in.
        /// </summary>
        void CreateTextChunk(RtfParagraph paragraph, StringBuilder sb)
        {
            // Done even when there is no text, so the paragraph's default format follows the state
            // as it was at the last flush.
            paragraph.DefaultCharFormat.CopyFrom(state.CharFormat);
            if (sb.Length != 0)
            {
                string s = sb.ToString();
                sb.Remove(0, sb.Length);
                paragraph.AddText(s, state.CharFormat);
            }
        }

        /// <summary>
        /// Discards Char, Hex and Unknown tokens until a known keyword, a brace or end of input;
        /// tokenType is returned and also kept in the field.
        /// </summary>
        RtfTokType GetNextKeyword()
        {
            do
            {
                tokenType = GetNextToken();
            } while (tokenType != RtfTokType.Keyword && tokenType != RtfTokType.EndOfFile);
            return tokenType;
        }
        
        /// <summary>
        /// Reads one token into tokenType, keyword and keywordParam, unless a pushed-back token is
        /// pending.
        /// </summary>
        RtfTokType GetNextToken()
        {
            // Returns the held token with its fields untouched, so a push-back must happen before
            // anything else changes them.
            if (pushBack)
            {
                pushBack = false;
                return tokenType;
            }

            int ch = ReadCharSkipLFCR();
            // keywordParam is not cleared, so after a brace it still holds the previous value.
            keyword = null;
            tokenType = RtfTokType.Unknown;

            switch (ch)
            {
                case -1:
                    tokenType = RtfTokType.EndOfFile;
                    break;

                case '{':
                    tokenType = RtfTokType.Keyword;
                    keyword = RtfKeyword.kw_groupbegin;
                    unicodeSkipStack.Push(unicodeSkipCount);
                    break;

                // A '}' with no matching '{' leaves the skip count as it is instead of popping an
                // empty stack.
                case '}':
                    tokenType = RtfTokType.Keyword;
                    keyword = RtfKeyword.kw_groupend;
                    if (unicodeSkipStack.Count > 0)
                        unicodeSkipCount = unicodeSkipStack.Pop();
                    break;

                case '\\':
                    ch = ReadChar();
                    // A control word is a run of ASCII letters, e.g. "fs" in "\fs24".
                    if (IsAlpha(ch))
                    {
                        StringBuilder sb = new StringBuilder();
                        while (IsAlpha(ch))
                        {
                            sb.Append((char) ch);
                            ch = ReadChar();
                        }

                        string s = sb.ToString();
                        // An unknown word leaves keyword null; its parameter is still read so its
                        // digits are not taken as text.
                        if (RtfKeyword.staticKeywords.ContainsKey(s))
                            keyword = RtfKeyword.staticKeywords[s];

                        // Optional signed decimal parameter: "\fs24" gives 24 and "\li-360" gives
                        // -360.
                        if (IsDigit(ch) || ch == '-')
                        {
                            int sign = 1;
                            if (ch == '-')
                            {
                                sign = -1;
                                ch = ReadChar();
                            }

                            keywordParam = 0;

                            while (IsDigit(ch))
                            {
                                keywordParam = keywordParam * 10 + (ch - '0');
                                ch = ReadChar();
                            }

                            keywordParam *= sign;
                        }
                        else if (keyword != null)
                        {
                            // Without a parameter a toggle means on (1) and other keywords take
                            // their table default; an unknown word gets 1.
                            if (keyword.Type == RtfKeywordType.Toggle)
                                keywordParam = 1;
                            else
                                keywordParam = keyword.DefaultValue;
                        }
                        else
                        {
                            keywordParam = 1;
                        }

                        if (s == "uc")
                            unicodeSkipCount = keywordParam;

                        // A space after a control word is its delimiter and is consumed; any other
                        // character is returned to the byte source and starts the next token,
                        // while end of input is not returned.
                        if (ch != ' ' && ch != -1)
                            file.PushBack((byte)ch);

                        if (keyword != null)
                        {
                            // Keywords in the SpecialCharacter group become Char tokens whose code
                            // is the keyword's default value.
                            if (keyword.Group == RtfKeywordGroup.SpecialCharacter)
                            {
                                tokenType = RtfTokType.Char;
                                keywordParam = keyword.DefaultValue;
                            }
                            else if (keyword == RtfKeyword.kw_u)
                            {
                                int val = keywordParam;
                                int n = unicodeSkipCount;
                                while (n-- > 0)
                                {
                                    // Up to unicodeSkipCount fallback tokens are discarded; a
                                    // brace or end of input stops this early and a brace is
                                    // returned to the byte source so group nesting stays intact.
                                    int next = ReadCharSkipLFCR();
                                    if (next == -1 || next == '{' || next == '}')
                                    {
                                        if (next != -1)
                                            file.PushBack((byte)next);
                                        break;
                                    }
                                    // The byte goes back and is read through GetNextToken so that
                                    // a multi-byte fallback such as a \'hh escape counts as one
                                    // token.
                                    file.PushBack((byte)next);
                                    GetNextToken();
                                }
                                tokenType = RtfTokType.Char;
                                if (val < 0)
                                    val = val + 65536;
                                keywordParam = val;
                            }
                            else
                            {
                                // Any other known control word is reported as a Keyword token.
                                tokenType = RtfTokType.Keyword;
                            }
                        }
                    }
                    else
                    {
                        switch (ch)
                        {
                            // A control symbol marking the group as ignorable when its destination
                            // is unknown.
                            case '*':
                                tokenType = RtfTokType.Keyword;
                                keyword = RtfKeyword.kw_star;
                                break;

                            // Hex escape: the two following bytes form one value, e.g. "\'e9"
                            // gives 14 * 16 + 9 = 233.
                            case '\'':
                                tokenType = RtfTokType.Hex;
                                keywordParam = HexToDec(ReadChar()) * 16 + HexToDec(ReadChar());
                                break;

                            // A non-breaking space is passed on as an ordinary space character.
                            case '~':
                                tokenType = RtfTokType.Char;
                                keywordParam = ' ';
                                break;

                            // Other control symbols such as "\\", "\{" and "\}" produce the
                            // escaped character as text.
                            default:
                                tokenType = RtfTokType.Char;
                                keywordParam = ch;
                                break;
                        }
                    }
                    break;

                // Any other byte is text.
                default:
                    tokenType = RtfTokType.Char;
                    keywordParam = ch;
                    break;
            }

            return tokenType;
        }



        #endregion


        #region Parser
        
        /// <summary>
        /// Reads tokens until one paragraph is complete and returns it, also storing it in
        /// lastParagraph. It returns null at the end of the top-level document, at \row or
        /// \nestrow, or when the current destination closes without items. Destination groups met
        /// on the way are parsed into the paragraph through ParseDestination.
        /// </summary>
        RtfParagraph GetNextParagraph()
        {
            StringBuilder sb = new StringBuilder();
            RtfParagraph paragraph = new RtfParagraph();

            while (true)
            {
                GetNextToken();
                // End of input is accepted only while the top-level \rtf destination is current;
                // open groups are unwound until that destination reports Closed, which ends the
                // loop in ParseDocument.
                if (tokenType == RtfTokType.EndOfFile)
                {
                    if (state.Destination.Name == RtfKeyword.kw_rtf)
                    {
                        if (lastParagraph != null)
                        {
                            lastParagraph.DefaultCharFormat.CopyFrom(state.CharFormat);
                        }
                        while (!state.Destination.Closed)
                        {
                            state.Restore();
                            state.Destination.EndGroup();
                        }
                        lastParagraph = null;
                        return null;
                    }

                    // End of input inside any other destination is a truncated document.
                    throw new EndOfStreamException();
                }

                if (tokenType == RtfTokType.Keyword)
                {
                    // A '{' is followed by a peek at the next token to decide whether the group is
                    // a destination.
                    if (keyword == RtfKeyword.kw_groupbegin)
                    {
                        GetNextToken();
                        // "{\*" followed by a word not in the table (keyword null) marks an
                        // ignorable unknown destination, so the whole group is skipped.
                        if (keyword == RtfKeyword.kw_star)
                        {
                            GetNextToken();
                            if (keyword == null)
                            {
                                SkipGroup();
                                continue;
                            }
                        }
                        // Pending text is flushed before a destination is parsed so it stays ahead
                        // of the item the destination adds.
                        if (tokenType == RtfTokType.Keyword && keyword.Type == RtfKeywordType.Destination)
                        {
                            if (keyword.Group == RtfKeywordGroup.Ignore)
                            {
                                SkipGroup();
                                continue;
                            }

                            CreateTextChunk(paragraph, sb);
                            ParseDestination(keyword, paragraph);
                        }
                        else
                        {
                            // An ordinary group: the peeked token is returned, and the
                            // destination's group depth and the state are saved so the matching
                            // '}' can restore formatting.
                            PushBack();

                            state.Destination.BeginGroup();
                            state.Save();
                        }
                    }

                    else if (keyword == RtfKeyword.kw_groupend)
                    {
                        // At '}', text is flushed with the formatting of the group being closed.
                        CreateTextChunk(paragraph, sb);
                        state.Destination.EndGroup();
                        // When this '}' closes the destination itself, the paragraph ends here
                        // without an explicit break; restoring state for that group is left to the
                        // code that opened the destination.
                        if (state.Destination.Closed)
                        {
                            if (paragraph.ItemCount == 0)
                                paragraph = null;
                            else
                                paragraph.paragraphBreak = RtfParagraphBreak.none;
                            break;
                        }
                        else
                        {
                            // An inner group ended, so formatting set inside it is undone.
                            state.Restore();
                        }
                    }


                    else
                    {
                        // Control actions end the paragraph.
                        if (keyword.Group == RtfKeywordGroup.ControlAction)
                        {
                            // A row end returns null so the loop in ParseTableRow stops, leaving
                            // the keyword current for its check.
                            if (keyword == RtfKeyword.kw_row || keyword == RtfKeyword.kw_nestrow)
                            {
                                paragraph = null;
                                break;
                            }

                            // Other actions flush text and record which break ended the paragraph;
                            // an action not listed still ends it with the default break.
                            CreateTextChunk(paragraph, sb);
                            if (keyword == RtfKeyword.kw_par)
                                paragraph.paragraphBreak = RtfParagraphBreak.par;
                            else if (keyword == RtfKeyword.kw_cell)
                                paragraph.paragraphBreak = RtfParagraphBreak.cell;
                            else if (keyword == RtfKeyword.kw_column)
                                paragraph.paragraphBreak = RtfParagraphBreak.column;
                            else if (keyword == RtfKeyword.kw_page)
                                paragraph.paragraphBreak = RtfParagraphBreak.page;
                            else if (keyword == RtfKeyword.kw_sect)
                                paragraph.paragraphBreak = RtfParagraphBreak.sect;
                            break;
                        }


                        else if (keyword.Group == RtfKeywordGroup.SpecialSymbol)
                        {
                            // \tab and \line become characters in the text; other special symbols
                            // add nothing.
                            if (keyword == RtfKeyword.kw_tab)
                                sb.Append('\t');
                            else if (keyword == RtfKeyword.kw_line)
                            {
                                sb.Append('\r');
                                sb.Append('\n');
                            }
                        }


                        else
                        {
                            // Text gathered so far is flushed before a character property changes,
                            // so it keeps the old formatting.
                            if (keyword.Group == RtfKeywordGroup.CharacterProperty)
                                CreateTextChunk(paragraph, sb);
                            state.Dispatch(keyword, keywordParam);
                        }
                    }
                }

                else if (tokenType == RtfTokType.Char)
                {
                    sb.Append((char) keywordParam);
                }

                else if (tokenType == RtfTokType.Hex)
                {
                    string s = "";
                    
                    // Hex bytes are mapped to Unicode through the current font, or the document
                    // default font when none is set.
                    RtfFont font = state.CharFormat.Font != null ? state.CharFormat.Font : state.Document.DefaultFont;
                    if (!font.NeedTwoHex)
                        s = font.ReplaceHexToUnicode((byte)keywordParam);
                    else
                    {
                        int hex1 = keywordParam;
                        GetNextToken();
                        // A font that needs two hex bytes reads the next token; if it is not a
                        // second Hex token, the first byte is mapped alone and that token is
                        // pushed back.
                        if (tokenType != RtfTokType.Hex)
                        {
                            s = font.ReplaceHexToUnicode((byte)hex1);
                            PushBack();
                        }
                        else
                        {
                            s = font.ReplaceTwoHexToUnicode((byte)hex1, (byte)keywordParam);
                        }
                    }

                    sb.Append(s);
                }
            }


            // Paragraph properties are copied when the paragraph ends, so a property given
            // anywhere before the break applies to the whole paragraph.
            if (paragraph != null)
            {
                paragraph.Format.CopyFromInt(state.ParagraphFormat);
                // A paragraph ended by \cell or \nestcell is always marked as table content.
                if (keyword == RtfKeyword.kw_cell || keyword == RtfKeyword.kw_nestcell)
                {
                    paragraph.Format._intbl = true;
                }
            }

            // Stored as well as returned because the table parsers read lastParagraph.
            return lastParagraph = paragraph;
        }

        /// <summary>
        /// Parses the body of an \fldinst group after its keyword, with level 1 standing for that
        /// group; it consumes the group's closing '}'. Text becomes the instruction string,
        /// keywords go to state.Dispatch, ignorable groups are skipped and a \datafield group is
        /// read as hex bytes.
        /// </summary>
        RtfField ParseFieldInstructions()
        {
            StringBuilder sb = new StringBuilder();
            int level = 1;
            byte[] dataField = null;

            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();
                {
                    // After '{' the next token is peeked, as in GetNextParagraph.
                    if (keyword == RtfKeyword.kw_groupbegin)
                    {
                        GetNextToken();
                        if (keyword == RtfKeyword.kw_star)
                        {
                            GetNextToken();
                            if (keyword == null)
                            {
                                SkipGroup();
                                continue;
                            }
                        }

                        if (tokenType == RtfTokType.Keyword && keyword.Type == RtfKeywordType.Destination)
                        {
                            if (keyword.Group == RtfKeywordGroup.Ignore)
                            {
                                SkipGroup();
                                continue;
                            }
                            // level is raised here because ReadHexData pushes back the datafield
                            // group's '}', which then lowers it again.
                            if (keyword == RtfKeyword.kw_datafield)
                            {
                                level++;
                                dataField = ReadHexData();
                                continue;
                            }
                        }

                        // Any other group: the peeked token is returned and only the nesting is
                        // counted.
                        PushBack();
                        level++;
                        continue;
                    }
                    if (keyword == RtfKeyword.kw_groupend)
                    {
                        level--;
                        continue;
                    }
                }

                if (tokenType == RtfTokType.Keyword)
                {
                    state.Dispatch(keyword, keywordParam);
                }
                else if (tokenType == RtfTokType.Char || tokenType == RtfTokType.Hex)
                {
                    sb.Append((char)keywordParam);
                }
            }

            RtfField field = null;
            // The instruction type is chosen by a case-insensitive prefix, and the rest, usually
            // starting with a space, is passed as the argument: "HYPERLINK x" gives " x".
            string instructions = sb.ToString().TrimStart(new char[] { ' ', '\n', '\r' });

            // PAGEREF is tested before PAGE because "PAGEREF" also starts with "PAGE"; an
            // instruction that matches no prefix gives a null field.
            if (instructions.StartsWith("HYPERLINK", StringComparison.OrdinalIgnoreCase))
                field = new RtfHyperlinkField(instructions.Substring(9));
                
            else if (instructions.StartsWith("INCLUDEPICTURE", StringComparison.OrdinalIgnoreCase))
                field = new RtfField(RtfFieldType.INCLUDEPICTURE, instructions.Substring(14));

            else if (instructions.StartsWith("SYMBOL", StringComparison.OrdinalIgnoreCase))
                field = new RtfSymbolField(instructions.Substring(6));

            else if (instructions.StartsWith("SHAPE", StringComparison.OrdinalIgnoreCase))
                field = new RtfField(RtfFieldType.SHAPE, instructions.Substring(5), false);

            else if (instructions.StartsWith("PAGEREF", StringComparison.OrdinalIgnoreCase))
                field = new RtfField(RtfFieldType.PAGEREF, instructions.Substring(7));

            else if (instructions.StartsWith("PAGE", StringComparison.OrdinalIgnoreCase))
                field = new RtfField(RtfFieldType.PAGE, instructions.Substring(4));

            else if (instructions.StartsWith("NUMPAGES", StringComparison.OrdinalIgnoreCase))
                field = new RtfField(RtfFieldType.NUMPAGES, instructions.Substring(8));

            else if (instructions.StartsWith("TOC", StringComparison.OrdinalIgnoreCase))
                field = new RtfField(RtfFieldType.TOC, instructions.Substring(3));

            // The datafield bytes are attached only when a field object was created.
            if (field != null)
            {
                field.DataField = dataField;
            }

            return field;
        }

        /// <summary>
        /// Parses a \field group after its keyword, with level 1 standing for that group: field
        /// mode keywords at level 1, then the \fldinst and \fldrslt subgroups at level 2. Returns
        /// null when no recognized instruction was found.
        /// </summary>
        RtfField ParseField()
        {
            RtfField field = null;
            bool fieldReadError = false;

            RtfFieldMode fieldMode = RtfFieldMode.None;

            int level = 1;
            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                {
                    if (keyword == RtfKeyword.kw_groupbegin)
                    {
                        level++;
                        continue;
                    }
                    if (keyword == RtfKeyword.kw_groupend)
                    {
                        level--;
                        continue;
                    }
                }

                // After an unrecognized instruction the rest of the field is only counted for
                // nesting.
                if (fieldReadError)
                    continue;

                // Mode keywords count only directly in the field group; each stores its
                // DefaultValue as the mode.
                if (level == 1)
                {
                    if (keyword == RtfKeyword.kw_flddirty ||
                        keyword == RtfKeyword.kw_fldedit ||
                        keyword == RtfKeyword.kw_fldlock ||
                        keyword == RtfKeyword.kw_fldpriv)
                    {
                        fieldMode = (RtfFieldMode)keyword.DefaultValue;
                        continue;
                    }
                }

                // "{\*\fldinst" puts \* at level 2 first; it is passed over so the keyword that
                // follows, still at level 2, is handled.
                if (level == 2 && keyword != RtfKeyword.kw_star)
                {
                    // Only the first \fldinst is parsed; a later one is ignored because field is
                    // already set.
                    if (keyword == RtfKeyword.kw_fldinst && field == null)
                    {
                        field = ParseFieldInstructions();
                        if (field != null)
                        {
                            field.fieldMode = fieldMode;
                            field.DefCharFormat.CopyFrom(state.CharFormat);
                        }
                        else
                        {
                            fieldReadError = true;
                        }
                        // ParseFieldInstructions consumed the '}' of the instruction group, so the
                        // level it raised is lowered here.
                        level--;
                        continue;
                    }
                    // The result text is parsed as content in its own destination, so the
                    // paragraph loop stops at the '}' that closes the result group.
                    if (keyword == RtfKeyword.kw_fldrslt && field != null)
                    {
                        state.NewDestination(RtfKeyword.kw_fldrslt);
                            ParseContent(field.FieldResult);
                            // Content parsing also returns when a \sect keyword ends a paragraph,
                            // leaving the result group open, which is reported here as a truncated
                            // field.
                            if (!state.Destination.Closed)
                                throw new EndOfStreamException();
                        state.Restore();

                        level--;
                        continue;
                    }
                }
            }

            return field;
        }


        /// <summary>
        /// Embedded font data is not read; the group is skipped through its closing '}'.
        /// </summary>
        void ParseEmbeddedFont(RtfFont font)
        {
            SkipGroup();
        }
        
        /// <summary>
        /// Rebuilds the document font table from a \fonttbl group whose keyword is already
        /// consumed. Keywords in an entry go to the font being built, text up to ';' is its name,
        /// and each ';' stores the font and starts a new one.
        /// </summary>
        void ParseFontTable()
        {
            int level = 1;
            RtfFont font = new RtfFont(-1);

            // Clearing first means a later \fonttbl replaces the earlier one instead of adding to
            // it.
            state.Document.Fonts.Clear();
    
            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    GetNextToken(); 
                    // Starred groups: embedded font data goes to ParseEmbeddedFont and any other
                    // is skipped; both consume the '}', so level stays the same.
                    if (keyword == RtfKeyword.kw_star)
                    {
                        GetNextToken(); 
                        if (keyword == RtfKeyword.kw_fontemb)
                            ParseEmbeddedFont(font);
                        else
                            SkipGroup();
                    }
                    else
                    {
                        // An entry written as its own group, such as "{\f0 Arial;}", only raises
                        // the level; the peeked token is returned.
                        level++;
                        PushBack();
                    }
                    
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    level--;
                }
                else if (tokenType == RtfTokType.Char)
                {
                    if ((char)keywordParam == ';')
                    {
                        // A font is stored only once its Number is above -1, so an entry without a
                        // font number is dropped.
                        if (font.Number > -1)
                            state.Document.Fonts.AddFont(font);
                        font = new RtfFont(-1);
                    }
                    else
                    {
                        // The first text character is returned so ReadString reads the whole name;
                        // it leaves the ';' pushed back, so the next pass stores the font.
                        PushBack();
                        font.name = ReadString(';').Trim(' ');
                    }
                }
                else if (tokenType == RtfTokType.Keyword)
                {
                    font.Dispatch(keyword, keywordParam);
                }
            }

            // Stores a last entry that closed without a ';'.
            if (font.Number > -1)
                state.Document.Fonts.AddFont(font);

            // An empty table gets a default font, so later hex decoding always has a font to fall
            // back on.
            if (state.Document.Fonts.Count == 0)
                state.Document.Fonts.AddDefaultFont();
        }

        /// <summary>
        /// Rebuilds the color table from \red, \green and \blue values, each ';' adding one color
        /// whose index is the count so far. Components are not reset between entries, so an entry
        /// without \green keeps the previous green.
        /// </summary>
        void ParseColorTable()
        {
            int level = 1;
            int red = 0, green = 0, blue = 0;
            
            state.Document.Colors.Clear();

            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    level++;
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    level--;
                }
                else if (tokenType == RtfTokType.Char && keywordParam == ';')
                {
                    // The first entry is always black: "{\colortbl;\red255\green0\blue0;}" gives
                    // index 0 as (0,0,0) and index 1 as (255,0,0).
                    if (state.Document.Colors.Count == 0)
                        red = green = blue = 0;
                    // Color.FromArgb throws ArgumentException when a component is below 0 or above
                    // 255.
                    RtfColor c = new RtfColor(state.Document.Colors.Count, Color.FromArgb(red, green, blue));
                    state.Document.Colors.AddColor(c);
                }
                else if (keyword == RtfKeyword.kw_red)
                    red = keywordParam;
                else if (keyword == RtfKeyword.kw_green)
                    green = keywordParam;
                else if (keyword == RtfKeyword.kw_blue)
                    blue = keywordParam;
            }

            // An empty table gets a default color.
            if (state.Document.Colors.Count == 0)
                state.Document.Colors.AddDefaultColor();
        }




        /// <summary>
        /// Parses one shape property group after its \sp keyword: \sn names the property and \sv
        /// gives its value, which is read according to the property's type and stored in the given
        /// collection. Level 1 is the \sp group, and nested groups are counted.
        /// </summary>
        void ParseProperty(RtfProperties properties)
        {
            RtfProperty prop = null;
            int level = 1;

            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    level++;
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    level--;
                }
                else if (keyword == RtfKeyword.kw_sn)
                {
                    // Unknown property names leave prop null so the value that follows is skipped.
                    string s = ReadString();
                    if (RtfProperty.staticProperties.ContainsKey(s))
                        prop = RtfProperty.staticProperties[s];
                    else
                        prop = null;
                }

                else if (keyword == RtfKeyword.kw_sv)
                {
                    if (prop == null)
                    {
                        SkipGroup();
                        // SkipGroup consumed the '}' of the value group, whose '{' was already
                        // counted here, so the level comes back down.
                        level--;
                    }
                    else switch (prop.Type)
                    {
                        case RtfPropertyType.Bool:
                        case RtfPropertyType.Int:
                        case RtfPropertyType.Fixed:
                        case RtfPropertyType.Color:
                        {
                            // Bool, Int, Fixed and Color values are all read as one integer; a
                            // missing number stores 0.
                            int val;
                            ReadInt(out val);
                            properties[prop].AsInt = val;
                            break;
                        }
                        case RtfPropertyType.Array:
                        {
                            int val;
                            int[] arr = null;
                            // The first integer is discarded and the second is the element count;
                            // a count of 0 or less stores null.
                            ReadInt(out val);
                            ReadInt(out val);
                            if (val > 0)
                            {
                                int count = val;
                                List<int> items = new List<int>();
                                for (int i = 0; i < count; i++)
                                {
                                    // When fewer numbers follow than the count says, the array
                                    // keeps those read before the first failure.
                                    if (!ReadInt(out val))
                                        break;
                                    items.Add(val);
                                }
                                arr = items.ToArray();
                            }
                            properties[prop].AsArray = arr;
                            break;
                        }
                        case RtfPropertyType.String:
                        {
                            properties[prop].AsString = ReadString();
                            break;
                        }
                        case RtfPropertyType.Points:
                        {
                            int x, y;
                            Point[] arr = null;
                            // Point lists use the same two leading integers; "8;2;(10,20);(30,40)"
                            // gives two points, (10,20) and (30,40), because ReadInt skips the '('
                            // ',' ')' and ';' characters.
                            ReadInt(out x);
                            ReadInt(out x);
                            if (x > 0)
                            {
                                int count = x;
                                List<Point> points = new List<Point>();
                                for (int i = 0; i < count; i++)
                                {
                                    if (!ReadInt(out x) || !ReadInt(out y))
                                        break;
                                    points.Add(new Point(x, y));
                                }
                                arr = points.ToArray();
                            }
                            properties[prop].AsPoints = arr;
                            break;
                        }
                        // A picture value is expected as "{\pict ...}"; ParsePicture consumes
                        // through the '}' of that group, which balances the '{' read here without
                        // counting it.
                        case RtfPropertyType.Picture:
                        {
                            GetNextKeyword();
                            if (keyword == RtfKeyword.kw_groupbegin)
                            {
                                GetNextKeyword();
                                if (keyword == RtfKeyword.kw_pict)
                                {
                                    properties[prop].AsPicture = ParsePicture();
                                }
                                else
                                {
                                    // Any other group is skipped whole: the keyword goes back and
                                    // SkipGroup reads through the matching '}'.
                                    PushBack();
                                    SkipGroup();
                                }
                            }
                            else
                            {
                                PushBack();
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses a \pict group after its keyword: level 1 keywords describe the picture, level 1
        /// text is the hex image data, and an "{\*\picprop ...}" group supplies shape properties;
        /// other starred groups are skipped. It consumes the closing '}' of the \pict group.
        /// </summary>
        RtfPicture ParsePicture()
        {
            RtfPicture pict = new RtfPicture();

            int level = 1;
            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    level++;
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    level--;
                }
                else if (level == 1)
                {
                    if (tokenType == RtfTokType.Keyword)
                    {
                        pict.Dispatch(keyword, keywordParam);
                    }
                    else if (tokenType == RtfTokType.Char)
                    {
                        // The first text character is returned so ReadHexData reads the whole data
                        // run, which stops at the next keyword or brace.
                        PushBack();
                        pict.pictureData = ReadHexData();
                    }
                }
                else if (level == 2 && keyword == RtfKeyword.kw_star)
                {
                    // Only \picprop groups are read; any other starred group is skipped and the
                    // level lowered for the '}' SkipGroup consumed.
                    GetNextKeyword();
                    if (keyword != RtfKeyword.kw_picprop)
                    {
                        PushBack();
                        SkipGroup();
                        level--;
                    }
                }
                else if (level == 3 && keyword == RtfKeyword.kw_sp)
                {
                    // ParseProperty consumes the '}' of the \sp group, so the level it opened is
                    // lowered here.
                    ParseProperty(pict.Properties);
                    level--;
                }
            }
            return pict;
        }

        /// <summary>
        /// Parses a \shp or \shpgrp group into the given shape, recursing for child shapes of a
        /// group. Level 1 keywords, starred shape-property groups at level 2, \sp properties and
        /// \shptxt text at level 3 are all read; the shape type is then taken from the shapeType
        /// property.
        /// </summary>
        void ParseShape(RtfShape shape)
        {
            int level = 1;
            while (level > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    level++;
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    level--;
                }
                else if (level == 1 && tokenType == RtfTokType.Keyword)
                {
                    // Keywords directly in the shape group describe the shape itself.
                    shape.Dispatch(keyword, keywordParam);
                }
                else
                {
                    if (level > 1)
                    {
                        if (keyword == RtfKeyword.kw_shp)
                        {
                            // Child shapes are read only inside a shape group; in a plain shape
                            // the child group is skipped.
                            if (!(shape is RtfShapeGroup))
                            {
                                SkipGroup();
                                level--;
                                continue;
                            }
                            // The child is parsed in its own destination so formatting set inside
                            // it is undone by Restore; its closing '}' is consumed by the
                            // recursive call, hence the level is lowered.
                            state.NewDestination(keyword);
                            RtfShape childShape = new RtfShape(ShapeType.Freeform);
                            ParseShape(childShape);
                            (shape as RtfShapeGroup).AddChildShape(childShape);
                            state.Restore();
                            level--;
                            continue;
                        }
                        if (keyword == RtfKeyword.kw_shpgrp)
                        {
                            if (!(shape is RtfShapeGroup))
                            {
                                SkipGroup();
                                level--;
                                continue;
                            }
                            state.NewDestination(keyword);
                            RtfShapeGroup childShapeGroup = new RtfShapeGroup();
                            ParseShape(childShapeGroup);
                            (shape as RtfShapeGroup).AddChildShape(childShapeGroup);
                            state.Restore();
                            level--;
                        }
                    }
                    
                    // Level 2 holds starred groups; one whose keyword is unknown or outside the
                    // ShapeProperty group is skipped.
                    if (level == 2)
                    {
                        if (keyword == RtfKeyword.kw_star)
                        {
                            GetNextKeyword();
                            if (keyword == null || keyword.Group != RtfKeywordGroup.ShapeProperty)
                            {
                                PushBack();
                                SkipGroup();
                                level--;
                                continue;
                            }
                        }
                        
                        if (tokenType == RtfTokType.Keyword)
                        {
                            // Shape text is parsed as content in its own destination; the content
                            // loop consumes the '}' of the text group, so the level is lowered.
                            if (keyword == RtfKeyword.kw_shptxt)
                            {
                                state.NewDestination(RtfKeyword.kw_shptxt);
                                ParseContent(shape.ShapeText);
                                if (!state.Destination.Closed)
                                    throw new EndOfStreamException();
                                state.Restore();
                                level--;
                            }
                            else
                            {
                                shape.Dispatch(keyword, keywordParam);
                            }
                        }
                    }
                    else if (level == 3)
                    {
                        // Level 3 is inside a starred shape group, where \sp groups hold
                        // properties and \shptxt can also appear.
                        if (keyword == RtfKeyword.kw_sp)
                        {
                            ParseProperty(shape.Properties);
                            level--;
                        }
                        else if (keyword == RtfKeyword.kw_shptxt)
                        {
                            state.NewDestination(RtfKeyword.kw_shptxt);
                            ParseContent(shape.ShapeText);
                            if (!state.Destination.Closed)
                                throw new EndOfStreamException();
                            state.Restore();
                            level--;
                        }
                    }
                }
            }

            // The type given at construction is replaced by the shapeType property read from the
            // group.
            shape.type = (ShapeType)shape.Properties[RtfProperty.sp_shapeType].AsInt;
            // Child shapes of a group are ordered by RtfShapeGroup.Sort after all are read.
            if (shape is RtfShapeGroup)
            {
                (shape as RtfShapeGroup).Sort();
            }
        }


        /// <summary>
        /// Rebuilds the style sheet. Unlike the other table parsers it tracks nesting through the
        /// destination's GroupLevel and saves state per group, so formatting keywords in a style
        /// entry are applied to the state and then copied into the style when its group closes.
        /// </summary>
        void ParseStyleSheet()
        {
            state.Document.StyleSheet.Clear();
            RtfStyle style = null;
            // Runs until the '}' that closes the stylesheet destination.
            while (!state.Destination.Closed)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    state.Destination.BeginGroup();
                    state.Save();
                    // Groups at GroupLevel 2 are style entries, so a new style starts there.
                    if (state.Destination.GroupLevel == 2)
                        style = new RtfStyle();
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    // Closing an entry copies the formatting built up in the state into the style
                    // before Restore undoes it for the next entry.
                    if (state.Destination.GroupLevel == 2)
                    {
                        if (style != null)
                        {
                            style.CharFormat.CopyFrom(state.CharFormat);
                            style.ParagraphFormat.CopyFromInt(state.ParagraphFormat);
                            style.RowFormat.CopyFrom(state.RowFormat);
                            style.SectionFormat.CopyFrom(state.SectionFormat);
                            state.Document.StyleSheet.AddStyle(style);
                        }
                        style = null;
                    }
                    state.Destination.EndGroup();
                    // The stylesheet's own closing '}' brings GroupLevel to 0; restoring that
                    // state is left to ParseDestination.
                    if (state.Destination.GroupLevel > 0)
                        state.Restore();
                }
                else if (tokenType == RtfTokType.Keyword)
                {
                    // Style identifiers \s, \cs, \ts and \ds and StylesheetProperty keywords
                    // belong to the style; all other keywords change the state and reach the style
                    // through the copy at the entry's end.
                    if (style != null && 
                       (keyword.Group == RtfKeywordGroup.StylesheetProperty ||
                        keyword == RtfKeyword.kw_s ||
                        keyword == RtfKeyword.kw_cs ||
                        keyword == RtfKeyword.kw_ts ||
                        keyword == RtfKeyword.kw_ds))
                    {
                        style.Dispatch(keyword, keywordParam);
                        continue;
                    }

                    state.Dispatch(keyword, keywordParam);
                }
                else if (tokenType == RtfTokType.Char || tokenType == RtfTokType.Hex)
                {
                    // Entry text is the style name: "{\s1\b Heading 1;}" gives the name "Heading
                    // 1", with the trailing ';' trimmed.
                    if (style != null && state.Destination.GroupLevel == 2)
                    {
                        PushBack();
                        string s = ReadString().Trim(' ', ';');
                        style.styleName = s;
                    }
                }
            }
        }

        /// <summary>
        /// Parses a \listlevel group after its keyword, in its own destination; keywords go to the
        /// level together with the state, and \leveltext and \levelnumbers give text.
        /// </summary>
        RtfListLevel ParseListLevel()
        {
            RtfListLevel level = new RtfListLevel();
            // There is no Restore paired with this call here; the '}' closing the level group
            // performs one more Restore than there were Saves, which undoes this destination.
            state.NewDestination(RtfKeyword.kw_listlevel);

            int n = 1;
            while (n > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    n++;
                    state.Save();
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    n--;
                    // Every '}', including the one closing the level group, restores state and
                    // lowers the counter.
                    state.Restore();
                }

                else if (keyword == RtfKeyword.kw_leveltext)
                {
                    string s = ReadDestinationString();
                    // Only text before the first ';' is kept, then trimmed of spaces.
                    int i = s.IndexOf(';');
                    if (i > -1)
                        s = s.Substring(0, i);
                    level.Text = s.Trim(' ');
                }
                else if (keyword == RtfKeyword.kw_levelnumbers)
                {
                    string s = ReadDestinationString();
                    int i = s.IndexOf(';');
                    if (i > -1)
                        s = s.Substring(0, i);
                    level.Numbers = s.Trim(' ');
                }
                else if (tokenType == RtfTokType.Keyword)
                {
                    // Keywords reach the level together with the state so the level can read
                    // formatting from it.
                    level.Dispatch(state, keyword, keywordParam);
                }
            }

            return level;
        }

        /// <summary>
        /// Parses a \list group after its keyword: \listlevel subgroups are parsed whole, \listname
        /// gives the name, and every other token, text included, goes to list.Dispatch.
        /// </summary>
        RtfList ParseList()
        {
            RtfList list = new RtfList();

            int n = 1;
            while (n > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    GetNextToken();
                    // ParseListLevel consumes the level group's '}', so the counter is not raised
                    // for it.
                    if (keyword == RtfKeyword.kw_listlevel)
                    {
                        RtfListLevel level = ParseListLevel();
                        list.AddListLevel(level);
                    }
                    else
                    {
                        n++;
                        // The name is read up to ';'; that ';' is left pushed back and reaches
                        // list.Dispatch on the next pass.
                        if (keyword == RtfKeyword.kw_listname)
                            list.Name = ReadString(';').Trim(' ');
                        else
                            PushBack();
                    }
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    n--;
                }
                else
                {
                    list.Dispatch(keyword, keywordParam);
                }
            }
            return list;
        }

        /// <summary>
        /// Rebuilds the list table from \list groups; starred groups are skipped and other groups
        /// only counted.
        /// </summary>
        void ParseListTable()
        {
            state.Document.ListTable.Clear();

            int n = 1;
            while (n > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    GetNextToken();
                    // Both branches skip the group, so \listpicture and any other starred group
                    // are treated alike.
                    if (keyword == RtfKeyword.kw_star)
                    {
                        GetNextToken();
                        if (keyword == RtfKeyword.kw_listpicture)
                            SkipGroup();
                        else
                            SkipGroup();
                    }
                    else if (keyword == RtfKeyword.kw_list)
                    {
                        // ParseList consumes through the list group's '}', so the counter is not
                        // raised for it.
                        RtfList list = ParseList();
                        state.Document.ListTable.AddList(list);
                    }
                    else
                    {
                        n++;
                        PushBack();
                    }
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    n--;
                }
            }
        }

        /// <summary>
        /// Parses a \listoverride group after its keyword; \listlevel subgroups are collected and
        /// all other tokens go to the override together with the state.
        /// </summary>
        RtfListOverride ParseListOverride()
        {
            RtfListOverride lo = new RtfListOverride();

            int n = 1;
            while (n > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    GetNextToken();
                    if (keyword == RtfKeyword.kw_listlevel)
                    {
                        RtfListLevel level = ParseListLevel();
                        if (level != null)
                            lo.listLevels.Add(level);
                    }
                    else
                    {
                        n++;
                        PushBack();
                    }
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    n--;
                }
                else
                {
                    lo.Dispatch(state, keyword, keywordParam);
                }
            }

            // An override whose list field is still null after the group is returned as null, and
            // ParseListOverrideTable does not add it.
            if (lo.list == null)
                return null;

            return lo;
        }

        /// <summary>
        /// Rebuilds the list override table, adding each non-null result of ParseListOverride.
        /// </summary>
        void ParseListOverrideTable()
        {
            state.Document.ListOverrideTable.Clear();

            int n = 1;
            while (n > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    GetNextToken();
                    if (keyword == RtfKeyword.kw_listoverride)
                    {
                        RtfListOverride lo = ParseListOverride();
                        if (lo != null)
                            state.Document.ListOverrideTable.AddListOverride(lo);
                    }
                    else
                    {
                        n++;
                        PushBack();
                    }
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    n--;
                }
            }
        }

        /// <summary>
        /// Parses a bookmark group after its keyword: keywords go to the bookmark and its text,
        /// including hex characters as raw codes, becomes its Tag.
        /// </summary>
        void ParseBookmark(RtfBookmark bm)
        {
            StringBuilder sb = new StringBuilder();
            int n = 1;
            while (n > 0)
            {
                GetNextToken();
                if (tokenType == RtfTokType.EndOfFile)
                    throw new EndOfStreamException();

                if (keyword == RtfKeyword.kw_groupbegin)
                {
                    n++;
                }
                else if (keyword == RtfKeyword.kw_groupend)
                {
                    n--;
                }
                else if (tokenType == RtfTokType.Keyword)
                {
                    bm.Dispatch(keyword, keywordParam);
                }
                else if (tokenType == RtfTokType.Char || tokenType == RtfTokType.Hex)
                {
                    sb.Append((char)keywordParam);
                }
            }
            bm.Tag = sb.ToString();
        }

        /// <summary>
        /// Parses one destination group whose '{' and keyword are already consumed, adding any
        /// resulting item to the paragraph or changing the document or the state. Every branch
        /// consumes through the group's closing '}'.
        /// </summary>
        void ParseDestination(RtfKeyword dest, RtfParagraph par)
        {
            if (dest == RtfKeyword.kw_shp)
            {
                state.NewDestination(dest);
                // We cannot be in the table if we are in the object.
                state.ParagraphFormat._intbl = false;
                // The shape runs in its own destination, so formatting set inside it is undone by
                // Restore before the shape is added.
                RtfShape shape = new RtfShape(ShapeType.Freeform);
                ParseShape(shape);
                state.Restore();
                par.AddItem(shape);
            }
            else if (dest == RtfKeyword.kw_shpgrp)
            {
                state.NewDestination(dest);
                RtfShapeGroup shapeGroup = new RtfShapeGroup();
                ParseShape(shapeGroup);
                state.Restore();

                par.AddItem(shapeGroup);
            }
            else if (dest == RtfKeyword.kw_pict)
            {
                // Pictures are read without a new destination because ParsePicture changes no
                // state.
                par.AddItem(ParsePicture());
            }
            else if (dest == RtfKeyword.kw_fonttbl)
            {
                // The font and color tables are read with their own level counters and no new
                // destination.
                ParseFontTable();
            }
            else if (dest == RtfKeyword.kw_colortbl)
            {
                ParseColorTable();
            }

            else if (dest == RtfKeyword.kw_field)
            {
                state.NewDestination(dest);
                // We cannot be in the table if we are in the field.
                state.ParagraphFormat._intbl = false;
                RtfField field = ParseField();
                state.Restore();

                par.AddItem(field);
            }

            else if (dest == RtfKeyword.kw_header || dest == RtfKeyword.kw_footer ||
                     dest == RtfKeyword.kw_headerl || dest == RtfKeyword.kw_headerr || dest == RtfKeyword.kw_headerf || 
                     dest == RtfKeyword.kw_footerl || dest == RtfKeyword.kw_footerr || dest == RtfKeyword.kw_footerf)
            {
                state.NewDestination(dest);
                // Created with the Header kind; the slot it is stored in is chosen from the
                // keyword's DefaultValue below.
                RtfHeaderFooter hf = new RtfHeaderFooter(HeaderFooterKind.Header);
                    ParseContent(hf);
                // The header or footer is assigned after Restore so it goes into the section
                // format current outside the group.
                state.Restore();

                switch ((HeaderFooterKind) dest.DefaultValue)
                {
                    case HeaderFooterKind.Header:
                        state.SectionFormat.Header = hf;
                        break;
                    case HeaderFooterKind.HeaderLeftPages:
                        state.SectionFormat.HeaderLeftPages = hf;
                        break;
                    case HeaderFooterKind.HeaderRightPages:
                        state.SectionFormat.HeaderRightPages = hf;
                        break;
                    case HeaderFooterKind.HeaderFirstPages:
                        state.SectionFormat.HeaderFirstPages = hf;
                        break;

                    case HeaderFooterKind.Footer:
                        state.SectionFormat.Footer = hf;
                        break;
                    case HeaderFooterKind.FooterLeftPages:
                        state.SectionFormat.FooterLeftPages = hf;
                        break;
                    case HeaderFooterKind.FooterRightPages:
                        state.SectionFormat.FooterRightPages = hf;
                        break;
                    case HeaderFooterKind.FooterFirstPages:
                        state.SectionFormat.FooterFirstPages = hf;
                        break;
                }
            }

            else if (dest == RtfKeyword.kw_stylesheet)
            {
                state.NewDestination(dest);
                    ParseStyleSheet();
                state.Restore();
            }
            
            // numbering destinations
            else if (dest == RtfKeyword.kw_pn)
            {
                state.NewDestination(dest);
                // Numbering starts from reset values inside the \pn destination, and its subgroups
                // fill it.
                state.ParagraphFormat.Numbering.Reset();
                RtfTextContent cont = new RtfTextContent();
                state.ParagraphFormat._intbl = false;
                    ParseContent(cont);
                    // The paragraph format is taken before Restore so the numbering read inside
                    // the group can be copied into the format Restore brings back.
                    RtfParagraphFormat pf = state.ParagraphFormat;
                state.Restore();
                // The numbering is copied out only when that format has no list override.
                if (pf.ListOverride == null)
                    state.ParagraphFormat.Numbering.CopyFrom(pf.Numbering);
            }
            else if (dest == RtfKeyword.kw_pntxtb)
            {
                // Text before and after a number is read only directly inside a \pn destination;
                // anywhere else the group is skipped.
                if (state.Destination.Name != RtfKeyword.kw_pn)
                {
                    SkipGroup();
                }
                else
                {
                    // The target is fetched before NewDestination, so the text goes into the
                    // numbering of the \pn destination's paragraph format.
                    RtfTextContent cont = state.ParagraphFormat.Numbering.TextBefore;
                    state.NewDestination(dest);
                        ParseContent(cont);
                    state.Restore();
                }
            }
            else if (dest == RtfKeyword.kw_pntxta)
            {
                if (state.Destination.Name != RtfKeyword.kw_pn)
                {
                    SkipGroup();
                }
                else
                {
                    RtfTextContent cont = state.ParagraphFormat.Numbering.TextAfter;
                    state.NewDestination(dest);
                        ParseContent(cont);
                    state.Restore();
                }
            }
            else if (dest == RtfKeyword.kw_listtext)
            {
                // The list text goes into the paragraph's own listtext content.
                state.NewDestination(dest);
                state.ParagraphFormat._intbl = false;
                ParseContent(par.listtext);
                state.Restore();
            }
            else if (dest == RtfKeyword.kw_listtable)
            {
                state.NewDestination(dest);
                    ParseListTable();
                state.Restore();
            }
            else if (dest == RtfKeyword.kw_listoverridetable)
            {
                state.NewDestination(dest);
                    ParseListOverrideTable();
                state.Restore();
            }

            else if (dest == RtfKeyword.kw_bkmkstart || dest == RtfKeyword.kw_bkmkend)
            {
                RtfBookmark bm;
                // Bookmarks toggle: with none attached to the character format a new one is
                // attached, otherwise the attached one is taken and detached.
                if (state.CharFormat.Bookmark == null)
                {
                    bm = new RtfBookmark();
                    state.CharFormat.Bookmark = bm;
                }
                else
                {
                    bm = state.CharFormat.Bookmark;
                    state.CharFormat.Bookmark = null;
                }
                state.NewDestination(dest);
                state.ParagraphFormat._intbl = false;
                    ParseBookmark(bm);
                state.Restore();
            }

            else
            {
                // An unrecognized destination becomes an ordinary group, so its text joins the
                // current paragraph and GetNextParagraph handles its '}'.
                state.Destination.BeginGroup();
                state.Save();
            }
        }

        /// <summary>
        /// Fills one cell starting with lastParagraph, which the caller has already read, and reads
        /// further paragraphs until the cell-end keyword for this nesting level or until
        /// GetNextParagraph returns null.
        /// </summary>
        void ParseTableCell(RtfTableCell cell, int level)
        {
            do
            {
                // A paragraph nested deeper than this table starts an inner table; ParseTable
                // returns with lastParagraph set to the first paragraph after it.
                if (lastParagraph.Format.NestedLevel > level)
                    cell.AddItem(ParseTable(level + 1));

                // Cells at level 1 end with \cell and deeper ones with \nestcell.
                if ((level == 1 && keyword == RtfKeyword.kw_cell) ||
                    (level > 1 && keyword == RtfKeyword.kw_nestcell))
                {
                    // An empty paragraph right after a nested table only carries the cell end, so
                    // it is not added.
                    if (lastParagraph.ItemCount == 0 && cell.LastItem is RtfTable)
                        break;
                    else
                        cell.AddItem(lastParagraph);
                    break;
                }
                else 
                {
                    // Not a cell end yet, so the paragraph is added and the loop reads the next
                    // one.
                    cell.AddItem(lastParagraph);
                }
            } while (GetNextParagraph() != null);
        }

        /// <summary>
        /// Adds cells to the row until GetNextParagraph returns null, which a \row or \nestrow
        /// causes.
        /// </summary>
        void ParseTableRow(RtfTableRow row, int level)
        {
            do
            {
                // The cell is given its position, the current number of cells in the row.
                RtfTableCell cell = new RtfTableCell(row, row.ItemCount);
                row.AddItem(cell);
                ParseTableCell(cell, level);
            } while (GetNextParagraph() != null);
            // The row format is copied from the state as it stands at the row's end, so row
            // properties given anywhere in the row are included.
            if ((level == 1 && keyword == RtfKeyword.kw_row) ||
                (level > 1 && keyword == RtfKeyword.kw_nestrow))
            {
                row.Format.CopyFrom(state.RowFormat);
            }
            else
            {
                // When the row ended without a row keyword, one more cell is appended before the
                // row format is copied.
                RtfTableCell cell = new RtfTableCell(row, 1);
                row.AddItem(cell);
                row.Format.CopyFrom(state.RowFormat);
            }
        }

        /// <summary>
        /// Parses a table at the given nesting depth, starting from lastParagraph, adding rows
        /// while the paragraph after each row is at this depth or deeper. On return lastParagraph
        /// holds the first paragraph outside the table.
        /// </summary>
        RtfTable ParseTable(int level)
        {
            RtfTable table = new RtfTable(level);
            do
            {
                RtfTableRow row = new RtfTableRow(table, table.ItemCount);
                table.AddItem(row);
                ParseTableRow(row, level);

                // Reads the first paragraph after the row end to decide whether the table
                // continues.
                GetNextParagraph();
            } while (lastParagraph != null && 
                    (lastParagraph.Format.NestedLevel >= level));

            return table;
        }

        /// <summary>
        /// Reads paragraphs into the container until the current destination closes or a \sect
        /// keyword ends a paragraph.
        /// </summary>
        void ParseContent(RtfContent obj)
        {
            do
            {
                GetNextParagraph();
                if (lastParagraph != null)
                {
                    // A table paragraph starts a whole table when the destination allows tables;
                    // afterwards lastParagraph is the paragraph following the table, which the
                    // next line adds.
                    if (lastParagraph.Format.InTable && state.Destination.AllowTables)
                    {
                        RtfTable table = ParseTable(1);
                        obj.AddItem(table);
                    }

                    obj.AddItem(lastParagraph);
                    // A column or page break is also stored as a keyword item after its paragraph.
                    if (keyword == RtfKeyword.kw_column || keyword == RtfKeyword.kw_page)
                        obj.AddItem(keyword);
                }
            } while (!state.Destination.Closed && keyword != RtfKeyword.kw_sect);
        }

        #endregion


        #region Public

        /// <summary>
        /// Wraps the stream; no state exists until ParseDocument creates it.
        /// </summary>
        public RtfParser(Stream stream)
        {
            file = new RandomAccessFileOrArray(stream);
            // The token fields start as end of input with nothing pushed back and no paragraph
            // read.
            tokenType = RtfTokType.EndOfFile;
            pushBack = false;
            lastParagraph = null;
        }


        public RtfParser(byte[] array)
        {
            file = new RandomAccessFileOrArray(array);
            tokenType = RtfTokType.EndOfFile;
            pushBack = false;
            lastParagraph = null;
        }

        /// <summary>
        /// Entry point: clears the document, checks that input opens with a group and \rtf, then
        /// reads sections until the top-level destination closes.
        /// </summary>
        public void ParseDocument(RtfDocument document)
        {
            document.Clear();

            state = new RtfState(document);
            // GetNextKeyword skips text, so the first keyword read is expected to be the opening
            // '{' and the second \rtf, as in "{\rtf1".
            GetNextKeyword();
            GetNextKeyword();
            // Any other start is rejected with a plain Exception.
            if (keyword != RtfKeyword.kw_rtf)
            {
                throw new Exception("Invalid RTF file");
            }
            state.NewDestination(RtfKeyword.kw_rtf);

            // Every section starts from the document's page size and margins, so a section without
            // its own values keeps them.
            state.SectionFormat.PageWidth = document.PageWidth;
            state.SectionFormat.PageHeight = document.PageHeight;
            state.SectionFormat.MarginLeft = document.MarginLeft;
            state.SectionFormat.MarginRight = document.MarginRight;
            state.SectionFormat.MarginTop = document.MarginTop;
            state.SectionFormat.MarginBottom = document.MarginBottom;

            // Each pass adds a section and parses until \sect or the end of the document.
            while (!state.Destination.Closed)
            {
                RtfSection section = document.AddSection();
                ParseContent(section);
                // The section format is copied after its content is parsed, so section keywords
                // anywhere in the section apply.
                section.Format.CopyFrom(state.SectionFormat);
            }
        }

        #endregion


    }




}
