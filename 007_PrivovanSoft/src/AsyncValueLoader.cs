/*
 * Holds a T value loaded by a ResourceProvider that U picks from the client response, and reports
 * a three-way status for the current operation.
 */
using System.Threading;
using System.Threading.Tasks;

internal sealed class AsyncValueLoader<T> : TypedState<T> where T : IElementProvider
{
	private T value;

	public AsyncValueLoader(Host host)
		: base(host)
	{
	}

	public T GetValue()
	{
		return value;
	}

	private void SetValue(T newValue)
	{
		value = newValue;
	}

	/// <summary>
	/// Yellow when the operation's mAFgu() holds, red when it does not and C() is null, and blue
	/// when there is no operation or in any other case.
	/// </summary>
	public uE GetStatus()
	{
		AsyncOperation operation = I7FgZ();
		if (operation != null)
		{
			if (operation.mAFgu())
			{
				return uE.yellow;
			}
			if (base.C() == null)
			{
				return uE.red;
			}
		}
		return uE.blue;
	}

	protected override async Task ExecuteAsync(ClientResponse response)
	{
		ResourceProvider<T> provider = U(response);
		// When no provider is found, the stored value stays as it was.
		if (provider != null)
		{
			T result = await provider.LoadAsync(response, CancellationToken.None).ConfigureAwait(false);
			SetValue(result);
		}
	}
}
