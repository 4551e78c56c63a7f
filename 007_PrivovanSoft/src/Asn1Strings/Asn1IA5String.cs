/*
 * Holds one ASN.1 IA5String value as text and writes it in DER form. An instance is built from a
 * string or from ASCII bytes, or is taken from a tagged object. It is written under tag 22 as its
 * ASCII bytes, and two instances are equal only when their text matches exactly.
 */
using System;

namespace Asn1Strings {

    internal class Asn1IA5String :
	    DerStringBase
    {
	    private readonly string str;

	    public Asn1IA5String(
		    byte[] str)
		    : this(AsciiStrings.FromAsciiByteArray(str))
	    {
	    }

	    public Asn1IA5String(
		    string str)
	    {
		    // The byte-array constructor chains to this one, so the text it converts from bytes
		    // passes this null check as well.
		    if (str == null)
			    throw new ArgumentNullException(Strings.Decode("cwB0AHIA"));

		    this.str = str;
	    }

	    static Asn1IA5String()
	    {
	    }

	    public static Asn1IA5String GetInstance(object obj)
	    {
		    // Null comes back as null, and an instance of this type is returned unchanged; any
		    // other object throws, with its type name added to the message.
		    if (obj == null || obj is Asn1IA5String)
		    {
			    return (Asn1IA5String)obj;
		    }
		    throw new ArgumentException(Strings.Decode("") + obj.GetType().Name);
	    }

	    public static Asn1IA5String FromTagged(
		    Asn1TaggedObject obj,
		    bool isExplicit)
	    {
		    Asn1Object asn1Object = obj.GetObject();
		    // With explicit tagging, or when the inner object already is this type, the inner
		    // object is used as it is. Otherwise the cast treats it as an octet string whose bytes
		    // are the ASCII text, and it throws InvalidCastException if it is not one.
		    if (isExplicit || asn1Object is Asn1IA5String)
		    {
			    return GetInstance(asn1Object);
		    }
		    return new Asn1IA5String(((Asn1OctetString)asn1Object).GetOctets());
	    }

	    public override string GetString()
	    {
		    return str;
	    }

	    public byte[] GetOctets2()
	    {
		    return AsciiStrings.ToAsciiByteArray(str);
	    }

	    internal override void Encode(
		    DerOutputStream derOut)
	    {
		    // 22 is the ASN.1 universal tag number for IA5String.
		    derOut.WriteEncoded(22, GetOctets2());
	    }

	    protected override bool Asn1Equals(
		    Asn1Object asn1Object)
	    {
		    Asn1IA5String other = asn1Object as Asn1IA5String;

		    if (other == null)
			    return false;

		    // string.Equals compares ordinally, so "abc" and "ABC" are not equal.
		    return this.str.Equals(other.str);
	    }
    }

}
