/*
 * Sends a request asynchronously to the handler that U picks and passes the awaited result to y.
 * The two counts are read through C and fall back to 0 when C yields null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace PrivovanSoft.Document;

internal sealed class AsyncDispatcher : AsyncHandlerBase2<DispatchResult>
{
  public AsyncDispatcher(ElementOwner owner)
    : base(owner)
  {
  }

  protected override async Task DispatchAsync(DispatchRequest request)
  {
    Handler<DispatchResult> handler = this.U(request);
    if (handler == null)
      return;
    // No cancellation token reaches the handler, and ConfigureAwait(false) lets the call to y run
    // on any thread.
    DispatchResult result = await handler.eEFgu(request, CancellationToken.None).ConfigureAwait(false);
    this.y(result);
  }

  public int GetCount() => this.C()?.MEFgZ() ?? 0;

  public int GetLength() => this.C()?.MEFgu() ?? 0;
}
