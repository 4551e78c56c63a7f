/*
 * Holds a non-null string for an encodable value, built either directly from a string or from
 * bytes passed through ByteStringConverter.cii. When encoded, the string is turned back into bytes
 * by ByteStringConverter.KwW0E8DZr and passed to the writer. Two instances are equal when their
 * stored strings are equal.
 */
using System;

namespace Asn1Types
{
    internal class DerGeneralString : EncodableBase
    {
        private readonly string value;

        public DerGeneralString(byte[] str)
            : this(ByteStringConverter.cii(str))
        {
        }

        public DerGeneralString(string str)
        {
            if (str == null)
                throw new System.ArgumentNullException(StringDecoder.agi("cwB0AHIA"));
            value = str;
        }

        public static DerGeneralString GetInstance(object obj)
        {
            // A null argument returns null instead of throwing; any other type falls through to
            // the ArgumentException.
            if (obj == null || obj is DerGeneralString)
                return (DerGeneralString)obj;
            throw new System.ArgumentException(StringDecoder.agi("") + obj.GetType().Name);
        }

        public static DerGeneralString GetTagged(TaggedValue tagged, bool isExplicit)
        {
            EncodedValue inner = tagged.H3IvyBHrx();
            // With explicit tagging, or when the inner value already has this type, GetInstance
            // does the cast. Otherwise the inner value is cast to OctetStringValue and a new
            // instance is built from its octets, so any other inner type throws
            // InvalidCastException.
            if (isExplicit || (object)inner is DerGeneralString)
                return DerGeneralString.GetInstance(inner);
            return new DerGeneralString(((OctetStringValue)(object)inner).GetOctets());
        }

        public override string GetString()
        {
            return value;
        }

        public byte[] GetOctets2()
        {
            return ByteStringConverter.KwW0E8DZr(value);
        }

        internal override void Encode(EncodingWriter writer)
        {
            writer.HTTBWZZWC(27, GetOctets2());
        }

        protected override bool Asn1Equals(EncodedValue other)
        {
            DerGeneralString t_bmp = (object)other as DerGeneralString;

            if (t_bmp == null)
                return false;

            // This is an ordinary string comparison, reached only after the type check above.
            return value.Equals(t_bmp.value);
        }
    }
}
