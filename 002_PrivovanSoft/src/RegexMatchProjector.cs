/// <summary>
/// Sealed internal class with no fields, methods or other members.
/// </summary>
internal sealed class RegexMatchProjector
{
}
