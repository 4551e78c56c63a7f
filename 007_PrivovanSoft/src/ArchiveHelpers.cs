/*
 * Helpers for a binary record format: little-endian 32-bit reads that put the stream position into
 * their errors, a forward scan for a 4-byte signature, DOS packed date/time conversion, path
 * normalising, text encoding, and random temp file names. The signature scan checks each candidate
 * with ReadSignature, so the byte order it searches for matches the order ReadInt32 builds.
 * RoundToEvenSecond pairs with EncodeDosDateTime, which stores seconds in 2-second steps. The only
 * shared state is the two encodings and one Random, all set when the type is initialized.
 */
using System;
using System.IO;
using System.Text;

internal sealed class ArchiveHelpers
{
    private ArchiveHelpers()
    {
    }

    private  static System.Text.Encoding primaryEncoding = System.Text.Encoding.GetEncoding(EmbeddedStrings.GetString(-1351984039));

    private static System.Text.Encoding secondaryEncoding = System.Text.Encoding.GetEncoding(EmbeddedStrings.GetString(-1351984054));

    private static System.Random random = new System.Random();
    
    /// <summary>
    /// Adds a second when the second is odd and drops sub-second ticks, so EncodeDosDateTime's
    /// halving loses nothing: 10:15:59.700 becomes 10:16:00 and 10:15:58.700 becomes 10:15:58.
    /// </summary>
    public static System.DateTime RoundToEvenSecond(System.DateTime time)
    {
        if ((time.Second % 2) == 1)
        {
            time += new System.TimeSpan(0, 0, 1);
        }
        return new System.DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
    }
    
