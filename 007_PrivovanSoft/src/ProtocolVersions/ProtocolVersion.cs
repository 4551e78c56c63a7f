/*
 * Protocol version codes: Ssl30 is zero, Tls10 one, Tls11 two.
 */
namespace ProtocolVersions
{
    internal enum ProtocolVersion
    {
        Ssl30 = 0,
        Tls10 = 1,
        Tls11 = 2
    }
}
