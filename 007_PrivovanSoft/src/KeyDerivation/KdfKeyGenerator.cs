/*
 * Builds key parameters by letting the base generator create a secret, then running that secret
 * through a supplied key derivation function to produce a key whose bit length is computed from
 * the algorithm string. CreateKeyParameters initializes the function with the algorithm, the size
 * and the material from ExtractKeyMaterial, and only then draws bytes from it. ExtractKeyMaterial
 * converts the secret to bytes at a size computed from base-class state.
 */
using System;

namespace KeyDerivation
{
	internal class KdfKeyGenerator
		: bn.Je6B5TYodYsQj1RKGQd
	{
		private readonly string algorithm;
		private readonly DoXoleuDCO41Almm0hP.ZYxAM9uvEIkjZOZsQcI kdf;

		public KdfKeyGenerator(
			string						algorithm,
			DoXoleuDCO41Almm0hP.ZYxAM9uvEIkjZOZsQcI kdf)
		{
			if (algorithm == null)
				throw new ArgumentNullException(ko.agz(""));
			if (kdf == null)
				throw new ArgumentNullException(ko.agz("awBkAGYA"));

			this.algorithm = algorithm;
			this.kdf = kdf;
		}

		public override DaxjvVfe0XyhWBrPLG1.p0fRQAfoCV5syKq7DZy CreateKeyParameters(f2B7lduxr6dGfTdRgqo.eHg69juW7tciCUucrg0 a)
		{
			DaxjvVfe0XyhWBrPLG1.p0fRQAfoCV5syKq7DZy secret = base.CreateKeyParameters(a);
			int keySize = hTFD95rF2Qq4dv7x2Yr.hJwNxerXAUceCA2n3kA.DuKkbhmST(algorithm);

			UrWde6GPBHcuUV6brX7.ajyRoJGHa0RByaUUEwe parameters = new UrWde6GPBHcuUV6brX7.ajyRoJGHa0RByaUUEwe(
				new Vo4QRdHlGiqxitHAGeS.so8hPbHBs6nWwh13wRj(algorithm), keySize, ExtractKeyMaterial(secret));

			kdf.wXipseKXjL(parameters);

			// The size is in bits, so 256 draws 32 bytes; integer division drops any remainder
			// below eight bits.
			byte[] array = new byte[keySize / 8];
			kdf.nTtpPmElVp(array, 0, array.Length);
			return new DaxjvVfe0XyhWBrPLG1.p0fRQAfoCV5syKq7DZy(1, array);
		}

		private byte[] ExtractKeyMaterial(DaxjvVfe0XyhWBrPLG1.p0fRQAfoCV5syKq7DZy a)
		{
			int size = unAvjA0cUENik1tdAAU.oLUPmr02dDi23jV4Bnc.yDsVRyJh2(
				base.C4fVRGvY8.bxbOcKREZ().h4ss9qxNt().mkYqeNDRD());

			return unAvjA0cUENik1tdAAU.oLUPmr02dDi23jV4Bnc.QsL6Fd3Zv(a, size);
		}
	}
}
