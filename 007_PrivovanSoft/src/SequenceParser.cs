/// <summary>
/// Runs its parsers in order on one reader, calling CharReader.u after each success. The first null
/// result stops the run and leaves the later slots null, yet an ArrayDefinition is always returned.
/// </summary>
internal sealed class SequenceParser : IResolver
{
	public SequenceParser(params IResolver[] parsers)
	{
		this.parsers = parsers;
	}

	public INode Parse(TokenReader2 reader)
	{
		INode[] array = new INode[this.parsers.Length];
		for (int i = 0; i < this.parsers.Length; i++)
		{
			INode node = this.parsers[i].Parse(reader);
			if (node == null)
			{
				break;
			}
			CharReader.u(reader);
			array[i] = node;
		}
		return new ArrayDefinition(array, null);
	}

	private readonly IResolver[] parsers;
}
