/// <summary>
/// Request handler that resolves a font for a MessageBuilder request asynchronously.
/// </summary>
internal interface IFontResolver : IRequestHandler
{
	AsyncOperation ResolveFont(MessageBuilder request);
}
