/// <summary>
/// An abstract class deriving from TreeNodeBase that adds no members of its own.
/// </summary>
internal abstract class NavigationNode : TreeNodeBase
{
}
