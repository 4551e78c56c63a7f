/*
 * Builds a text payload from a list of named entries and a boundary made from a new GUID, and
 * supplies pushback readers, a character tokenizer, a thread wrapper and byte-conversion helpers.
 * PayloadBuilder collects entries through SetNamedEntry and AddEntry. Each To...Stream call first
 * draws new boundaries until no entry's TryProcess returns true for the current one, and rewrites
 * some entries with the chosen encoding's WebName. It then has an EntryWriter visit every entry
 * and write into a rewound MemoryStream. ByteHelper's StreamTokenizer reads through one of three
 * pushback readers and runs a state machine over a 256-entry character-class table to produce
 * tokens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

/// <summary>
/// Holds the entries and boundary shared by every stream method; each call returns its own
/// MemoryStream, but each call may also replace the boundary.
/// </summary>
internal sealed class PayloadBuilder : IEnumerable<string>
{
    /// <summary>
    /// Entries in insertion order; every stream method visits them in this order, and
    /// UpdateCharsetEntries replaces items in place so their position is kept.
    /// </summary>
    private readonly List<NamedValueBase> _entries;
    /// <summary>
    /// Starts as a fresh GUID string and is replaced by EnsureUniqueBoundary whenever an entry's
    /// TryProcess returns true for it, so its value can change on any stream call; read GetBoundary
    /// after the call whose output it must match.
    /// </summary>
    private string _boundary;
    public PayloadBuilder()
    {
        _boundary = Guid.NewGuid().ToString();
        _entries = new List<NamedValueBase>();
    }
    public string GetBoundary() => _boundary;
    /// <summary>
    /// ToStream, ToEncodedStream, ToPlainStream and ToTrailerStream differ only in the EntryWriter
    /// that the matching private Write method creates; the trailer variant takes no encoding and
    /// always uses TextEncodings.Utf8NoBom.
    /// </summary>
    public Stream ToStream(Encoding encoding) => CreateStream(encoding, new Action<StreamWriter>(WriteWithBoundary));
    public Stream ToEncodedStream(Encoding encoding) => CreateStream(encoding, new Action<StreamWriter>(WriteEncoded));
    public Stream ToPlainStream(Encoding encoding) => CreateStream(encoding, new Action<StreamWriter>(WritePlain));
    public Stream ToTrailerStream() => CreateStream(TextEncodings.Utf8NoBom, new Action<StreamWriter>(WriteTrailer));
    /// <summary>
    /// Lets the caller supply its own EntryWriter; it still goes through CreateStream, so the
    /// boundary check and encoding rewrite run first.
    /// </summary>
    public Stream ToStreamWith(EntryWriter entryWriter, Encoding encoding)
    {
        return CreateStream(encoding, delegate (StreamWriter writer)
        {
            WriteEntries(entryWriter, writer);
        });
    }
    /// <summary>
    /// Adds a SubstringFilter entry. When StringUtil.u(kind, EntryKind.E) holds, the first existing
    /// entry whose name passes StringUtil.Z against the new name and whose fallback passes
    /// StringUtil.u against EntryKind.E is removed first, so at most one earlier entry is replaced
    /// per call. When StringUtil.u(kind, KeyNames.ZA) holds, the name and value both pass through
    /// StringUtil.D before storing.
    /// </summary>
    public void SetNamedEntry(string name, string value, string kind)
    {
        string entryName = name;
        if (StringUtil.u(kind, EntryKind.E))
        {
            NamedValueBase existing = _entries.FirstOrDefault(entry => StringUtil.Z(entry.GetNameOrEmpty(), entryName) && StringUtil.u(entry.GetFallback(), EntryKind.E));
            if (existing != null)
            {
                _entries.Remove(existing);
            }
        }
        // This check is independent of the removal above, so a kind meeting both conditions gets
        // both the removal and the StringUtil.D rewrite.
        if (StringUtil.u(kind, KeyNames.ZA))
        {
            entryName = StringUtil.D(entryName);
            value = StringUtil.D(value);
        }
        _entries.Add(new SubstringFilter(entryName, value, kind));
    }
    /// <summary>
    /// Adds a TextSearchableSource for a file with no duplicate check; only the name passes through
    /// StringUtil.D, and only when StringUtil.u(kind, EntryKind.v) holds.
    /// </summary>
    public void AddEntry(string name, IFile file, string kind)
    {
        if (StringUtil.u(kind, EntryKind.v))
        {
            name = StringUtil.D(name);
        }
        _entries.Add(new TextSearchableSource(name, file, kind));
    }
    /// <summary>
    /// Shared path for every stream method. The order matters: the boundary is settled and
    /// encoding-dependent entries are rewritten before write runs, so the EntryWriter created
    /// inside the delegate sees the final _boundary and values.
    /// </summary>
    private Stream CreateStream(Encoding encoding, Action<StreamWriter> write)
    {
        // A null encoding falls back to TextEncodings.Utf8NoBom, and that same encoding is used
        // for the boundary check, the entry rewrite and the StreamWriter.
        encoding = encoding ?? TextEncodings.Utf8NoBom;
        MemoryStream memoryStream = new MemoryStream();
        EnsureUniqueBoundary(encoding);
        UpdateCharsetEntries(encoding);
        // The StreamWriter is flushed but not disposed, because disposing a StreamWriter also
        // closes the MemoryStream that is returned.
        StreamWriter streamWriter = new StreamWriter(memoryStream, encoding);
        write(streamWriter);
        // Flush moves the writer's buffered characters into the MemoryStream; without it the
        // returned stream could be short or empty.
        streamWriter.Flush();
        // Rewound so the caller reads from the first byte.
        memoryStream.Position = 0L;
        return memoryStream;
    }
    /// <summary>
    /// Each entry's Process call feeds the EntryWriter in list order, and only after all entries
    /// does WriteTo emit the collected result into the StreamWriter.
    /// </summary>
    private void WriteEntries(EntryWriter entryWriter, StreamWriter writer)
    {
        foreach (NamedValueBase item in _entries)
        {
            item.Process(entryWriter);
        }
        entryWriter.WriteTo(writer);
    }
    /// <summary>
    /// Replaces, in place, each entry whose non-empty name passes StringUtil.Z against an embedded
    /// string and whose fallback passes StringUtil.u against EntryKind.Z. The new SubstringFilter
    /// keeps the name and fallback and takes encoding.WebName as its value, for example "utf-8" for
    /// Encoding.UTF8.
    /// </summary>
    private void UpdateCharsetEntries(Encoding encoding)
    {
        for (int i = 0; i < _entries.Count; i++)
        {
            NamedValueBase entry = _entries[i];
            if (!string.IsNullOrEmpty(entry.GetNameOrEmpty()) && StringUtil.Z(entry.GetNameOrEmpty(), EmbeddedStrings.GetString(-1352035405)) && StringUtil.u(entry.GetFallback(), EntryKind.Z))
            {
                _entries[i] = new SubstringFilter(entry.GetNameOrEmpty(), encoding.WebName, entry.GetFallback());
            }
        }
    }
    /// <summary>
    /// Draws new GUID boundaries until a full pass over the entries finds no TryProcess returning
    /// true. After each replacement the scan restarts at the first entry, because entries already
    /// checked must also be checked against the new value. The loop has no attempt limit.
    /// </summary>
    private void EnsureUniqueBoundary(Encoding encoding)
    {
        bool found;
        do
        {
            found = false;
            for (int i = 0; i < _entries.Count; i++)
            {
                if ((found = _entries[i].TryProcess(_boundary, encoding)))
                {
                    _boundary = Guid.NewGuid().ToString();
                    break;
                }
            }
        }
        while (found);
    }
    /// <summary>
    /// Yields GetNameOrEmpty of each entry in list order; a name added several times appears that
    /// many times.
    /// </summary>
    public IEnumerator<string> GetEnumerator()
    {
        return _entries.Select(entry => entry.GetNameOrEmpty()).GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    /// <summary>
    /// This delegate runs inside CreateStream after EnsureUniqueBoundary, so the BoundaryWriter
    /// gets the final _boundary; writer.Encoding is the encoding chosen there, including the
    /// fallback.
    /// </summary>
    private void WriteWithBoundary(StreamWriter writer) => WriteEntries(new BoundaryWriter(writer.Encoding, _boundary), writer);
    private void WriteEncoded(StreamWriter writer) => WriteEntries(new EncodingWriter(writer.Encoding), writer);
    private void WritePlain(StreamWriter writer) => WriteEntries(new LineCollector(), writer);
    private void WriteTrailer(StreamWriter writer) => WriteEntries(new TrailerWriter(), writer);
}
/// <summary>
/// Container for stream, tokenizer, thread and conversion helpers; its nested pushback readers
/// supply the one-character lookahead that StreamTokenizer needs.
/// </summary>
internal sealed class ByteHelper
{
    /// <summary>
    /// A StreamReader with a fixed pushback buffer in front of it. _position equals the buffer
    /// length when nothing is pushed back; Unread fills the buffer from the end backwards and Read
    /// drains it forwards before using the base reader. Pushing back more characters than the
    /// buffer holds drives _position below zero and throws IndexOutOfRangeException.
    /// </summary>
    internal sealed class PushbackStreamReader : StreamReader
    {
        private char[] _buffer;
        /// <summary>
        /// The initial 1 is the buffer size taken by the two-argument constructor, and it also
        /// makes that one-slot buffer start empty.
        /// </summary>
        private int _position = 1;
        public PushbackStreamReader(Stream stream, int size, Encoding encoding) : base(stream, encoding)
        {
            _buffer = new char[size];
            // Starting at size marks the buffer as empty.
            _position = size;
        }
        public PushbackStreamReader(Stream stream, Encoding encoding) : base(stream, encoding)
        {
            _buffer = new char[_position];
        }
        /// <summary>
        /// Marking is not supported: IsMarkSupported reports false, and Mark and ResetMark always
        /// throw IOException.
        /// </summary>
        public bool IsMarkSupported() => false;
        public void Mark(int readLimit) => throw new IOException(EmbeddedStrings.GetString(-1351796856));
        public void ResetMark() => throw new IOException(EmbeddedStrings.GetString(-1351796856));
        /// <summary>
        /// Pushed-back characters come first, the most recently unread first; after Unread('b')
        /// then Unread('a'), two reads return 'a' then 'b' before any base character.
        /// </summary>
        public override int Read()
        {
            if (_position >= 0 && _position < _buffer.Length)
            {
                return _buffer[_position++];
            }
            return base.Read();
        }
        /// <summary>
        /// Copies up to count pushed-back characters into buffer, then asks the base reader for the
        /// rest and returns the combined total. Example: with two characters pushed back and count
        /// 5, two are copied and three more are requested from the base reader at index + 2.
        /// </summary>
        public override int Read(char[] buffer, int index, int count)
        {
            int available = _buffer.Length - _position;
            if (count <= 0)
            {
                return 0;
            }
            if (available > 0)
            {
                if (count < available)
                {
                    available = count;
                }
                Array.Copy(_buffer, _position, buffer, index, available);
                count -= available;
                index += available;
                _position += available;
            }
            if (count > 0)
            {
                count = base.Read(buffer, index, count);
                if (count == -1)
                {
                    if (available == 0)
                    {
                        return -1;
                    }
                    return available;
                }
                return available + count;
            }
            return available;
        }
        /// <summary>
        /// Returns true when the pushback buffer is drained or when the underlying stream's
        /// Position has reached its Length; either condition alone is enough.
        /// </summary>
        public bool IsEmpty() => _position >= _buffer.Length || BaseStream.Position >= BaseStream.Length;
        /// <summary>
        /// No bounds check here: the buffer must have a free slot.
        /// </summary>
        public void Unread(int value)
        {
            _position--;
            _buffer[_position] = (char)value;
        }
        public void UnreadChars(char[] chars, int offset, int count)
        {
            UnreadRange(chars, offset, count);
        }
        /// <summary>
        /// Pushes chars back from the last index to the first, so the following reads return them
        /// in their original order.
        /// </summary>
        public void UnreadAll(char[] chars)
        {
            UnreadRange(chars, 0, chars.Length - 1);
        }
        /// <summary>
        /// Walks from offset + count down to offset with both ends included, so count + 1
        /// characters are pushed back, the highest index first.
        /// </summary>
        private void UnreadRange(char[] chars, int offset, int count)
        {
            for (int i = offset + count; i >= offset; i--)
            {
                Unread(chars[i]);
            }
        }
    }

    /// <summary>
    /// Splits character input into tokens using a table of 256 character classes: 0 ordinary, 1
    /// word, 2 whitespace, 4 comment, 8 quote, 16 numeric. NextToken returns -3 for a word (text in
    /// StringValue), -2 for a number (value in NumberValue), -1 at end of input, and 10 for a line
    /// end when that is made significant. A quoted string returns its quote character, and an
    /// ordinary character returns its own code. -4 means no token has been read yet.
    /// </summary>
    internal sealed class StreamTokenizer
    {
        private bool _eolSignificant;
        private bool _slashStarComments;
        private bool _slashSlashComments;
        private bool _lowerCaseWords;
        /// <summary>
        /// Set by PushBack; makes the next NextToken return the current TokenType again without
        /// reading.
        /// </summary>
        private bool _pushedBack;
        /// <summary>
        /// The constructor sets exactly one of these three readers; ReadChar and UnreadChar test
        /// them in the same order.
        /// </summary>
        private PushbackStreamReader _streamReader;
        private PushbackStringReader _stringReader;
        private PushbackBinaryReader _binaryReader;
        private StringBuilder _buffer;
        public double NumberValue;
        public string StringValue;
        public int TokenType;
        /// <summary>
        /// Class of each character 0 to 255; characters above 255 are treated as word characters by
        /// NextToken and IsWordChar without consulting the table.
        /// </summary>
        private sbyte[] _charTypes = new sbyte[256];
        /// <summary>
        /// Starts at 1. Outside block comments, '\r', '\n' and "\r\n" each count as one line break;
        /// inside a block comment only '\n' is counted.
        /// </summary>
        private int _lineNumber = 1;
        /// <summary>
        /// Reads the whole StringReader into a string, disposes it, and then tokenizes from a
        /// two-slot pushback reader over that string.
        /// </summary>
        public StreamTokenizer(StringReader reader)
        {
            string content = string.Empty;
            int read;
            while ((read = reader.Read()) != -1)
            {
                content += (char)read;
            }
            reader.Dispose();
            _stringReader = new PushbackStringReader(content);
            Initialize();
        }
        public StreamTokenizer(StreamReader reader)
        {
            // Reads through a two-slot pushback reader over the passed reader's BaseStream, using
            // its CurrentEncoding. Two slots are needed because NextToken can push back two
            // characters in a row.
            _streamReader = new PushbackStreamReader(new StreamReader(reader.BaseStream, reader.CurrentEncoding).BaseStream, 2, reader.CurrentEncoding);
            Initialize();
        }
        public StreamTokenizer(Stream stream)
        {
            // Reads characters through BinaryReader.Read over a BufferedStream, also with two
            // pushback slots.
            _binaryReader = new PushbackBinaryReader(new BufferedStream(stream), 2);
            Initialize();
        }
        /// <summary>
        /// Returns -1 at end of input, and NextToken relies on that value to detect the end.
        /// </summary>
        private int ReadChar()
        {
            if (_streamReader != null)
            {
                return _streamReader.Read();
            }
            if (_binaryReader != null)
            {
                return _binaryReader.Read();
            }
            return _stringReader.Read();
        }
        private void UnreadChar(int value)
        {
            if (_streamReader != null)
            {
                _streamReader.Unread(value);
            }
            else if (_binaryReader != null)
            {
                _binaryReader.Unread(value);
            }
            else
            {
                _stringReader.Unread(value);
            }
        }
        /// <summary>
        /// In the default table, A to Z, a to z and 160 to 255 are word characters and 0 to 32 are
        /// whitespace. '/' is a comment character, single and double quotes are quote characters,
        /// and digits, '.' and '-' are numeric. TokenType starts at -4, so a PushBack before the
        /// first token is ignored.
        /// </summary>
        private void Initialize()
        {
            _buffer = new StringBuilder();
            TokenType = -4;
            SetWordRange(65, 90);
            SetWordRange(97, 122);
            SetWordRange(160, 255);
            SetWhitespaceRange(0, 32);
            SetCommentChar(47);
            SetQuoteChar(39);
            SetQuoteChar(34);
            ParseNumbers();
        }
        /// <summary>
        /// Clamps the range to 0..255, so out-of-range bounds are cut rather than rejected; a range
        /// whose low end exceeds its high end changes nothing.
        /// </summary>
        private void SetCharTypeRange(int low, int high, sbyte type)
        {
            int start = Math.Max(0, low);
            int end = Math.Min(255, high);
            for (int i = start; i <= end; i++)
            {
                _charTypes[i] = type;
            }
        }
        private bool IsWordChar(int value)
        {
            char c = (char)value;
            return value != -1 && (c > 'ÿ' || _charTypes[c] == 1 || _charTypes[c] == 16);
        }
        /// <summary>
        /// SetCommentChar, SetQuoteChar and SetOrdinaryChar silently ignore values outside 0..255.
        /// </summary>
        public void SetCommentChar(int ch)
        {
            if (ch >= 0 && ch <= 255)
            {
                _charTypes[ch] = 4;
            }
        }
        public void SetEolSignificant(bool flag)
        {
            _eolSignificant = flag;
        }
        public int GetLineNumber()
        {
            return _lineNumber;
        }
        public void SetLowerCaseWords(bool flag)
        {
            _lowerCaseWords = flag;
        }
        /// <summary>
        /// Loops until state 100. States: 0 start, 1 word, 2 after a leading '-', 3 integer part, 4
        /// right after '.', 5 fraction, 6 quoted, 7 rest of line, 8 and 9 after '\r', 10 after '/',
        /// 11 and 12 block comment, 13 after a backslash, 14 octal escape. Words and numbers push
        /// back the character that ended them. Example: "-12.5x" goes through 0, 2, 3, 3, 4, 5,
        /// then 'x' is pushed back and NumberValue is -12.5 with TokenType -2.
        /// </summary>
        public int NextToken()
        {
            char prev = '\0';
            char ch = '\0';
            char quote = '\0';
            int octal = 0;
            // A pushed-back token is returned as is, and StringValue and NumberValue still hold
            // its values.
            if (_pushedBack)
            {
                _pushedBack = false;
                return TokenType;
            }
            // Reset for each token so that a previous token's text or number does not carry over.
            TokenType = -4;
            int state = 0;
            NumberValue = 0.0;
            StringValue = null;
            _buffer.Length = 0;
            do
            {
                int read = ReadChar();
                prev = ch;
                ch = (char)read;
                switch (state)
                {
                    case 0:
                        if (read == -1)
                        {
                            TokenType = -1;
                            state = 100;
                        }
                        else if (ch > 'ÿ')
                        {
                            _buffer.Append(ch);
                            TokenType = -3;
                            state = 1;
                        }
                        else if (_charTypes[ch] == 4)
                        {
                            state = 7;
                        }
                        else if (_charTypes[ch] == 1)
                        {
                            _buffer.Append(ch);
                            TokenType = -3;
                            state = 1;
                        }
                        else if (_charTypes[ch] == 16)
                        {
                            TokenType = -2;
                            _buffer.Append(ch);
                            if (ch == '-')
                            {
                                state = 2;
                            }
                            else if (ch == '.')
                            {
                                state = 4;
                            }
                            else
                            {
                                state = 3;
                            }
                        }
                        else if (_charTypes[ch] == 8)
                        {
                            quote = ch;
                            TokenType = ch;
                            state = 6;
                        }
                        else if ((!_slashSlashComments && !_slashStarComments) || ch != '/')
                        {
                            // Ordinary characters are returned as their own code. Whitespace falls
                            // through: line breaks are counted and may become token 10, and
                            // anything else is skipped while state stays 0.
                            if (_charTypes[ch] == 0)
                            {
                                TokenType = ch;
                                state = 100;
                            }
                            else if (ch == '\n' || ch == '\r')
                            {
                                _lineNumber++;
                                if (_eolSignificant)
                                {
                                    TokenType = 10;
                                    if (ch == '\n')
                                    {
                                        state = 100;
                                    }
                                    else if (ch == '\r')
                                    {
                                        // With significant line ends, a '\r' goes to state 8 to
                                        // swallow a following '\n', so "\r\n" gives one token 10
                                        // and one line count.
                                        state = 8;
                                    }
                                }
                                else if (ch == '\r')
                                {
                                    // State 9 swallows the '\n' in the same way when line ends are
                                    // not tokens, then resumes scanning.
                                    state = 9;
                                }
                            }
                        }
                        else
                        {
                            state = 10;
                        }
                        break;
                    case 1:
                        if (IsWordChar(read))
                        {
                            _buffer.Append(ch);
                        }
                        else
                        {
                            if (read != -1)
                            {
                                // The terminator is pushed back; at end of input there is nothing
                                // to push back.
                                UnreadChar(ch);
                            }
                            StringValue = _buffer.ToString();
                            state = 100;
                        }
                        break;
                    // After a leading '-', a following numeric character other than '-' continues
                    // the number. Otherwise the '-' alone is returned as token 45 and the next
                    // character is pushed back.
                    case 2:
                        if (read == -1 || _charTypes[ch] != 16 || ch == '-')
                        {
                            if (_charTypes[ch] == 4 && char.IsNumber(ch))
                            {
                                _buffer.Append(ch);
                                state = 3;
                                break;
                            }
                            if (read != -1)
                            {
                                UnreadChar(ch);
                            }
                            TokenType = 45;
                            state = 100;
                        }
                        else
                        {
                            _buffer.Append(ch);
                            if (ch == '.')
                            {
                                state = 4;
                            }
                            else
                            {
                                state = 3;
                            }
                        }
                        break;
                    // In the integer part, more numeric characters are appended and a '.' moves to
                    // state 4, while a second '-' ends the number. On the terminator the collected
                    // text is parsed with the invariant culture.
                    case 3:
                        if (read == -1 || _charTypes[ch] != 16 || ch == '-')
                        {
                            if (char.IsNumber(ch) && _charTypes[ch] == 1)
                            {
                                _buffer.Append(ch);
                                break;
                            }
                            if (ch == '.' && _charTypes[ch] == 2)
                            {
                                _buffer.Append(ch);
                            }
                            else if (read != -1 && _charTypes[ch] == 4 && char.IsNumber(ch))
                            {
                                _buffer.Append(ch);
                            }
                            else
                            {
                                if (read != -1)
                                {
                                    UnreadChar(ch);
                                }
                                // Parse failures are swallowed, so a numeric token that cannot be
                                // parsed keeps NumberValue at 0. double.Parse uses the invariant
                                // culture.
                                try
                                {
                                    NumberValue = double.Parse(_buffer.ToString(), CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                }
                                state = 100;
                            }
                        }
                        else
                        {
                            _buffer.Append(ch);
                            if (ch == '.')
                            {
                                state = 4;
                            }
                        }
                        break;
                    // Right after a '.'. If no digit follows, the text is compared with two
                    // embedded strings. A match on the first pushes back the terminator and then a
                    // '.' (46), so '.' is read before it, and returns token 45. A match on the
                    // second, when prev is a word character, returns token 46. Anything else is
                    // parsed as a number.
                    case 4:
                        if (read == -1 || _charTypes[ch] != 16 || ch == '-' || ch == '.')
                        {
                            if (_charTypes[ch] == 4 && char.IsNumber(ch))
                            {
                                _buffer.Append(ch);
                                break;
                            }
                            if (read != -1)
                            {
                                UnreadChar(ch);
                            }
                            string token = _buffer.ToString();
                            if (token.Equals(EmbeddedStrings.GetString(-1351796830)))
                            {
                                UnreadChar(46);
                                TokenType = 45;
                            }
                            else if (token.Equals(EmbeddedStrings.GetString(-1352013666)) && 1 == _charTypes[prev])
                            {
                                TokenType = 46;
                            }
                            else
                            {
                                try
                                {
                                    NumberValue = double.Parse(token, CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {
                                }
                            }
                            state = 100;
                        }
                        else
                        {
                            _buffer.Append(ch);
                            state = 5;
                        }
                        break;
                    // The fraction part stops at any non-numeric character, at '-' or at a second
                    // '.', so "1.2.3" yields 1.2 and the next token starts at the second '.'.
                    case 5:
                        if (read == -1 || _charTypes[ch] != 16 || ch == '-' || ch == '.')
                        {
                            if (read != -1)
                            {
                                UnreadChar(ch);
                            }
                            try
                            {
                                NumberValue = double.Parse(_buffer.ToString(), CultureInfo.InvariantCulture);
                            }
                            catch (FormatException)
                            {
                            }
                            state = 100;
                        }
                        else
                        {
                            _buffer.Append(ch);
                        }
                        break;
                    // In a line comment, characters are dropped until a line break, which is
                    // pushed back so state 0 counts it and can return token 10.
                    case 7:
                        if (read == -1)
                        {
                            TokenType = -1;
                            state = 100;
                        }
                        else if (ch == '\n' || ch == '\r')
                        {
                            UnreadChar(ch);
                            state = 0;
                        }
                        break;
                    case 8:
                        if (ch != '\n' && read != -1)
                        {
                            UnreadChar(ch);
                        }
                        state = 100;
                        break;
                    case 9:
                        if (ch != '\n' && read != -1)
                        {
                            UnreadChar(ch);
                        }
                        state = 0;
                        break;
                    // Inside quotes, the string ends at the matching quote, at end of input or at
                    // a line break. A line break is pushed back so it is still counted, while the
                    // closing quote is consumed.
                    case 6:
                        if (read == -1 || ch == quote || ch == '\r' || ch == '\n')
                        {
                            StringValue = _buffer.ToString();
                            if (ch == '\r' || ch == '\n')
                            {
                                UnreadChar(ch);
                            }
                            state = 100;
                        }
                        else if (ch == '\\')
                        {
                            state = 13;
                        }
                        else
                        {
                            _buffer.Append(ch);
                        }
                        break;
                    // The escapes \a, \b, \f, \n, \r, \t and \v map to control characters, and an
                    // octal digit starts state 14. Any other character is kept literally, so \\
                    // gives one backslash and \" gives a double quote.
                    case 13:
                        if (read == -1)
                        {
                            StringValue = _buffer.ToString();
                            state = 100;
                        }
                        else
                        {
                            state = 6;
                            switch (ch)
                            {
                                case 'a':
                                    _buffer.Append('\a');
                                    break;
                                case 'b':
                                    _buffer.Append('\b');
                                    break;
                                case 'f':
                                    _buffer.Append('\f');
                                    break;
                                case 'n':
                                    _buffer.Append('\n');
                                    break;
                                case 'r':
                                    _buffer.Append('\r');
                                    break;
                                case 't':
                                    _buffer.Append('\t');
                                    break;
                                case 'v':
                                    _buffer.Append('\v');
                                    break;
                                default:
                                    if (ch >= '0' && ch <= '7')
                                    {
                                        octal = ch - 48;
                                        state = 14;
                                    }
                                    else
                                    {
                                        _buffer.Append(ch);
                                    }
                                    break;
                            }
                        }
                        break;
                    // In an octal escape, digits accumulate while the value stays below 256.
                    // Example: \101 gives 1, 8, then 65 and appends char 65. For \477 the values
                    // are 4 and 39, then 319 is too large, so char 39 is appended followed by a
                    // literal '7'. The first non-octal character is pushed back for state 6.
                    case 14:
                        if (read == -1 || ch < '0' || ch > '7')
                        {
                            _buffer.Append((char)octal);
                            if (read == -1)
                            {
                                StringValue = _buffer.ToString();
                                state = 100;
                            }
                            else
                            {
                                UnreadChar(ch);
                                state = 6;
                            }
                            break;
                        }
                        int next = octal * 8 + (ch - 48);
                        if (next < 256)
                        {
                            octal = next;
                        }
                        else
                        {
                            _buffer.Append((char)octal);
                            _buffer.Append(ch);
                            state = 6;
                        }
                        break;
                    // After a '/' with slash comments on, '*' opens a block comment and a second
                    // '/' a line comment. Anything else returns '/' (47) and pushes back the next
                    // character. Either comment form is accepted whenever either option is on.
                    case 10:
                        if (ch == '*')
                        {
                            state = 12;
                        }
                        else if (ch == '/')
                        {
                            state = 7;
                        }
                        else
                        {
                            if (read != -1)
                            {
                                UnreadChar(ch);
                            }
                            TokenType = 47;
                            state = 100;
                        }
                        break;
                    // In the block comment body a '*' may begin the close, and end of input ends
                    // the call with token -1.
                    case 12:
                        if (ch == '*')
                        {
                            state = 11;
                        }
                        if (ch == '\n')
                        {
                            _lineNumber++;
                        }
                        else if (read == -1)
                        {
                            TokenType = -1;
                            state = 100;
                        }
                        break;
                    // A '/' closes the block and scanning restarts at state 0; further '*' keep
                    // waiting for the '/', and any other character returns to the body.
                    case 11:
                        if (read == -1)
                        {
                            TokenType = -1;
                            state = 100;
                        }
                        else if (ch == '/')
                        {
                            state = 0;
                        }
                        else if (ch != '*')
                        {
                            state = 12;
                        }
                        break;
                }
            }
            while (state != 100);
            // Lowercasing applies only to word tokens and uses ToLower, which follows the current
            // culture.
            if (TokenType == -3 && _lowerCaseWords)
            {
                StringValue = StringValue.ToLower();
            }
            return TokenType;
        }
        public void SetOrdinaryChar(int ch)
        {
            if (ch >= 0 && ch <= 255)
            {
                _charTypes[ch] = 0;
            }
        }
        public void SetOrdinaryRange(int low, int high)
        {
            SetCharTypeRange(low, high, 0);
        }
        /// <summary>
        /// Marks digits, '.' and '-' as numeric. Initialize already calls it, so a later call
        /// matters only after ResetCharTypes or SetOrdinaryRange.
        /// </summary>
        public void ParseNumbers()
        {
            for (int i = 48; i <= 57; i++)
            {
                _charTypes[i] = 16;
            }
            _charTypes[46] = 16;
            _charTypes[45] = 16;
        }
        /// <summary>
        /// Ignored before the first token (TokenType -4); otherwise the next NextToken returns this
        /// token again, once.
        /// </summary>
        public void PushBack()
        {
            if (TokenType != -4)
            {
                _pushedBack = true;
            }
        }
        public void SetQuoteChar(int ch)
        {
            if (ch >= 0 && ch <= 255)
            {
                _charTypes[ch] = 8;
            }
        }
        /// <summary>
        /// Makes every character 0..255 ordinary, including letters, digits, whitespace and quotes;
        /// characters above 255 still act as word characters.
        /// </summary>
        public void ResetCharTypes()
        {
            SetOrdinaryRange(0, 255);
        }
        public void SetSlashSlashComments(bool flag)
        {
            _slashSlashComments = flag;
        }
        public void SetSlashStarComments(bool flag)
        {
            _slashStarComments = flag;
        }
        /// <summary>
        /// Starts with an embedded prefix, adds a part chosen by TokenType, then an embedded
        /// separator and the line number. Any positive TokenType, including 10, also goes through
        /// the second check: quote characters append StringValue, and other codes append the
        /// character in single quotes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1351796773));
            switch (TokenType)
            {
                case -4:
                    stringBuilder.Append(EmbeddedStrings.GetString(-1351796788));
                    break;
                case -3:
                    stringBuilder.Append(StringValue);
                    break;
                case -2:
                    stringBuilder.Append(EmbeddedStrings.GetString(-1351796738));
                    stringBuilder.Append(NumberValue);
                    break;
                case -1:
                    stringBuilder.Append(EmbeddedStrings.GetString(-1351989418));
                    break;
                case 10:
                    stringBuilder.Append(EmbeddedStrings.GetString(-1351746546));
                    break;
            }
            if (TokenType > 0)
            {
                if (_charTypes[TokenType] == 8)
                {
                    stringBuilder.Append(EmbeddedStrings.GetString(-1351796752));
                    stringBuilder.Append(StringValue);
                }
                else
                {
                    stringBuilder.Append('\'');
                    stringBuilder.Append((char)TokenType);
                    stringBuilder.Append('\'');
                }
            }
            stringBuilder.Append(EmbeddedStrings.GetString(-1351797219));
            stringBuilder.Append(_lineNumber);
            return stringBuilder.ToString();
        }
        public void SetWhitespaceRange(int low, int high)
        {
            SetCharTypeRange(low, high, 2);
        }
        public void SetWordRange(int low, int high)
        {
            SetCharTypeRange(low, high, 1);
        }
    }
    internal sealed class FileHelper
    {
        /// <summary>
        /// mode is matched against two embedded strings with culture-sensitive CompareTo. The first
        /// opens or creates the file for reading and writing, the second opens an existing file
        /// read-only, and any other mode throws ArgumentException.
        /// </summary>
        public static FileStream OpenFile(string path, string mode)
        {
            FileStream result = null;
            if (mode.CompareTo(EmbeddedStrings.GetString(-1351896345)) == 0)
            {
                result = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
            else
            {
                if (mode.CompareTo(EmbeddedStrings.GetString(-1351896803)) != 0)
                {
                    throw new ArgumentException();
                }
                result = new FileStream(path, FileMode.Open, FileAccess.Read);
            }
            return result;
        }
        public static FileStream OpenFile(FileInfo file, string mode)
        {
            return OpenFile(file.FullName, mode);
        }
        /// <summary>
        /// Writes one byte per character, keeping only its low 8 bits: U+00E9 becomes 0xE9 and
        /// U+20AC becomes 0xAC. Nothing is flushed here.
        /// </summary>
        public static void WriteBytes(string text, FileStream stream)
        {
            for (int i = 0; i < text.Length; i++)
            {
                stream.WriteByte((byte)text[i]);
            }
        }
        public static void WriteString(string text, FileStream stream)
        {
            WriteBytes(text, stream);
        }
        /// <summary>
        /// Reinterprets each sbyte as a byte (-1 becomes 255) and writes them all in one call; a
        /// null array fails at array.Length.
        /// </summary>
        public static void WriteSBytes(sbyte[] data, FileStream stream)
        {
            byte[] array = ToBytes(data);
            stream.Write(array, 0, array.Length);
        }
    }
    /// <summary>
    /// Wraps one Thread. The constructors without a ThreadStart bind the thread to the virtual Run,
    /// so a subclass's override of Run is what runs. The constructors that take a ThreadStart run
    /// that delegate instead, and Run is not called.
    /// </summary>
    internal class ThreadWorker : WorkerBase
    {
        private Thread _thread;

        public ThreadWorker()
        {
            _thread = new Thread(Run);
        }
        public ThreadWorker(string name)
        {
            _thread = new Thread(Run);
            SetName(name);
        }
        public ThreadWorker(ThreadStart start)
        {
            _thread = new Thread(start);
        }
        public ThreadWorker(ThreadStart start, string name)
        {
            _thread = new Thread(start);
            SetName(name);
        }
        /// <summary>
        /// Empty here, so a worker built without a ThreadStart and not subclassed starts a thread
        /// that ends at once.
        /// </summary>
        public virtual void Run()
        {
        }
        /// <summary>
        /// Thread.Start throws ThreadStateException if the thread has already been started, so each
        /// worker can be started once.
        /// </summary>
        public virtual void Start()
        {
            _thread.Start();
        }
        public Thread GetThread()
        {
            return _thread;
        }
        public void SetThread(Thread thread)
        {
            _thread = thread;
        }
        public string GetName()
        {
            return _thread.Name;
        }
        /// <summary>
        /// Assigns only when the thread has no name yet, so a later call keeps the first name.
        /// </summary>
        public void SetName(string name)
        {
            if (_thread.Name == null)
            {
                _thread.Name = name;
            }
        }
        public bool IsAlive()
        {
            return _thread.IsAlive;
        }
        public bool IsBackground()
        {
            return _thread.IsBackground;
        }
        public void SetBackground(bool isBackground)
        {
            _thread.IsBackground = isBackground;
        }
        public void Join()
        {
            _thread.Join();
        }
        /// <summary>
        /// Creates a worker and then replaces its unstarted thread with the calling thread, so
        /// name, alive and background queries refer to the running thread.
        /// </summary>
        public static ThreadWorker ForCurrentThread()
        {
            ThreadWorker worker = new ThreadWorker();
            worker.SetThread(Thread.CurrentThread);
            return worker;
        }
    }
    internal sealed class ArrayStack
    {
        /// <summary>
        /// Removes and returns the last element, so the ArrayList works as a stack; on an empty
        /// list the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public static object Pop(ArrayList list)
        {
            object result = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return result;
        }
    }
    /// <summary>
    /// Splits a string on a set of delimiter characters. The end of input is signalled by
    /// ArgumentOutOfRangeException, which HasMoreTokens and CountTokens catch while restoring
    /// _position.
    /// </summary>
    internal sealed class CharTokenizer : IEnumerator
    {
        private long _position;
        private bool _returnDelimiters;
        private char[] _chars;
        /// <summary>
        /// Default delimiter set, used until a NextToken(string) call replaces it.
        /// </summary>
        private string _delimiters = EmbeddedStrings.GetString(-1351912087);
        public CharTokenizer(string text)
        {
            _chars = text.ToCharArray();
        }
        public CharTokenizer(string text, string delimiters)
            : this(text)
        {
            _delimiters = delimiters;
        }
        public CharTokenizer(string text, string delimiters, bool returnDelimiters)
            : this(text, delimiters)
        {
            _returnDelimiters = returnDelimiters;
        }
        public string NextToken()
        {
            return NextToken(_delimiters);
        }
        /// <summary>
        /// The given delimiters become the default for later NextToken() calls. With
        /// _returnDelimiters set, a delimiter at the current position is returned alone; "a,b" with
        /// "," yields "a", ",", "b".
        /// </summary>
        public string NextToken(string delimiters)
        {
            _delimiters = delimiters;
            if (_position == _chars.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (Array.IndexOf(delimiters.ToCharArray(), _chars[_position]) != -1 && _returnDelimiters)
            {
                return _chars[_position++].ToString() ?? "";
            }
            return ReadToken(delimiters.ToCharArray());
        }
        /// <summary>
        /// Skips leading delimiters, restoring _position and throwing if only delimiters remain,
        /// then collects characters up to the next delimiter or the end. Example: "a,,b" with ","
        /// gives "a", then skips both commas and gives "b". A further call throws because _position
        /// equals the length.
        /// </summary>
        private string ReadToken(char[] delimiters)
        {
            string token = string.Empty;
            long start = _position;
            long next;
            while (Array.IndexOf(delimiters, _chars[_position]) != -1)
            {
                next = (_position = _position + 1);
                if (next == _chars.Length)
                {
                    _position = start;
                    throw new ArgumentOutOfRangeException();
                }
            }
            while (Array.IndexOf(delimiters, _chars[_position]) == -1)
            {
                token += _chars[_position];
                next = (_position = _position + 1);
                if (next == _chars.Length)
                {
                    break;
                }
            }
            return token;
        }
        /// <summary>
        /// Probes with NextToken and always restores _position in finally, so no token is consumed;
        /// the probe uses the current default delimiters.
        /// </summary>
        public bool HasMoreTokens()
        {
            long saved = _position;
            try
            {
                NextToken();
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            finally
            {
                _position = saved;
            }
            return true;
        }
        /// <summary>
        /// Counts by reading tokens until the end exception, then restores _position; "a,,b" with
        /// "," counts 2, and an empty string counts 0.
        /// </summary>
        public int CountTokens()
        {
            long saved = _position;
            int count = 0;
            try
            {
                for (; ; )
                {
                    NextToken();
                    count++;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                _position = saved;
                return count;
            }
        }
        /// <summary>
        /// Reading Current advances to the next token, while MoveNext only checks that one remains.
        /// A foreach that reads Current once per step therefore visits each token once. Reset does
        /// nothing.
        /// </summary>
        public object Current => NextToken();
        public bool MoveNext() => HasMoreTokens();
        public void Reset()
        {
        }
    }
    /// <summary>
    /// A BinaryReader with a byte pushback buffer in front of it, used like PushbackStreamReader;
    /// _position equal to the buffer length means empty.
    /// </summary>
    internal sealed class PushbackBinaryReader : BinaryReader
    {
        private byte[] _buffer;
        private int _position = 1;
        public PushbackBinaryReader(Stream stream, int size) : base(stream)
        {
            _buffer = new byte[size];
            _position = size;
        }
        public PushbackBinaryReader(Stream stream) : base(stream)
        {
            _buffer = new byte[_position];
        }
        public bool IsMarkSupported() => false;
        /// <summary>
        /// BinaryReader.Read decodes one character from the stream. Pushed-back values are stored
        /// as bytes, so a value above 255 comes back truncated to its low 8 bits.
        /// </summary>
        public override int Read()
        {
            if (_position >= 0 && _position < _buffer.Length)
            {
                return _buffer[_position++];
            }
            return base.Read();
        }
        /// <summary>
        /// Copies target into a byte array and fills positions offset to offset + count - 1, first
        /// from pushed-back bytes and then from the base reader. The whole array is then copied
        /// back into target. The result counts bytes from both sources.
        /// </summary>
        public int ReadSBytes(sbyte[] target, int offset, int count)
        {
            int result = 0;
            int end = count + offset;
            byte[] array = ToBytes(target);
            result = 0;
            for (; _position < _buffer.Length && offset < end; offset++)
            {
                array[offset] = _buffer[_position++];
                result++;
            }
            if (offset < end)
            {
                result += base.Read(array, offset, end - offset);
            }
            for (int i = 0; i < array.Length; i++)
            {
                target[i] = (sbyte)array[i];
            }
            return result;
        }
        /// <summary>
        /// When the buffer is already full, _position still decreases but nothing is stored.
        /// </summary>
        public void Unread(int value)
        {
            _position--;
            if (_position >= 0)
            {
                _buffer[_position] = (byte)value;
            }
        }
        public void UnreadBytes(byte[] bytes, int offset, int count)
        {
            UnreadRange(bytes, offset, count);
        }
        public void UnreadAll(byte[] bytes)
        {
            UnreadRange(bytes, 0, bytes.Length - 1);
        }
        /// <summary>
        /// Seeks the underlying stream relative to its current position and returns the distance
        /// actually moved; bytes in the pushback buffer are not skipped.
        /// </summary>
        public long SkipBytes(long count)
        {
            long start = BaseStream.Position;
            return BaseStream.Seek(count, SeekOrigin.Current) - start;
        }
        private void UnreadRange(byte[] bytes, int offset, int count)
        {
            for (int i = offset + count; i >= offset; i--)
            {
                Unread(bytes[i]);
            }
        }
    }
    /// <summary>
    /// A StringReader with a two-character pushback buffer; pushing back more than two characters
    /// before reading throws IndexOutOfRangeException.
    /// </summary>
    private sealed class PushbackStringReader : StringReader
    {
        private char[] _buffer;
        private int _position = 2;
        public PushbackStringReader(string text) : base(text)
        {
            _buffer = new char[_position];
        }
        public override int Read()
        {
            if (_position >= 0 && _position < _buffer.Length)
            {
                return _buffer[_position++];
            }
            return base.Read();
        }
        /// <summary>
        /// Same drain-then-read logic as PushbackStreamReader.Read(char[], int, int): pushed-back
        /// characters are copied first, and the base reader supplies the rest.
        /// </summary>
        public override int Read(char[] buffer, int index, int count)
        {
            int available = _buffer.Length - _position;
            if (count <= 0)
            {
                return 0;
            }
            if (available > 0)
            {
                if (count < available)
                {
                    available = count;
                }
                Array.Copy(_buffer, _position, buffer, index, available);
                count -= available;
                index += available;
                _position += available;
            }
            if (count > 0)
            {
                count = base.Read(buffer, index, count);
                if (count == -1)
                {
                    if (available == 0)
                    {
                        return -1;
                    }
                    return available;
                }
                return available + count;
            }
            return available;
        }
        public void Unread(int value)
        {
            _position--;
            _buffer[_position] = (char)value;
        }
        public void UnreadChars(char[] chars, int offset, int count)
        {
            UnreadRange(chars, offset, count);
        }
        public void UnreadAll(char[] chars)
        {
            UnreadRange(chars, 0, chars.Length - 1);
        }
        /// <summary>
        /// As in PushbackStreamReader, count + 1 characters are pushed back, from chars[offset +
        /// count] down to chars[offset].
        /// </summary>
        private void UnreadRange(char[] chars, int offset, int count)
        {
            for (int i = offset + count; i >= offset; i--)
            {
                Unread(chars[i]);
            }
        }
    }
    /// <summary>
    /// Null gives null. Each sbyte is reinterpreted bit for bit, so -1 becomes 255 and -128 becomes
    /// 128.
    /// </summary>
    public static byte[] ToBytes(sbyte[] data)
    {
        byte[] array = null;
        if (data != null)
        {
            array = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                array[i] = (byte)data[i];
            }
        }
        return array;
    }
    public static byte[] EncodeUtf8(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }
    /// <summary>
    /// Each element must be a boxed byte: unboxing any other type, even a boxed int, throws
    /// InvalidCastException. Null gives null.
    /// </summary>
    public static byte[] ToByteArray(object[] data)
    {
        byte[] array = null;
        if (data != null)
        {
            array = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                array[i] = (byte)data[i];
            }
        }
        return array;
    }
    /// <summary>
    /// Writes only the stack trace text, not the message or exception type, and then flushes the
    /// writer.
    /// </summary>
    public static void WriteStackTrace(Exception exception, TextWriter writer)
    {
        writer.Write(exception.StackTrace);
        writer.Flush();
    }
    /// <summary>
    /// Reverse of ToBytes: 255 becomes -1 and 128 becomes -128, and null gives null.
    /// </summary>
    public static sbyte[] ToSBytes(byte[] data)
    {
        sbyte[] array = null;
        if (data != null)
        {
            array = new sbyte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                array[i] = (sbyte)data[i];
            }
        }
        return array;
    }
    /// <summary>
    /// Decodes as UTF-8, with invalid byte sequences replaced by U+FFFD under Encoding.UTF8's
    /// default behaviour; a null array reaches GetChars, which throws ArgumentNullException.
    /// </summary>
    public static char[] ToChars(sbyte[] data)
    {
        return Encoding.UTF8.GetChars(ToBytes(data));
    }
    public static char[] ToCharsFromBytes(byte[] data)
    {
        return Encoding.UTF8.GetChars(data);
    }
    /// <summary>
    /// Each Identity overload returns its argument unchanged.
    /// </summary>
    public static long Identity(long value)
    {
        return value;
    }
    public static ulong Identity(ulong value)
    {
        return value;
    }
    public static float Identity(float value)
    {
        return value;
    }
    public static double Identity(double value)
    {
        return value;
    }
    /// <summary>
    /// Emulates an unsigned right shift. For a negative value the arithmetic shift fills the top
    /// bits with ones, and adding 2 &lt;&lt; ~shift clears them by wraparound. Because ~shift is
    /// taken modulo 32, that term is 2 to the power 32 - shift. Example: -8 shifted by 1 gives -4
    /// plus int.MinValue, which wraps to 2147483644, the pattern 0xFFFFFFF8 moved right by one. A
    /// shift of 0 adds 2 &lt;&lt; 31, which is 0.
    /// </summary>
    public static int ShiftRightUnsigned(int value, int shift)
    {
        if (value >= 0)
        {
            return value >> shift;
        }
        return (value >> shift) + (2 << ~shift);
    }
    /// <summary>
    /// The long count is cast to int before shifting, and C# then uses only its low 5 bits.
    /// </summary>
    public static int ShiftRightUnsigned(int value, long shift)
    {
        return ShiftRightUnsigned(value, (int)shift);
    }
    /// <summary>
    /// Same scheme in 64-bit arithmetic, where ~shift is taken modulo 64: -8L shifted by 1 gives
    /// 9223372036854775804.
    /// </summary>
    public static long ShiftRightUnsigned(long value, int shift)
    {
        if (value >= 0)
        {
            return value >> shift;
        }
        return (value >> shift) + (2L << ~shift);
    }
    public static long ShiftRightUnsigned(long value, long shift)
    {
        return ShiftRightUnsigned(value, (int)shift);
    }
    /// <summary>
    /// Reads into a scratch array the size of target at the same offset, then copies only the bytes
    /// read into target; target must be at least offset + count long. A zero-byte read, which
    /// Stream.Read returns at end of stream and also when count is 0, is reported as -1. An empty
    /// target returns 0 without reading.
    /// </summary>
    public static int ReadSBytes(Stream stream, sbyte[] target, int offset, int count)
    {
        if (target.Length == 0)
        {
            return 0;
        }
        byte[] array = new byte[target.Length];
        int read = stream.Read(array, offset, count);
        if (read == 0)
        {
            return -1;
        }
        for (int i = offset; i < offset + read; i++)
        {
            target[i] = (sbyte)array[i];
        }
        return read;
    }
    /// <summary>
    /// Same as the Stream version, for characters. Each char is cast to sbyte, keeping only its low
    /// 8 bits, so 'A' stays 65 and U+00E9 becomes -23.
    /// </summary>
    public static int ReadSBytes(TextReader reader, sbyte[] target, int offset, int count)
    {
        if (target.Length == 0)
        {
            return 0;
        }
        char[] array = new char[target.Length];
        int read = reader.Read(array, offset, count);
        if (read == 0)
        {
            return -1;
        }
        for (int i = offset; i < offset + read; i++)
        {
            target[i] = (sbyte)array[i];
        }
        return read;
    }
}
