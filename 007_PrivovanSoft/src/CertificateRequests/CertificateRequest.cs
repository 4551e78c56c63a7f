using System.Collections;

namespace CertificateRequests
{
	/// <summary>
	/// This class holds the values of the incoming request message
	/// CertificateRequest SSL Message 
	/// </summary>
	internal class CertificateRequest
	{
		ClientCertificateType[] certificateTypes = null;
		System.Collections.IList certificateAuthorities = null;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateRequest"/> class.
		/// </summary>
		/// <param name="certificateTypes">The certificate types.</param>
		/// <param name="certificateAuthorities">The certificate authorities.</param>
		public CertificateRequest(ClientCertificateType[] certificateTypes, IList certificateAuthorities)
		{
			this.certificateTypes = certificateTypes;
			this.certificateAuthorities = certificateAuthorities;
		}
		
		static CertificateRequest()
		{
		}

		public ClientCertificateType[] CertificateTypes()
		{
			return certificateTypes;
		}
		
		public IList CertificateAuthorities()
		{
			return certificateAuthorities;
		}
		
	}
}
