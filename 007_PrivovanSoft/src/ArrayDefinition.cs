/// <summary>
/// Holds an optionally named array of nodes and passes both constructor arguments unchanged to its
/// base collection.
/// </summary>
internal sealed class ArrayDefinition : NamedCollection<INode>
{
	public ArrayDefinition(INode[] items = null, string name = null) : base(items, name)
	{
	}
}
