/// <summary>
/// Static class with no members, holding no state or behaviour.
/// </summary>
internal static class PathConverter
{
}
