// Stand-in for the key decoder (P4.u) that 007's LicenseValidator calls. No key is decoded here:
// the call always fails, so the validator reports the key as not valid.
using System;

internal static class P4
{
    internal static string u(string text, string passPhrase, string salt, string hashAlgorithm, int iterations, string initVector, int keySize)
    {
        throw new NotSupportedException("Licence keys are not decoded in this build.");
    }
}
