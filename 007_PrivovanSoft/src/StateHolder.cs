/*
 * Holds one index range that is loaded asynchronously. RunAsync does nothing when the response has
 * no provider; otherwise it awaits the loaded range and stores it. GetMinimum and GetMaximum
 * return the range's start and end index, or 0 while no value is held.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Color = SkiaSharp.SKColor;

internal sealed class StateHolder : TypedState<IIndexRange>
{
	public StateHolder(Host host) : base(host)
	{
	}

	public int GetMinimum()
	{
		if (!base.HasValue())
		{
			return 0;
		}

		return GetValue().GetStartIndex();
	}

	public int GetMaximum()
	{
		if (!base.HasValue())
		{
			return 0;
		}

		return GetValue().GetEndIndex();
	}

	protected override async Task RunAsync(ClientResponse response)
	{
		ResourceProvider<IIndexRange> provider = GetProvider(response);
		if (provider == null)
		{
			return;
		}

		IIndexRange range = await provider.LoadAsync(response, CancellationToken.None).ConfigureAwait(false);
		SetValue(range);
	}
}
