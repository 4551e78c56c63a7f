/*
 * Holds loaded row counts as typed state. Each response that has a provider loads the counts and
 * stores them, and the getters read them back.
 */
using System.Threading;
using System.Threading.Tasks;

internal sealed class PageCounter : TypedState<RowCounts>
{
    public PageCounter(Host host) : base(host)
    {
    }

    public int GetFirstRowCount()
    {
        // Returns 0 while no state has been stored.
        return GetState()?.GetFirstRowCount() ?? 0;
    }

    public int GetSecondRowCount()
    {
        return GetState()?.GetSecondRowCount() ?? 0;
    }

    protected override async Task ProcessAsync(ClientResponse response)
    {
        var provider = GetProvider(response);
        if (provider == null)
            return;

        var counts = await provider.LoadAsync(response, CancellationToken.None).ConfigureAwait(false);
        SetState(counts);
    }
}
