/*
 * Describes a binary record as text. It reads the record's bytes and splits the leading 16-bit
 * word into a 12-bit value and a top-bit test. It then reads either a serialized name block or two
 * raw bytes, depending on that bit.
 */
using System.Linq;
using System.Text;

    internal sealed class EncodedTextRecord :
        BinaryBlob
    {
        public EncodedTextRecord(
            int _id,
            System.IO.BinaryReader _p,
            BiffRecord _length,
            Binding2 _lastOffset
        ) : base(
            EncodedTextRecord._recordType,
            _id,
            _p
        )
        {

        }

        public EncodedTextRecord(
            string _baseString
        ) : base(
            EncodedTextRecord._recordType.Name,
            _baseString
        )
        {

        }

        private static ErrorRecord _recordType = PacketRegistry.FindByName("Attachment_annotation_type");

        /// <summary>
        /// Gets the string representation of this object.
        /// </summary>
        public override string Description()
        {
            var _result = new System.Text.StringBuilder();

            var _bytes = Bytes();

            using (var ms = new System.IO.MemoryStream(_bytes))
            using (var p = new System.IO.BinaryReader(ms, new System.Text.UnicodeEncoding()))
            {
                // BinaryReader reads little-endian, so bytes 0x23 0x81 give 0x8123: the low 12
                // bits are 0x123 (291) and the top bit is set, so zero is false and the two-byte
                // branch runs; bits 12 to 14 are not reported.
                var ww = p.ReadUInt16();

                var suffix = (int)(ww & 0xF_FF);

                var zero =
                    0 == (ww & 0x8_000);

                _result.Append("reservedFlags = " + suffix.ToString());
                _result.Append("isZero = " + zero.ToString());

                // Only a clear top bit makes the rest of the bytes parse as a serialized block.
                if (zero)
                {
                    var nameBytes = new SerializableBlock(p).efw;
                    _result.Append("nameBytes = " + nameBytes);
                }
                else
                {
                    var r1 = p.ReadByte();
                    var r2 = p.ReadByte();
                    _result.Append("r1 = " + r1.ToString());
                    _result.Append("r2 = " + r2.ToString());
                }
            }

            return _result.ToString();
        }
    }
