/*
 * Reads a table of 6-byte records from a binary stream at a given offset and keeps them in a
 * synchronized Hashtable keyed by the first field. The constructor loads everything at once.
 * Lookups then return the second or third field for a key, or search from a third-field value back
 * to its key.
 */
using System;
using System.Collections;
using System.Text;


internal sealed class IndexTable : GridBase2
{
    private int count;

    private Hashtable entries = Hashtable.Synchronized(new Hashtable());

    public IndexTable(BinaryStreamBase stream, int offset)
        : base(stream, offset)
    {
        this.Load();
    }

    /// <summary>
    /// GridBase2.u is a static of the base class, so this runs once when IndexTable is first used
    /// and sets the value that every GridBase2 subclass sees.
    /// </summary>
    static IndexTable()
    {
        GridBase2.u = 1667523942;
    }

    public int GetCount()
    {
        return this.count;
    }

    private void Load()
    {
        byte[] buffer = new byte[8];
        this.y.kMFgZ(this.D);
        this.y.kMFgZ(buffer, 0, 2);
        // Masking keeps the count within 0..65535 even when the 16-bit read comes back
        // sign-extended; a read of -1 becomes 65535.
        this.count = (RecordHeader4.ReadBigEndianInt16(buffer, 0) & 65535);
        // Repositions the stream to the byte just after the 2-byte count before the records are
        // read.
        int position = this.D + 2;
        this.y.kMFgZ(position);
        for (int i = 0; i < this.count; i++)
        {
            // Each record is three big-endian 16-bit values. Unlike the count, they are not masked
            // with 65535.
            this.y.kMFgZ(buffer, 0, 6);
            int[] entry = new int[3];
            entry[0] = this.ReadFirst(buffer);
            entry[1] = this.ReadSecond(buffer);
            entry[2] = this.ReadThird(buffer);
            // Records sharing a first field overwrite each other, so the later one wins and the
            // table can hold fewer entries than count.
            this.entries[entry[0]] = entry;
        }
    }

    public int FindKeyByValue(int value)
    {
        IEnumerator enumerator = this.entries.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int[] entry = (int[])this.entries[enumerator.Current];
            if (value == this.ThirdOf(entry))
            {
                return this.FirstOf(entry);
            }
        }
        // When no record's third field equals value, value itself comes back unchanged. When
        // several match, Hashtable enumeration order decides which key is returned.
        return value;
    }

    public int GetSecondField(int key)
    {
        // A key that is not present gives a null entry, and reading the field below then throws
        // NullReferenceException; the same holds for GetThirdField.
        int[] entry = (int[])this.entries[key];
        return this.SecondOf(entry);
    }

    public int GetThirdField(int key)
    {
        int[] entry = (int[])this.entries[key];
        return this.ThirdOf(entry);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1352114586)).Append(GridBase2.dmn).Append(EmbeddedStrings.GetString(-1352114549));
        stringBuilder.Append(EmbeddedStrings.GetString(-1352114560)).Append(Convert.ToString(this.count));
        IEnumerator enumerator = this.entries.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int[] entry = (int[])this.entries[enumerator.Current];
            stringBuilder.Append(GridBase2.dmn).Append(EmbeddedStrings.GetString(-1352114549)).Append(EmbeddedStrings.GetString(-1352114510)).Append(Convert.ToString(this.FirstOf(entry))).Append(EmbeddedStrings.GetString(-1352013694)).Append(EmbeddedStrings.GetString(-1352114519)).Append(Convert.ToString(this.SecondOf(entry))).Append(EmbeddedStrings.GetString(-1352013694)).Append(EmbeddedStrings.GetString(-1352114467)).Append(Convert.ToString(this.ThirdOf(entry)));
        }
        stringBuilder.Append(']');
        return stringBuilder.ToString();
    }

    private int ReadFirst(byte[] buffer)
    {
        return RecordHeader4.ReadBigEndianInt16(buffer, 0);
    }

    private int ReadSecond(byte[] buffer)
    {
        return RecordHeader4.ReadBigEndianInt16(buffer, 2);
    }

    private int ReadThird(byte[] buffer)
    {
        return RecordHeader4.ReadBigEndianInt16(buffer, 4);
    }

    private int FirstOf(int[] entry)
    {
        return entry[0];
    }

    private int SecondOf(int[] entry)
    {
        return entry[1];
    }

    private int ThirdOf(int[] entry)
    {
        return entry[2];
    }
}
