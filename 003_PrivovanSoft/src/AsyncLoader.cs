/*
 * Runs a dispatch request through a handler, keeps the resulting item, and reports a three-way
 * state from a status object and the base's content.
 */
using System.Threading;
using System.Threading.Tasks;

internal sealed class AsyncLoader<T0>(ElementOwner owner) : AsyncHandlerBase2<T0>(owner) where T0 : bE {
    private T0 item;

    public T0 GetItem() => item;

    private void SetItem(T0 value) => item = value;

    /// <summary>
    /// A null status always yields Ready; otherwise a failed status wins over an empty base.
    /// </summary>
    public uE GetState() {
        C7 status = I7FgZ();
        if (status != null) {
            if (status.mAFgu())
                return uE.Failed;
            if (base.C() == null)
                return uE.Empty;
        }
        return uE.Ready;
    }

    /// <summary>
    /// If U finds no handler for the request, the stored item keeps its previous value.
    /// </summary>
    protected override async Task RunAsync(DispatchRequest request) {
        Handler<T0> handler = U(request);
        if (handler != null)
            SetItem(await handler.eEFgu(request, CancellationToken.None).ConfigureAwait(false));
    }
}
