/*
 * Handles a client response by passing it, with the host's encoding and the IDocument taken from
 * the host, to the Serializer obtained from the host, and keeps the returned IDocument for
 * HasSource(), which returns null until ProcessAsync has completed.
 */
using System;
using System.Threading.Tasks;


sealed class DocumentLoader2 : RequestHandlerBase
{
    readonly IDocument document;
    readonly Host host;

    public DocumentLoader2(Host host) : base(null != host ? host.UAFgZ<ContextProvider>() : (ContextProvider)null) { this.document = host.UAFgZ<IDocument>(); this.host = host; }

    IDocument loadedDocument;
    public IDocument HasSource() { return this.loadedDocument; }
    private void SetDocument(IDocument value) { this.loadedDocument = value; }

    /// <summary>
    /// No cancellation token is passed through, so the call cannot be cancelled from here.
    /// </summary>
    protected async override Task ProcessAsync(ClientResponse response) { this.SetDocument(await HostExtensions.Z<Serializer>(this.host).ZSFgZ(new ServiceProvider(this.host, (ResolveMode2)(ushort)0x00), new StoreSession(response, HostExtensions.GetEncoding(this.host), this.document), System.Threading.CancellationToken.None).ConfigureAwait(false)); }
}
