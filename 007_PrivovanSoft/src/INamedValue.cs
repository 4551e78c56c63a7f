/// <summary>
/// A node that can supply a name for display.
/// </summary>
internal interface INamedValue : INode {
 string GetDisplayName();
}
