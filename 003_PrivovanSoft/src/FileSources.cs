/// <summary>
/// Holds no members in this type.
/// </summary>
internal static class FileSources
{
}
