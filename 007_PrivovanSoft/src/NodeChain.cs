/// <summary>
/// An abstract class with no members, base class or behavior of its own.
/// </summary>
internal abstract class NodeChain
{
}
