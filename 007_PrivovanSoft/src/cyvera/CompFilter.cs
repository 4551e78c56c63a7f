/*
 * Decodes PDF stream data by filter name. The names to apply are kept in FNames, either as one
 * name or split out of a filter-array string on '/'. Decode runs a buffer through DecodeAll once
 * per name, in order, so each codec's output feeds the next. DecodeAll chooses between SharpZipLib
 * inflation, LzwDecoder, the ASCII85 decoder here, or returning the bytes untouched for DCTDecode.
 * Only the string constructor sets CodecCount, so callers pass FNames and CodecCount back into
 * Decode for the multi-filter case.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;
using PrivovanSoft.Excel;


namespace cyvera
{
    public class CompFilter
    {
        /// <summary>
        /// Filter names in the order they are applied; entries are strings, read back through
        /// ToString.
        /// </summary>
        public System.Collections.ArrayList FNames = new System.Collections.ArrayList();
        /// <summary>
        /// Set only by the string constructor; it stays 0 after CompFilter(name, one) and Add.
        /// </summary>
        int c_count;

        public void Add(String instring)
        {
            FNames.Add(instring);
        }

        /// <summary>
        /// The name is stored only when one is true; with false the list starts empty and names
        /// must come through Add.
        /// </summary>
        public CompFilter(String _CName, bool one)
        {
            if (one)
            {
                Add(_CName);
            }
        }

        /// <summary>
        /// Each '/' starts a name, and anything before the first '/' is ignored. Example:
        /// "/FlateDecode /DCTDecode" yields FlateDecode then DCTDecode, and c_count becomes 2.
        /// </summary>
        public CompFilter(String instring)
        {
            int i;
            for (i = 0; i < instring.Length; i++)
            {
                if (instring[i] == '/')
                {
                    FNames.Add(ReadCodecName(instring, i + 1));
                }
            }
            c_count = FNames.Count;
        }

        /// <summary>
        /// With one false, the first _CCount names of _CNames are applied in order, each result
        /// feeding the next. With one true, only FNames[0] is used and the list and count arguments
        /// are ignored.
        /// </summary>
        public byte[] Decode(byte[] inbuf, System.Collections.ArrayList _CNames, int _CCount, bool one)
        {
            byte[] b = inbuf;

            if (!one)
            {
                for (int i = 0; i < _CCount; i++)
                {
                    b = DecodeAll(b, _CNames[i].ToString());
                }
            }
            else
            {
                b = DecodeAll(b, FNames[0].ToString());
            }
            return b;
        }

        /// <summary>
        /// Returns the input unchanged; the name is not consulted.
        /// </summary>
        public byte[] DecodeOne(byte[] inbuf, String _CName)
        {
            return inbuf;
        }

        /// <summary>
        /// Names match case-sensitively, and a name not listed here returns null. DCTDecode returns
        /// the input as is, so JPEG image bytes stay encoded.
        /// </summary>
        public byte[] DecodeAll(byte[] inbuf, String CodecName)
        {
            byte[] b = null;

            switch (CodecName)
            {
                case "FlateDecode":
                    {
                        b = FlateDecode(inbuf, false);
                        break;
                    }
                case "LZWDecode":
                    {
                        LzwDecoder lzw = new LzwDecoder();
                        // 10000 is only the stream's starting capacity; it grows as LzwDecoder
                        // writes.
                        MemoryStream im = new MemoryStream(10000);
                        lzw.Decode(inbuf, im);
                        // Copies exactly Length bytes from the start, so the result carries no
                        // spare buffer capacity.
                        b = new byte[im.Length];
                        im.Position = 0;
                        im.Read(b, 0, (int)im.Length);
                        im.Close();
                        break;
                    }

                case "ASCII85Decode":
                    {

                        b = ASCII85Decode(inbuf);
                        break;
                    }

                case "DCTDecode":
                    {
                        b = inbuf;
                        break;
                    }
            }
            return b;
        }

        /// <summary>
        /// The do-while takes the character at pos before testing anything, so pos must already be
        /// inside the string. Collecting stops at a space, a '/' or the end. Example: ("/A /B", 1)
        /// returns "A".
        /// </summary>
        public String ReadCodecName(String instring, int pos)
        {
            String s = "";
            do
            {
                s = s + instring[pos];
                pos++;
            } while (pos < instring.Length && (instring[pos] != ' ' && instring[pos] != '/'));
            return s;
        }

        public int CodecCount
        {
            get { return c_count; }
        }
        /// <summary>
        /// i must lie in 0..FNames.Count-1, or ArrayList throws ArgumentOutOfRangeException.
        /// </summary>
        public String CodecName(int i)
        {
            String s = "";
            s = FNames[i].ToString();


            return s;
        }

        /// <summary>
        /// Inflates zlib-wrapped deflate data. strict selects the error handling. In strict mode it
        /// reads 4092-byte chunks and returns null on any exception. Otherwise it reads one byte
        /// per call, so after an exception it still returns every byte inflated before the failure.
        /// </summary>
        public byte[] FlateDecode(byte[] inp, bool strict)
        {
            MemoryStream ms = new MemoryStream(inp);
            InflaterInputStream stm = new InflaterInputStream(ms);
            MemoryStream outp = new MemoryStream();
            byte[] b = new byte[strict ? 4092 : 1];
            try
            {
                int r;
                while ((r = stm.Read(b, 0, b.Length)) > 0)
                {
                    outp.Write(b, 0, r);
                }
                stm.Close();
                outp.Close();
                // MemoryStream.ToArray still returns the content after Close.
                return outp.ToArray();
            }
            catch
            {
                if (strict)
                    return null;
                return outp.ToArray();
            }
        }

        /// <summary>
        /// Codes 0, 9, 10, 12, 13 and 32 are the PDF whitespace characters: NUL, tab, line feed,
        /// form feed, carriage return and space.
        /// </summary>
        public static bool IsWhitespace(int ch)
        {
            return (ch == 0 || ch == 9 || ch == 10 || ch == 12 || ch == 13 || ch == 32);
        }

        /// <summary>
        /// Each character '!'..'u' minus 33 is one base-85 digit. Five digits form a 32-bit value
        /// that is written big-endian. A '~' ends decoding and whitespace is skipped. Example:
        /// "!!!!#" gives digits 0,0,0,0,2, so r = 2 and the bytes are 00 00 00 02.
        /// </summary>
        public static byte[] ASCII85Decode(byte[] inp)
        {
            MemoryStream outp = new MemoryStream();
            int state = 0;
            int[] chn = new int[5];
            for (int k = 0; k < inp.Length; ++k)
            {
                int ch = inp[k] & 0xff;
                if (ch == '~')
                    break;
                if (IsWhitespace(ch))
                    continue;
                // 'z' expands to four zero bytes only at a group boundary. Inside a group it falls
                // through to the range check and throws, because 'z' lies above 'u'.
                if (ch == 'z' && state == 0)
                {
                    outp.WriteByte(0);
                    outp.WriteByte(0);
                    outp.WriteByte(0);
                    outp.WriteByte(0);
                    continue;
                }
                if (ch < '!' || ch > 'u')
                    throw new ArgumentException("Illegal character in ASCII85Decode.");
                chn[state] = ch - '!';
                ++state;
                if (state == 5)
                {
                    state = 0;
                    int r = 0;
                    for (int j = 0; j < 5; ++j)
                        r = r * 85 + chn[j];
                    outp.WriteByte((byte)(r >> 24));
                    outp.WriteByte((byte)(r >> 16));
                    outp.WriteByte((byte)(r >> 8));
                    outp.WriteByte((byte)r);
                }
            }
            // A trailing partial group of 2, 3 or 4 characters yields 1, 2 or 3 bytes, taken from
            // the high end of rx. A single leftover character throws.
            int rx = 0;
            if (state == 1)
                throw new ArgumentException("Illegal length in ASCII85Decode.");
            if (state == 2)
            {
                rx = chn[0] * 85 * 85 * 85 * 85 + chn[1] * 85 * 85 * 85 + 85 * 85 * 85 + 85 * 85 + 85;
                outp.WriteByte((byte)(rx >> 24));
            }
            else if (state == 3)
            {
                rx = chn[0] * 85 * 85 * 85 * 85 + chn[1] * 85 * 85 * 85 + chn[2] * 85 * 85 + 85 * 85 + 85;
                outp.WriteByte((byte)(rx >> 24));
                outp.WriteByte((byte)(rx >> 16));
            }
            else if (state == 4)
            {
                rx = chn[0] * 85 * 85 * 85 * 85 + chn[1] * 85 * 85 * 85 + chn[2] * 85 * 85 + chn[3] * 85 + 85;
                outp.WriteByte((byte)(rx >> 24));
                outp.WriteByte((byte)(rx >> 16));
                outp.WriteByte((byte)(rx >> 8));
            }
            return outp.ToArray();
        }
    }
}
