/// <summary>
/// Returns a decoded string constant, passing the same key to StringDecoder.Z on every call.
/// </summary>
internal sealed class DefaultLabelProvider
{
	internal static string GetDefaultLabel()
	{
		return StringDecoder.Z(-1320990667);
	}
}
