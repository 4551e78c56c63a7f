/// <summary>
/// Sealed subclass of jG that adds no members of its own.
/// </summary>
internal sealed class ItemGroup : jG
{
}
