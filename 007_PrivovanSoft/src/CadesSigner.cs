/*
 * Builds CMS/PKCS#7 signatures over a stream, either with a certificate-backed key or through a
 * signing delegate supplied from outside. Sign forwards to the delegate the constructor stored.
 * For certificate signers that is CreateSignature, which hashes the input, assembles signed
 * attributes according to SignatureStandard and SignatureLevel, and generates detached or
 * encapsulated signed data over that digest. It can then append a signature timestamp. The level,
 * time, policy, commitment, revocation and timestamp setters check each other's current values, so
 * order matters: set SignatureStandard, SigningTime and TimeStampSource before raising
 * SignatureLevel.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class CadesSigner
{
	private string contentType;

	private string reason;

	private SignatureFlags? signatureFlags;

	private string location;

	private DateTimeOffset? signingTime;

	private string label = string.Empty;

	/// <summary>
	/// Gives the byte count callers reserve for the signature, either a fixed value or the size of
	/// a trial signature.
	/// </summary>
	private readonly Func<int> estimateLength;

	private readonly CertificateSource certificate;

	private string description;

	private string purpose;

	private string commitmentType;

	private PrivateKeyParameters signingKey;

	private global::DigestAlgorithm signatureStandard = global::DigestAlgorithm.PKCS7;

	private CadesLevel signatureLevel;

	private NameAlias signaturePolicy;

	private TimeStampClient timeStampSource;

	private ReadOnlyCollections revocationInfo;

	/// <summary>
	/// Produces the encoded signature from the data stream; it is null only after the protected
	/// constructor, which makes Sign and GetEstimatedLength throw.
	/// </summary>
	private readonly Func<Stream, byte[]> signFunction;

	private bool includeSignerCertificates = true;

	private HashAlgorithm digestAlgorithm = HashAlgorithm.SHA256;

	/// <summary>
	/// Leaves both delegates null, so Sign and GetEstimatedLength throw NotImplementedException on
	/// an instance built this way.
	/// </summary>
	protected CadesSigner()
	{
		signFunction = null;
		estimateLength = null;
	}

	/// <summary>
	/// Wraps an external signing function: no certificate is stored, the estimate is the fixed
	/// length given, and signer certificates are not included. Because Certificate stays null, the
	/// certificate-dependent checks in the DigestAlgorithm and SigningKey setters are skipped.
	/// </summary>
	internal CadesSigner(Func<Stream, byte[]> sign, global::DigestAlgorithm standard, int estimatedLength)
	{
		signFunction = sign;
		estimateLength = () => estimatedLength;
		SignatureStandard = standard;
		IncludeSignerCertificates = false;
	}

	public CadesSigner(string path, string password)
		: this(new CertificateSource(path, password))
	{
	}

	public CadesSigner(object source)
		: this(new CertificateSource(source))
	{
	}

	public CadesSigner(CertificateSource certificate)
	{
		if (certificate == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351754719));
		}
		if (certificate.GetCertificate() == null)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351754668));
		}
		// CreateSignature and EstimateLength become the delegates, and the defaults below stamp
		// the current time and take the purpose from the certificate's common name.
		signFunction = CreateSignature;
		estimateLength = EstimateLength;
		this.certificate = certificate;
		ContentType = Document4.GetAssemblyName();
		Reason = Document4.GetAssemblyVersion();
		SigningTime = DateTimeOffset.Now;
		Purpose = certificate.GetCertificate().GetCommonName();
	}

	public string ContentType
	{
		get
		{
			return contentType;
		}
		set
		{
			contentType = value;
		}
	}

	public string Reason
	{
		get
		{
			return reason;
		}
		set
		{
			reason = value;
		}
	}

	public SignatureFlags? SignatureFlags
	{
		get
		{
			return signatureFlags;
		}
		set
		{
			// Only null, Pkcs1, Pkcs7 and Cms are accepted; any other flag throws
			// NotSupportedException.
			if (value.HasValue && value != global::SignatureFlags.Pkcs1 && value != global::SignatureFlags.Pkcs7 && value != global::SignatureFlags.Cms)
			{
				throw new NotSupportedException(EmbeddedStrings.GetString(-1351754643));
			}
			signatureFlags = value;
		}
	}

	public string Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	public DateTimeOffset? SigningTime
	{
		get
		{
			return signingTime;
		}
		set
		{
			// From BaselineB upward a signing time is mandatory, so clearing it then throws;
			// ValidateLevel applies the same rule when the level is raised.
			if (!value.HasValue && SignatureLevel >= CadesLevel.BaselineB)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351754538));
			}
			signingTime = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public int GetEstimatedLength()
	{
		if (estimateLength == null)
		{
			throw new NotImplementedException();
		}
		return estimateLength();
	}

	public HashAlgorithm DigestAlgorithm
	{
		get
		{
			return digestAlgorithm;
		}
		set
		{
			// MD5 and None are always rejected. When a certificate is present and its public key
			// AlgorithmID compares equal to the DSA identifier, every algorithm but SHA1 is
			// rejected as well.
			if (value == HashAlgorithm.MD5 || value == HashAlgorithm.None || (Certificate != null && value != HashAlgorithm.SHA1 && X9ObjectIdentifiers.IdDsa.Equals(Certificate.GetCertificate().GetSubjectPublicKeyInfo().AlgorithmID)))
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351753943));
			}
			digestAlgorithm = value;
		}
	}

	public CertificateSource Certificate
	{
		get
		{
			return certificate;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public string Purpose
	{
		get
		{
			return purpose;
		}
		set
		{
			purpose = value;
		}
	}

	public string CommitmentType
	{
		get
		{
			return commitmentType;
		}
		set
		{
			// From BaselineB upward a commitment type and a signature policy exclude each other;
			// the SignaturePolicy setter and ValidateLevel check the same pair, so whichever is
			// set second throws.
			if (value != null && SignaturePolicy != null && SignatureLevel >= CadesLevel.BaselineB)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351753843));
			}
			commitmentType = value;
		}
	}

	public PrivateKeyParameters SigningKey
	{
		get
		{
			return signingKey;
		}
		set
		{
			// An explicit key is accepted only when there is no certificate or the certificate's
			// key algorithm is RSA encryption; setting null is always allowed.
			if (value != null && Certificate != null && !Certificate.GetCertificate().GetSubjectPublicKeyInfo().AlgorithmID.Algorithm.Equals(PkcsObjectIdentifiers.RsaEncryption))
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351754200));
			}
			signingKey = value;
		}
	}

	public global::DigestAlgorithm SignatureStandard
	{
		get
		{
			return signatureStandard;
		}
		set
		{
			// Only PKCS7, PKCS7_SHA1 and CAdES are valid, which are exactly the cases
			// CreateSignature's switch handles.
			if (value != global::DigestAlgorithm.PKCS7 && value != global::DigestAlgorithm.PKCS7_SHA1 && value != global::DigestAlgorithm.CAdES)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351754105));
			}
			signatureStandard = value;
		}
	}

	/// <summary>
	/// Checks a prospective level against the current settings; comparisons use the CadesLevel
	/// ordering, so each BaselineB rule also holds for BaselineT and above. Example: with CAdES, a
	/// signing time and no TimeStampSource, BaselineB passes but BaselineT throws.
	/// </summary>
	private void ValidateLevel(CadesLevel level)
	{
		if (level >= CadesLevel.BaselineB)
		{
			if (SignatureStandard != global::DigestAlgorithm.CAdES)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351754034));
			}
			if (!SigningTime.HasValue)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351754538));
			}
			if (CommitmentType != null && SignaturePolicy != null)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351753843));
			}
			// CRL and OCSP entries are refused at these levels, since CreateSignature adds the
			// revocation-values attribute only for non-CAdES standards or level None.
			if (RevocationInfo != null && (RevocationInfo.GetSecondaryItems().Count > 0 || RevocationInfo.GetTertiaryItems().Count > 0))
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351755459));
			}
			if (level >= CadesLevel.BaselineT && TimeStampSource == null)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351755349));
			}
		}
	}

	public CadesLevel SignatureLevel
	{
		get
		{
			return signatureLevel;
		}
		set
		{
			// Validation runs before assignment, so a rejected level leaves the previous one in
			// place.
			ValidateLevel(value);
			signatureLevel = value;
		}
	}

	public NameAlias SignaturePolicy
	{
		get
		{
			return signaturePolicy;
		}
		set
		{
			if (value != null && CommitmentType != null && SignatureLevel >= CadesLevel.BaselineB)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351753843));
			}
			signaturePolicy = value;
		}
	}

	public TimeStampClient TimeStampSource
	{
		get
		{
			return timeStampSource;
		}
		set
		{
			// A timestamp source is required from BaselineT, so it cannot be cleared while such a
			// level is set.
			if (value == null && SignatureLevel >= CadesLevel.BaselineT)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351755349));
			}
			timeStampSource = value;
		}
	}

	public ReadOnlyCollections RevocationInfo
	{
		get
		{
			return revocationInfo;
		}
		set
		{
			if (value != null && SignatureLevel >= CadesLevel.BaselineB && (value.GetSecondaryItems().Count > 0 || value.GetTertiaryItems().Count > 0))
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351755459));
			}
			revocationInfo = value;
		}
	}

	public bool IncludeSignerCertificates
	{
		get
		{
			return includeSignerCertificates;
		}
		set
		{
			includeSignerCertificates = value;
		}
	}

	/// <summary>
	/// Wraps the value in a one-element DER set keyed by its identifier; adding the same identifier
	/// twice makes Dictionary.Add throw.
	/// </summary>
	private static void AddAttribute(IDictionary attributes, DerObjectIdentifier identifier, Asn1Encodable value)
	{
		attributes.Add(identifier, new Org.BouncyCastle.Asn1.Cms.Attribute(identifier, new DerSet(value)));
	}

	private byte[] CreateSignature(Stream data)
	{
		// PKCS7_SHA1 always hashes with SHA1; the other standards use DigestAlgorithm. This
		// digest, not the raw data, becomes the CMS content below.
		byte[] digest = DigestHelper.GetHash(DigestHelper.Compute(data, (SignatureStandard == global::DigestAlgorithm.PKCS7_SHA1) ? HashAlgorithm.SHA1 : DigestAlgorithm));
		X509Certificate signerCertificate = Certificate.GetCertificate().ToBouncyCertificate();
		Dictionary<object, object> attributes = new Dictionary<object, object>();
		if (SignatureStandard == global::DigestAlgorithm.CAdES)
		{
			// SHA1 uses the first signing-certificate attribute, which has no algorithm field;
			// other digests use version 2, whose algorithm identifier is looked up from the enum
			// name, for example SHA256.
			if (DigestAlgorithm == HashAlgorithm.SHA1)
			{
				EssCertID essCertID = new EssCertID(DigestHelper.GetHash(DigestHelper.Compute(signerCertificate.GetEncoded(), HashAlgorithm.SHA1)));
				// The outer sequence is the signing-certificate structure and the inner one its
				// list of certificate IDs, here holding only the signer's.
				AddAttribute(attributes, PkcsObjectIdentifiers.IdAASigningCertificate, new DerSequence(new DerSequence(essCertID.ToAsn1Object())));
			}
			else
			{
				EssCertIDv2 essCertIDv2 = new EssCertIDv2(new AlgorithmIdentifier(DigestUtilities.GetObjectIdentifier(DigestAlgorithm.ToString())), DigestHelper.GetHash(DigestHelper.Compute(signerCertificate.GetEncoded(), DigestAlgorithm)));
				AddAttribute(attributes, PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSequence(new DerSequence(essCertIDv2.ToAsn1Object())));
			}
			if (SignatureLevel >= CadesLevel.BaselineB)
			{
				if (SignaturePolicy != null)
				{
					AddAttribute(attributes, PkcsObjectIdentifiers.IdAAEtsSigPolicyID, new DerObjectIdentifier(SignaturePolicy.GetRealName()));
				}
				if (SigningTime.HasValue)
				{
					AddAttribute(attributes, CmsAttributes.SigningTime, new Org.BouncyCastle.Asn1.Cms.Time(SigningTime.Value.UtcDateTime));
				}
			}
		}
		// The setters keep CRL and OCSP entries out once BaselineB or higher is chosen, so this
		// branch only embeds them outside CAdES baseline levels.
		if (SignatureStandard != global::DigestAlgorithm.CAdES || SignatureLevel == CadesLevel.None)
		{
			if (RevocationInfo != null && (RevocationInfo.GetSecondaryItems().Count > 0 || RevocationInfo.GetTertiaryItems().Count > 0))
			{
				// Each CRL and OCSP entry is parsed from a copy of its DER bytes; the third
				// argument, for other revocation values, is null.
				RevocationValues revocationValues = new RevocationValues(RevocationInfo.GetSecondaryItems().Select((BytePayload crl) => CertificateList.GetInstance(Asn1Sequence.GetInstance(crl.CopyBytes()))).ToArray(), RevocationInfo.GetTertiaryItems().Select((RevocationOcsp ocsp) => BasicOcspResponse.GetInstance(Asn1Sequence.GetInstance(ocsp.CopyBytes()))).ToArray(), null);
				AddAttribute(attributes, new DerObjectIdentifier(EmbeddedStrings.GetString(-1351757341)), revocationValues.ToAsn1Object());
			}
		}
		SignerInfoGeneratorBuilder signerInfoGeneratorBuilder = new SignerInfoGeneratorBuilder();
		bool hasSignedAttributes = false;
		// A timestamp source forces signed attributes even when none were collected; with no
		// attributes and no timestamp the digest is signed directly instead.
		if (attributes.Count > 0 || TimeStampSource != null)
		{
			hasSignedAttributes = true;
			AddAttribute(attributes, CmsAttributes.ContentType, PkcsObjectIdentifiers.Data);
			AddAttribute(attributes, CmsAttributes.MessageDigest, new DerOctetString(digest));
			signerInfoGeneratorBuilder.WithSignedAttributeGenerator(new SimpleAttributeTableGenerator(new AttributeTable(attributes)));
		}
		else
		{
			signerInfoGeneratorBuilder.SetDirectSignature(isDirectSignature: true);
		}
		CmsSignedDataGenerator cmsSignedDataGenerator = new CmsSignedDataGenerator();
		List<X509Certificate> certificates = new List<X509Certificate>();
		certificates.Add(signerCertificate);
		if (RevocationInfo != null && RevocationInfo.GetPrimaryItems() != null)
		{
			// Certificates from RevocationInfo follow the signer's, skipping any equal to it so
			// the signer's own certificate is not repeated.
			foreach (X509Certificate item in RevocationInfo.GetPrimaryItems().Select(entry => entry.ToBouncyCertificate()).Where(candidate => !candidate.Equals(signerCertificate)))
			{
				certificates.Add(item);
			}
		}
		cmsSignedDataGenerator.AddCertificates(X509StoreFactory.Create(EmbeddedStrings.GetString(-1351755723), new X509CollectionStoreParameters(certificates)));
		CmsSignedData cmsSignedData;
		// PKCS7 and CAdES produce detached data over the digest, while PKCS7_SHA1 encapsulates the
		// SHA1 digest itself as content.
		switch (SignatureStandard)
		{
		case global::DigestAlgorithm.PKCS7:
		case global::DigestAlgorithm.CAdES:
			cmsSignedDataGenerator.AddSignerInfoGenerator(signerInfoGeneratorBuilder.Build(new DigestSignatureFactory(Certificate, this, hasSignedAttributes), Certificate.GetCertificate().ToBouncyCertificate()));
			cmsSignedData = cmsSignedDataGenerator.Generate(new CmsProcessableByteArray(digest), encapsulate: false);
			break;
		case global::DigestAlgorithm.PKCS7_SHA1:
			cmsSignedDataGenerator.AddSignerInfoGenerator(signerInfoGeneratorBuilder.Build(new DigestSignatureFactory(Certificate, this, hasSignedAttributes), Certificate.GetCertificate().ToBouncyCertificate()));
			cmsSignedData = cmsSignedDataGenerator.Generate(new CmsProcessableByteArray(digest), encapsulate: true);
			break;
		default:
			throw ExceptionFactory.NotSupportedFormatted(new object[2]
			{
				SignatureStandard.ToString(),
				EmbeddedStrings.GetString(-1351755690)
			});
		}
		// Without a timestamp source the signed data is returned unchanged.
		if (TimeStampSource == null)
		{
			return cmsSignedData.GetEncoded();
		}
		// Only one signer generator was added, so the first signer is the one to timestamp; the
		// request covers its raw signature value bytes.
		SignerInformation signerInformation = cmsSignedData.GetSignerInfos().GetSigners().Cast<SignerInformation>().First();
		using (MemoryStream signatureStream = new MemoryStream(signerInformation.GetSignature()))
		{
			Dictionary<object, object> unsignedAttributes = new Dictionary<object, object>();
			AddAttribute(unsignedAttributes, PkcsObjectIdentifiers.IdAASignatureTimeStampToken, Asn1Object.FromByteArray(TimeStampSource.RequestTimeStamp(signatureStream)));
			// The new table holds only the timestamp token, which becomes the signer's sole
			// unsigned attribute.
			signerInformation = SignerInformation.ReplaceUnsignedAttributes(signerInformation, new AttributeTable(unsignedAttributes));
		}
		// A new signed-data object is built around the updated signer and then encoded.
		return CmsSignedData.ReplaceSigners(cmsSignedData, new SignerInformationStore(signerInformation)).GetEncoded();
	}

	public byte[] Sign(Stream data)
	{
		if (signFunction == null)
		{
			throw new NotImplementedException();
		}
		return signFunction(data);
	}

	/// <summary>
	/// Signs a one-byte stream and adds 20 bytes of slack, so a 1500-byte trial signature gives
	/// 1520. With a TimeStampSource set, this trial also requests a timestamp.
	/// </summary>
	private int EstimateLength()
	{
		return CreateSignature(new MemoryStream(new byte[1] { 1 })).Length + 20;
	}
}
