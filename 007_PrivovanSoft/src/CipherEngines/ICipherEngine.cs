/*
 * Pairs Encrypt and Decrypt over a byte array and two integers, each returning bytes.
 */
namespace CipherEngines
{
    using ee;

    internal interface ICipherEngine
    {
        byte[] Encrypt(SFtJI7ynNjjUTJq4ksS p0, byte[] p1, int p2, int p3);
        byte[] Decrypt(SFtJI7ynNjjUTJq4ksS p0, byte[] p1, int p2, int p3);
    }
}
