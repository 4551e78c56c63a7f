/*
 * Holds a list of part nodes and one tail node, and joins their keys into one key string.
 */
using System.Text;

internal sealed class CompositeIdentifier : ExpressionBase, INode
{
	private readonly INode[] parts;

	private readonly INode tail;

	public CompositeIdentifier(INode[] parts, INode tail)
	{
		this.parts = parts;
		this.tail = tail;
	}

	public INode[] GetParts()
	{
		return parts;
	}

	public INode GetTail()
	{
		return tail;
	}

	public string BuildKey()
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		INode[] array = parts;
		foreach (INode part in array)
		{
			// Each part's key is followed by a newline and the tail's key comes last, so parts A
			// and B with tail C give "A\nB\nC".
			stringBuilder.Append(part.BuildKey()).Append("\n");
		}
		stringBuilder.Append(tail.BuildKey());
		return BuilderPool.ReturnBuilder(stringBuilder);
	}
}
