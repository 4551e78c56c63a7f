/*
 * Reads a file that starts with a four-character tag, followed by a count and a table of integer
 * offsets, and lazily yields one ChunkedPart per offset. Each part records the file's full path as
 * a Uri, its offset and the option flag. When deferLoad is false, the reader is given the offset
 * again and the part runs jnb, jnc and jnd in that order before jmg is set. As an iterator, the
 * method keeps the reader open until enumeration ends or the enumerator is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal sealed partial class ChunkedPart : ek
{
    public static IEnumerable<ChunkedPart> LoadParts(string path, bool deferLoad = false, string namePrefix = null, bool option = true)
    {
        using (crk reader = new crk(path, !deferLoad))
        {
            // The tag is lower-cased before comparison; a mismatch yields an empty sequence
            // instead of throwing.
            if (!reader.yaf(4, Encoding.ASCII.EncodingName).ToLower().Equals(apx.ngf(-881574297)))
            {
                yield break;
            }
            reader.yag(4L);
            int count = reader.yak();
            if (count == 0)
            {
                yield break;
            }
            // All offsets are read before any part is built, because building parts moves the
            // reader past the table.
            int[] offsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = reader.yak();
            }
            for (int index = 0; index < count; index++)
            {
                reader.yaf(offsets[index]);
                string name;
                // Without a prefix, every part gets a null name; with prefix "P", the parts are
                // named "P0", "P1" and so on.
                if (string.IsNullOrEmpty(namePrefix))
                {
                    name = null;
                }
                else
                {
                    name = namePrefix + index;
                }
                ChunkedPart part = new ChunkedPart(reader, name);
                part.jmh = new Uri(System.IO.Path.GetFullPath(path));
                part.jmi = offsets[index];
                part.jml = option;
                if (!deferLoad)
                {
                    reader.yaf(offsets[index]);
                    part.jnb(reader);
                    part.jnc(reader);
                    part.jnd(reader);
                    part.jmg = true;
                }
                yield return part;
            }
        }
    }
}
