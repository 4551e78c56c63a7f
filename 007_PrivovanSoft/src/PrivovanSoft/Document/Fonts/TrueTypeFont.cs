/*
 * Reads the faces stored in a TrueType collection (.ttc) file and lists the Unicode range bits set
 * in a font's OS/2 table. FromCollection is lazy: the header stream is opened only when
 * enumeration begins, and it is closed before any face is parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace PrivovanSoft.Document.Fonts
{
    internal sealed partial class TrueTypeFont
    {
        /// <summary>
        /// getStream is called here to read the header and is then passed on again with each face
        /// offset.
        /// </summary>
        internal static IEnumerable<TrueTypeFont> FromCollection(Func<Stream> getStream, bool doLoadGlyphs)
        {
            int[] offsets;
            using (var stream = getStream())
            {
                byte[] buff = new byte[4];

                try
                {
                    stream.Read(buff, 0, 4);
                    if (!"ttcf".Equals(Encoding.ASCII.GetString(buff).ToLower()))
                    {
                        yield break;
                    }
                    stream.Seek(4, SeekOrigin.Current);
                    stream.Read(buff, 0, 4);
                    // Header fields are big-endian; reversing the bytes lets BitConverter read
                    // them on a little-endian host, so 00 00 00 03 becomes 3.
                    var count = BitConverter.ToInt32(buff.Reverse().ToArray(), 0);
                    if (count == 0)
                    {
                        yield break;
                    }
                    offsets = new int[count];
                    for (int i = 0; i < count; i++)
                    {
                        stream.Read(buff, 0, 4);
                        offsets[i] = BitConverter.ToInt32(buff.Reverse().ToArray(), 0);
                    }
                }
                catch
                {
                    // Any failure while reading the header ends the sequence with no fonts instead
                    // of throwing.
                    yield break;
                }
            }

            foreach (var data in offsets.Select(x => FromStream(() => Common.ResourceUtils.GetStream(getStream, x, 0), doLoadGlyphs, null)))
                if (data != null)
                    yield return data;
        }

        internal IEnumerable<int> GetUnicodeRanges()
        {
            for (int i = 0; i < 32; i++)
            {
                // Bit i of ulUnicodeRange1..4 maps to range i, 32+i, 64+i or 96+i. Results come
                // out in bit order, not sorted: bit 1 of Range1 and bit 0 of Range2 yield 32, then
                // 1.
                if ((os2Table.ulUnicodeRange1 & 1 << i) != 0)
                    yield return i;
                if ((os2Table.ulUnicodeRange2 & 1 << i) != 0)
                    yield return i + 32;
                if ((os2Table.ulUnicodeRange3 & 1 << i) != 0)
                    yield return i + 64;
                if ((os2Table.ulUnicodeRange4 & 1 << i) != 0)
                    yield return i + 96;
            }
        }
    }
}
