/*
 * A codec provider that creates a new DocumentReader for every handler request and keeps one
 * replaceable HandlerHolder created at construction.
 */
using System.Runtime.CompilerServices;

internal sealed class ReadContext : CodecProviderBase
{
	private HandlerHolder content = new HandlerHolder();

	public ReadContext()
	{
	}

	[SpecialName]
	internal override ParserBase CreateHandler()
	{
		return new DocumentReader();
	}

	/// <summary>
	/// Returns the stored holder rather than a new one.
	/// </summary>
	public HandlerHolder CreatePkHandler()
	{
		return this.content;
	}

	internal void Content(HandlerHolder value)
	{
		this.content = value;
	}
}
