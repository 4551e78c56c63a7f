/*
 * Reads a signature blob in one of several formats and checks it against a digest of the signed
 * data that the caller supplies. The formats are a raw PKCS#1 value, PKCS#7 or CAdES SignedData,
 * and an RFC 3161 timestamp token. Parsing is lazy: the SignedData, signer info, certificate
 * store, signer certificate, policy, timestamp verifier and validation data are each built on
 * first use and cached in fields. Verify2 branches on the format. It compares the supplied digest
 * with the one the signature records, then checks the cryptographic signature using the signer
 * certificate's key. For PKCS#7 kinds it also checks a nested timestamp and the ESS
 * signing-certificate hash. Public getters wrap failures in CryptographicException, while Verify2
 * turns any failure into false.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

internal sealed class CmsSignatureVerifier {
    /// <summary>
    /// Selects how signatureBytes is read; nearly every getter and Verify2 branch on it.
    /// </summary>
    private DigestAlgorithm format;
    /// <summary>
    /// The encoded signature as given. It is parsed into signedData on demand and copied out by
    /// GetContentCopy.
    /// </summary>
    private byte[] signatureBytes;
    private CmsSignedData signedData;
    private SignerInformation signerInfo;
    /// <summary>
    /// Either passed to the constructor or filled from the SignedData's embedded certificates the
    /// first time GetCertificateStore runs.
    /// </summary>
    private IX509Store certificateStore;
    private NameAlias policyId;
    private Certificate signerCertificate;
    /// <summary>
    /// Verifier for the signature-timestamp token, built once by GetTimestampVerifier and then
    /// reused.
    /// </summary>
    private CmsSignatureVerifier timestampVerifier;
    private ReadOnlyCollections validationData;
    /// <summary>
    /// Nothing is parsed here, so a malformed blob only shows up when a getter or Verify2 first
    /// touches it.
    /// </summary>
    internal CmsSignatureVerifier(DigestAlgorithm format, byte[] signatureBytes, IX509Store certificateStore = null) {
        this.format = format;
        this.signatureBytes = signatureBytes;
        this.certificateStore = certificateStore;
    }
    /// <summary>
    /// PKCS1 has no algorithm field, so SHA-1 is assumed. A timestamp token reports the hash of its
    /// message imprint, and the other formats report the signer info's digest algorithm. In the
    /// PKCS7_SHA1 path this result picks the digest that CreateSigner uses.
    /// </summary>
    public HashAlgorithm GetHashAlgorithm() {
        try {
            if (format == DigestAlgorithm.PKCS1) {
                return HashAlgorithm.SHA1;
            }
            if (format == DigestAlgorithm.RFC3161) {
                return DigestHelper.FromOid(new TimeStampToken(GetSignedData()).TimeStampInfo.HashAlgorithm.Algorithm);
            }
            return DigestHelper.FromOid(GetSignerInfo().DigestAlgorithmID.Algorithm);
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// Reads the signature-policy-identifier signed attribute and caches its OID. It returns null
    /// for PKCS1 or when the attribute is absent. The absent case is not cached, so each call
    /// searches again.
    /// </summary>
    public NameAlias GetPolicyId() {
        try {
            if (format == DigestAlgorithm.PKCS1) {
                return null;
            }
            if (this.policyId != null) {
                return this.policyId;
            }
            Asn1Set policySet = this.GetSignedAttribute(PkcsObjectIdentifiers.IdAAEtsSigPolicyID);
            if (policySet == null) {
                return null;
            }
            // Only the first value in the attribute's set is used.
            string policyOid = SignaturePolicyId.GetInstance((Asn1Sequence)policySet[0]).SigPolicyIdentifier.Id;
            this.policyId = new NameAlias(policyOid);
            return this.policyId;
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// Returns null unless the signer certificate's key algorithm is rsaEncryption. PSS is reported
    /// only when a non-PKCS1 signer info names RSASSA-PSS as its signature algorithm; otherwise the
    /// result is PKCS#1 v1.5. CreateSigner compares against RsaPss to choose the RSA signer.
    /// </summary>
    public PrivateKeyParameters GetSignatureAlgorithm() {
        try {
            if (!GetSignerCertificate().GetSubjectPublicKeyInfo().AlgorithmID.Algorithm.Equals(PkcsObjectIdentifiers.RsaEncryption)) {
                return null;
            }
            if (format != DigestAlgorithm.PKCS1 && GetSignerInfo().EncryptionAlgorithmID.Algorithm.Equals(PkcsObjectIdentifiers.IdRsassaPss)) {
                return PrivateKeyParameters.RsaPss();
            }
            return PrivateKeyParameters.RsaPkcs1();
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// A PKCS1 blob carries no signer identifier, so the first certificate in the store is taken.
    /// Timestamp tokens and SignedData instead match on their signer ID. The match is wrapped once
    /// and cached.
    /// </summary>
    public Certificate GetSignerCertificate() {
        try {
            if (this.signerCertificate != null) {
                return this.signerCertificate;
            }
            Org.BouncyCastle.X509.X509Certificate certificate;
            if (format == DigestAlgorithm.PKCS1) {
                certificate = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<Org.BouncyCastle.X509.X509Certificate>(GetCertificateStore().GetMatches(null)));
            } else if (format == DigestAlgorithm.RFC3161) {
                TimeStampToken token = new TimeStampToken(GetSignedData());
                certificate = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<Org.BouncyCastle.X509.X509Certificate>(GetCertificateStore().GetMatches(token.SignerID)));
            } else {
                certificate = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<Org.BouncyCastle.X509.X509Certificate>(GetCertificateStore().GetMatches(GetSignerInfo().SignerID)));
            }
            if (certificate == null) {
                // This throw is caught by the handler below and rewrapped with the generic
                // message, so callers see it only as the inner exception.
                throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757367));
            }
            this.signerCertificate = new Certificate(certificate);
            return this.signerCertificate;
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// Takes the first value of the signature-timestamp unsigned attribute, re-encodes it in DER,
    /// and hands it to a verifier in RFC3161 mode. That verifier gets no store, so it reads
    /// certificates from the token itself.
    /// </summary>
    public CmsSignatureVerifier GetTimestampVerifier() {
        try {
            if (format == DigestAlgorithm.PKCS1) {
                return null;
            }
            if (this.timestampVerifier != null) {
                return this.timestampVerifier;
            }
            Asn1Set timestampSet = this.GetUnsignedAttribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken);
            if (timestampSet == null) {
                return null;
            }
            byte[] timestampBytes = timestampSet[0].GetDerEncoded();
            this.timestampVerifier = new CmsSignatureVerifier(DigestAlgorithm.RFC3161, timestampBytes, null);
            return this.timestampVerifier;
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// Collects every certificate in the store, reusing the cached signer Certificate for the one
    /// equal to the signer. It adds CRL and OCSP values from a revocation-values signed attribute
    /// when present; otherwise crls and ocsps stay null. The Select calls are deferred LINQ queries
    /// and are passed to ReadOnlyCollections as they are.
    /// </summary>
    public ReadOnlyCollections GetValidationData() {
        try {
            if (this.validationData != null) {
                return this.validationData;
            }
            Certificate signer = GetSignerCertificate();
            IEnumerable<Certificate> certificates = System.Linq.Enumerable.Select(
                System.Linq.Enumerable.Cast<Org.BouncyCastle.X509.X509Certificate>(GetCertificateStore().GetMatches(null)),
                certificate => !certificate.Equals(signer.ToBouncyCertificate()) ? new Certificate(certificate) : signer);
            IEnumerable<BytePayload> crls = null;
            IEnumerable<RevocationOcsp> ocsps = null;
            Asn1Set revocationSet = this.GetSignedAttribute(new DerObjectIdentifier(EmbeddedStrings.GetString(-1351757341)));
            if (revocationSet != null) {
                RevocationValues revocationValues = RevocationValues.GetInstance(revocationSet[0]);
                crls = System.Linq.Enumerable.Select(revocationValues.GetCrlVals(), crl => new BytePayload(crl.GetDerEncoded()));
                ocsps = System.Linq.Enumerable.Select(revocationValues.GetOcspVals(), ocsp => new RevocationOcsp(ocsp.GetDerEncoded()));
            }
            this.validationData = new ReadOnlyCollections(certificates, crls, ocsps);
            return this.validationData;
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// For PKCS1 the blob is a single DER OCTET STRING whose contents are the signature. Otherwise
    /// this returns the signer info's signature bytes. CreateDigest also hashes this value to check
    /// the timestamp.
    /// </summary>
    public byte[] GetSignatureValue() {
        try {
            if (format == DigestAlgorithm.PKCS1) {
                return ((Asn1OctetString)new Asn1InputStream(new System.IO.MemoryStream(signatureBytes)).ReadObject()).GetOctets();
            }
            return GetSignerInfo().GetSignature();
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// A store given to the constructor takes priority. Otherwise the certificates embedded in the
    /// SignedData are used, with the store type named by an embedded string.
    /// </summary>
    private IX509Store GetCertificateStore() {
        if (this.certificateStore == null) {
            this.certificateStore = GetSignedData().GetCertificates(EmbeddedStrings.GetString(-1351757818));
        }
        return this.certificateStore;
    }
    /// <summary>
    /// Parses signatureBytes once. Every non-PKCS1 path needs this, as does any PKCS1 path without
    /// a supplied store.
    /// </summary>
    private CmsSignedData GetSignedData() {
        if (this.signedData == null) {
            this.signedData = new CmsSignedData(signatureBytes);
        }
        return this.signedData;
    }
    /// <summary>
    /// Only SignedData with exactly one signer is handled. Zero or several signers throw
    /// NotSupportedException, which public getters rewrap and Verify2 turns into false.
    /// </summary>
    private SignerInformation GetSignerInfo() {
        if (this.signerInfo == null) {
            System.Collections.ICollection signers = GetSignedData().GetSignerInfos().GetSigners();
            if (signers.Count != 1) {
                throw new NotSupportedException(EmbeddedStrings.GetString(-1351757769));
            }
            this.signerInfo = System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<SignerInformation>(signers));
        }
        return this.signerInfo;
    }
    /// <summary>
    /// Returns the attribute's value set, or null when there are no signed attributes, the OID is
    /// missing, or the set is empty. Because of this, callers index [0] without further checks.
    /// </summary>
    private Asn1Set GetSignedAttribute(DerObjectIdentifier oid) {
        if (GetSignerInfo().SignedAttributes == null) {
            return null;
        }
        Org.BouncyCastle.Asn1.Cms.Attribute attribute = GetSignerInfo().SignedAttributes[oid];
        if (attribute == null || attribute.AttrValues.Count == 0) {
            return null;
        }
        return attribute.AttrValues;
    }
    /// <summary>
    /// Works like GetSignedAttribute but over the unsigned attributes, which is where the timestamp
    /// token is looked up.
    /// </summary>
    private Asn1Set GetUnsignedAttribute(DerObjectIdentifier oid) {
        if (GetSignerInfo().UnsignedAttributes == null) {
            return null;
        }
        Org.BouncyCastle.Asn1.Cms.Attribute attribute = GetSignerInfo().UnsignedAttributes[oid];
        if (attribute == null || attribute.AttrValues.Count == 0) {
            return null;
        }
        return attribute.AttrValues;
    }
    /// <summary>
    /// Builds a signer for the signer certificate's public key. RSA uses PSS or PKCS#1 v1.5
    /// according to GetSignatureAlgorithm. EC and DSA wrap their raw signers with the given digest,
    /// and any other key type throws. The digest passed in decides which hash is fed and checked.
    /// </summary>
    private ISigner CreateSigner(IDigest digest) {
        AsymmetricKeyParameter publicKey = GetSignerCertificate().ToBouncyCertificate().GetPublicKey();
        ISigner signer;
        if (publicKey is RsaKeyParameters) {
            if (PrivateKeyParameters.RsaPss().Equals(GetSignatureAlgorithm())) {
                signer = new PssSigner(new RsaBlindedEngine(), digest);
            } else {
                signer = new RsaDigestSigner(digest);
            }
        } else if (publicKey is ECPublicKeyParameters) {
            signer = new DsaDigestSigner(new Org.BouncyCastle.Crypto.Signers.ECDsaSigner(), digest);
        } else if (publicKey is DsaPublicKeyParameters) {
            signer = new DsaDigestSigner(new DsaSigner(), digest);
        } else {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757747));
        }
        // Passing false puts the signer in verify mode. It must be initialised with the public key
        // before BlockUpdate or VerifySignature.
        signer.Init(false, publicKey);
        return signer;
    }
    /// <summary>
    /// Passes when there is no timestamp. Otherwise the nested verifier runs with CreateDigest as
    /// its digest factory, so the token's message imprint is compared with a hash of this
    /// signature's value.
    /// </summary>
    private bool VerifyTimestamp() {
        return GetTimestampVerifier() == null || GetTimestampVerifier().Verify2(new Func<HashAlgorithm, IDigest>(this.CreateDigest));
    }
    /// <summary>
    /// Checks the signer certificate's encoded hash against the ESS signing-certificate attribute.
    /// Version 1 always uses SHA-1, and version 2 uses the hash the attribute names. The nested
    /// casts take the first value, then its certificate sequence, then the first cert ID. If
    /// neither attribute is present, the check passes.
    /// </summary>
    private bool VerifySigningCertificate() {
        Asn1Set certificateSet = this.GetSignedAttribute(PkcsObjectIdentifiers.IdAASigningCertificate);
        if (certificateSet != null) {
            EssCertID certId = EssCertID.GetInstance(((Asn1Sequence)((Asn1Sequence)certificateSet[0])[0])[0]);
            return System.Linq.Enumerable.SequenceEqual(DigestHelper.Finish(DigestHelper.Compute(GetSignerCertificate().GetEncoded(), HashAlgorithm.SHA1)), certId.GetCertHash());
        }
        certificateSet = this.GetSignedAttribute(PkcsObjectIdentifiers.IdAASigningCertificateV2);
        if (certificateSet != null) {
            EssCertIDv2 certIdV2 = EssCertIDv2.GetInstance(((Asn1Sequence)((Asn1Sequence)certificateSet[0])[0])[0]);
            return System.Linq.Enumerable.SequenceEqual(DigestHelper.Finish(DigestHelper.Compute(GetSignerCertificate().GetEncoded(), DigestHelper.FromOid(certIdV2.HashAlgorithm.Algorithm))), certIdV2.GetCertHash());
        }
        return true;
    }
    /// <summary>
    /// digestFactory maps a hash algorithm to a digest already fed with the signed data, and this
    /// method finishes or uses it. Any exception, including CryptographicException from the
    /// getters, yields false instead of propagating.
    /// </summary>
    internal bool Verify2(Func<HashAlgorithm, IDigest> digestFactory) {
        try {
            switch (format) {
            case DigestAlgorithm.PKCS1:
                // The factory's pre-fed SHA-1 digest becomes the signer's digest, so
                // VerifySignature finishes it over the data already fed and checks the raw
                // signature.
                return this.CreateSigner(digestFactory.Invoke(HashAlgorithm.SHA1)).VerifySignature(GetSignatureValue());
            // Here the signed content is a SHA-1 hash of the data. The computed hash is first
            // compared with the recorded digest. Then the hash bytes themselves are fed to a
            // signer that uses GetHashAlgorithm's digest.
            case DigestAlgorithm.PKCS7_SHA1: {
                HashAlgorithm algorithm;
                byte[] expected = this.GetMessageDigest(out algorithm);
                byte[] actual = DigestHelper.Finish(digestFactory.Invoke(algorithm));
                // A null expected value means no message-digest attribute and no embedded content.
                // That skips the comparison and leaves the decision to the signature check.
                if (expected != null && !System.Linq.Enumerable.SequenceEqual(actual, expected)) {
                    return false;
                }
                ISigner signer = this.CreateSigner(DigestHelper.Create(this.GetHashAlgorithm()));
                signer.BlockUpdate(actual, 0, actual.Length);
                return signer.VerifySignature(GetSignatureValue()) && VerifyTimestamp() && this.VerifySigningCertificate();
            }
            case DigestAlgorithm.CAdES:
            case DigestAlgorithm.PKCS7: {
                HashAlgorithm algorithm;
                byte[] expected = this.GetMessageDigest(out algorithm);
                byte[] actual = DigestHelper.Finish(digestFactory.Invoke(algorithm));
                if (expected != null && !System.Linq.Enumerable.SequenceEqual(actual, expected)) {
                    return false;
                }
                // Rebuilds the SignedData with the precomputed hash keyed by its digest OID, so
                // the signer info can be verified without the original content. DigestUtilities
                // looks up that OID from the algorithm's enum name.
                Dictionary<object, object> hashes = new Dictionary<object, object>();
                hashes.Add(DigestUtilities.GetObjectIdentifier(algorithm.ToString()).Id, actual);
                // The signature, timestamp and signing-certificate checks must all pass, and &&
                // stops at the first failure.
                return System.Linq.Enumerable.First(System.Linq.Enumerable.Cast<SignerInformation>(new CmsSignedData(hashes, GetSignedData().ContentInfo).GetSignerInfos().GetSigners())).Verify(GetSignerCertificate().ToBouncyCertificate().GetPublicKey()) && VerifyTimestamp() && this.VerifySigningCertificate();
            }
            // The imprint is compared with the supplied digest. Then Validate checks the token
            // against the certificate found by signer ID; Validate signals failure by throwing,
            // which the catch turns into false.
            case DigestAlgorithm.RFC3161: {
                HashAlgorithm algorithm;
                byte[] expected = this.GetMessageDigest(out algorithm);
                byte[] actual = DigestHelper.Finish(digestFactory.Invoke(algorithm));
                if (expected != null && !System.Linq.Enumerable.SequenceEqual(actual, expected)) {
                    return false;
                }
                new TimeStampToken(GetSignedData()).Validate(GetSignerCertificate().ToBouncyCertificate());
                return true;
            }
            default:
                return false;
            }
        } catch (Exception) {
            return false;
        }
    }
    /// <summary>
    /// Returns the digest the signature expects and reports its algorithm through the out
    /// parameter. The result is null for PKCS1 and the message imprint for timestamps. For other
    /// formats it is the message-digest signed attribute, or failing that the embedded content
    /// bytes themselves, or null for detached content without the attribute.
    /// </summary>
    public byte[] GetMessageDigest(out HashAlgorithm algorithm) {
        try {
            if (format == DigestAlgorithm.PKCS1) {
                algorithm = HashAlgorithm.SHA1;
                return null;
            }
            Asn1Set digestSet;
            CmsProcessableByteArray content;
            if (format == DigestAlgorithm.RFC3161) {
                TimeStampToken token = new TimeStampToken(GetSignedData());
                algorithm = DigestHelper.FromOid(token.TimeStampInfo.HashAlgorithm.Algorithm);
                return token.TimeStampInfo.GetMessageImprintDigest();
            }
            // PKCS7_SHA1 forces SHA-1 whatever digest algorithm the signer info declares.
            algorithm = format == DigestAlgorithm.PKCS7_SHA1 ? HashAlgorithm.SHA1 : DigestHelper.FromOid(GetSignerInfo().DigestAlgorithmID.Algorithm);
            digestSet = this.GetSignedAttribute(PkcsObjectIdentifiers.Pkcs9AtMessageDigest);
            if (digestSet != null) {
                return ((Asn1OctetString)digestSet[0]).GetOctets();
            }
            content = GetSignedData().SignedContent as CmsProcessableByteArray;
            if (content != null) {
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                content.Write(stream);
                return stream.ToArray();
            }
            return null;
        } catch (Exception ex) {
            throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351757431), ex);
        }
    }
    /// <summary>
    /// Returns a clone, so callers cannot change the bytes that the lazy parsers read.
    /// </summary>
    public byte[] GetContentCopy() {
        return (byte[])signatureBytes.Clone();
    }
    public override string ToString() {
        return format.ToString();
    }
    /// <summary>
    /// Digest factory for the nested timestamp verifier: it hashes this signature's value with the
    /// requested algorithm.
    /// </summary>
    private IDigest CreateDigest(HashAlgorithm algorithm) {
        return DigestHelper.Compute(GetSignatureValue(), algorithm);
    }
}
