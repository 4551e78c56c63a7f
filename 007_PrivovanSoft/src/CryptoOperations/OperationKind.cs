/*
 * Kinds of cryptographic operation, numbered from one, so the default value zero matches no named
 * kind.
 */
namespace CryptoOperations
{
    internal enum OperationKind
    {
        Encrypt = 1,
        Decrypt = 2,
        Sign = 3,
        Verify = 4,
        Hash = 5,
        Mac = 6,
        Derive = 7,
        Wrap = 8,
        Unwrap = 9,
        Agree = 10,
        Generate = 11
    }
}
