/*
 * Base for asynchronous handlers. Subclasses say through CanHandle which names they accept and do
 * the work in RunAsync. HandleAsync wraps that work by raising an event before it and another
 * after it. The four subscribe and unsubscribe methods pass handlers to the EventHost under the
 * Primary or Secondary kind.
 */
using System.Threading;
using System.Threading.Tasks;

internal abstract class AsyncHandlerBase : EventHost, IAsyncHandler, IBorderable
{
    protected AsyncHandlerBase()
    {
    }

    public abstract bool CanHandle(string name);

    protected abstract Task<DispatchRequest> RunAsync(ItemSource request, CancellationToken cancellationToken);

    public void OnEventAdded(EventHandlerArgs handler)
    {
        AddHandler(EventKind.Primary, handler, false);
    }

    public void OnEventRemoved(EventHandlerArgs handler)
    {
        RemoveHandler(EventKind.Primary, handler, false);
    }

    public void OnSecondaryAdded(EventHandlerArgs handler)
    {
        AddHandler(EventKind.Secondary, handler, false);
    }

    public void OnSecondaryRemoved(EventHandlerArgs handler)
    {
        RemoveHandler(EventKind.Secondary, handler, false);
    }

    public async Task<DispatchRequest> HandleAsync(ItemSource request, CancellationToken cancellationToken)
    {
        // The first event carries a null result, so listeners can tell the before-run notice from
        // the after-run one.
        ScopedBinding binding = new ScopedBinding(request, null);
        RaiseEvent(binding);
        // If RunAsync throws or is cancelled, the second event is never raised.
        DispatchRequest result = await RunAsync(request, cancellationToken);
        binding = new ScopedBinding(request, result);
        RaiseEvent(binding);
        return result;
    }
}
