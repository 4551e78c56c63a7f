/*
 * Decodes an LZW-compressed byte array into a stream, reading codes most-significant bit first
 * with widths that grow from 9 to 12 bits. Decompress drives the loop: ReadCode pulls codes from
 * the shared bit buffer, WriteBytes emits each decoded string, and AddEntry or AddReference grows
 * the table, raising codeLength as nextCode reaches each width boundary. Code 256 rebuilds the
 * table through ResetDictionary, and code 257 or running out of input ends decoding. The table,
 * position and bit state are instance fields, so one instance must not decode two inputs at once.
 */
using System;
using System.IO;

internal sealed class FilterEncoder
{
    /// <summary>
    /// Decoded string for each code; slots 0 to 255 hold single bytes, 256 and 257 stay empty as
    /// control codes, and new entries start at 258.
    /// </summary>
    private byte[][] table;

    private byte[] data;

    private Stream output;

    /// <summary>
    /// Next free table slot, which also decides when codeLength grows.
    /// </summary>
    private int nextCode;

    private int position;

    /// <summary>
    /// Bits read but not yet consumed sit in the low bitCount bits of bitBuffer.
    /// </summary>
    private int bitBuffer;

    private int bitCount;

    private int codeLength = 9;

    /// <summary>
    /// Indexed by codeLength - 9 to keep only the low codeLength bits of a shifted code.
    /// </summary>
    internal int[] codeMasks = new int[]
    {
        511,
        1023,
        2047,
        4095
    };

    public void Decompress(byte[] array, Stream stream)
    {
        // Input starting with bytes 0x00 0x01 is refused before any decoder state is touched.
        if (array.Length >= 2 && array[0] == 0 && array[1] == 1)
        {
            throw new IOException(EmbeddedStrings.GetString(-1351749739));
        }
        this.ResetDictionary();
        this.data = array;
        this.output = stream;
        this.position = 0;
        this.bitBuffer = 0;
        this.bitCount = 0;
        int previousCode = 0;
        int code;
        // Code 257 ends the data; ReadCode also returns it when input runs out.
        while ((code = this.ReadCode()) != 257)
        {
            if (code == 256)
            {
                this.ResetDictionary();
                code = this.ReadCode();
                if (code == 257)
                {
                    break;
                }
                // After a reset the first code must be a literal byte, since no other entries
                // exist yet.
                if (code > 255)
                {
                    throw new IOException("Invalid LZW code.");
                }
                this.WriteBytes(this.table[code]);
                previousCode = code;
            }
            else
            {
                if (code < this.nextCode)
                {
                    // Known code: emit its string, then record the previous string plus this
                    // string's first byte as the next entry.
                    byte[] entry = this.table[code];
                    this.WriteBytes(entry);
                    this.AddEntry(this.table[previousCode], entry[0]);
                    previousCode = code;
                }
                else
                {
                    // Code equals nextCode: the entry being defined is the previous string plus
                    // its own first byte, so a previous string AB gives ABA.
                    if (code > this.nextCode)
                    {
                        throw new IOException("Invalid LZW code.");
                    }
                    byte[] entry = this.table[previousCode];
                    entry = this.AppendByte(entry, entry[0]);
                    this.WriteBytes(entry);
                    this.AddReference(entry);
                    previousCode = code;
                }
            }
        }
    }

    public void ResetDictionary()
    {
        this.table = new byte[8192][];
        for (int i = 0; i < 256; i++)
        {
            this.table[i] = new byte[1];
            this.table[i][0] = (byte)i;
        }
        this.nextCode = 258;
        this.codeLength = 9;
    }

    public void WriteBytes(byte[] array)
    {
        this.output.Write(array, 0, array.Length);
    }

    public void AddEntry(byte[] array, byte value)
    {
        // Once the table is full, nothing more is added and the code width stays at its last
        // value.
        if (this.nextCode >= this.table.Length)
        {
            return;
        }
        int length = array.Length;
        byte[] extended = new byte[length + 1];
        Array.Copy(array, 0, extended, 0, length);
        extended[length] = value;
        this.table[this.nextCode++] = extended;
        // The width grows one code early, at 511 rather than 512, so the next code read already
        // uses 10 bits.
        if (this.nextCode == 511)
        {
            this.codeLength = 10;
        }
        else
        {
            if (this.nextCode == 1023)
            {
                this.codeLength = 11;
            }
            else
            {
                if (this.nextCode == 2047)
                {
                    this.codeLength = 12;
                }
            }
        }
    }

    public void AddReference(byte[] array)
    {
        if (this.nextCode >= this.table.Length)
        {
            return;
        }
        // Stores the given array itself rather than a copy, unlike AddEntry.
        this.table[this.nextCode++] = array;
        if (this.nextCode == 511)
        {
            this.codeLength = 10;
        }
        else
        {
            if (this.nextCode == 1023)
            {
                this.codeLength = 11;
            }
            else
            {
                if (this.nextCode == 2047)
                {
                    this.codeLength = 12;
                }
            }
        }
    }

    public byte[] AppendByte(byte[] array, byte value)
    {
        int length = array.Length;
        byte[] extended = new byte[length + 1];
        Array.Copy(array, 0, extended, 0, length);
        extended[length] = value;
        return extended;
    }

    public int ReadCode()
    {
        int result;
        try
        {
            this.bitBuffer = (this.bitBuffer << 8 | (this.data[this.position++] & byte.MaxValue));
            this.bitCount += 8;
            // At most 7 bits stay buffered between calls, so two bytes always cover a 12-bit code.
            if (this.bitCount < this.codeLength)
            {
                this.bitBuffer = (this.bitBuffer << 8 | (this.data[this.position++] & byte.MaxValue));
                this.bitCount += 8;
            }
            // Example: the first call at width 9 reads two bytes, bitCount 16, shifts right by 7
            // to take the top 9 bits, and leaves 7 bits for the next code.
            result = this.bitBuffer >> this.bitCount - this.codeLength & this.codeMasks[this.codeLength - 9];
            this.bitCount -= this.codeLength;
        }
        catch
        {
            // Any exception, such as reading past the end of data, is turned into the end code
            // 257.
            result = 257;
        }
        return result;
    }
}
