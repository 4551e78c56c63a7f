/*
 * Pairs a BouncyCastle X509 certificate with an integer permission, both fixed at construction,
 * and a CMS byte array that stays null until it is set through Cms.
 */
using Org.BouncyCastle.X509;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal class PdfPublicKeyRecipient
	{
		private Org.BouncyCastle.X509.X509Certificate certificate;

		private int permission;

		protected byte[] cms;

		public PdfPublicKeyRecipient(X509Certificate certificate, int permission)
		{
			this.certificate = certificate;
			this.permission = permission;
		}

		public X509Certificate Certificate => certificate;

		public int Permission => permission;

		protected internal byte[] Cms
		{
			get
			{
				return cms;
			}
			set
			{
				cms = value;
			}
		}
	}
}
