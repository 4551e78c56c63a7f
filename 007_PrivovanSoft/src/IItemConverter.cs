/// <summary>
/// Converts one node into an array of nodes, and converts an array back into one node.
/// </summary>
internal interface IItemConverter {
 INode[] ConvertToArray(INode node);
 INode ConvertFromArray(INode[] nodes);
}
