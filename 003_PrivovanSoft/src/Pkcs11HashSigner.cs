/*
 * Signs a precomputed hash with a private key on a PKCS#11 token, chosen by its CKA_ID. SignHash
 * lists the private-key objects in the session and reads each one's ID. It uses the first key
 * whose ID bytes equal the stored ID and whose type is RSA, EC or DSA. The mechanism comes from
 * the key type and the hash algorithm. When the hash-specific mechanism is not in the key's
 * allowed list, it falls back to the plain mechanism for that key type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class Pkcs11HashSigner : SignerBase
{
    private ISession session;
    private byte[] idKey;
    /// <summary>
    /// Hex form of idKey, computed once in the constructor; a two-byte ID gives four hex
    /// characters.
    /// </summary>
    private readonly string keyId;

    internal Pkcs11HashSigner(ISession session, SessionContext context, byte[] idKey) : base(context)
    {
        this.session = session;
        this.idKey = idKey;
        keyId = Org.BouncyCastle.Utilities.Encoders.Hex.ToHexString(idKey);
    }

    public string GetKeyIdHex()
    {
        return keyId;
    }

    /// <summary>
    /// Returns the token's signature over hash. Throws InvalidOperationException when no key has a
    /// matching ID and a supported type.
    /// </summary>
    protected override byte[] SignHash(byte[] hash, HashAlgorithm signHashAlgorithm, NamedConstant signingAlgOid)
    {
        var keyAttrKeyId = new List<CKA>() { CKA.CKA_ID, };
        var keyAttrKeyType = new List<CKA>() { CKA.CKA_KEY_TYPE };
        List<CKA> keyAttrKeyAllowedMechanisms = new List<CKA>() { CKA.CKA_ALLOWED_MECHANISMS };

        // Search template that matches only private-key objects.
        List<IObjectAttribute> privateKeyAttributes = new List<IObjectAttribute>();
        privateKeyAttributes.Add(session.Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY));

        foreach (IObjectHandle item in session.FindAllObjects(privateKeyAttributes))
        {
            var keyId = session.GetAttributeValue(item, keyAttrKeyId);
            // Byte-for-byte comparison with the stored ID; keys that don't match are skipped.
            if (keyId[0].GetValueAsByteArray().SequenceEqual(this.idKey))
            {
                var keyType = session.GetAttributeValue(item, keyAttrKeyType);
                // The key's allowed-mechanisms list decides whether the hash-specific mechanism
                // can be used.
                List<CKM> keyMechanisms = session.GetAttributeValue(item, keyAttrKeyAllowedMechanisms)[0].GetValueAsCkmList();

                CKM mechanism;

                switch ((CKK)keyType[0].GetValueAsUlong())
                {
                    //RSA
                    case CKK.CKK_RSA:
                        {
                            switch (signHashAlgorithm)
                            {
                                case HashAlgorithm.SHA256:
                                    // When signingAlgOid equals NamedConstant.GetSecondary(), the
                                    // PSS variant is chosen; otherwise PKCS#1 v1.5 is used.
                                    mechanism = NamedConstant.GetSecondary().Equals(signingAlgOid) ? CKM.CKM_SHA256_RSA_PKCS_PSS : CKM.CKM_SHA256_RSA_PKCS;
                                    break;
                                case HashAlgorithm.SHA384:
                                    mechanism = NamedConstant.GetSecondary().Equals(signingAlgOid) ? CKM.CKM_SHA384_RSA_PKCS_PSS : CKM.CKM_SHA384_RSA_PKCS;
                                    break;
                                case HashAlgorithm.SHA512:
                                    mechanism = NamedConstant.GetSecondary().Equals(signingAlgOid) ? CKM.CKM_SHA512_RSA_PKCS_PSS : CKM.CKM_SHA512_RSA_PKCS;
                                    break;
                                default:
                                    mechanism = NamedConstant.GetSecondary().Equals(signingAlgOid) ? CKM.CKM_RSA_PKCS_PSS : CKM.CKM_RSA_PKCS;
                                    break;
                            }

                            // If the key does not allow the combined mechanism, falls back to the
                            // plain RSA mechanism with the same padding. That fallback is not
                            // checked against the list.
                            if (!keyMechanisms.Contains(mechanism))
                            {
                                mechanism = NamedConstant.GetSecondary().Equals(signingAlgOid) ? CKM.CKM_RSA_PKCS_PSS : CKM.CKM_RSA_PKCS;
                            }
                        }
                        break;
                    //EC
                    case CKK.CKK_EC:
                        {
                            switch (signHashAlgorithm)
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

                            // Same fallback for EC: plain ECDSA when the hash-specific variant is
                            // not allowed.
                            if (!keyMechanisms.Contains(mechanism))
                            {
                                mechanism = CKM.CKM_ECDSA;
                            }
                        }
                        break;
                    //DSA
                    case CKK.CKK_DSA:
                        {
                            switch (signHashAlgorithm)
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

                            if (!keyMechanisms.Contains(mechanism))
                            {
                                mechanism = CKM.CKM_DSA;
                            }
                        }
                        break;

                    default:
                        // Other key types move on to the next object, so a matching ID on such a
                        // key ends in the exception below.
                        continue;
                }

                IMechanism mechanism2 = session.Factories.MechanismFactory.Create(mechanism);

                // The hash bytes are passed as the data to sign with the chosen mechanism.
                byte[] retVal = session.Sign(mechanism2, item, hash);

                return retVal;
            }
        }

        throw new System.InvalidOperationException(("No private key found in token"));
    }
}
