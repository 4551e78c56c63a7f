/*
 * Hash algorithm codes, with None as zero, then MD5 through SHA-256.
 */
namespace HashAlgorithms
{
    internal enum HashAlgorithm
    {
        None = 0,
        Md5 = 1,
        Sha1 = 2,
        Sha224 = 3,
        Sha256 = 4
    }
}
