/*
 * Reads a table of fixed four-byte entries from a binary stream and decodes the fields of each
 * entry. The constructor passes the stream to GridBase2 and then calls LoadEntries. LoadEntries
 * gives the stream's kMFgZ the start offset D and fills one four-byte array per entry into a
 * synchronized list. Each entry holds a big-endian 16-bit key in bytes 0–1, a type byte at index 2
 * and a length byte at index 3. The public getters and the private helpers used by ToString read
 * that same layout.
 */
using System;
using System.Collections;
using System.Text;

internal sealed class EntryTable : GridBase2
{
    /// <summary>
    /// Number of entries.
    /// </summary>
    private int count;

    /// <summary>
    /// List of four-byte entries.
    /// </summary>
    private readonly ArrayList groups = ArrayList.Synchronized(new ArrayList(10));

    private const int ENTRY_LENGTH = 4;

    static EntryTable()
    {
        // Sets the base class's static u once, when this type is first used and before any
        // instance exists.
        GridBase2.u = 1668112752;
    }

    public EntryTable(BinaryStreamBase stream, int numTables) : base(stream, numTables)
    {
        LoadEntries();
    }

    /// <summary>
    /// Return the number of entries.
    /// </summary>
    public int GetEntryCount()
    {
        return count;
    }

    /// <summary>
    /// Method for reading data.
    /// </summary>
    internal void LoadEntries()
    {
        // The entry count comes from the byte span between D and b. For example, D = 12 and b = 52
        // give 40 / 4 = 10 entries.
        count = (this.b - this.D) / ENTRY_LENGTH;

        this.y.kMFgZ(this.D);

        // Read data
        for (int i = this.D; i < this.b; i += ENTRY_LENGTH)
        {
            byte[] bytes = new byte[ENTRY_LENGTH];
            this.y.kMFgZ(bytes, 0, ENTRY_LENGTH);
            groups.Add(bytes);
        }
    }

    /// <summary>
    /// pos must lie in 0..count−1; the ArrayList indexer throws ArgumentOutOfRangeException
    /// otherwise.
    /// </summary>
    public int GetKey(int pos)
    {
        byte[] entry = (byte[])groups[pos];

        // Masking with 0xFFFF reads the signed 16-bit value as unsigned. Bytes FF 10 read as −240
        // and become 65296.
        return ((int)RecordHeader4.ReadBigEndianInt16(entry, 0)) & 0xFFFF;
    }

    public short GetTypeAt(int pos)
    {
        // Returns byte 2 of the entry as a value from 0 to 255.
        return (short)(((byte[])groups[pos])[2] & 0xFF);
    }

    public short GetLengthAt(int pos)
    {
        return (short)(((byte[])groups[pos])[3] & 0xFF);
    }

    public override string ToString()
    {
        // Builds a header with the count, then one key/type/length group per entry, and closes the
        // text with ']'.
        StringBuilder str = new StringBuilder(EmbeddedStrings.GetString(-1352121024)).Append(EmbeddedStrings.GetString(-1352114549));
        str.Append(EmbeddedStrings.GetString(-1352120988)).Append(Convert.ToString(count));

        IEnumerator it = groups.GetEnumerator();
        while (it.MoveNext())
        {
            byte[] ar = (byte[])it.Current;

            str.Append(dmn).Append(EmbeddedStrings.GetString(-1352114549)).Append(EmbeddedStrings.GetString(-1352120942)).Append(Convert.ToString(KeyOf(ar))).Append(EmbeddedStrings.GetString(-1352013694));
            str.Append(EmbeddedStrings.GetString(-1352120954)).Append(Convert.ToString(TypeOf(ar))).Append(EmbeddedStrings.GetString(-1352013694));
            str.Append(EmbeddedStrings.GetString(-1352120901)).Append(Convert.ToString(LengthOf(ar)));

        }
        str.Append(']');
        return str.ToString();
    }

    private int KeyOf(byte[] ar)
    {
        return ((int)RecordHeader4.ReadBigEndianInt16(ar, 0)) & 0xFFFF;
    }

    private short TypeOf(byte[] ar)
    {
        return (short)(ar[2] & 0xFF);
    }

    private short LengthOf(byte[] ar)
    {
        return (short)(ar[3] & 0xFF);
    }

}
