/*
 * Static helpers that convert between .NET certificate and key objects and this library's
 * certificate structures and DSA/RSA key types. Key pairs come from exported parameters, which are
 * wrapped as DerInteger values. RSA keys go the other way by filling RSAParameters and importing
 * them into a new provider. ToKeyPair dispatches on the algorithm type.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using AZuNWwjsXfZ5thMn3WU;
using br;
using cccm00LDsNO6Xp30Kka;
using f4WU082sTR0DqH0xipP;
using g3fRgRj1PJmb05yf5Xu;
using ia;
using LC4j1WnXOqmxrFuelHK;
using NbQFK2BktorBRZVy7TP;
using NbTWdmjzaBsqyqHb3rJ;
using okD9AfBNtHCi9qLa8Lo;
using PHLeAJLM0MJBxxEntdo;

namespace Security.KeyConversion
{
	internal sealed class KeyConverter
	{
        public static X509Certificate CertificateFromBlob(CertificateBlob a)
        {
            return new X509Certificate(a.cQT7YbX8P());
        }

        public static X509Certificate CertificateFromStructure(CertificateStructure a)
        {
            return new X509Certificate(a.ahc());
        }

        public static CertificateStructure ToStructure(X509Certificate a)
        {
            // The certificate's raw DER bytes are parsed by CertificateDecoder.
            return new CertificateDecoder().mQ0K4ke4y(a.GetRawCertData());
        }
        
		
		public static AsymmetricKeyPair DsaToKeyPair(DSA a)
		{
			// Exporting with true includes the private values, and the framework throws
			// CryptographicException if they cannot be exported.
			return KeyConverter.DsaParamsToKeyPair(a.ExportParameters(true));
		}

		
		public static AsymmetricKeyPair DsaParamsToKeyPair(DSAParameters a)
		{
			// The seed is optional. Only when Seed is present is it paired with Counter; otherwise
			// null is passed.
			DsaSeedParams j = (a.Seed != null) ? new DsaSeedParams(a.Seed, a.Counter) : null;
			DsaDomainParams domain = new DsaDomainParams(new DerInteger(1, a.P), new DerInteger(1, a.Q), new DerInteger(1, a.G), j);
			DsaPublicKey obj = new DsaPublicKey(new DerInteger(1, a.Y), domain);
			// The public and private keys share the same domain object.
			DsaPrivateKey privateKey = new DsaPrivateKey(new DerInteger(1, a.X), domain);
			return new AsymmetricKeyPair(obj, privateKey);
		}

		
		public static DsaPublicKey DsaToPublicKey(DSA a)
		{
			return KeyConverter.DsaParamsToPublicKey(a.ExportParameters(false));
		}

		
		public static DsaPublicKey DsaParamsToPublicKey(DSAParameters a)
		{
			DsaSeedParams j = (a.Seed != null) ? new DsaSeedParams(a.Seed, a.Counter) : null;
			DsaDomainParams obj = new DsaDomainParams(new DerInteger(1, a.P), new DerInteger(1, a.Q), new DerInteger(1, a.G), j);
			return new DsaPublicKey(new DerInteger(1, a.Y), obj);
		}

		
		public static AsymmetricKeyPair RsaToKeyPair(RSA a)
		{
			return KeyConverter.RsaParamsToKeyPair(a.ExportParameters(true));
		}

		
		public static AsymmetricKeyPair RsaParamsToKeyPair(RSAParameters a)
		{
			DerInteger modulus = new DerInteger(1, a.Modulus);
			DerInteger publicExponent = new DerInteger(1, a.Exponent);
			// The modulus and public exponent objects are shared between the public and private
			// key.
			RsaPublicKey obj = new RsaPublicKey(false, modulus, publicExponent);
			// Arguments follow the order modulus, public exponent, D, P, Q, DP, DQ, InverseQ.
			RsaPrivateKey obj2 = new RsaPrivateKey(modulus, publicExponent, new DerInteger(1, a.D), new DerInteger(1, a.P), new DerInteger(1, a.Q), new DerInteger(1, a.DP), new DerInteger(1, a.DQ), new DerInteger(1, a.InverseQ));
			return new AsymmetricKeyPair(obj, obj2);
		}

		
		public static RsaPublicKey RsaToPublicKey(RSA a)
		{
			return KeyConverter.RsaParamsToPublicKey(a.ExportParameters(false));
		}

		
		public static RsaPublicKey RsaParamsToPublicKey(RSAParameters a)
		{
			return new RsaPublicKey(false, new DerInteger(1, a.Modulus), new DerInteger(1, a.Exponent));
		}

		
		public static AsymmetricKeyPair ToKeyPair(AsymmetricAlgorithm a)
		{
			// DSA is tested before RSA. Any other algorithm type raises ArgumentException.
			if (a is DSA)
			{
				return KeyConverter.DsaToKeyPair((DSA)a);
			}
			if (a is RSA)
			{
				return KeyConverter.RsaToKeyPair((RSA)a);
			}
			throw new ArgumentException(Messages.agp("AQEcBwsBGlU="), Messages.agp("cAByAGkAdgBhAHQAZQBLAGUAeQA="));
		}

		
		public static RSA RsaPublicKeyToProvider(RsaPublicKey a)
		{
			RSAParameters parameters = KeyConverter.PublicKeyToParameters(a);
			// ImportParameters replaces the provider's key. The returned provider is IDisposable
			// and is left for the caller to dispose.
			RSACryptoServiceProvider rsacryptoServiceProvider = new RSACryptoServiceProvider();
			rsacryptoServiceProvider.ImportParameters(parameters);
			return rsacryptoServiceProvider;
		}

		
		public static RSA RsaPrivateKeyToProvider(RsaPrivateKey a)
		{
			RSAParameters parameters = KeyConverter.PrivateKeyToParameters(a);
			RSACryptoServiceProvider rsacryptoServiceProvider = new RSACryptoServiceProvider();
			rsacryptoServiceProvider.ImportParameters(parameters);
			return rsacryptoServiceProvider;
		}

		
		public static RSAParameters PublicKeyToParameters(RsaPublicKey a)
		{
			return new RSAParameters
			{
				Modulus = a.uj7XHu7kx().Q6KKqNiUh(),
				Exponent = ((!a.ItBCEigT3()) ? a.nEe7mpMCM().Q6KKqNiUh() : null),
				D = ((a.ItBCEigT3()) ? a.nEe7mpMCM().Q6KKqNiUh() : null)
			};
		}

		
		public static RSAParameters PrivateKeyToParameters(RsaPrivateKey a)
		{
			return new RSAParameters
			{
				Modulus = a.uj7XHu7kx().Q6KKqNiUh(),
				Exponent = a.sURCWctTK().Q6KKqNiUh(),
				D = a.nEe7mpMCM().Q6KKqNiUh(),
				P = a.plOIPkZpZ().Q6KKqNiUh(),
				Q = a.p3EggnXEn().Q6KKqNiUh(),
				DP = a.cwe().Q6KKqNiUh(),
				DQ = a.svqkO3M3v().Q6KKqNiUh(),
				InverseQ = a.lw3ZnSGoN().Q6KKqNiUh()
			};
		}

		/// <summary>
		/// The private constructor stops instantiation, since every member is static.
		/// </summary>
		private KeyConverter()
		{
		}
	}
}
