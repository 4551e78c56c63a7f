/*
 * Resolver base that brackets each ResolveAsync call with two dispatched SelectableFill events
 * around the subclass's ResolveCore. Handlers can subscribe under two separate Constants keys
 * through the Listener and Observer method pairs.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal abstract class AsyncResolverBase : MessageDispatcher, Interceptor, EventTarget {
	public abstract bool IsValid(string value);

	protected abstract Task<ClientResponse> ResolveCore(ClientRequest request, CancellationToken token);

	[SpecialName]
	public void RegisterListener(NodeEventHandler handler) {
		Subscribe(Constants.gA, handler, false);
	}

	[SpecialName]
	public void UnregisterListener(NodeEventHandler handler) {
		Unsubscribe(Constants.gA, handler, false);
	}

	[SpecialName]
	public void RegisterObserver(NodeEventHandler handler) {
		Subscribe(Constants.nA, handler, false);
	}

	[SpecialName]
	public void UnregisterObserver(NodeEventHandler handler) {
		Unsubscribe(Constants.nA, handler, false);
	}

	/// <summary>
	/// The first dispatch carries a null response and the second carries the real one. If
	/// ResolveCore throws or is cancelled, the second dispatch never happens.
	/// </summary>
	public async Task<ClientResponse> ResolveAsync(ClientRequest request, CancellationToken token) {
		Dispatch(new SelectableFill(request, null));
		ClientResponse response = await ResolveCore(request, token);
		Dispatch(new SelectableFill(request, response));
		return response;
	}
}
