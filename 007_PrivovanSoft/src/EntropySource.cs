/*
 * Returns a new array of count bytes filled by the platform's cryptographic random generator.
 */
using System.Security.Cryptography;

internal static class EntropySource
{
	public static byte[] NextRandomBytes(int count)
	{
		byte[] array = new byte[count];
		RandomNumberGenerator.Fill(array);
		return array;
	}
}
