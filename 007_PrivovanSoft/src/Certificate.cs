using System;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

internal sealed class Certificate : IEquatable<Certificate>
{
	readonly X509Certificate certificate;

	internal Certificate(X509Certificate certificate)
	{
		this.certificate = certificate;
	}

	/// <summary>
	/// Only X509Certificate2 is accepted. Any other object, including null, throws
	/// ArgumentException.
	/// </summary>
	public Certificate(object obj)
	{
		if (obj is System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
		{
			this.certificate = DotNetUtilities.FromX509Certificate(certificate);
			return;
		}

		throw new ArgumentException(EmbeddedStrings.GetString(-1351780731));
	}

	/// <summary>
	/// Reads one DER or PEM certificate from the current stream position. The stream is not
	/// disposed here.
	/// </summary>
	internal Certificate(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351782128)); 
		
		var x509CertificateParser = new X509CertificateParser();
		certificate = x509CertificateParser.ReadCertificate(stream);
	}

	/// <summary>
	/// Creates certificate from a certificate file.
	/// </summary>
	/// <param name="path">Certificate file path.</param>
	public Certificate(string path)
    {
		// The file is held open only while the certificate is read.
		using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

        var x509CertificateParser = new X509CertificateParser();
        certificate = x509CertificateParser.ReadCertificate(stream);
    }

    /// <summary>
    /// Creates certificate from PEM-encoded certificate data.
    /// </summary>
    public static Certificate FromPem(string pem)
	{
		using var stringReader = new StringReader(pem);

		var pemReader = new PemReader(stringReader); 
		// The first PEM object must be an X509Certificate. Otherwise the cast throws
		// InvalidCastException.
		return new Certificate((X509Certificate)pemReader.ReadObject());
	}

	/// <summary>
	/// Retrieves the certificate subject.
	/// </summary>
	/// <returns>Subject name.</returns>
	public string GetSubjectDn()
	{
		return certificate.SubjectDN.ToString();
	}

	/// <summary>
	/// Retrieves the common name of the certificate subject.
	/// </summary>
	/// <returns>Common name.</returns>
	public string GetCommonName()
	{
		// Returns the first CN value when there are several, and an empty string when there is
		// none.
		return certificate.SubjectDN.GetValueList(X509Name.CN).Cast<string>().FirstOrDefault() ?? string.Empty;
	}

	/// <summary>
	/// Indicates whether this instance represents the same certificate as another instance.
	/// </summary>
	public bool Equals(Certificate other)
	{
		// Equality follows BouncyCastle certificate equality. GetHashCode delegates the same way,
		// so the two stay consistent.
		return other != null && certificate.Equals(other.certificate);
	}

	/// <summary>
	/// Returns a value that indicates whether this instance is equal to a specified object.
	/// </summary>
	public override bool Equals(object obj)
	{
		return Equals(obj as Certificate);
	}

	/// <summary>
	/// Returns the hash code of the instance.
	/// </summary>
	public override int GetHashCode()
	{
		return certificate.GetHashCode();
	}

	/// <summary>
	/// Returns the string representation of the instance.
	/// </summary>
	public override string ToString() =>
		string.Format(EmbeddedStrings.GetString(-1351782137), GetSubjectDn(), certificate.IssuerDN.ToString(), certificate.SerialNumber.ToString());

	/// <summary>
	/// Returns the ASN.1 encoded representation of the certificate.
	/// </summary>
	public byte[] GetEncoded()
	{
		return certificate.GetEncoded();
	}

	/// <summary>
	/// Retrieves BouncyCastle certificate.
	/// </summary>
	/// <returns>BouncyCastle certificate.</returns>
	internal X509Certificate ToBouncyCertificate()
	{
		return certificate;
	}

	/// <summary>
	/// Retrieves metadata (like public key) about the subject's public key.
	/// </summary>
	/// <returns>Metadata about the subject's public key.</returns>
	internal SubjectPublicKeyInfo GetSubjectPublicKeyInfo()
	{
		return certificate.CertificateStructure.SubjectPublicKeyInfo;
	}
}
