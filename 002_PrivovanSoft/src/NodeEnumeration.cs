/// <summary>
/// Declares an internal class NodeEnumeration that has no members.
/// </summary>
internal class NodeEnumeration
{
}
