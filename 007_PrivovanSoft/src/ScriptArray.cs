/*
 * Wraps a HashDictionary of signature entries and reads or writes them through Symbol keys.
 * Getters return null when an optional entry is missing, and setters given null remove the entry.
 * The verifier is built lazily from the SubFilter, the Contents bytes and, for PKCS1, certificates
 * parsed with BouncyCastle, then cached in a field. Digests are taken over a ByteRangeStream cut
 * from the writable source by the byte-range array, and CreateWithFormat makes a new dictionary
 * with zero-filled contents and a four-entry byte-range array.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class ScriptArray : DeferredBase
{
    /// <summary>
    /// The wrapped dictionary. GetOrCreateResult returns it, and the node's owner is pointed back
    /// at this wrapper.
    /// </summary>
    private readonly HashDictionary dictionary;

    /// <summary>
    /// Cached verifier. It stays null until GetSigner or BuildSigner runs.
    /// </summary>
    private CmsSignatureVerifier signer;

    private ScriptArray(HashDictionary node)
    {
        // Links the node back to this wrapper, so FromNode can hand out this instance again for
        // the same node instead of making a new one.
        dictionary = node;
        ((TreeNodeBase)dictionary).Owner(this);
    }

    /// <returns>Never null.</returns>
    internal override TreeNodeBase GetOrCreateResult()
    {
        return dictionary;
    }

    /// <returns>Null if not exists.</returns>
    public string ResolveValue()
    {
        // Returns null when the entry is absent or is not a StringValue, because of the as cast.
        StringValue d = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.r9, true, ValueKind.String) as StringValue;
        if (d == null)
        {
            return null;
        }
        return d.ToString();
    }

    /// <param name="value">Can be null.</param>
    public void SignerName(string value)
    {
        if (value == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.r9);
            return;
        }
        ElementExtensions2.AsYhElement(this)[Symbol.r9] = StringValue.FromString(value);
    }

    /// <summary>
    /// Builds the verifier on first use only. Later calls return the cached one, even if entries
    /// such as SubFilter have changed since.
    /// </summary>
    public CmsSignatureVerifier GetSigner()
    {
        if (signer == null)
        {
            BuildSigner();
        }
        return signer;
    }

    public int ContentsLength()
    {
        // The Contents entry is required, and its length is the length of its string value.
        return ((StringValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.z9, ValueKind.String)).GetLength();
    }

    /// <param name="length">Can't be negative.</param>
    public void ContentsLength(int length)
    {
        // Replaces Contents with that many zero bytes in hex format. For example, 4 gives four
        // zero bytes, and a negative count makes Enumerable.Repeat throw.
        ElementExtensions2.AsYhElement(this)[Symbol.z9] = StringValue.FromBytes(Enumerable.Repeat<byte>(0, length).ToArray(), StringFormat.Hex);
    }

    /// <returns><see langword="null"/> if not exists.</returns>
    public DateTimeOffset? SigningTime()
    {
        StringValue d = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.R0, true, ValueKind.String) as StringValue;
        if (d == null)
        {
            return null;
        }
        return d.ToDateTimeOffset();
    }

    /// <param name="value"><see langword="null"/> can be passed.</param>
    public void SigningTime(DateTimeOffset? value)
    {
        if (!value.HasValue)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.R0);
            return;
        }
        ElementExtensions2.AsYhElement(this)[Symbol.R0] = StringValue.FromDate(value.Value);
    }

    public DigestAlgorithm SubFilter()
    {
        // SubFilter is a required name entry. Each known symbol maps to one DigestAlgorithm, and
        // any other name gives Unknown.
        Symbol l = (Symbol)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.uw, ValueKind.Name);
        if (l.Equals(Symbol.LB))
        {
            return DigestAlgorithm.CAdES;
        }
        if (l.Equals(Symbol.i))
        {
            return DigestAlgorithm.PKCS7;
        }
        if (l.Equals(Symbol.w))
        {
            return DigestAlgorithm.PKCS7_SHA1;
        }
        if (l.Equals(Symbol.f))
        {
            return DigestAlgorithm.PKCS1;
        }
        if (l.Equals(Symbol.SB))
        {
            return DigestAlgorithm.RFC3161;
        }
        return DigestAlgorithm.Unknown;
    }

    /// <returns>Null if not exists.</returns>
    public string Reason()
    {
        StringValue d = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.h0, true, ValueKind.String) as StringValue;
        if (d == null)
        {
            return null;
        }
        return d.ToString();
    }

    /// <param name="value">Can be null.</param>
    public void Reason(string value)
    {
        if (value == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.h0);
            return;
        }
        ElementExtensions2.AsYhElement(this)[Symbol.h0] = StringValue.FromString(value);
    }

    /// <returns>Null if not exists.</returns>
    public IList<DictionaryValueReader> Certificates()
    {
        // Unlike the other getters, this reads the dictionary field directly and wraps the array
        // in a list view.
        NodeList2 a = DictionaryChain.GetResolvedValue(dictionary, Symbol.QR, true, ValueKind.Array) as NodeList2;
        if (a == null)
        {
            return null;
        }
        return ScriptArrayView.Wrap(a);
    }

    /// <returns>Null if not exists.</returns>
    public string ContactInfo()
    {
        StringValue d = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.T2, true, ValueKind.String) as StringValue;
        if (d == null)
        {
            return null;
        }
        return d.ToString();
    }

    /// <param name="value">Can be null.</param>
    public void ContactInfo(string value)
    {
        if (value == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.T2);
            return;
        }
        ElementExtensions2.AsYhElement(this)[Symbol.T2] = StringValue.FromString(value);
    }

    /// <returns>Null if not exists.</returns>
    public string Location()
    {
        StringValue d = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.GR, true, ValueKind.String) as StringValue;
        if (d == null)
        {
            return null;
        }
        return d.ToString();
    }

    /// <param name="value">Can be null.</param>
    public void Location(string value)
    {
        if (value == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.GR);
            return;
        }
        ElementExtensions2.AsYhElement(this)[Symbol.GR] = StringValue.FromString(value);
    }

    /// <remarks>Note possibility of infinite loop: constructor, getters, <see cref="signer"/> property.</remarks>
    internal void BuildSigner()
    {
        // Stays null unless the SubFilter is PKCS1, and the verifier is then built without a
        // certificate store.
        IX509Store x509Store = null;
        if (SubFilter() == DigestAlgorithm.PKCS1)
        {
            // The certificate entry may be an array, in which case its first element is used, or a
            // single string.
            VisitableNode cert = DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.t9, ValueKind.Array, ValueKind.String);
            StringValue certStr;
            if (cert is NodeList2 a)
            {
                certStr = (StringValue)ValueHelpers.GetResolvedObject(a, 0, ValueKind.String);
            }
            else
            {
                certStr = (StringValue)cert;
            }
            // All certificates in the string's bytes are parsed and put into a collection store
            // for the verifier.
            var certColl = new X509CertificateParser().ReadCertificates(certStr.GetBytes());
            x509Store = X509StoreFactory.Create(EmbeddedStrings.GetString(-1351755825), new X509CollectionStoreParameters(certColl));
        }
        // SubFilter is resolved a second time here, and the Contents bytes are read as a required
        // string.
        signer = new CmsSignatureVerifier(
            SubFilter(),
            ((StringValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.z9, ValueKind.String)).GetBytes(),
            x509Store);
    }

    internal Stream GetByteRangeStream()
    {
        // With no source from nbv there is nothing to digest, so an empty stream with no ranges is
        // returned.
        if (((ClonableNode)GetOrCreateResult()).ValidateWritable().nbv() == null)
        {
            return new ByteRangeStream(new MemoryStream(Array.Empty<byte>()), 0, Array.Empty<long>());
        }
        List<long> byteRanges = new List<long>();

        var array = (NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.wh, ValueKind.Array);
        // Entries are read as offset/length pairs. [0, 100, 300, 50] gives ranges 0+100 and
        // 300+50, and an odd last entry is skipped.
        for (int i = 1; i < array.Count; i += 2)
        {
            byteRanges.Add((long)((IntegerValue)ValueHelpers.GetResolvedObject(array, i - 1, ValueKind.Number)).GetEmpty());
            byteRanges.Add((long)((IntegerValue)ValueHelpers.GetResolvedObject(array, i, ValueKind.Number)).GetEmpty());
        }

        // creating our own wrapper, to not to include /ByteRange, /Contents and possibly other signatures into digest
        return new ByteRangeStream(
            ((ClonableNode)GetOrCreateResult()).ValidateWritable().nbv().Z(),
            ((ClonableNode)GetOrCreateResult()).ValidateWritable().nbv().jpq(),
            byteRanges.ToArray());
    }

    /// <summary>
    /// Hashes exactly the bytes the byte-range stream exposes, then finishes the digest through
    /// DigestHelper.
    /// </summary>
    public byte[] ComputeSignature(HashAlgorithm algorithm)
    {
        // wrapper stream calculates digests for amounts of bytes we predefined during construction
        return DigestHelper.FinishDigest(DigestHelper.ComputeDigest(GetByteRangeStream(), algorithm));
    }

    public FlagValue CreateDigest()
    {
        // Hands the verifier a delegate rather than a digest, so the byte-range hash is computed
        // with whichever algorithm the verifier asks for.
        return new FlagValue(GetSigner().Verify2(ComputeByteRangeDigest));
    }

    /// <summary>
    /// Creates <see cref="ScriptArray"/> with specified parameters.
    /// </summary>
    /// <param name="node">Can be null or <see cref="HashDictionary"/> of another type.</param>
    /// <returns>Never null.</returns>
    internal static ScriptArray FromNode(HashDictionary node)
    {
        // Returns the wrapper already tied to the node when there is one; otherwise a new
        // ScriptArray is made through the lambda.
        return ElementExtensions2.GetOrCreate<ScriptArray>(
            node,
            () => new ScriptArray(node));
    }

    internal static ScriptArray CreateWithFormat(DigestAlgorithm format, int contentsLength)
    {
        var dic = HashDictionary.CreateDefault();
        dic.GetFrameOrDefault();
        // vT is set to the same symbol for every format.
        dic[Symbol.vT] = Symbol.z;
        // Each format writes its SubFilter symbol. Any format not listed here writes no SubFilter
        // entry.
        switch (format)
        {
            case DigestAlgorithm.CAdES:
                dic[Symbol.uw] = Symbol.LB;
                break;
            case DigestAlgorithm.PKCS7:
                dic[Symbol.uw] = Symbol.i;
                break;
            case DigestAlgorithm.PKCS7_SHA1:
                dic[Symbol.uw] = Symbol.w;
                break;
            case DigestAlgorithm.PKCS1:
                dic[Symbol.uw] = Symbol.f;
                break;
            case DigestAlgorithm.RFC3161:
                // RFC3161 is the only format that also sets the IU entry.
                dic[Symbol.IU] = Symbol.CB;
                dic[Symbol.uw] = Symbol.SB;
                break;
        }
        // Contents starts as contentsLength zero bytes, so ContentsLength reads back the same
        // count.
        dic[Symbol.z9] = StringValue.FromBytes(Enumerable.Repeat<byte>(0, contentsLength).ToArray(), StringFormat.Hex);
        // Four uint.MaxValue numbers fill the byte-range array, which GetByteRangeStream reads as
        // two offset/length pairs.
        dic[Symbol.wh] = NodeList2.FromArray(new NumericValue[]
        {
            NumericValue.FromDouble(uint.MaxValue),
            NumericValue.FromDouble(uint.MaxValue),
            NumericValue.FromDouble(uint.MaxValue),
            NumericValue.FromDouble(uint.MaxValue),
        });
        return FromNode(dic);
    }

    /// <summary>
    /// Passed to Verify2 by CreateDigest, so each call rebuilds the byte-range stream.
    /// </summary>
    private IDigest ComputeByteRangeDigest(HashAlgorithm algorithm)
    {
        return DigestHelper.ComputeDigest(GetByteRangeStream(), algorithm);
    }
}
