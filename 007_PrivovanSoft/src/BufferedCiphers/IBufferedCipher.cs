/*
 * Contract for a cipher that is set up for encryption or decryption, reports output size,
 * processes byte ranges into an output buffer and resets.
 */
namespace BufferedCiphers
{
    internal interface IBufferedCipher
    {
        string AlgorithmName { get; }

        void Initialize(bool forEncryption, f2B7lduxr6dGfTdRgqo.eHg69juW7tciCUucrg0 parameters);
        int GetOutputSize();

        bool IsPartialBlockOkay { get; }

        int ProcessBytes(byte[] input, int inOff, byte[] output, int outOff);

        void Reset();
    }
}
