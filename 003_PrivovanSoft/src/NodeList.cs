/// <summary>
/// Fixed-length list over an array of nodes, where a null array counts as empty.
/// </summary>
internal class NodeList<TNode> : ICountable, INode, System.Collections.Generic.IEnumerable<INode>, System.Collections.IEnumerable where TNode : INode
{
	private readonly TNode[] items;

	public NodeList(TNode[] items = null)
	{
		// The given array is stored as is, so GetItems returns that same array.
		this.items = items ?? System.Array.Empty<TNode>();
	}

	public INode this[int index] => items[index];

	public TNode[] GetItems()
	{
		return items;
	}

	public string JoinedText()
	{
		return RuleBuilder.Join(items, StringTable.Get(-1806760902));
	}

	public int Count()
	{
		return items.Length;
	}

	/// <summary>
	/// OfType skips null slots here, while the non-generic enumerator yields every slot.
	/// </summary>
	System.Collections.Generic.IEnumerator<INode> System.Collections.Generic.IEnumerable<INode>.GetEnumerator()
	{
		return System.Linq.Enumerable.OfType<INode>((System.Collections.IEnumerable)items).GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
