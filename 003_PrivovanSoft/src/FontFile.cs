/*
 * Reads font data in two ways: it lists the set bits of four 32-bit range fields, and it splits a
 * font collection stream into separate fonts using the collection's offset table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal sealed partial class FontFile
{
    internal IEnumerable<int> EnumerateRangeBits()
    {
        // The order interleaves the fields by bit position rather than ascending: with qwk = 5 and
        // qwl = 1 the result is 0, 32, 2.
        for (int i = 0; i < 32; i++)
        {
            if ((qts.qwk & (1 << i)) != 0)
                yield return i;
            if ((qts.qwl & (1 << i)) != 0)
                yield return i + 32;
            if ((qts.qwm & (1 << i)) != 0)
                yield return i + 64;
            if ((qts.qwn & (1 << i)) != 0)
                yield return i + 96;
        }
    }

    internal static IEnumerable<FontFile> LoadCollection(Func<Stream> streamFactory, Uri uri)
    {
        var source = new StreamSource();
        source.qvt = streamFactory;
        int[] offsets;
        using (Stream stream = source.qvt())
        {
            try
            {
                var buffer = new byte[4];
                stream.Read(buffer, 0, 4);
                if (!Messages.qrh(-835555867).Equals(Encoding.ASCII.GetString(buffer).ToLower()))
                    yield break;
                // Skips the four bytes after the tag; the count follows them.
                stream.Seek(4, SeekOrigin.Current);
                stream.Read(buffer, 0, 4);
                // Reversing the bytes reads a big-endian value on a little-endian host, so bytes
                // 00 00 00 02 give 2.
                int count = BitConverter.ToInt32(buffer.Reverse().ToArray(), 0);
                if (count == 0)
                    yield break;
                offsets = new int[count];
                for (int i = 0; i < count; i++)
                {
                    stream.Read(buffer, 0, 4);
                    offsets[i] = BitConverter.ToInt32(buffer.Reverse().ToArray(), 0);
                }
            }
            catch
            {
                // Any failure while reading the header ends the sequence with no fonts.
                yield break;
            }
        }

        // Fonts load after the header stream is disposed; each offset gets its own loader, and
        // offsets that give no font are skipped.
        for (int i = 0; i < offsets.Length; i++)
        {
            var loader = new StreamLoadState { qvm = source, qvl = offsets[i] };
            FontFile font = qul(loader.qvn, uri, false);
            if (font != null)
                yield return font;
        }
    }
}
