/*
 * Returns new byte arrays of the requested length, filled by one shared RandomNumberGenerator.
 * Both public methods run the same steps.
 */
using System.Security.Cryptography;

internal sealed class RandomBytes
{
	private static RandomNumberGenerator generator;

	private RandomBytes()
	{
	}

	public static byte[] GenerateBytes(int count)
	{
		// The generator is created on the first call and reused by all later calls.
		if (generator == null)
		{
			generator = RandomNumberGenerator.Create();
		}
		byte[] array = new byte[count];
		generator.GetBytes(array);
		return array;
	}

	public static byte[] GenerateSecureBytes(int count)
	{
		if (generator == null)
		{
			generator = RandomNumberGenerator.Create();
		}
		byte[] array = new byte[count];
		generator.GetBytes(array);
		return array;
	}
}
