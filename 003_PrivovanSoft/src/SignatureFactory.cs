/*
 * Adapts a signer and a key to BouncyCastle's ISignatureFactory. The single StreamSigner built in
 * the constructor collects every byte written to its stream in memory. GetResult passes those
 * bytes to the signer together with the key; in forward mode it first sends them through ui.Z with
 * the key's hash algorithm. AlgorithmDetails builds the ASN.1 algorithm identifier from the
 * signer's public key algorithm and the key's hash algorithm, covering EC, DSA and RSA (PKCS#1 or
 * PSS). CreateCalculator returns that same instance on every call, and its buffer is never reset.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using System;
using System.IO;
using System.Linq;

internal sealed class SignatureFactory : ISignatureFactory
{
    /// <summary>
    /// Buffers everything written to Stream in a MemoryStream; nothing is signed until GetResult is
    /// called.
    /// </summary>
    sealed class StreamSigner : IStreamCalculator
    {
        public MemoryStream buffer = new MemoryStream();

        public IJ key;
        public SignerBase signer;
        public bool signForward;

        public Stream Stream => this.buffer;

        public object GetResult()
        {
            // In forward mode the buffered bytes pass through ui.Z twice, and the inner call also
            // takes the key's hash algorithm, before the signer sees them; otherwise the raw
            // buffered bytes are signed directly.
            if (this.signForward)
            {
                byte[] digest = ui.Z(
                    ui.Z(this.buffer.ToArray(), key.ikx()));
                return new SimpleBlockResult(this.signer.Z(digest, key));
            }

            return new SimpleBlockResult(this.signer.Z(this.buffer.ToArray(), key));
        }
    }

    StreamSigner calculator;

    public SignatureFactory(SignerBase signer, IJ key, bool signForward)
    {
        calculator = new StreamSigner() { signer = signer, key = key, signForward = signForward };
    }

    object ISignatureFactory.AlgorithmDetails
    {
        get
        {
            // The public key algorithm comes from the signer through Z().hvt(); only its OID is
            // compared below.
            var publicKeyAlgorithm = calculator.signer.Z().hvt().AlgorithmID;

            // For EC keys, SHA-256, SHA-384 and SHA-512 map to the matching ECDSA identifier; any
            // other hash value falls back to ECDSA with SHA-1.
            if (Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.IdECPublicKey.Equals(publicKeyAlgorithm.Algorithm)) //Elliptic algorithm
            {
                var hash = calculator.key.ikx();
                switch (hash)
                {
                    case HashAlgorithm.SHA256:
                        return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.ECDsaWithSha256, DerNull.Instance);
                    case HashAlgorithm.SHA384:
                        return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.ECDsaWithSha384, DerNull.Instance);
                    case HashAlgorithm.SHA512:
                        return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.ECDsaWithSha512, DerNull.Instance);
                    default:
                        return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.ECDsaWithSha1, DerNull.Instance);
                }
            }
            else if (Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.IdDsa.Equals(publicKeyAlgorithm.Algorithm)) //DSA 
            {
                // DSA always reports DSA with SHA-1, whatever hash the key names.
                return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.IdDsaWithSha1, DerNull.Instance);
            }
            else if (Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.RsaEncryption.Equals(publicKeyAlgorithm.Algorithm)) //RSA 
            {
                // When the key's ikz() value equals NamedConstant.GetSecondary(), RSA is described
                // as RSASSA-PSS; otherwise a PKCS#1 identifier is chosen from the hash.
                if (NamedConstant.GetSecondary().Equals(calculator.key.ikz()))
                {
                    var digest = calculator.key.ikx();

                    // The hash OID is looked up by the enum's ToString name, so the HashAlgorithm
                    // member must carry a name that DigestUtilities recognizes.
                    AlgorithmIdentifier hashAlgorithm = new AlgorithmIdentifier(Org.BouncyCastle.Security.DigestUtilities.GetObjectIdentifier(digest.ToString()), DerNull.Instance);
                    // The PSS parameters use the same hash for the message and for MGF1, a salt
                    // length equal to that hash's output size (32 bytes for SHA-256), and trailer
                    // field 1.
                    RsassaPssParameters rsaPss = new RsassaPssParameters(hashAlgorithm, new AlgorithmIdentifier(PkcsObjectIdentifiers.IdMgf1, hashAlgorithm), new DerInteger(Org.BouncyCastle.Security.DigestUtilities.GetDigest(hashAlgorithm.Algorithm).GetDigestSize()), new DerInteger(1));

                    return new AlgorithmIdentifier(PkcsObjectIdentifiers.IdRsassaPss, rsaPss);
                }
                else
                {
                    var hash = calculator.key.ikx();
                    switch (hash)
                    {
                        // RIPEMD-160 uses the TeleTrusT RSA identifier; any hash not listed
                        // defaults to SHA-1 with RSA.
                        case HashAlgorithm.RIPEMD160:
                            return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.TeleTrust.TeleTrusTObjectIdentifiers.RsaSignatureWithRipeMD160, DerNull.Instance);
                        case HashAlgorithm.SHA256:
                            return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.Sha256WithRsaEncryption, DerNull.Instance);
                        case HashAlgorithm.SHA384:
                            return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.Sha384WithRsaEncryption, DerNull.Instance);
                        case HashAlgorithm.SHA512:
                            return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.Sha512WithRsaEncryption, DerNull.Instance);
                        default:
                            return new AlgorithmIdentifier(Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.Sha1WithRsaEncryption, DerNull.Instance);
                    }
                }
            }

            // Any other public key algorithm yields null.
            return null;
        }
    }

    IStreamCalculator ISignatureFactory.CreateCalculator()
    {
        return calculator;
    }
}