    public static string NormalizePath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        // A path shorter than two characters cannot reference a drive;
        // length 1 would read path[1] out of range.
        if (path.Length < 2)
        {
            return path.Replace('\\', '/');
        }
        // Only a letter, colon and backslash prefix is removed: "C:\dir\a.txt" gives "dir/a.txt",
        // while "C:/dir" or a bare "C:" keeps its prefix.
        return ((path.Length > 2) && (path[1] == ':') && (path[2] == '\\')) ? path.Substring(3).Replace('\\', '/') : path.Replace('\\', '/');
    }
    
    internal static byte[] EncodeText(
        string text,
        System.Text.Encoding encoding)
    {
        return encoding.GetBytes(text);
    }
    
    internal static byte[] ToPrimaryBytes(string text)
    {
        return ArchiveHelpers.EncodeText(text, primaryEncoding);
    }
    
    internal static System.String DecodeWithSecondary(byte[] bytes, int length)
    {
        return DecodeBytes(bytes, length, secondaryEncoding);
    }
    
    internal static string DecodeBytes(byte[] bytes, int length, System.Text.Encoding encoding)
    {
        return encoding.GetString(bytes, 0, bytes.Length);
    }
    
    internal static int ReadSignature(System.IO.Stream stream)
    {
        return ReadInt32(stream, EmbeddedStrings.GetString(-1351984002));
    }
    
    internal static int ReadAlternateSignature(System.IO.Stream stream)
    {
        return ReadInt32(stream, EmbeddedStrings.GetString(-1351983999));
    }
    
    private static int ReadInt32(System.IO.Stream stream, string errorFormat)
    {
        byte[] data = new byte[4];
        if (stream.Read(data, 0, data.Length) != data.Length)
        {
            throw new RecordFormatException(string.Format(errorFormat, stream.Position));
        }
        // Little-endian: the first byte read is the lowest, so bytes 01 02 00 00 give 1 + 2*256 =
        // 513.
        return (((((data[3] * 256) + data[2]) * 256) + data[1]) * 256) + data[0];
    }
    
    protected internal static long FindSignatureOffset(System.IO.Stream stream, int signature)
    {
        long start = stream.Position;
        const int BufferSize = 64 * 1024;
        byte[] signatureBytes = new byte[4];
        // Splits the signature high byte first, so signatureBytes[3] is the lowest byte. ReadInt32
        // expects that byte first in the stream, so the scan looks for it: for 0x11223344 it looks
        // for 0x44.
        signatureBytes[0] = (byte)(signature >> 24);
        signatureBytes[1] = (byte)((signature & 16711680) >> 16);
        signatureBytes[2] = (byte)((signature & 65280) >> 8);
        signatureBytes[3] = (byte)(signature);
        byte[] buffer = new byte[BufferSize];
        int read = 0;
        bool found = false;
        do
        {
            read = stream.Read(buffer, 0, buffer.Length);
            if (read == 0)
            {
                break;
            }
            for (int i = 0; i < read; i++)
            {
                if (buffer[i] == signatureBytes[3])
                {
                    long position = stream.Position;
                    // Current is the end of the buffered block, so i - read steps back to the
                    // candidate byte. The 4-byte check may read past the block, and on a miss the
                    // saved position resumes scanning the rest of the buffer.
                    stream.Seek(i - read, System.IO.SeekOrigin.Current);
                    found = (stream.Length - stream.Position >= 4) && (ReadSignature(stream) == signature);
                    if (found)
                    {
                        break;
                    }
                    stream.Seek(position, System.IO.SeekOrigin.Begin);
                }
            }
        }
        while (!found);
        if (!found)
        {
            stream.Seek(start, System.IO.SeekOrigin.Begin);
            return -1;
        }
        // The stream is left just after the matched signature, so subtracting 4 gives the
        // signature's offset from the position the search began at.
        return stream.Position - start - 4;
    }
    
    // Overview:
    //     Converts the DOS formatted bits to a valid DateTime object.
    internal static System.DateTime DecodeDosDateTime(int packed)
    {
        // This is how dos represents an invalid date.
        if ((65535 == packed) || (0 == packed))
        {
            // Both markers map to a fixed 1995-01-01 midnight instead of being decoded.
            return new System.DateTime(1995, 1, 1, 0, 0, 0, 0);
        }
        short timePart = (short)packed;
        short datePart = (short)((packed & -65536) >> 16);
        // High word is date (bits 9-15 years since 1980, 5-8 month, 0-4 day); low word is time
        // (11-15 hour, 5-10 minute, 0-4 seconds/2). For 0x506F53CA this gives 2020-03-15 10:30:20.
        int year = 1980 + ((datePart & 65024) >> 9);
        int month = (datePart & 480) >> 5;
        int day = (datePart & 31);
        int hour = (timePart & 63488) >> 11;
        int minute = (timePart & 2016) >> 5;
        int second = (timePart & 31) * 2;
        // Fields can go past their ranges (seconds up to 62, minutes 63, hours 31); each overflow
        // carries one unit upward, but an out-of-range day or month still fails below.
        if (second >= 60)
        {
            minute++;
            second = 0;
        }
        if (minute >= 60)
        {
            hour++;
            minute = 0;
        }
        if (hour >= 24)
        {
            day++;
            hour = 0;
        }
        System.DateTime result = System.DateTime.Now;
        try
        {
            result = new System.DateTime(year, month, day, hour, minute, second, 0);
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            // Invalid dates such as month 0 or April 31 become a ReaderException listing the
            // decoded fields, with the original exception inside.
            string details = string.Format(EmbeddedStrings.GetString(-1351983932), year, month, day, hour, minute, second);
            throw new ReaderException(string.Format(EmbeddedStrings.GetString(-1351983340), details), ex);
        }
        return result;
    }
    
    internal static int EncodeDosDateTime(System.DateTime time)
    {
        // Same bit layout as DecodeDosDateTime; seconds are halved, so an odd second loses one
        // unless RoundToEvenSecond ran first. 2020-03-15 10:30:20 packs to 0x506F53CA.
        ushort datePart = (ushort)(((time.Day & 31)
                        | ((time.Month << 5) & 480)) | ((time.Year - 1980) << 9) & 65024);
        ushort timePart = (ushort)(((time.Second / 2) & 31)
                            | ((time.Minute << 5) & 2016) | ((time.Hour << 11) & 63488));
        return (datePart << 16) | timePart;
    }

    public static System.String GenerateUniqueTempPath()
    {
        string path = null;
        do
        {
            // Embedded prefix, eight random letters 'a' to 'z', embedded suffix; a new name is
            // drawn until no file exists at that path.
            path = EmbeddedStrings.GetString(-1351983326) + RandomString(8, 97) + EmbeddedStrings.GetString(-1351983277);
        }
        while (System.IO.File.Exists(path));
        return path;
    }
    
    private static string RandomString(int length, int baseChar)
    {
        bool mixedCase = (0 == baseChar);
        char[] chars = new char[length];
        for (int i = 0; i < length; i++)
        {
            if (mixedCase)
            {
                baseChar = ((random.Next(2) == 0) ? 65 : 97);
            }
            chars[i] = RandomChar(baseChar);
        }
        return new string(chars);
    }
    
    private static char RandomChar(int baseChar)
    {
        // Adds 0 to 25 to the base, so 97 gives 'a' to 'z' and 65 gives 'A' to 'Z'.
        return (char)((random.Next(26) + baseChar));
    }
}
