using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using System.IO;

/// <summary>
/// Helper class for Pkcs11Interop to work with tokens.
/// </summary>
internal sealed class Pkcs11Token
{
    // Fields
    private ISlot slot;
    /// <summary>
    /// Opened lazily and kept until CloseSession; all signers share it.
    /// </summary>
    private ISession session = null;
    private ReadOnlyCollection<Pkcs11Signer> certificates = null;
    // Constructors
    internal Pkcs11Token(ISlot slot)
    {
        this.slot = slot;
    }

    // Methods
    /// <summary>
    /// Gets the certificates from the token.
    /// </summary>
    /// <returns>The certs store.</returns>
    public IList<Pkcs11Signer> GetObjects()
    {
        if (certificates == null)
        {
            // Certificates load once and are cached; a later login does not reload them.
            LoadCertificates();
        }

        return certificates;
    }

    /// <summary>
    /// Gets the model of the token.
    /// </summary>
    /// <returns>The model.</returns>
    public string GetModel()
    {
        return slot.GetTokenInfo().Model;
    }

    /// <summary>
    /// Gets the manufacturer of the token.
    /// </summary>
    /// <returns>The manufacturer.</returns>
    public string GetManufacturerId()
    {
        return slot.GetTokenInfo().ManufacturerId;
    }

    /// <summary>
    /// Gets the serial number of the token.
    /// </summary>
    /// <returns>The serial number.</returns>
    public string GetSerialNumber()
    {
        return slot.GetTokenInfo().SerialNumber;
    }

    /// <summary>
    /// Gets the label of the token.
    /// </summary>
    /// <returns>The label.</returns>
    public string GetLabel()
    {
        return slot.GetTokenInfo().Label;
    }

    /// <summary>
    /// Login the token.
    /// </summary>
    /// <param name="pin">The pin of the token.</param>
    public void Login(string pin)
    {
        EnsureSession();

        // Login is skipped when the session already reports a logged-in read-only user, so
        // repeated calls do not fail.
        if (session != null && session.GetSessionInfo().State != CKS.CKS_RO_USER_FUNCTIONS)
        {
            session.Login(CKU.CKU_USER, pin);
        }
    }

    /// <summary>
    /// Logout the token.
    /// </summary>
    public void Logout()
    {
        if (session != null)
        {
            session.Logout();
        }
    }

    /// <summary>
    /// Gets a string that represents.
    /// </summary>
    /// <returns>A string that represents.</returns>
    public override string ToString()
    {
        return String.Format(EmbeddedStrings.GetString(-1351781825), GetLabel(),
            (session == null || session.GetSessionInfo().State != CKS.CKS_RO_USER_FUNCTIONS) ?
            EmbeddedStrings.GetString(-1351781813) : EmbeddedStrings.GetString(-1351781797));
    }

    /// <summary>
    /// The cache is assigned before the session check, so a failed open leaves an empty list that
    /// is never retried.
    /// </summary>
    private void LoadCertificates()
    {
        var signers = new List<Pkcs11Signer>();

        certificates = new ReadOnlyCollection<Pkcs11Signer>(signers);

        EnsureSession();

        if (session == null)
        {
            return;
        }

        var searchTemplate = new List<IObjectAttribute>();

        searchTemplate.Add(session.Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE));

        List<IObjectHandle> handles = session.FindAllObjects(searchTemplate);

        var valueAttributes = new List<CKA>() { CKA.CKA_VALUE };
        var idAttributes = new List<CKA>() { CKA.CKA_ID };

        foreach (var handle in handles)
        {
            try
            {
                // Any certificate that fails to read or parse is skipped silently.
                Certificate certificate = new Certificate(new MemoryStream(session.GetAttributeValue(handle, valueAttributes)[0].GetValueAsByteArray()));

                byte[] id = session.GetAttributeValue(handle, idAttributes)[0].GetValueAsByteArray();

                // Certificates without an ID are skipped, since the signer needs it to find the
                // matching key.
                if (id.Length == 0)
                {
                    continue;
                }

                signers.Add(new Pkcs11Signer(session, certificate, id));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Open failures are swallowed; callers test session for null.
    /// </summary>
    private void EnsureSession()
    {
        try
        {
            if (session == null)
            {
                session = slot.OpenSession(SessionType.ReadOnly);
            }
        }
        catch
        {
        }
    }

    internal void CloseSession()
    {
        if (session != null)
        {
            session.CloseSession();
            session = null;
        }
    }
}
#nullable restore
