/*
 * Obsolete contract that returns true or false for a whole server certificate chain given as an
 * array.
 */
namespace CertificateValidation
{
    using System;

    [Obsolete("Perform certificate verification in TlsAuthentication implementation")]
    internal interface ICertificateValidator
    {
        bool ValidateCertificateChain(ov0eAE38hvhkX5FqqyF.tKcHmg3hfOoGjETf1Oa[] serverCertificates);
    }
}
