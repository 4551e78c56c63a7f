/// <summary>
/// Empty static class that declares no fields or methods.
/// </summary>
internal static class TreeExtensions
{
}
