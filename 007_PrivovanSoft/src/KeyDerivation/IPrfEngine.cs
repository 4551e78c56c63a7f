/*
 * Extends a base interface with deriving secret bytes for a given algorithm.
 */
namespace KeyDerivation
{
    internal interface IPrfEngine
        : fDvI23fF2fl0Zd8ZKov.FNWiKlfXkDRj5KFyqDA
    {
        byte[] DeriveSecret(eW7ew2GG1Z0Wh4JBIPe.ZQRkL3GYAMLBb49HMRj algorithm);
    }
}
