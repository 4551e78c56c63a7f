/*
 * Takes three optional sequences (certificates, byte payloads and OCSP revocation entries), copies
 * each into its own list, and exposes them as read-only lists through GetPrimaryItems,
 * GetSecondaryItems and GetTertiaryItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class ReadOnlyCollections
{
    public ReadOnlyCollections(IEnumerable<Certificate> certificates, IEnumerable<BytePayload> payloads, IEnumerable<RevocationOcsp> revocations)
    {
        var certificateList = new List<Certificate>();
        // A null sequence gives an empty list, but a null element inside any sequence throws
        // ArgumentNullException.
        if (certificates != null)
        {
            if (certificates.Contains(null))
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351754343));
            }
            // The elements are copied now, so later changes to the caller's collection don't show.
            // Each sequence is enumerated twice: once by Contains and once here.
            certificateList.AddRange(certificates.ToArray<Certificate>());
        }
        // The read-only wrapper makes IList's mutating members throw NotSupportedException for
        // callers.
        this.certificates = new ReadOnlyCollection<Certificate>(certificateList);
        var payloadList = new List<BytePayload>();
        if (payloads != null)
        {
            if (payloads.Contains(null))
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351754322));
            }
            payloadList.AddRange(payloads.ToArray<BytePayload>());
        }
        this.payloads = new ReadOnlyCollection<BytePayload>(payloadList);
        var revocationList = new List<RevocationOcsp>();
        if (revocations != null)
        {
            if (revocations.Contains(null))
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351754247));
            }
            revocationList.AddRange(revocations.ToArray<RevocationOcsp>());
        }
        this.revocations = new ReadOnlyCollection<RevocationOcsp>(revocationList);
    }

    public IList<BytePayload> GetSecondaryItems()
    {
        return this.payloads;
    }

    public IList<Certificate> GetPrimaryItems()
    {
        return this.certificates;
    }

    public IList<RevocationOcsp> GetTertiaryItems()
    {
        return this.revocations;
    }

    private readonly IList<BytePayload> payloads;

    private readonly IList<Certificate> certificates;

    private readonly IList<RevocationOcsp> revocations;
}
