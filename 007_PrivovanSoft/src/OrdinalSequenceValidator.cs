/*
 * Tests whether an element's 1-based position among its siblings with the same node name fits a
 * step-and-offset pattern. An element without a parent never matches.
 */
using System;

internal sealed class OrdinalSequenceValidator : IndexedReference, IRule
{
	public OrdinalSequenceValidator(int step, int offset, IRule next)
		: base(StringConstants.NthOfType, step, offset, next)
	{
	}

	public bool IsWithinSequenceLimit(IMeasurable element, IMeasurable scope)
	{
		IMeasurable parent = ((CompletionOption)element).Parent;
		if (parent != null)
		{
			int sign = Math.Sign(GetIndex());
			int position = 0;
			for (int i = 0; i < ((CompletionOption)parent).ChildNodes.Length; i++)
			{
				if (((CompletionOption)parent).ChildNodes[i] is IMeasurable sibling && StringUtil.NamesEqual(((CompletionOption)sibling).NodeName, ((CompletionOption)element).NodeName))
				{
					position++;
					if (sibling == element)
					{
						int distance = position - GetOffset();
						// With step 2 and offset 1, positions 1, 3 and 5 match. A zero step fails
						// the sign test before the modulo runs, so then only the position equal to
						// the offset matches.
						return distance == 0 || (Math.Sign(distance) == sign && distance % GetIndex() == 0);
					}
				}
			}
		}
		return false;
	}
}
