/// <summary>
/// Matches a node by its position among the siblings that match the target rule, counted from the
/// last child backwards.
/// </summary>
internal sealed class SiblingIndexRule : IndexedReference, IRule
{
	public SiblingIndexRule(int index, int offset, IRule target)
		: base(StringConstants.i, index, offset, target)
	{
	}

	public bool Matches(IMeasurable node, IMeasurable context)
	{
		IMeasurable parent = ((CompletionOption)node).U;
		if (parent != null)
		{
			int sign = System.Math.Sign(GetIndex());
			int count = 0;
			for (int i = ((CompletionOption)parent).C.u - 1; i >= 0; i--)
			{
				IMeasurable sibling = (object)((CompletionOption)parent).C[i] as IMeasurable;
				if (sibling != null && GetTarget().Matches(sibling, context))
				{
					count++;
					if ((object)sibling == (object)node)
					{
						int delta = count - GetOffset();
						// E.g. index 2 and offset 1 match counts 1, 3 and 5; a zero index gives
						// sign 0, so only delta 0 matches and the modulo never runs.
						return delta == 0 || System.Math.Sign(delta) == sign && delta % GetIndex() == 0;
					}
				}
			}
		}
		return false;
	}
}
