/*
 * Reads and writes a string in a compact binary form: one flags byte, then characters as single
 * bytes or as two-byte little-endian units depending on flag bit value 1. On reading, optional run
 * entries and extra bytes follow. ReadBody works against a byte budget and a character count, both
 * passed by ref, so the leftover counts are visible to the caller when the budget runs out.
 * GetSize and WriteTo cover only the flags byte and the characters.
 */
using System.IO;
using System.Text;

internal class CompactUnicodeString : RecordSerializer2
{
    public string Text;

    public Mb Flags;

    public CompactUnicodeString(string text)
    {
        Text = text;
        // Flag value 1 selects two-byte characters, so text created through this constructor is
        // written in the wide form.
        Flags = (Mb)1;
    }

    public CompactUnicodeString()
    {
    }

    /// <summary>
    /// Starts with no pending runs or extra bytes, so ReadBody reads a fresh flags byte and takes
    /// the run and extra sizes from that byte's bits.
    /// </summary>
    protected void Read(BinaryReader reader, ref int remaining, ref int charCount)
    {
        ushort runCount = 0;
        uint extSize = 0u;
        ReadBody(reader, ref remaining, ref charCount, ref runCount, ref extSize);
    }

    protected void ReadBody(BinaryReader reader, ref int remaining, ref int charCount, ref ushort runCount, ref uint extSize)
    {
        // A flags byte is read when characters remain or when no run or extra-byte count is
        // pending; remaining drops by every byte consumed, so it tracks what is left of the
        // caller's budget.
        if (charCount > 0 || (runCount == 0 && extSize == 0))
        {
            Flags = (Mb)reader.ReadByte();
            remaining--;
        }

        // Bit value 8 adds a 2-byte run count and bit value 4 a 4-byte extra size, each read only
        // if the caller did not already pass a non-zero count.
        if (runCount == 0 && ((uint)Flags & 8u) != 0)
        {
            runCount = reader.ReadUInt16();
            remaining -= 2;
        }

        if (extSize == 0 && ((uint)Flags & 4u) != 0)
        {
            extSize = reader.ReadUInt32();
            remaining -= 4;
        }

        // The buffer fits the full request, but both loops stop when the budget reaches zero.
        // Example: wide flag, charCount 5 and remaining 6 read three characters, leaving charCount
        // 2 and remaining 0.
        char[] array = new char[charCount];
        int num;
        if (((uint)Flags & 1u) != 0)
        {
            num = 0;
            while (charCount > 0 && remaining > 0)
            {
                array[num] = (char)(reader.ReadByte() + 256 * reader.ReadByte());
                remaining -= 2;
                charCount -= 1;
                num++;
            }
        }
        else
        {
            num = 0;
            while (charCount > 0 && remaining > 0)
            {
                array[num] = (char)reader.ReadByte();
                remaining--;
                charCount -= 1;
                num++;
            }
        }

        // Only the characters actually read become Text; the unread count stays in charCount for
        // the caller.
        Text = new string(array, 0, array.Length - charCount);
        // Run entries (4 bytes each) and extra bytes are skipped, not stored; if the budget ends
        // first, runCount and extSize keep the amount still to skip.
        while (runCount > 0 && remaining > 0)
        {
            reader.ReadUInt32();
            remaining -= 4;
            runCount = (ushort)(runCount - 1);
        }

        while (extSize > 0 && remaining > 0)
        {
            reader.ReadByte();
            remaining--;
            extSize--;
        }
    }

    /// <summary>
    /// Counts the flags byte plus one or two bytes per character, matching WriteTo; three
    /// characters with flag 1 give 1 + 6 = 7.
    /// </summary>
    public override int GetSize()
    {
        int num = 1;
        if (((uint)Flags & 1u) != 0)
        {
            num += Text.Length * 2;
        }
        else
        {
            num += Text.Length;
        }

        return num;
    }

    public override void WriteTo(BinaryWriter writer)
    {
        writer.Write((byte)Flags);
        if (((uint)Flags & 1u) != 0)
        {
            foreach (char c in Text)
            {
                // Low byte first, then high byte, the order ReadBody reassembles.
                writer.Write((byte)(c % 256));
                writer.Write((byte)(c / 256));
            }

            return;
        }

        // Without the wide flag each character is cut to its low byte, so only characters 0 to 255
        // are written unchanged.
        foreach (char c2 in Text)
        {
            writer.Write((byte)c2);
        }
    }

    /// <summary>
    /// Hash and equality both use Text and Flags, so the same text with different flags counts as a
    /// different value.
    /// </summary>
    public override int GetHashCode()
    {
        return Text.GetHashCode() ^ Flags.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // The argument is cast without a type check, so an object of another type throws
        // InvalidCastException and null throws NullReferenceException on other.Text.
        CompactUnicodeString other = (CompactUnicodeString)obj;
        if (Text == other.Text)
        {
            return Flags == other.Flags;
        }

        return false;
    }

    /// <summary>
    /// Returns a copy of Text in which every character that is neither a letter, a digit nor a
    /// space becomes 'X'; Text itself is unchanged. Example: "a-b c!" gives "aXb cX".
    /// </summary>
    public string Sanitize()
    {
        StringBuilder stringBuilder = new StringBuilder(Text);
        for (int i = 0; i < stringBuilder.Length; i++)
        {
            char c = stringBuilder[i];
            if (!char.IsLetterOrDigit(c) && c != ' ')
            {
                stringBuilder[i] = 'X';
            }
        }

        return stringBuilder.ToString();
    }
}
