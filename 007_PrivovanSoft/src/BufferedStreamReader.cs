/*
 * Holds the state for reading from a stream: entry metadata, a byte buffer with position, length,
 * capacity and mark, and parsing state such as tokens, rules and a bit buffer. The private
 * constructor sets defaults and gives each instance its own StreamReader2, while one static logger
 * is shared by all instances.
 */
using System;

internal sealed partial class BufferedStreamReader : IDisposable
{
    /// <summary>
    /// Static, so shared by every instance; the first constructor call that finds it null creates
    /// it.
    /// </summary>
    static NullLogger logger;
    static BufferedStreamReader.ReadState sharedState;
    ulong streamOffset;
    internal string EntryName;
    internal int EntryNameLength;
    internal HeaderInfo Header;
    internal ulong EntryOffset;
    internal ImageDirectory Entries;
    internal int EntryCount;
    internal int EntryIndex;
    internal int EntrySize;
    internal int EntryFlags;
    internal ValidationRuleBase Block;
    internal int Position;
    internal byte[] Buffer;
    internal int Length;
    internal int Capacity;
    internal int Mark;
    internal object Tag;
    internal BufferedStreamReader.ReadMode Mode;
    internal StreamReader2 Tracker;

    private BufferedStreamReader()
    {
        // Tag starts as a boxed int 0, not null.
        Tag = 0;
        Mode = default(BufferedStreamReader.ReadMode);
        Z();
        // Sets the private reader field; Tracker is left null here.
        reader = new StreamReader2();
        // Later instances keep the logger created earlier instead of replacing it.
        if (logger == null)
        {
            logger = new NullLogger();
        }
    }

    ulong baseOffset;
    ulong[] offsets;
    int count;
    short version;
    EntryRecord currentEntry;
    int[] indexes;
    uint[] values;
    short flags;
    ulong startPosition;
    ulong endPosition;
    short kind;
    ulong totalSize;
    int bitCount;
    bool isOpen;
    bool disposed;
    SourceToken[] tokens;
    int tokenCount;
    SourceToken currentToken;
    BufferedStreamReader.BitBuffer bitBuffer;
    ValidationRuleBase[] rules;
    BufferedStreamReader.SymbolTable symbols;
    StreamReader2 reader;
    System.IO.Stream stream;
    StreamAccessor accessor;
}
