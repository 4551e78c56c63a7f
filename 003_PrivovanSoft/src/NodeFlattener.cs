/// <summary>
/// Declares a sealed ChartNode subclass that adds no members.
/// </summary>
internal sealed class NodeFlattener : ChartNode {
}
