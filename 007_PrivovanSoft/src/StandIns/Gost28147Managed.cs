// Stand-in for the GOST 28147-89 cipher that 007's GOSTEncryption (the licence-key decoder behind
// 005's LicensingV23) builds on; no part and no package holds it. It does not encrypt or decrypt:
// every transform it is asked for throws, so no licence key decodes and the checks built on it
// treat every key as the trial.
using System.Security.Cryptography;

namespace Ufaev.Cryptography
{
    internal sealed class Gost28147Managed
    {
        public System.Security.Cryptography.CipherMode Mode { get; set; }

        public ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
        {
            throw new CryptographicException("The GOST 28147-89 cipher is not in the build.");
        }

        public ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
        {
            throw new CryptographicException("The GOST 28147-89 cipher is not in the build.");
        }

        public void Clear()
        {
        }
    }
}
