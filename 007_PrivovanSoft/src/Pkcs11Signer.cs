/*
 * Signs data with a private key held on a PKCS#11 token, reached through a Pkcs11Interop session
 * and identified by its CKA_ID bytes. Sign lists the session's private key objects and uses the
 * first whose ID matches and whose type is RSA, DSA or ECDSA. The mechanism comes from the key
 * type, the hash algorithm and, for RSA, whether the parameters equal PSS. When the key lists
 * allowed mechanisms and the combined hash-and-sign mechanism is not among them, Sign falls back
 * to the raw mechanism, and for DSA and ECDSA it hashes the data first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Org.BouncyCastle.Utilities.Encoders;

using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class Pkcs11Signer : CertificateSource
{
    private readonly ISession session;
    private readonly byte[] keyId;
    private readonly string keyHex;

    internal Pkcs11Signer(ISession session, Certificate certificate, byte[] keyId) : base(certificate)
    {
        this.session = session;
        this.keyId = keyId;
        // The ID is also kept as hex for KeyHex; keyId itself is what gets compared against
        // CKA_ID.
        this.keyHex = Hex.ToHexString(keyId);
    }

    public string KeyHex() => keyHex;

    protected override byte[] Sign(byte[] data, HashAlgorithm hashAlgorithm, PrivateKeyParameters parameters)
    {
        CKM mechanism;
        var idAttributes = new List<CKA>() { CKA.CKA_ID };
        var keyTypeAttributes = new List<CKA>() { CKA.CKA_KEY_TYPE };
        var mechanismAttributes = new List<CKA>() { CKA.CKA_ALLOWED_MECHANISMS };

        var searchTemplate = new List<IObjectAttribute>();
        // Only the object class is in the search template, so the ID is compared in the loop
        // below.
        searchTemplate.Add(session.Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY));

        foreach (IObjectHandle objectHandle in session.FindAllObjects(searchTemplate))
        {
            // Byte-by-byte comparison of the object's CKA_ID with keyId.
            if (session.GetAttributeValue(objectHandle, idAttributes)[0].GetValueAsByteArray().SequenceEqual((IEnumerable<byte>)this.keyId))
            {
                CKK keyType = (CKK)(uint)session.GetAttributeValue(objectHandle, keyTypeAttributes)[0].GetValueAsUlong();
                // A null or empty allowed list counts as no restriction in the checks below.
                List<CKM> allowedMechanisms = session.GetAttributeValue(objectHandle, mechanismAttributes)[0].GetValueAsCkmList();
                switch (keyType)
                {
                    case CKK.CKK_RSA:
                        // SHA-256, SHA-384 and SHA-512 map to the matching hash-and-sign
                        // mechanism. Any other algorithm uses plain RSA PKCS or PSS, with the data
                        // passed as given.
                        switch (hashAlgorithm)
                        {
                            case HashAlgorithm.SHA256:
                                mechanism = PrivateKeyParameters.Pss().Equals(parameters) ? CKM.CKM_SHA256_RSA_PKCS_PSS : CKM.CKM_SHA256_RSA_PKCS;
                                break;
                            case HashAlgorithm.SHA384:
                                mechanism = PrivateKeyParameters.Pss().Equals(parameters) ? CKM.CKM_SHA384_RSA_PKCS_PSS : CKM.CKM_SHA384_RSA_PKCS;
                                break;
                            case HashAlgorithm.SHA512:
                                mechanism = PrivateKeyParameters.Pss().Equals(parameters) ? CKM.CKM_SHA512_RSA_PKCS_PSS : CKM.CKM_SHA512_RSA_PKCS;
                                break;
                            default:
                                mechanism = PrivateKeyParameters.Pss().Equals(parameters) ? CKM.CKM_RSA_PKCS_PSS : CKM.CKM_RSA_PKCS;
                                break;
                        }
                        // The RSA fallback keeps the data as given. For example, SHA-384 with PSS
                        // on a key that allows only CKM_RSA_PKCS_PSS signs with CKM_RSA_PKCS_PSS.
                        if (allowedMechanisms != null && allowedMechanisms.Count > 0 && !allowedMechanisms.Contains(mechanism))
                        {
                            mechanism = PrivateKeyParameters.Pss().Equals(parameters) ? CKM.CKM_RSA_PKCS_PSS : CKM.CKM_RSA_PKCS;
                            break;
                        }
                        break;
                    case CKK.CKK_DSA:
                        switch (hashAlgorithm)
                        {
                            case HashAlgorithm.SHA256:
                                mechanism = CKM.CKM_DSA_SHA256;
                                break;
                            case HashAlgorithm.SHA384:
                                mechanism = CKM.CKM_DSA_SHA384;
                                break;
                            case HashAlgorithm.SHA512:
                                mechanism = CKM.CKM_DSA_SHA512;
                                break;
                            default:
                                mechanism = CKM.CKM_DSA;
                                break;
                        }
                        if (allowedMechanisms != null && allowedMechanisms.Count > 0 && !allowedMechanisms.Contains(mechanism))
                        {
                            mechanism = CKM.CKM_DSA;
                            data = Digest(data, hashAlgorithm);
                            break;
                        }
                        break;
                    case CKK.CKK_ECDSA:
                        switch (hashAlgorithm)
                        {
                            case HashAlgorithm.SHA256:
                                mechanism = CKM.CKM_ECDSA_SHA256;
                                break;
                            case HashAlgorithm.SHA384:
                                mechanism = CKM.CKM_ECDSA_SHA384;
                                break;
                            case HashAlgorithm.SHA512:
                                mechanism = CKM.CKM_ECDSA_SHA512;
                                break;
                            default:
                                mechanism = CKM.CKM_ECDSA;
                                break;
                        }
                        // For example, an ECDSA key that allows only CKM_ECDSA and is asked for
                        // SHA-256 falls back to CKM_ECDSA and signs the SHA-256 digest.
                        if (allowedMechanisms != null && allowedMechanisms.Count > 0 && !allowedMechanisms.Contains(mechanism))
                        {
                            mechanism = CKM.CKM_ECDSA;
                            data = Digest(data, hashAlgorithm);
                            break;
                        }
                        break;
                    default:
                        // Here continue applies to the foreach: a key with a matching ID but
                        // another type is skipped and the search goes on.
                        continue;
                }
                // Signs with the first suitable key; later objects are never examined.
                return session.Sign(session.Factories.MechanismFactory.Create(mechanism), objectHandle, data);
            }
        }

        // Reached when no private key has both a matching ID and a supported type.
        throw new InvalidOperationException(EmbeddedStrings.GetString(-1351781414));
    }

    /// <summary>
    /// Hashes the data for the raw DSA and ECDSA mechanisms with the SHA-2 algorithm their
    /// hash-and-sign mechanism would have used; with any other algorithm the raw mechanism was
    /// already chosen, so the data stays as given.
    /// </summary>
    private static byte[] Digest(byte[] data, HashAlgorithm hashAlgorithm)
    {
        if (hashAlgorithm != HashAlgorithm.SHA256 && hashAlgorithm != HashAlgorithm.SHA384 && hashAlgorithm != HashAlgorithm.SHA512)
            return data;
        return DigestHelper.FinishDigest(DigestHelper.ComputeDigest(data, hashAlgorithm));
    }
}
