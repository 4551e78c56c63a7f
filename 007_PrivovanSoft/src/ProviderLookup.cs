/*
 * Loads a document for a resource through a host scope keyed by the Summary of the resource's
 * RecordBase4 encryption object. LoadAsync first tries that scope's IFontResolver. When no
 * resolver is registered, or it yields no response, it sends the resource's target text instead.
 * HasItem checks the host's interceptors by name.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ProviderLookup : T
{
    private readonly Host host;

    public ProviderLookup(Host pHost)
    {
        this.host = pHost;
    }

    public async Task<IDocument> LoadAsync(MessageBuilder pResource, CancellationToken pCancelTok)
    {
        // The key is null when the encryption object is not a RecordBase4, and GetSubscopeOrThis
        // is then called with that null key.
        string clCType = (pResource.GetEncryption() as RecordBase4)?.Summary();
        var clHost = HostExtensions.GetSubscopeOrThis(this.host, clCType);
        if (clHost.UAFgZ<IFontResolver>() is { } clResolver)
        {
            var clOperation = clResolver.ResolveFont(pResource);
            // Cancelling the token calls the operation's mAFgZ; the cast throws
            // InvalidCastException if the operation is not a CancelHandler.
            pCancelTok.Register(((CancelHandler)clOperation).mAFgZ);

            // The response is disposed once SendRequestAsync has finished with it.
            using (var clResponse = await clOperation.kAFgZ().ConfigureAwait(false))
            {
                if (clResponse != null)
                {
                    return await HostExtensions.SendRequestAsync(clHost, clResponse, pCancelTok).ConfigureAwait(false);
                }
            }
        }

        // Reached when no resolver is registered or it returned a null response.
        return await HostExtensions.SendTextAsync(clHost, pResource.GetTarget().GetString(), pCancelTok).ConfigureAwait(false);
    }

    /// <summary>Checks whether any registered interceptor matches the specified name.</summary>
    /// <param name="pName">Name to search for.</param>
    /// <returns>Flag that indicates if an interceptor matches the specified name.</returns>
    public bool HasItem(string pName)
    {
        return this.host.UAFgu<Interceptor>().Any(pVal => pVal.YPFgZ(pName));
    }
}
