/*
 * Parses TrueType and OpenType font data from a file, a stream, a byte array or a collection file,
 * and answers metric and character queries with values normalized to a font size of 1 or scaled to
 * thousandths of an em. The private constructor runs Preload, which reads the table directory into
 * _tables, takes names from the name table and fills the header, horizontal header and OS/2
 * objects. Character maps, kerning pairs and glyph boxes are read either at once by the Load
 * methods or later by EnsureFullLoad, which reopens the source from _fontStream or _fontUri at
 * _directoryOffset. Every reader seeks through _tables and scales by unitsPerEm. GetWidth,
 * GetKerning and GetCharBBox all map characters to glyphs through GetMetrics, so they return 0 or
 * null until the maps are loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Custom font class
    /// </summary>
   internal sealed class PrivateFont : DocumentFont
    {
        /// <summary>
        /// Auxip class to hold TrueType font header
        /// </summary>
        private class FontFontHeader
        {
            /// <summary>
            /// Filled from the head table by FillMetrics. unitsPerEm is the divisor that turns
            /// every font-unit value in this class into an em fraction or thousandths of an em, and
            /// macStyle picks the weight and width classes when the font has no OS/2 table.
            /// </summary>
            public int flags;
            public int unitsPerEm;
            public short xMin;
            public short yMin;
            public short xMax;
            public short yMax;
            public int macStyle;
        };

        /// <summary>
        /// Auxip class to hold TrueType font horizontal header
        /// </summary>
        private class FontHorizontalHeader
        {
            /// <summary>
            /// Filled from the hhea table. Ascender, Descender and LineGap drive the vertical
            /// metric properties and FontBBox. caretSlopeRise and caretSlopeRun give the italic
            /// angle when there is no post table, and numberOfHMetrics sets how many widths
            /// GetGlyphWidths reads.
            /// </summary>
            public short Ascender;
            public short Descender;
            public short LineGap;
            public int advanceWidthMax;
            public short minLeftSideBearing;
            public short minRightSideBearing;
            public short xMaxExtent;
            public short caretSlopeRise;
            public short caretSlopeRun;
            public int numberOfHMetrics;
        };
        
        /// <summary>
        /// Auxip class to hold TrueType font windows metrics
        /// </summary>
        private class FontWindowsMetrics
        {
            /// <summary>
            /// Read from the OS/2 table when present, otherwise partly synthesized from head and
            /// hhea in FillMetrics. Members not assigned in that synthesized path stay zero, so the
            /// matching subscript, superscript and style properties then return 0 or false.
            /// </summary>
            public short xAvgCharWidth;
            public int usWeightClass;
            public int usWidthClass;
            public short fsType;
            public short ySubscriptXSize;
            public short ySubscriptYSize;
            public short ySubscriptXOffset;
            public short ySubscriptYOffset;
            public short ySuperscriptXSize;
            public short ySuperscriptYSize;
            public short ySuperscriptXOffset;
            public short ySuperscriptYOffset;
            public short yStrikeoutSize;
            public short yStrikeoutPosition;
            public short sFamilyClass;
            /// <summary>
            /// The array lengths fix how many bytes ReadFully consumes, so they must stay 10 and 4
            /// for the later OS/2 fields to be read at the right positions.
            /// </summary>
            public byte[] panose = new byte[10];
            public byte[] achVendID = new byte[4];
            public int fsSelection;
            public int usFirstCharIndex;
            public int usLastCharIndex;
            public short sTypoAscender;
            public short sTypoDescender;
            public short sTypoLineGap;
            public int usWinAscent;
            public int usWinDescent;
            public int ulCodePageRange1;
            public int ulCodePageRange2;
            public int sCapHeight;
        }

        private FontFontHeader _fontHeader;
        private FontHorizontalHeader _horizontalHeader;
        private FontWindowsMetrics _windowsMetrics;
        /// <summary>
        /// True only after cmaps, kerning and glyph boxes have all been read; Preload resets it,
        /// and the loaders and EnsureFullLoad set it.
        /// </summary>
        private bool _isFullyLoaded = false;
        /// <summary>
        /// Set by the file-based loaders; when _fontStream is null, EnsureFullLoad and
        /// GetFontStream reopen the font through its OriginalString.
        /// </summary>
        private Uri _fontUri;
        /// <summary>
        /// Position of this font's table directory in the file. It is nonzero only for members
        /// returned by LoadCollection, and EnsureFullLoad seeks here before re-reading.
        /// </summary>
        private int _directoryOffset;
        private string _fontFamily;
        private string _postscriptName;
        private bool _isUser;
        private bool _isSymbolic;
        private bool _isFixedPitch;
        private int _underlinePosition;
        private int _underlineThickness;
        private double _italicAngle;
        /// <summary>
        /// Whole font bytes kept by the stream and byte-array loaders; when set, it is preferred
        /// over _fontUri for reloading and is returned as is by GetFontStream.
        /// </summary>
        private byte[] _fontStream;
        /// <summary>
        /// Glyph count from maxp, or 65536 when that table is absent.
        /// </summary>
        private int _maxGlyphId;
        /// <summary>
        /// Maps a table tag to {offset, length} from the table directory. Every reader looks its
        /// table up here and seeks to the stored offset directly; a missing tag shows up as a null
        /// array from TryGetValue.
        /// </summary>
        private Dictionary<string, int[]> _tables;
        /// <summary>
        /// Maps a code to {glyph index, width} from the platform 1/encoding 0 subtable, replaced by
        /// the platform 3/encoding 0 subtable in symbolic fonts. It is used for lookups only when
        /// the font is symbolic and _cmapExt is null.
        /// </summary>
        private Dictionary<int, int[]> _cmap10;
        /// <summary>
        /// Maps a code to {glyph index, width} from a format 4 platform 3/encoding 1 subtable; it
        /// is the lookup table for non-symbolic fonts without _cmapExt.
        /// </summary>
        private Dictionary<int, int[]> _cmap31;
        /// <summary>
        /// Maps a code to {glyph index, width} from the platform 3/encoding 10 subtable; when
        /// non-null it overrides both other maps in GetMetrics and GetGlyphToCharMap.
        /// </summary>
        private Dictionary<int, int[]> _cmapExt;
        /// <summary>
        /// Keyed by (leftGlyph &lt;&lt; 16) + rightGlyph, with values in thousandths of an em;
        /// filled by FillKerning and read by GetKerning.
        /// </summary>
        private IntHashtable _kerning;
        /// <summary>
        /// Indexed by glyph index; each entry is {xMin, yMin, xMax, yMax} in thousandths of an em,
        /// or null for glyphs with no outline data. The whole array stays null if loca or glyf is
        /// missing.
        /// </summary>
        private int[][] _bboxes;

        /// <summary>
        /// Byte position inside the head table from which FillBBox reads a 16-bit value; when that
        /// value is zero, FillBBox uses the short loca form.
        /// </summary>
        private const int HEAD_LOCA_FORMAT_OFFSET = 51;

        /// <summary>
        /// Gets font file uri
        /// </summary>
        public override Uri FontUri { get { return _fontUri; } }

        /// <summary>
        /// Gets font directory offset. 0 for all fonts except collections.
        /// </summary>
        public int DirectoryOffset { get { return _directoryOffset; } }

        /// <summary>
        /// Gets font family name
        /// </summary>
        public override string FontFamily
        {
            get
            {
                // A null family is reported as an empty string. This happens when the name table
                // lacks IDs 1 and 16 and no default was given.
                if (_fontFamily != null)
                    return _fontFamily;
                else
                    return string.Empty;
            }
            set { _fontFamily = value; }
        }

        /// <summary>
        /// Gets postscript font family name
        /// </summary>
        public override string PostscriptName
        {
            get
            {
                if (_postscriptName == null)
                   return FontFamily;

                // Spaces are removed, so a name such as "Sample Sans Bold" becomes
                // "SampleSansBold"; the fallback to FontFamily above keeps its spaces.
                return _postscriptName.Replace(" ", "");
            }
        }

        /// <summary>
        /// Gets a value that indicates if this font is a user
        /// or a system-wide font
        /// </summary>
        public override bool IsUser { get { return _isUser; } }

        /// <summary>
        /// Gets a value that indicates if this font can be embedded
        /// </summary>
        public override bool CanEmbedding { get { return true; } }

        /// <summary>
        /// Gets a value that indicates if this font himself uses
        /// symbolic encoding instead of Unicode for its built-in encoding
        /// </summary>
        public override bool IsSymbolic { get { return _isSymbolic; } }

        /// <summary>
        /// Gets a value that indicates if this font has fixed pitch, 
        /// that is, all its characters have the same width
        /// </summary>
        public override bool IsFixedPitch { get { return _isFixedPitch; } }

        /// <summary>
        /// Gets underline position normalized to FontSize=1.
        /// </summary>
        public override double UnderlinePosition
        {
            get
            {
                // The stored sign is discarded and the result is always zero or below; for
                // example, -150 and 150 at 2048 units per em both give about -0.0732. Without a
                // post table _underlinePosition stays 0.
                return - Math.Abs(_underlinePosition) / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets underline thickness normalized to FontSize=1.
        /// </summary>
        public override double UnderlineThickness
        {
            get
            {
                // Stays 0 when the font has no post table, since only FillMetrics sets
                // _underlineThickness, and only from that table.
                return _underlineThickness / (double)_fontHeader.unitsPerEm;
            }
        }
        
        /// <summary>
        /// Gets the recommended subscripts horizontal font size in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SubscriptXSize
        {
            get
            {
                // Every OS/2 size and offset is divided by unitsPerEm, so 1331 units at 2048 units
                // per em gives about 0.65 of the font size.
                return _windowsMetrics.ySubscriptXSize / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended subscripts vertical font size in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SubscriptYSize
        {
            get
            {
                return _windowsMetrics.ySubscriptYSize / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended horizontal subscripts offset in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SubscriptXOffset
        {
            get
            {
                return _windowsMetrics.ySubscriptXOffset / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended vertical subscripts offset in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SubscriptYOffset
        {
            get
            {
                // Unlike the superscript offset, the sign is forced negative, so the subscript
                // offset is zero or below whatever sign the font stores.
                return -Math.Abs(_windowsMetrics.ySubscriptYOffset) / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended superscripts horizontal font size in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SuperscriptXSize
        {
            get
            {
                return _windowsMetrics.ySuperscriptXSize / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended superscripts vertical font size in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SuperscriptYSize
        {
            get
            {
                return _windowsMetrics.ySuperscriptYSize / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended horizontal superscripts offset in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SuperscriptXOffset
        {
            get
            {
                return _windowsMetrics.ySuperscriptXOffset / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended vertical superscripts offset in
        /// normalized to FontSize=1.
        /// </summary>
        public override double SuperscriptYOffset
        {
            get
            {
                // Keeps the stored sign, while SubscriptYOffset forces its value negative.
                return _windowsMetrics.ySuperscriptYOffset / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the recommended high limit of strikeout thickness in
        /// normalized to FontSize=1.
        /// </summary>
        public override double StrikeoutThickness
        {
            get
            {
                return _windowsMetrics.yStrikeoutSize / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets strikeout position in
        /// normalized to FontSize=1.
        /// </summary>
        public override double StrikeoutPosition
        {
            get
            {
                // Zero when the font has no OS/2 table, because FillMetrics then sets
                // yStrikeoutPosition to 0.
                return _windowsMetrics.yStrikeoutPosition / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the font's maximum height above the baseline in
        /// normalized to FontSize=1.
        /// </summary>
        public override double Ascender
        {
            get
            {
                // Includes the line gap, so with Ascender 1900, LineGap 100 and 2048 units per em
                // the result is 2000/2048, about 0.977.
                return (_horizontalHeader.Ascender + _horizontalHeader.LineGap) / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets the font's minimum height below the baseline in
        /// normalized to FontSize=1.
        /// </summary>
        public override double Descender
        {
            get
            {
                // Forced to zero or below regardless of the stored sign; a descender of -500 at
                // 2048 units per em gives about -0.244.
                return -Math.Abs(_horizontalHeader.Descender) / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets recommended linespacing in
        /// normalized to FontSize=1.
        /// </summary>
        public override double Linespacing
        {
            get
            {
                // Ascender already holds the line gap, so with the numbers above the spacing is
                // (2000 + 500) / 2048, about 1.221.
                return Ascender - Descender;
            }
        }

        /// <summary>
        /// Gets font italic angle inclination in degrees in
        /// normalized to FontSize=1.
        /// </summary>
        public override double ItalicAngle
        {
            get
            {
                // Degrees as read from post, or derived from the caret slope in hhea when post is
                // absent; this value is not divided by unitsPerEm.
                return _italicAngle;
            }
        }

        /// <summary>
        /// Gets capital letter height in
        /// normalized to FontSize=1.
        /// </summary>
        public override double CapHeight
        {
            get
            {
                    // sCapHeight comes from OS/2 version 2 or later; otherwise it was set to 70
                    // percent of unitsPerEm, which makes this about 0.7.
                    return _windowsMetrics.sCapHeight / (double)_fontHeader.unitsPerEm;
            }
        }

        /// <summary>
        /// Gets thickness of horizontal stems of dominant weight in
        /// normalized to FontSize=1. Used for type 1 fonts embedding
        /// </summary>
        public override double StemV
        {
            get
            {
                // A fixed value for every font, not read from the font data.
                return 0.08;
            }
        }

        /// <summary>
        /// Gets font bounding box in
        /// normalized to FontSize=1. Used for type 1 fonts embedding
        /// </summary>
        public override Rectangle FontBBox
        {
            get
            {
                // Horizontal limits come from head and vertical limits from Ascender and
                // Descender, so the box includes the line gap instead of using head yMin and yMax.
                int left = _fontHeader.xMin;
                int right = _fontHeader.xMax;

                double fLeft = left / (double)_fontHeader.unitsPerEm;
                double fTop = Ascender;
                double fRight = right / (double)_fontHeader.unitsPerEm;
                double fBottom = Descender;

                // The last argument is bottom minus top and therefore negative. With xMin -100,
                // xMax 2000, 2000 units per em, Ascender 1.0 and Descender -0.25, the arguments
                // are -0.05, 1.0, 1.05 and -1.25.
                return new Rectangle(fLeft, fTop, fRight - fLeft, fBottom - fTop);
            }
        }

        /// <summary>
        /// Gets a flag indicating if the font is italic
        /// </summary>
        public override bool IsItalic
        {
            get
            {
                // Tests bit 0 of OS/2 fsSelection. fsSelection stays 0 when the font has no OS/2
                // table, so both style flags are then false.
                return (_windowsMetrics.fsSelection & 0x01) == 0x01;
            }
        }

        /// <summary>
        /// Gets a flag indicating if the font is bold
        /// </summary>
        public override bool IsBold
        {
            get
            {
                // Tests bit 5 (0x20) of fsSelection.
                return (_windowsMetrics.fsSelection & 0x20) == 0x20;
            }
        }

        /// <summary>
        /// Reads standard length string from file
        /// </summary>
        /// <param name="raf">File</param>
        /// <param name="length">String length in bytes</param>
        /// <returns>String from file</returns>
        private static string ReadStandardString(RandomAccessFileOrArray raf, int length)
        {
            // Reads exactly length bytes and decodes them as ASCII; used for four-byte table tags,
            // the collection tag and Macintosh name records.
            byte[] bytes = new byte[length];
            raf.ReadFully(bytes);
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Reads Unicode string from file
        /// </summary>
        /// <param name="raf">File</param>
        /// <param name="length">Number of bytes in the string</param>
        /// <returns>Unicode string</returns>
        private string ReadUnicodeString(RandomAccessFileOrArray raf, int length)
        {
            StringBuilder sb = new StringBuilder();
            // Each ReadChar consumes one two-byte unit, so the byte length is halved and an odd
            // length leaves its last byte unread. ReadNames seeks back afterwards, so that byte
            // does not shift later reads.
            length = length / 2;
            for (int k = 0; k < length; ++k)
                sb.Append(raf.ReadChar());

            return sb.ToString();
        }

        /// <summary>
        /// Reads name records
        /// </summary>
        /// <param name="raf">File</param>
        /// <returns>Table of name records</returns>
        private string[] ReadNames(RandomAccessFileOrArray raf)
        {
            int[] table_location;
            _tables.TryGetValue("name", out table_location);
            if (table_location == null)
                return null;

            // Skips the format field; numRecords and the storage offset follow, and each 12-byte
            // name record comes after them.
            raf.Seek(table_location[0] + 2);
            int numRecords = raf.ReadUnsignedShort();
            int startOfStorage = raf.ReadUnsignedShort();
            // Only name IDs 0 to 17 are kept. Records with a higher ID are skipped, and an ID with
            // no matching record leaves its slot null.
            string[] names = new string[18];

            for (int k = 0; k < numRecords; ++k)
            {
                int platformID = raf.ReadUnsignedShort();
                int platformEncodingID = raf.ReadUnsignedShort();
                int languageID = raf.ReadUnsignedShort();
                int nameID = raf.ReadUnsignedShort();
                int length = raf.ReadUnsignedShort();
                int offset = raf.ReadUnsignedShort();

                if (nameID >= names.Length)
                    continue;

                // Only Windows records in language 1033 and Macintosh records in language 0 are
                // taken; when several match the same ID, the last one read wins.
                if ((platformID == 3 && languageID == 1033 || platformID == 1 && languageID == 0))//Microsoft & English
                {
                    // The record loop reads sequentially, so the position of the next record is
                    // saved before jumping to the string storage and restored afterwards.
                    int gBack = raf.FilePointer;
                    // String offsets are relative to the storage area, which is itself relative to
                    // the table start.
                    raf.Seek(table_location[0] + startOfStorage + offset);
                    string val;
                    // Platform 3 strings are read as two-byte units and platform 1 strings as
                    // ASCII.
                    if (platformID == 0 || platformID == 3 || (platformID == 2 && platformEncodingID == 1))
                        val = ReadUnicodeString(raf, length);
                    else
                        val = ReadStandardString(raf, length);
                    names[nameID] = val;
                    raf.Seek(gBack);
                }
            }
            return names;
        }

        /// <summary>
        /// Glyphs at or past the end of the width array take the last width, matching hmtx, where
        /// glyphs beyond numberOfHMetrics share the final advance; with three widths, glyph 7
        /// returns widths[2]. An empty array or a negative glyph gives 0.
        /// </summary>
        private int GetGlyphWidth(int[] glyphWidthsByIndex, int glyph)
        {
            if (glyphWidthsByIndex.Length == 0 || glyph < 0)
                return 0;
            if (glyph >= glyphWidthsByIndex.Length)
                glyph = glyphWidthsByIndex.Length - 1;
            return glyphWidthsByIndex[glyph];
        }

        /// <summary>
        /// Reads a format 0 subtable. The caller has already consumed the format field, so the 4
        /// skipped bytes are length and language, followed by 256 one-byte glyph indexes for codes
        /// 0 to 255.
        /// </summary>
        private Dictionary<int, int[]> ReadFormat0(int[] glyphWidthsByIndex, RandomAccessFileOrArray raf)
        {
            Dictionary<int, int[]> dmap = new Dictionary<int, int[]>();
            raf.SkipBytes(4);
            for (int k = 0; k < 256; ++k)
            {
                int[] metrics = new int[2];
                metrics[0] = raf.ReadUnsignedByte();
                metrics[1] = GetGlyphWidth(glyphWidthsByIndex, metrics[0]);
                dmap[k] = metrics;
            }
            return dmap;
        }

        /// <summary>
        /// Decodes a format 4 segment subtable after the caller has consumed the format field; the
        /// result maps each covered code to {glyph index, width}.
        /// </summary>
        private Dictionary<int, int[]> ReadFormat4(int[] glyphWidthsByIndex, RandomAccessFileOrArray raf)
        {
            Dictionary<int, int[]> dmap = new Dictionary<int, int[]>();
            int tableLength = raf.ReadUnsignedShort();
            // Skips the language field; segCountX2 follows and is halved into the segment count.
            raf.SkipBytes(2);
            int segCount = raf.ReadUnsignedShort() / 2;
            // Skips searchRange, entrySelector and rangeShift, since every segment is walked
            // linearly below.
            raf.SkipBytes(6);
            int[] endCount = new int[segCount];
            for (int k = 0; k < segCount; ++k)
            {
                endCount[k] = raf.ReadUnsignedShort();
            }
            // Skips the reserved pad between the end and start code arrays.
            raf.SkipBytes(2);
            int[] startCount = new int[segCount];
            for (int k = 0; k < segCount; ++k)
            {
                startCount[k] = raf.ReadUnsignedShort();
            }
            int[] idDelta = new int[segCount];
            for (int k = 0; k < segCount; ++k)
            {
                // idDelta is signed in the file but read unsigned; the & 0xffff masks below make
                // the sum wrap modulo 65536, so a delta of 0xFFFF acts as -1.
                idDelta[k] = raf.ReadUnsignedShort();
            }
            int[] idRO = new int[segCount];
            for (int k = 0; k < segCount; ++k)
            {
                idRO[k] = raf.ReadUnsignedShort();
            }
            // The header is 8 two-byte fields and the four segment arrays take segCount words
            // each, so the rest of the table is the glyph index array; a 64-byte table with 4
            // segments leaves 32 - 8 - 16 = 8 entries.
            int glyphIdCount = tableLength / 2 - 8 - segCount * 4;
            if (glyphIdCount < 0)
                glyphIdCount = 0;
            int[] glyphId = new int[glyphIdCount];
            for (int k = 0; k < glyphId.Length; ++k)
            {
                glyphId[k] = raf.ReadUnsignedShort();
            }
            for (int k = 0; k < segCount; ++k)
            {
                // The j != 0xffff test stops before code 0xFFFF, which ends the last segment.
                for (int j = startCount[k]; j <= endCount[k] && j != 0xffff; ++j)
                {
                    int glyph;
                    if (idRO[k] == 0)
                    {
                        glyph = (j + idDelta[k]) & 0xffff;
                    }
                    else
                    {
                        // idRangeOffset is a byte offset from its own slot. Halving it and adding
                        // k gives a word index counted from the start of the idRangeOffset array,
                        // and subtracting segCount moves the origin to glyphId. With segCount 3, k
                        // 1, idRO 4 and j at the segment start, idx is 1 + 2 - 3 + 0 = 0.
                        int idx = k + idRO[k] / 2 - segCount + j - startCount[k];
                        // Indexes outside the glyph array are skipped rather than mapped.
                        if (idx < 0 || idx >= glyphId.Length)
                            continue;
                        glyph = (glyphId[idx] + idDelta[k]) & 0xffff;
                    }
                    int[] metrics = new int[2];
                    metrics[0] = glyph;
                    metrics[1] = GetGlyphWidth(glyphWidthsByIndex, metrics[0]);
                    var c = j;
                    // In symbolic fonts, codes 0xF000 to 0xF0FF are stored under their low byte,
                    // so 0xF041 becomes 0x41. _isSymbolic must be set before this runs; FillCMaps
                    // sets it while scanning the subtable records.
                    if (_isSymbolic)
                        if ((c & 0xff00) == 0xf000) c = (c & 0xff);
                    // A later code landing on the same key, such as a folded code and its low-byte
                    // twin, overwrites the earlier entry.
                    dmap[c] = metrics;
                }
            }
            return dmap;
        }

        /// <summary>
        /// Reads a format 6 trimmed table: after skipping length and language, code_count glyph
        /// indexes map consecutive codes starting at start_code.
        /// </summary>
        private Dictionary<int, int[]> ReadFormat6( int[] glyphWidthsByIndex, RandomAccessFileOrArray raf)
        {
            Dictionary<int, int[]> dmap = new Dictionary<int, int[]>();
            raf.SkipBytes(4);
            int start_code = raf.ReadUnsignedShort(); //first code
            int code_count = raf.ReadUnsignedShort();  //number of codes
            for (int k = 0; k < code_count; ++k) {
                int[] metrics = new int[2];
                metrics[0] = raf.ReadUnsignedShort();
                metrics[1] = GetGlyphWidth(glyphWidthsByIndex, metrics[0]);
                dmap[k + start_code] = metrics;
            }
            return dmap;
        }

        private Dictionary<int, int[]> ReadFormat12(int[] glyphWidthsByIndex, RandomAccessFileOrArray raf)
        {
            Dictionary<int, int[]> dmap = new Dictionary<int, int[]>();
            // Skips the reserved half of the 16.16 format field. The ReadInt that follows consumes
            // the table length only to move past it, and the next 4 bytes are the language.
            raf.SkipBytes(2);

            raf.ReadInt();

            raf.SkipBytes(4);
            int nGroups = raf.ReadInt();
            for (int k = 0; k < nGroups; ++k)
            {
                int startCharCode = raf.ReadInt();
                int endCharCode = raf.ReadInt();
                int startGlyphId = raf.ReadInt();
                // Groups with a negative start or an end before the start are ignored, and ends
                // past 0x10FFFF are clamped to the last Unicode code point.
                if (startCharCode < 0 || startCharCode > endCharCode)
                    continue;
                if (endCharCode > 0x10FFFF)
                    endCharCode = 0x10FFFF;
                // Glyph indexes rise with the code, so a group 0x41 to 0x43 starting at glyph 10
                // maps to glyphs 10, 11 and 12; each code gets its own dictionary entry.
                for (int cid = startCharCode; cid <= endCharCode; ++cid)
                {
                    int[] metrics = new int[2];
                    metrics[0] = startGlyphId;
                    metrics[1] = GetGlyphWidth(glyphWidthsByIndex, metrics[0]);
                    dmap[cid] = metrics;
                    ++startGlyphId;
                }
            }
            return dmap;
        }

        /// <summary>
        /// Fills all metrics from TrueType font file
        /// </summary>
        /// <param name="raf">File</param>
        private void FillMetrics(RandomAccessFileOrArray raf)
        {
            // head and hhea are required, and their absence throws IOException. OS/2, post and
            // maxp are optional and are replaced by derived or default values.
            int[] table_location;
            _tables.TryGetValue("head", out table_location);
            if (table_location == null)
                throw new System.IO.IOException();

            // Offset 16 skips the version, revision, checksum adjustment and magic number fields.
            raf.Seek(table_location[0] + 16);
            _fontHeader.flags = raf.ReadUnsignedShort();
            _fontHeader.unitsPerEm = raf.ReadUnsignedShort();
            // Skips the created and modified timestamps, 8 bytes each.
            raf.SkipBytes(16);
            _fontHeader.xMin = raf.ReadShort();
            _fontHeader.yMin = raf.ReadShort();
            _fontHeader.xMax = raf.ReadShort();
            _fontHeader.yMax = raf.ReadShort();
            _fontHeader.macStyle = raf.ReadUnsignedShort();

            _tables.TryGetValue("hhea", out table_location);
            if (table_location == null)
                throw new System.IO.IOException();

            // Offset 4 skips the hhea version.
            raf.Seek(table_location[0] + 4);
            _horizontalHeader.Ascender = raf.ReadShort();
            _horizontalHeader.Descender = raf.ReadShort();
            _horizontalHeader.LineGap = raf.ReadShort();
            _horizontalHeader.advanceWidthMax = raf.ReadUnsignedShort();
            _horizontalHeader.minLeftSideBearing = raf.ReadShort();
            _horizontalHeader.minRightSideBearing = raf.ReadShort();
            _horizontalHeader.xMaxExtent = raf.ReadShort();
            _horizontalHeader.caretSlopeRise = raf.ReadShort();
            _horizontalHeader.caretSlopeRun = raf.ReadShort();
            // Skips caretOffset, four reserved fields and metricDataFormat to reach
            // numberOfHMetrics.
            raf.SkipBytes(12);
            _horizontalHeader.numberOfHMetrics = raf.ReadUnsignedShort();

            _tables.TryGetValue("OS/2", out table_location);
            if (table_location != null)
            {
                raf.Seek(table_location[0]);
                // The OS/2 version decides which trailing fields are read: code page ranges need
                // version 1 or more, and sCapHeight needs version 2 or more.
                int version = raf.ReadUnsignedShort();
                _windowsMetrics.xAvgCharWidth = raf.ReadShort();
                _windowsMetrics.usWeightClass = raf.ReadUnsignedShort();
                _windowsMetrics.usWidthClass = raf.ReadUnsignedShort();
                _windowsMetrics.fsType = raf.ReadShort();
                _windowsMetrics.ySubscriptXSize = raf.ReadShort();
                _windowsMetrics.ySubscriptYSize = raf.ReadShort();
                _windowsMetrics.ySubscriptXOffset = raf.ReadShort();
                _windowsMetrics.ySubscriptYOffset = raf.ReadShort();
                _windowsMetrics.ySuperscriptXSize = raf.ReadShort();
                _windowsMetrics.ySuperscriptYSize = raf.ReadShort();
                _windowsMetrics.ySuperscriptXOffset = raf.ReadShort();
                _windowsMetrics.ySuperscriptYOffset = raf.ReadShort();
                _windowsMetrics.yStrikeoutSize = raf.ReadShort();
                _windowsMetrics.yStrikeoutPosition = raf.ReadShort();
                _windowsMetrics.sFamilyClass = raf.ReadShort();
                raf.ReadFully(_windowsMetrics.panose);
                // Skips the four 32-bit Unicode range fields between panose and the vendor ID.
                raf.SkipBytes(16);
                raf.ReadFully(_windowsMetrics.achVendID);
                _windowsMetrics.fsSelection = raf.ReadUnsignedShort();
                _windowsMetrics.usFirstCharIndex = raf.ReadUnsignedShort();
                _windowsMetrics.usLastCharIndex = raf.ReadUnsignedShort();
                _windowsMetrics.sTypoAscender = raf.ReadShort();
                _windowsMetrics.sTypoDescender = raf.ReadShort();
                // A positive typo descender is stored negated, so this field always ends up zero
                // or below.
                if (_windowsMetrics.sTypoDescender > 0)
                    _windowsMetrics.sTypoDescender = (short)-_windowsMetrics.sTypoDescender;
                _windowsMetrics.sTypoLineGap = raf.ReadShort();
                _windowsMetrics.usWinAscent = raf.ReadUnsignedShort();
                _windowsMetrics.usWinDescent = raf.ReadUnsignedShort();
                _windowsMetrics.ulCodePageRange1 = 0;
                _windowsMetrics.ulCodePageRange2 = 0;
                if (version > 0)
                {
                    _windowsMetrics.ulCodePageRange1 = raf.ReadInt();
                    _windowsMetrics.ulCodePageRange2 = raf.ReadInt();
                }
                // Tables older than version 2 have no cap height, so it falls back to 70 percent
                // of the em, 1433 units at 2048 units per em.
                if (version > 1)
                {
                    // Skips sxHeight, which precedes sCapHeight.
                    raf.SkipBytes(2);
                    _windowsMetrics.sCapHeight = raf.ReadShort();
                }
                else
                    _windowsMetrics.sCapHeight = (int)(0.7 * _fontHeader.unitsPerEm);
            }
            else
            {
                // Without OS/2, weight and width classes are chosen from the whole macStyle value:
                // 0 gives 700/5, 5 gives 400/3, 6 gives 400/7, and anything else 400/5. The other
                // style fields are zeroed or scaled from hhea.
                if (_fontHeader.macStyle == 0)
                {
                    _windowsMetrics.usWeightClass = 700;
                    _windowsMetrics.usWidthClass = 5;
                }
                else if (_fontHeader.macStyle == 5)
                {
                    _windowsMetrics.usWeightClass = 400;
                    _windowsMetrics.usWidthClass = 3;

                }
                else if (_fontHeader.macStyle == 6)
                {
                    _windowsMetrics.usWeightClass = 400;
                    _windowsMetrics.usWidthClass = 7;
                }
                else
                {
                    _windowsMetrics.usWeightClass = 400;
                    _windowsMetrics.usWidthClass = 5;
                }

                _windowsMetrics.fsType = 0;
                _windowsMetrics.ySubscriptYSize = 0;
                _windowsMetrics.ySubscriptYOffset = 0;
                _windowsMetrics.ySuperscriptYSize = 0;
                _windowsMetrics.ySuperscriptYOffset = 0;
                _windowsMetrics.yStrikeoutSize = 0;
                _windowsMetrics.yStrikeoutPosition = 0;
                // The typo ascender is 79 percent of the hhea ascender, and the typo descender is
                // 93 percent of the descender magnitude, negated; with Ascender 1000 and Descender
                // -200 they become 790 and -186.
                _windowsMetrics.sTypoAscender = (short)(_horizontalHeader.Ascender - 0.21 * _horizontalHeader.Ascender);
                _windowsMetrics.sTypoDescender = (short)(-(Math.Abs(_horizontalHeader.Descender) - Math.Abs(_horizontalHeader.Descender) * 0.07));
                // The line gap is doubled, and the Windows ascent and descent copy hhea unchanged,
                // so usWinDescent keeps the hhea sign.
                _windowsMetrics.sTypoLineGap = (short)(_horizontalHeader.LineGap * 2);
                _windowsMetrics.usWinAscent = _horizontalHeader.Ascender;
                _windowsMetrics.usWinDescent = _horizontalHeader.Descender;
                _windowsMetrics.ulCodePageRange1 = 0;
                _windowsMetrics.ulCodePageRange2 = 0;
                _windowsMetrics.sCapHeight = (int)(0.7 * _fontHeader.unitsPerEm);
            }

            _tables.TryGetValue("post", out table_location);
            // Without post, the angle comes from the caret slope, so an upright caret (rise 1, run
            // 0) gives 0 degrees. Underline values and fixed pitch then keep their defaults of 0
            // and false.
            if (table_location == null)
                _italicAngle = -Math.Atan2(_horizontalHeader.caretSlopeRun, _horizontalHeader.caretSlopeRise) * 180 / Math.PI;
            else
            {
                raf.Seek(table_location[0] + 4);
                // italicAngle is a 16.16 fixed value: the signed high half plus the low half over
                // 65536, so -12 and 32768 give -11.5 degrees.
                short mantissa = raf.ReadShort();
                int fraction = raf.ReadUnsignedShort();
                _italicAngle = mantissa + fraction / 65536.0;
                _underlinePosition = raf.ReadShort();
                _underlineThickness = raf.ReadShort();
                // isFixedPitch is a 32-bit field, and any nonzero value counts as fixed pitch.
                _isFixedPitch = raf.ReadInt() != 0;
            }

            _tables.TryGetValue("maxp", out table_location);
            if (table_location == null)
                _maxGlyphId = 65536;
            else
            {
                // Offset 4 skips the maxp version to reach numGlyphs.
                raf.Seek(table_location[0] + 4);
                _maxGlyphId = raf.ReadUnsignedShort();
            }
        }

        /// <summary>
        /// Gets glyph widths from file
        /// </summary>
        /// <param name="raf">File</param>
        /// <returns>Array of glyph widths</returns>
        private int[] GetGlyphWidths(RandomAccessFileOrArray raf)
        {
            int[] table_location;
            _tables.TryGetValue("hmtx", out table_location);
            raf.Seek(table_location[0]);

            // Only numberOfHMetrics entries are read; GetGlyphWidth gives any higher glyph the
            // last width.
            int[] widths = new int[_horizontalHeader.numberOfHMetrics];
            for (int k = 0; k < _horizontalHeader.numberOfHMetrics; ++k)
            {
                // Advances are scaled to thousandths of an em with integer truncation, so 1229
                // units at 2048 units per em become 600. The left side bearing is read to move on
                // to the next 4-byte entry.
                widths[k] = (raf.ReadUnsignedShort() * 1000) / _fontHeader.unitsPerEm;
                short lsb = (short)((raf.ReadShort() * 1000) / _fontHeader.unitsPerEm);
            }
            return widths;
        }

        /// <summary>
        /// Fills character maps(4, 6, 10, 12) from file.
        /// </summary>
        /// <param name="raf">File</param>
        private void FillCMaps(RandomAccessFileOrArray raf)
        {
            // Widths are read first because every subtable reader stores each code's width next to
            // its glyph index.
            int[] glyphWidths = GetGlyphWidths(raf);

            int[] table_location;
            _tables.TryGetValue("cmap", out table_location);
            // Subtable offsets in the records are relative to this table start; the 2 skipped
            // bytes are the cmap version.
            raf.Seek(table_location[0]);
            raf.SkipBytes(2);
            int numTables = raf.ReadUnsignedShort();
            // _isSymbolic is reset and then set during the record scan, before any subtable is
            // decoded, because ReadFormat4 reads it to fold symbol codes.
            _isSymbolic = false;
            int map10 = 0;
            int map31 = 0;
            int mapx = 0;
            // A zero offset counts as no matching record; when a platform/encoding pair repeats,
            // the last record's offset is kept.
            int map30 = 0;

            for (int k = 0; k < numTables; ++k)
            {

                int platId = raf.ReadUnsignedShort();
                int platSpecId = raf.ReadUnsignedShort();
                int offset = raf.ReadInt();
                if (platId == 3 && platSpecId == 0)
                {
                    _isSymbolic = true;
                    mapx = offset;
                }                
                else if (platId == 3 && platSpecId == 1)
                {
                    map31 = offset;
                }
                else if (platId == 3 && platSpecId == 10)
                {
                    map30 = offset;
                }
                if (platId == 1 && platSpecId == 0)
                {
                    map10 = offset;
                }
            }
            // Platform 1/encoding 0 accepts formats 0, 4 and 6; other formats leave _cmap10 null.
            if (map10 > 0)
            {
                raf.Seek(table_location[0] + map10);
                int format = raf.ReadUnsignedShort();
                switch (format)
                {
                    case 0:
                        _cmap10 = ReadFormat0(glyphWidths, raf);
                        break;
                    case 4:
                        _cmap10 = ReadFormat4(glyphWidths, raf);
                        break;
                    case 6:
                        _cmap10 = ReadFormat6(glyphWidths, raf);
                        break;
                }
            }
            // Platform 3/encoding 1 is decoded only in format 4.
            if (map31 > 0)
            {
                raf.Seek(table_location[0] + map31);
                int format = raf.ReadUnsignedShort();
                if (format == 4)
                {
                    _cmap31 = ReadFormat4(glyphWidths, raf);
                }
            }
            // Decoded after the platform 1 map, so in a symbolic font a format 4 symbol subtable
            // replaces whatever _cmap10 held.
            if (mapx > 0)
            {
                raf.Seek(table_location[0] + mapx);
                int format = raf.ReadUnsignedShort();
                if (format == 4)
                {
                    _cmap10 = ReadFormat4(glyphWidths, raf);
                }
            }
            // Platform 3/encoding 10 is the only map read in format 12, so it alone can hold codes
            // above 0xFFFF.
            if (map30 > 0)
            {
                raf.Seek(table_location[0] + map30);
                int format = raf.ReadUnsignedShort();
                switch (format)
                {
                    case 0:
                        _cmapExt = ReadFormat0(glyphWidths, raf);
                        break;
                    case 4:
                        _cmapExt = ReadFormat4(glyphWidths, raf);
                        break;
                    case 6:
                        _cmapExt = ReadFormat6(glyphWidths, raf);
                        break;
                    case 12:
                        _cmapExt = ReadFormat12(glyphWidths, raf);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads kerning information
        /// </summary>
        /// <param name="raf">File</param>
        private void FillKerning(RandomAccessFileOrArray raf)
        {
            int[] table_location;      
            _tables.TryGetValue("kern", out table_location);
            // Without a kern table, the existing pairs are left as they are; with one, they are
            // cleared and rebuilt.
            if (table_location == null)
                return;

            _kerning.Clear();
            // Skips the table version to read the subtable count; subtable headers start at offset
            // 4.
            raf.Seek(table_location[0] + 2);
            int numTables = raf.ReadUnsignedShort();
            int tableOfssetLocation = table_location[0] + 4;
            int kernOffset = 0;
            for (int k = 0; k < numTables; ++k)
            {
                // kernOffset is the length read from the previous subtable header, zero on the
                // first pass, so each pass moves on to the next subtable.
                tableOfssetLocation += kernOffset;
                raf.Seek(tableOfssetLocation);
                // Skips the subtable version; the length and coverage follow.
                raf.SkipBytes(2);
                kernOffset = raf.ReadUnsignedShort();
                int coverage = raf.ReadUnsignedShort();
                // Ignoring bit 3, the coverage must equal exactly 1: horizontal, not minimum
                // values, not cross-stream, and format 0 in the high byte. All other subtables are
                // skipped.
                if ((coverage & 0xfff7) == 0x0001)
                {
                    int nPairs = raf.ReadUnsignedShort();
                    // Skips searchRange, entrySelector and rangeShift.
                    raf.SkipBytes(6);
                    for (int j = 0; j < nPairs; ++j)
                    {
                        // The left and right glyph indexes are read as one 32-bit value, which
                        // equals (left << 16) + right, the key GetKerning builds; left 36 and
                        // right 57 give 2359353.
                        int pair = raf.ReadInt();
                        // Values are scaled to thousandths of an em, truncating toward zero, so
                        // -100 at 2048 units per em becomes -48.
                        int val = (raf.ReadShort() * 1000) / _fontHeader.unitsPerEm;
                        _kerning[pair] = val;
                    }
                }
            }
        }

        /// <summary>
        /// Reads glyph bounding boxes from file.
        /// </summary>
        /// <param name="raf">File</param>
        private void FillBBox(RandomAccessFileOrArray raf)
        {
            int[] table_location;
            _tables.TryGetValue("head", out table_location);
            // A head table is present here because Preload, through FillMetrics, throws when it is
            // missing.
            raf.Seek(table_location[0] + HEAD_LOCA_FORMAT_OFFSET);
            bool locaShortTable = raf.ReadUnsignedShort() == 0;

            _tables.TryGetValue("loca", out table_location);
            if (table_location == null)
                return;
            raf.Seek(table_location[0]);

            int[] locaTable;
            if (locaShortTable)
            {
                // The short form stores offsets divided by 2, hence the doubling below. The entry
                // count comes from the table length and is clamped to what the file could hold.
                int entries = table_location[1] / 2;
                if (entries < 0)
                    entries = 0;
                if (entries > raf.Length / 2)
                    entries = raf.Length / 2;
                locaTable = new int[entries];
                for (int k = 0; k < entries; ++k)
                    locaTable[k] = raf.ReadUnsignedShort() * 2;
            }
            else
            {
                // The long form stores full 32-bit offsets, four bytes each.
                int entries = table_location[1] / 4;
                if (entries < 0)
                    entries = 0;
                if (entries > raf.Length / 4)
                    entries = raf.Length / 4;
                locaTable = new int[entries];
                for (int k = 0; k < entries; ++k)
                    locaTable[k] = raf.ReadInt();
            }
            _tables.TryGetValue("glyf", out table_location);
            if (table_location == null || locaTable.Length == 0)
                return;
            int tableGlyphOffset = table_location[0];
            // loca has one more entry than there are glyphs, the last marking the end of the final
            // glyph, so a 10-byte short loca yields 5 offsets and 4 boxes.
            _bboxes = new int[locaTable.Length - 1][];
            for (int glyph = 0; glyph < locaTable.Length - 1; ++glyph)
            {
                int start = locaTable[glyph];
                // Equal consecutive offsets mean the glyph has no outline data, and its entry
                // stays null.
                if (start != locaTable[glyph + 1])
                {
                    // The + 2 skips numberOfContours; xMin, yMin, xMax and yMax follow, each
                    // scaled to thousandths of an em.
                    raf.Seek(tableGlyphOffset + start + 2);
                    _bboxes[glyph] = new int[]{
                            (raf.ReadShort() * 1000) / _fontHeader.unitsPerEm,
                            (raf.ReadShort() * 1000) / _fontHeader.unitsPerEm,
                            (raf.ReadShort() * 1000) / _fontHeader.unitsPerEm,
                            (raf.ReadShort() * 1000) / _fontHeader.unitsPerEm};
                }
            }
        }

        /// <summary>
        /// Preloads font metrics from file.
        /// </summary>
        /// <param name="raf">File</param>
        private void Preload(RandomAccessFileOrArray raf)
        {
            // The data must start with one of the two accepted version values, or IOException is
            // thrown. The reader must already be at the start of a table directory, which
            // LoadCollection arranges by seeking.
            int ttcfTag = raf.ReadInt();
            if (ttcfTag != 0x00010000 && ttcfTag != 0x4F54544F)
                throw new System.IO.IOException();
            int numTables = raf.ReadUnsignedShort();
            // Skips searchRange, entrySelector and rangeShift.
            raf.SkipBytes(6);
            for (int k = 0; k < numTables; ++k)
            {
                string tag = ReadStandardString(raf, 4);
                // Each 16-byte record holds tag, checksum, offset and length. The checksum is
                // skipped, and a repeated tag keeps the last record.
                raf.SkipBytes(4);
                int[] table_location = new int[2];
                table_location[0] = raf.ReadInt();
                table_location[1] = raf.ReadInt();
                _tables[tag] = table_location;
            }

            string[] names = ReadNames(raf);
            if (names != null)
            {
                // The family prefers name ID 1 and falls back to ID 16; the PostScript name
                // prefers ID 6 and falls back to the family. Both replace the constructor's
                // default whenever a name table exists, even with null results.
                _fontFamily = !string.IsNullOrEmpty(names[1]) ? names[1] : names[16];
                _postscriptName = !string.IsNullOrEmpty(names[6]) ? names[6] : _fontFamily;
            }

            // hmtx and cmap are read only later, by FillCMaps, but are required here, so a font
            // missing them is rejected at construction instead of during FillCMaps.
            if (!_tables.ContainsKey("hmtx"))
                throw new System.IO.IOException();
            if (!_tables.ContainsKey("cmap"))
                throw new System.IO.IOException();
            
            // Header and metric tables are read on every load; cmaps, kerning and boxes wait for
            // the caller, so the font starts as not fully loaded.
            FillMetrics(raf);
            _isFullyLoaded = false;
        }
        
        /// <summary>
        /// Gets a characters metric
        /// </summary>
        /// <param name="c">Character code</param>
        /// <returns>Metric for this char, may be - literal, or referal to the glyph</returns>
        public override int[] GetMetrics(int c)
        {
            // Returns the stored {glyph index, width} array or null. After a fast load with no
            // EnsureFullLoad, all maps are null and every lookup returns null.
            if (_cmapExt != null)
            {
                int[] metrics;
                _cmapExt.TryGetValue(c, out metrics);
                // When a platform 3/encoding 10 map exists, it alone decides; a missing code
                // returns null without trying the other maps.
                return metrics;
            }
                
            Dictionary<int, int[]> cmap = null;
            // Symbolic fonts use _cmap10 and others use _cmap31, with no fallback between them.
            if (_isSymbolic)
                cmap = _cmap10;
            else
                cmap = _cmap31;
            if (cmap == null)
                return null;

            int[] ret;
            if (_isSymbolic)
            {
                // Only codes 0x00 to 0xFF and 0xF000 to 0xF0FF are accepted, both looked up by
                // their low byte, so 0x41 and 0xF041 give the same glyph.
                if ((c & 0xffffff00) == 0 || (c & 0xffffff00) == 0xF000)
                {
                    cmap.TryGetValue(c & 0xff, out ret);
                    return ret;
                }
                else
                    return null;
            }
            if (!cmap.TryGetValue(c, out ret))
                return null;
            return ret;
        }

        /// <summary>
        /// Returns a table of glyph code to unicode mapping 
        /// </summary>
        /// <returns>Table of glyph codes to character codes</returns>
        public override IntHashtable GetGlyphToCharMap()
        {
            IntHashtable cmap = new IntHashtable();
            Dictionary<int, int[]> cm = null;
            // Chooses the same map GetMetrics would use, so the reverse table agrees with forward
            // lookups.
            if (_cmapExt != null)
                cm = _cmapExt;
            else if (_isSymbolic)
                cm = _cmap10;
            else
                cm = _cmap31;

            if (cm == null)
                return cmap;

            foreach (var e in cm)
            {
                // When several codes share a glyph, only one survives: whichever the dictionary
                // enumerates last. Keys folded by ReadFormat4 appear in their low-byte form.
                cmap[e.Value[0]] = e.Key;
            }
            return cmap;
        }

        /// <summary>
        /// Gets the width from the font according to the Unicode char <CODE>c</CODE>.
        /// </summary>
        /// <param name="c">The unicode character</param>
        /// <returns>The width of the character</returns>
        public override int GetWidth(int c)
        {
            // Widths are in thousandths of an em; unmapped characters, and any character before
            // the cmaps are loaded, measure 0.
            int[] metric = GetMetrics(c);
            if (metric == null)
                return 0;
            return metric[1];
        }

        /// <summary>
        /// Gets a character bounding box
        /// </summary>
        /// <param name="c">Character code</param>
        /// <returns>Array of bounding box {left, top, right, bottom} or null</returns>
        public int[] GetCharBBox(int c)
        {
            if (_bboxes == null)
                return null;
            int[] metrics = GetMetrics(c);
            // Returns null when boxes were never read, the character has no glyph, or the glyph
            // index falls outside the box array; a glyph with no outline also yields null.
            if (metrics == null || metrics[0] < 0 || metrics[0] >= _bboxes.Length)
                return null;
            return _bboxes[metrics[0]];
        }

        /// <summary>
        /// Gets the kerning between two glyphs
        /// </summary>
        /// <param name="char1">First glyph</param>
        /// <param name="char2">Second glyph</param>
        /// <returns>Kerning or 0 no kerning information is present</returns>
        public override int GetKerning(int char1, int char2)
        {
            // Characters are converted to glyph indexes first because kern pairs are stored by
            // glyph; if either character has no glyph, the result is 0.
            int[] metrics = GetMetrics(char1);
            if (metrics == null)
                return 0;
            int c1 = metrics[0];
            metrics = GetMetrics(char2);
            if (metrics == null)
                return 0;
            int c2 = metrics[0];
            // The key is built the same way FillKerning stores it.
            return _kerning[(c1 << 16) + c2];
        }

        // synchronizes
        private Object _ensureFullLoadLocker = new Object();
        /// <summary>
        /// Ensures that the font is fully loaded with all necessary information
        /// </summary>
        public override void EnsureFullLoad()
        {
            // The lock makes concurrent callers wait, so only the first reads the tables and the
            // rest return on the _isFullyLoaded check.
            lock (_ensureFullLoadLocker)
            {
                if (_isFullyLoaded)
                    return;

                RandomAccessFileOrArray raf;

                // Fonts loaded from a stream or byte array reparse their kept bytes; file fonts
                // reopen the file named by _fontUri.
                if (_fontStream != null)
                    raf = new RandomAccessFileOrArray(_fontStream);
                else
                    raf = new RandomAccessFileOrArray(_fontUri.OriginalString, false);

                try
                {
                    // Seeks to this font's directory, which matters for collection members; the
                    // fill methods then seek to the table offsets held in _tables.
                    raf.Seek(_directoryOffset);
                    FillCMaps(raf);
                    FillKerning(raf);
                    FillBBox(raf);

                    // Set only after all three steps succeed. If one throws, the flag stays false
                    // and the next call tries again, while the finally block still closes the
                    // reader.
                    _isFullyLoaded = true;
                }
                finally
                {
                    raf.Close();
                    raf = null;
                }
            }

        }

        /// <summary>
        /// Gets whole font stream
        /// </summary>
        /// <returns>Font stream bytes</returns>
        public override byte[] GetFontStream()
        {
            // Returns the kept array itself, not a copy.
            if (_fontStream != null)
                return _fontStream;

            // For file fonts, the whole file is read on every call, including every member of a
            // collection file.
            RandomAccessFileOrArray raf = 
                new RandomAccessFileOrArray(_fontUri.OriginalString, true);
            try
            {
                byte[] fontBytes = new byte[raf.Length];
                raf.ReadFully(fontBytes);
                return fontBytes;
            }
            finally
            {
                raf.Close();
                raf = null;
            }
        }

        /// <summary>
        /// Constructs private font instance
        /// </summary>
        /// <param name="raf">Font file</param>
        private PrivateFont(RandomAccessFileOrArray raf, string defaultFontFamily = null)
        {
            // The default family serves as both names only until Preload finds a name table, which
            // then overrides it.
            _fontFamily = defaultFontFamily;
            _postscriptName = defaultFontFamily;
            _tables = new Dictionary<string, int[]>();
            _fontHeader = new FontFontHeader();
            _horizontalHeader = new FontHorizontalHeader();
            _windowsMetrics = new FontWindowsMetrics();
            _cmap10 = null;
            _cmap31 = null;
            _cmapExt = null;
            _kerning = new IntHashtable();
            _bboxes = null;
            _fontStream = null;
            _isFullyLoaded = false;
            _fontUri = null;
            // Everything must be initialized before Preload, which fills _tables and the header
            // objects; the reader must be positioned at a table directory.
            _directoryOffset = 0;
            Preload(raf);
        }

        /// <summary>
        /// Loads font by file path
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <param name="fastLoad">True to load without rest of font metrics</param>
        /// <param name="isUser">False if the font is system-wide font</param>
        /// <returns>PrivateFont instance</returns>
        public static PrivateFont Load(string fileName, 
            bool fastLoad, bool isUser, 
            string defaultFontFamily = null)
        {
            
            // With fastLoad, only header metrics are read now, and the rest waits for
            // EnsureFullLoad, which reopens the file through _fontUri.
            RandomAccessFileOrArray raf = new RandomAccessFileOrArray(fileName, !fastLoad);
            try
            {
                PrivateFont f = new PrivateFont(raf, defaultFontFamily);
                // Set after construction because Preload does not read it; new Uri needs an
                // absolute path here, and a relative one makes the constructor throw.
                f._fontUri = new Uri(fileName);
                f._isUser = isUser;
                if (!fastLoad)
                {
                    f.FillCMaps(raf);
                    f.FillKerning(raf);
                    f.FillBBox(raf);
                    f._isFullyLoaded = true;
                }
                return f;
            }
            finally
            {
                // The reader is closed on success and failure alike, so the returned font holds no
                // open file.
                raf.Close();
                raf = null;
            }
        }

        /// <summary>
        /// Loads font from stream
        /// </summary>
        /// <param name="stream">System stream</param>
        /// <returns>PrivateFont instance</returns>
        public static PrivateFont Load(System.IO.Stream stream, string defaultFontFamily = null)
        {
            RandomAccessFileOrArray raf = new RandomAccessFileOrArray(stream);
            try
            {
                PrivateFont f = new PrivateFont(raf, defaultFontFamily);
                // Stream fonts are always fully parsed here; this overload has no fast path.
                f.FillCMaps(raf);
                f.FillKerning(raf);
                f.FillBBox(raf);
                f._isFullyLoaded = true;
                // After parsing, the reader is reopened and its whole content is copied into a new
                // array, so later reloads and GetFontStream no longer touch the caller's stream.
                f._fontStream = new byte[raf.Length];
                raf.ReOpen();
                raf.ReadFully(f._fontStream);
                return f;
            }
            finally
            {
                raf.Close();
                raf = null;
            }
        }

        /// <summary>
        /// Loads font from bytes in memory array
        /// </summary>
        /// <param name="stream">Font bytes</param>
        /// <param name="fastLoad">True to load without rest of font metrics</param>
        /// <returns>PrivateFont instance</returns>
        public static PrivateFont Load(byte[] stream, bool fastLoad, string defaultFontFamily = null)
        {
            RandomAccessFileOrArray raf = new RandomAccessFileOrArray(stream);
            try
            {
                PrivateFont f = new PrivateFont(raf, defaultFontFamily);
                // The caller's array is kept by reference, not copied; changing it afterwards
                // changes what EnsureFullLoad parses and what GetFontStream returns.
                f._fontStream = stream;                
                if (!fastLoad)
                {
                    f.FillCMaps(raf);
                    f.FillKerning(raf);
                    f.FillBBox(raf);
                    f._isFullyLoaded = true;
                }
                return f;
            }
            finally
            {
                raf.Close();
                raf = null;
            }
        }

        /// <summary>
        /// Enumerates collection file, returning all fonts one by one 
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <param name="fastLoad">True to load without rest of font metrics</param>
        /// <param name="isUser">False if the font is system-wide font</param>
        /// <returns>PrivateFont instances</returns>
        public static IEnumerable<PrivateFont> LoadCollection(string fileName, 
            bool fastLoad, bool isUser, string defaultFontFamily = null)
        {
            // As an iterator, this method reads nothing until enumeration starts. The file stays
            // open across yields, and the finally block closes it when enumeration ends or the
            // enumerator is disposed.
            RandomAccessFileOrArray raf = 
                new RandomAccessFileOrArray(fileName, !fastLoad);
            try
            {
                // The collection tag is compared case-insensitively, and a non-collection file
                // yields no fonts instead of throwing.
                if (!ReadStandardString(raf, 4).ToLower().Equals("ttcf"))
                    yield break;
                // Skips the collection version.
                raf.SkipBytes(4);
                int numDirs = raf.ReadInt();
                // Rejects a directory count that is zero, negative, or larger than the number of
                // four-byte offsets the rest of the file could hold.
                if (numDirs <= 0 || numDirs > (raf.Length - 12) / 4)
                    yield break;
                int[] dirOffsets = new int[numDirs];
                for (int dirIdx = 0; dirIdx < numDirs; ++dirIdx)
                    dirOffsets[dirIdx] = raf.ReadInt();

                for (int dirIdx = 0; dirIdx < numDirs; ++dirIdx)
                {
                    raf.Seek(dirOffsets[dirIdx]);

                    // A default family gets the member index appended, so "Fallback" becomes
                    // "Fallback0", "Fallback1" and so on.
                    PrivateFont f = new PrivateFont(raf,
                        !string.IsNullOrEmpty(defaultFontFamily) ? (defaultFontFamily + dirIdx) : null);
                    f._fontUri = new Uri(fileName);
                    // Kept so that EnsureFullLoad can find this member's directory after reopening
                    // the file.
                    f._directoryOffset = dirOffsets[dirIdx];
                    f._isUser = isUser;
                    if (!fastLoad)
                    {
                        // Preload moved the reader past the directory, so it is sent back to the
                        // directory start before filling.
                        raf.Seek(dirOffsets[dirIdx]);
                        f.FillCMaps(raf);
                        f.FillKerning(raf);
                        f.FillBBox(raf);
                        f._isFullyLoaded = true;
                    }
                    yield return f;
                }
            }
            finally
            {
                raf.Close();
                raf = null;
            }
        }
    }
}
