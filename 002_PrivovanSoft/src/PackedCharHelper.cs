/// <summary>
/// Static internal class that declares no members at all.
/// </summary>
internal static class PackedCharHelper
{
}
