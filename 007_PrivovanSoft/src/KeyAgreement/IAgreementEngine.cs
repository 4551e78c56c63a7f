/*
 * Computes agreement bytes from public key parameters, an algorithm and a byte array, and returns
 * public key info or reports whether a public key exists for an algorithm.
 */
namespace KeyAgreement
{
	internal interface IAgreementEngine
	{
		byte[] CalculateAgreement(
            EsbP6vrys24Gyx4sHGQ.pUmkVnrJwFR9RH2xEL0 publicKeyParameters,
			eW7ew2GG1Z0Wh4JBIPe.ZQRkL3GYAMLBb49HMRj algorithm,
			byte[] sig);

        AIFwnvgliZNuFm2M09I.Ea3lj3gBD8ii98Je0qI GetPublicKeyInfo(
            eW7ew2GG1Z0Wh4JBIPe.ZQRkL3GYAMLBb49HMRj	algorithm);

		bool HasPublicKey(eW7ew2GG1Z0Wh4JBIPe.ZQRkL3GYAMLBb49HMRj algorithm);
	}
}
