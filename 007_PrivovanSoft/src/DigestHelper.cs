/*
 * Converts between BouncyCastle digest object identifiers, the HashAlgorithm enum and IDigest
 * instances, and hashes streams or byte arrays. The ComputeDigest overloads return a digest that
 * has only been fed data, so callers pass it to FinishDigest to get the hash bytes.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.TeleTrust;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Security;
using System.IO;

internal static class DigestHelper
{
    public static HashAlgorithm ToDigestAlgorithm(DerObjectIdentifier c)
    {
        // The library's algorithm name is compared with six embedded strings in turn; an
        // identifier that matches none of them yields Unknown.
        string algorithmName = DigestUtilities.GetAlgorithmName(c);
        if (algorithmName == EmbeddedStrings.GetString(-1351773012))
            return HashAlgorithm.MD5;
        if (algorithmName == EmbeddedStrings.GetString(-1351782071))
            return HashAlgorithm.SHA1;
        if (algorithmName == EmbeddedStrings.GetString(-1351782019))
            return HashAlgorithm.RIPEMD160;
        if (algorithmName == EmbeddedStrings.GetString(-1351782035))
            return HashAlgorithm.SHA256;
        if (algorithmName == EmbeddedStrings.GetString(-1351781985))
            return HashAlgorithm.SHA384;
        if (algorithmName == EmbeddedStrings.GetString(-1351781999))
            return HashAlgorithm.SHA512;
        return HashAlgorithm.Unknown;
    }

    public static DerObjectIdentifier ToObjectIdentifier(HashAlgorithm algorithm)
    {
        // SHA1 has no case of its own and comes from the default, so Unknown maps to the SHA-1
        // identifier rather than failing.
        switch (algorithm)
        {
            case HashAlgorithm.MD5:
                return PkcsObjectIdentifiers.MD5;
            case HashAlgorithm.RIPEMD160:
                return TeleTrusTObjectIdentifiers.RipeMD160;
            case HashAlgorithm.SHA256:
                return NistObjectIdentifiers.IdSha256;
            case HashAlgorithm.SHA384:
                return NistObjectIdentifiers.IdSha384;
            case HashAlgorithm.SHA512:
                return NistObjectIdentifiers.IdSha512;
            default:
                return OiwObjectIdentifiers.IdSha1;
        }
    }

    public static IDigest CreateDigest(HashAlgorithm algorithm)
    {
        // As with the identifiers, any value not listed, including Unknown, produces a SHA-1
        // digest.
        switch (algorithm)
        {
            case HashAlgorithm.RIPEMD160:
                return (IDigest)new RipeMD160Digest();
            case HashAlgorithm.SHA256:
                return (IDigest)new Sha256Digest();
            case HashAlgorithm.SHA384:
                return (IDigest)new Sha384Digest();
            case HashAlgorithm.SHA512:
                return (IDigest)new Sha512Digest();
            case HashAlgorithm.MD5:
                return (IDigest)new MD5Digest();
            default:
                return (IDigest)new Sha1Digest();
        }
    }

    public static IDigest ComputeDigest(Stream content, HashAlgorithm algorithmOID)
    {
        IDigest digest = CreateDigest(algorithmOID);
        // Reads 8192 bytes at a time from the stream's current position until Read returns 0; the
        // stream is neither rewound nor closed.
        byte[] numArray = new byte[8192];
        int count;
        while ((count = content.Read(numArray, 0, numArray.Length)) > 0)
            digest.BlockUpdate(numArray, 0, count);
        return digest;
    }

    public static IDigest ComputeDigest(byte[] content, HashAlgorithm algorithmOID)
    {
        IDigest digest = CreateDigest(algorithmOID);
        // Hashes the whole array; a null array throws at content.Length.
        digest.BlockUpdate(content, 0, content.Length);
        return digest;
    }

    public static byte[] FinishDigest(IDigest d)
    {
        // The output length comes from the digest, for example 32 bytes for SHA-256; DoFinal
        // writes the hash and resets the digest.
        byte[] output = new byte[d.GetDigestSize()];
        d.DoFinal(output, 0);
        return output;
    }
}
