/*
 * Signature algorithm codes: Anonymous zero, Rsa one, Dsa two.
 */
namespace SignatureAlgorithms
{
    internal enum SignatureAlgorithm
    {
        Anonymous = 0,
        Rsa = 1,
        Dsa = 2
    }
}
