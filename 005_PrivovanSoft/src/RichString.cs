/*
 * Reads and writes a length-prefixed character string headed by a flag byte. The flags choose one
 * or two bytes per character and announce run and extension data. Reading can stop partway when
 * the byte budget runs out, and the ref parameters report back what is still unread. Writing emits
 * only the flag byte and the characters.
 */
using System.IO;
using System.Text;

internal class RichString : SerializableValue
{
    public string Text;

    public TextFlags Flags;

    /// <summary>
    /// HighByte is set so every character is stored as two bytes and any char value survives a
    /// round trip.
    /// </summary>
    public RichString(string text)
    {
        Text = text;
        Flags = TextFlags.HighByte;
    }

    public RichString()
    {
    }

    protected void ReadFrom(BinaryReader reader, ref int remaining, ref int charCount)
    {
        ushort runCount = 0;
        uint extLength = 0u;
        ReadFromExtended(reader, ref remaining, ref charCount, ref runCount, ref extLength);
    }

    /// <summary>
    /// Each read subtracts from remaining. Reading stops when remaining reaches 0, leaving the
    /// unread character, run and extension counts in the ref parameters.
    /// </summary>
    protected void ReadFromExtended(BinaryReader reader, ref int remaining, ref int charCount, ref ushort runCount, ref uint extLength)
    {
        // The flag byte is read only when characters remain, or when no run or extension counts
        // were passed in.
        if (charCount > 0 || (runCount == 0 && extLength == 0))
        {
            Flags = (TextFlags)reader.ReadByte();
            remaining--;
        }
        if (runCount == 0 && (Flags & TextFlags.RichText) != 0)
        {
            runCount = reader.ReadUInt16();
            remaining -= 2;
        }
        if (extLength == 0 && (Flags & TextFlags.ExtendedData) != 0)
        {
            extLength = reader.ReadUInt32();
            remaining -= 4;
        }
        int num;
        char[] chars = new char[charCount];
        // HighByte characters are two bytes, low byte first. With remaining 9 and charCount 5, the
        // flag byte leaves 8 bytes, four characters are read, and charCount returns 1.
        if ((Flags & TextFlags.HighByte) != 0)
        {
            num = 0;
            while (charCount > 0 && remaining > 0)
            {
                chars[num] = (char)((int)reader.ReadByte() + ((int)reader.ReadByte() << 8));
                remaining -= 2;
                charCount--;
                num++;
            }
        }
        else
        {
            num = 0;
            while (charCount > 0 && remaining > 0)
            {
                chars[num] = (char)reader.ReadByte();
                remaining--;
                charCount--;
                num++;
            }
        }
        // Text holds only the characters actually read.
        Text = new string(chars, 0, chars.Length - charCount);
        // Each run takes 4 bytes and extension data takes its stated length. Both are skipped
        // without being stored.
        while (runCount > 0 && remaining > 0)
        {
            reader.ReadUInt32();
            remaining -= 4;
            runCount--;
        }
        while (extLength > 0 && remaining > 0)
        {
            reader.ReadByte();
            remaining--;
            extLength--;
        }
    }

    /// <summary>
    /// Counts the flag byte plus the characters, with no run or extension bytes; "abc" with
    /// HighByte counts 7 bytes.
    /// </summary>
    public override int GetByteCount()
    {
        int num = 1;
        if ((Flags & TextFlags.HighByte) != 0)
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
        if ((Flags & TextFlags.HighByte) != 0)
        {
            foreach (char c in Text)
            {
                // Low byte first, so U+0141 is written as 0x41 then 0x01.
                writer.Write((byte)(c % 256));
                writer.Write((byte)(c / 256));
            }
        }
        else
        {
            foreach (char c2 in Text)
            {
                writer.Write((byte)c2);
            }
        }
    }

    /// <summary>
    /// Hash and equality both combine Text and Flags, so equal strings hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return Text.GetHashCode() ^ Flags.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        RichString other = obj as RichString;
        return other != null && Text == other.Text && Flags == other.Flags;
    }

    /// <summary>
    /// Every character that is neither a letter, a digit nor a space becomes 'X', so "a-b 1"
    /// becomes "aXb 1".
    /// </summary>
    public string MaskSymbols()
    {
        StringBuilder stringBuilder = new StringBuilder(Text);
        int i = 0;
        while (i < stringBuilder.Length)
        {
            char c = stringBuilder[i];
            if (!char.IsLetterOrDigit(c) && c != ' ')
            {
                stringBuilder[i] = 'X';
            }
            i++;
        }
        return stringBuilder.ToString();
    }
}
