using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Writes a TrueType font holding only the used glyphs, for embedding as PDF FontFile2.
    /// Glyph ids stay as they are: glyph 0 and the parts of composite glyphs are kept besides the
    /// used ones, every other glyph gets empty outline data.
    /// </summary>
    internal sealed class TrueTypeFontSubSet
    {
        /// <summary>
        /// Tables a FontFile2 needs; cmap comes with includeCmap, OS/2 and name with includeExtras.
        /// </summary>
        private static readonly string[] _tableNames = { "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "prep" };

        private const int ARG_1_AND_2_ARE_WORDS = 1;
        private const int WE_HAVE_A_SCALE = 8;
        private const int MORE_COMPONENTS = 0x20;
        private const int WE_HAVE_AN_X_AND_Y_SCALE = 0x40;
        private const int WE_HAVE_A_TWO_BY_TWO = 0x80;

        private readonly RandomAccessFileOrArray _raf;
        private readonly HashSet<int> _glyphs;
        private readonly int _directoryOffset;
        private readonly bool _includeCmap;
        private readonly bool _includeExtras;
        private readonly Dictionary<string, int[]> _tables = new Dictionary<string, int[]>();
        private int[] _loca;
        private bool _locaShort;

        /// <summary>
        /// Subsets the font read from raf, whose table directory starts at directoryOffset (not 0
        /// for a font of a TrueType collection).
        /// </summary>
        public TrueTypeFontSubSet(RandomAccessFileOrArray raf, HashSet<int> usedGlyphs, int directoryOffset, bool includeCmap, bool includeExtras)
        {
            _raf = raf;
            _glyphs = new HashSet<int>(usedGlyphs);
            _glyphs.Add(0);
            _directoryOffset = directoryOffset;
            _includeCmap = includeCmap;
            _includeExtras = includeExtras;
        }

        /// <summary>
        /// Gets the bytes of the subset font.
        /// </summary>
        public byte[] Process()
        {
            try
            {
                ReadDirectory();
                ReadLoca();
                AddCompositeParts();
                return Write();
            }
            finally
            {
                _raf.Close();
            }
        }

        private void ReadDirectory()
        {
            _raf.Seek(_directoryOffset);
            int version = _raf.ReadInt();
            if (version != 0x00010000 && version != 0x74727565)
                throw new IOException("Not a TrueType font: only glyf outlines can be subset.");
            int numTables = _raf.ReadUnsignedShort();
            _raf.SkipBytes(6);
            for (int k = 0; k < numTables; ++k)
            {
                byte[] tag = new byte[4];
                _raf.ReadFully(tag);
                _raf.SkipBytes(4);
                _tables[Encoding.ASCII.GetString(tag)] = new int[] { _raf.ReadInt(), _raf.ReadInt() };
            }
            foreach (string name in new[] { "head", "loca", "glyf" })
                if (!_tables.ContainsKey(name))
                    throw new IOException("The font has no " + name + " table.");
        }

        private void ReadLoca()
        {
            _raf.Seek(_tables["head"][0] + 50);
            _locaShort = _raf.ReadUnsignedShort() == 0;
            int[] location = _tables["loca"];
            _raf.Seek(location[0]);
            _loca = new int[location[1] / (_locaShort ? 2 : 4)];
            for (int k = 0; k < _loca.Length; ++k)
                _loca[k] = _locaShort ? _raf.ReadUnsignedShort() * 2 : _raf.ReadInt();
        }

        /// <summary>
        /// Adds the glyphs that kept composite glyphs are built from, and theirs in turn.
        /// </summary>
        private void AddCompositeParts()
        {
            int glyf = _tables["glyf"][0];
            Stack<int> pending = new Stack<int>(_glyphs);
            while (pending.Count > 0)
            {
                int glyph = pending.Pop();
                if (glyph < 0 || glyph + 1 >= _loca.Length || _loca[glyph] == _loca[glyph + 1])
                    continue;
                _raf.Seek(glyf + _loca[glyph]);
                if (_raf.ReadShort() >= 0)
                    continue;
                _raf.SkipBytes(8);
                int flags;
                do
                {
                    flags = _raf.ReadUnsignedShort();
                    int part = _raf.ReadUnsignedShort();
                    if (_glyphs.Add(part))
                        pending.Push(part);
                    int skip = (flags & ARG_1_AND_2_ARE_WORDS) != 0 ? 4 : 2;
                    if ((flags & WE_HAVE_A_SCALE) != 0)
                        skip += 2;
                    else if ((flags & WE_HAVE_AN_X_AND_Y_SCALE) != 0)
                        skip += 4;
                    else if ((flags & WE_HAVE_A_TWO_BY_TWO) != 0)
                        skip += 8;
                    _raf.SkipBytes(skip);
                }
                while ((flags & MORE_COMPONENTS) != 0);
            }
        }

        private byte[] Write()
        {
            MemoryStream glyf = new MemoryStream();
            MemoryStream loca = new MemoryStream();
            for (int glyph = 0; glyph < _loca.Length; ++glyph)
            {
                Put(loca, _locaShort ? glyf.Length / 2 : glyf.Length, _locaShort ? 2 : 4);
                if (glyph + 1 < _loca.Length && _glyphs.Contains(glyph) && _loca[glyph + 1] > _loca[glyph])
                {
                    byte[] outline = Read(_tables["glyf"][0] + _loca[glyph], _loca[glyph + 1] - _loca[glyph]);
                    glyf.Write(outline, 0, outline.Length);
                    glyf.Write(new byte[3], 0, (int)(-glyf.Length & 3));
                }
            }

            List<string> names = new List<string>(_tableNames);
            if (_includeCmap)
                names.Add("cmap");
            if (_includeExtras)
                names.AddRange(new[] { "OS/2", "name" });
            names.Sort(string.CompareOrdinal);
            List<KeyValuePair<string, byte[]>> tables = new List<KeyValuePair<string, byte[]>>();
            foreach (string name in names)
            {
                int[] location;
                if (name == "glyf")
                    tables.Add(new KeyValuePair<string, byte[]>(name, glyf.ToArray()));
                else if (name == "loca")
                    tables.Add(new KeyValuePair<string, byte[]>(name, loca.ToArray()));
                else if (_tables.TryGetValue(name, out location))
                    tables.Add(new KeyValuePair<string, byte[]>(name, Read(location[0], location[1])));
            }

            // Offset table and directory, then the tables, each padded to 4 bytes.
            MemoryStream font = new MemoryStream();
            int entrySelector = 0;
            while ((2 << entrySelector) <= tables.Count)
                ++entrySelector;
            Put(font, 0x00010000, 4);
            Put(font, tables.Count, 2);
            Put(font, 16 << entrySelector, 2);
            Put(font, entrySelector, 2);
            Put(font, tables.Count * 16 - (16 << entrySelector), 2);
            int offset = 12 + 16 * tables.Count;
            int headOffset = 0;
            foreach (var table in tables)
            {
                if (table.Key == "head")
                {
                    headOffset = offset;
                    Array.Clear(table.Value, 8, 4);
                }
                font.Write(Encoding.ASCII.GetBytes(table.Key), 0, 4);
                Put(font, Checksum(table.Value), 4);
                Put(font, offset, 4);
                Put(font, table.Value.Length, 4);
                offset += (table.Value.Length + 3) & ~3;
            }
            foreach (var table in tables)
            {
                font.Write(table.Value, 0, table.Value.Length);
                font.Write(new byte[3], 0, (int)(-font.Length & 3));
            }
            // head.checkSumAdjustment makes the whole font sum to 0xB1B0AFBA.
            font.Position = headOffset + 8;
            Put(font, 0xB1B0AFBA - Checksum(font.ToArray()), 4);
            return font.ToArray();
        }

        private byte[] Read(int offset, int length)
        {
            byte[] bytes = new byte[length];
            _raf.Seek(offset);
            _raf.ReadFully(bytes);
            return bytes;
        }

        private static void Put(Stream stream, long value, int length)
        {
            for (int k = length - 1; k >= 0; --k)
                stream.WriteByte((byte)(value >> (8 * k)));
        }

        private static uint Checksum(byte[] data)
        {
            uint sum = 0;
            for (int k = 0; k < data.Length; ++k)
                sum += (uint)data[k] << (8 * (3 - (k & 3)));
            return sum;
        }
    }
}
