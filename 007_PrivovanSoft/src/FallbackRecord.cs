/// <summary>
/// Adds no members, so all its behavior comes from ZX.
/// </summary>
internal sealed class FallbackRecord : ZX
{
}
