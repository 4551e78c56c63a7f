/*
 * Builds a record whose content is made once from the text length and flags. It writes ten zero
 * bytes, the length, the flags and four zero bytes, passing offsets 0, 10, 12 and 14 to
 * ByteWriter.
 */
using System.IO;

namespace RecordData
{
    internal class StreamRecord : RecordReader
    {
        private static FontStyle2 textObjectFont;
        private ushort flags;
        private ushort textLength;
        /// <summary>
        /// Cached after the first build, so later calls to SetFlags or SetTextLength do not change
        /// the written bytes.
        /// </summary>
        private byte[] rawData;

        public void SetFlags(ushort value)
        {
            flags = value;
        }

        public void SetTextLength(ushort value)
        {
            textLength = value;
        }

        /// <summary>
        /// Returns count unchanged and ignores both key arrays.
        /// </summary>
        protected override int ResolveCount(object[] keys, object[] sortedKeys, int count)
        {
            return count;
        }

        protected override int GetSize()
        {
            // Uses the base class's raw array when it has one. Otherwise it builds the content
            // here and reports that length.
            if (GetRawArray() == null)
            {
                InitRawData();
                return rawData.Length;
            }
            return GetRawArray().Length;
        }

        protected override void WriteContent(BinaryWriter writer)
        {
            InitRawData();
            writer.Write(rawData);
        }

        private void InitRawData()
        {
            if (rawData != null)
                return;
            ByteWriter stream = new ByteWriter();
            stream.Write(new byte[10], 0);
            stream.WriteUInt16(textLength, 10);
            stream.WriteUInt16(flags, 12);
            stream.Write(new byte[4], 14);

            rawData = stream.ToArray();
        }

        /// <summary>
        /// The font is looked up once for the whole type, not once per instance.
        /// </summary>
        static StreamRecord()
        {
            textObjectFont = FontLookup.Get("TXO");
        }
    }

}
