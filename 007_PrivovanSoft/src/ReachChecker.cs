/*
 * Rule that tests whether an item's position among its parent's children fits a step (index) and
 * an offset.
 */
using System;

internal sealed class ReachChecker : IndexedReference, IRule
{
	public ReachChecker(int index, int offset, IRule rule) : base(StringConstants.w, index, offset, rule)
	{
	}

	public bool CanReach(IMeasurable item, IMeasurable other)
	{
		IMeasurable parent = ((CompletionOption)item).U;
		if (parent != null)
		{
			int direction = Math.Sign(GetIndex());
			int total = 0;
			// Goes from the last child to the first and sums the spans of IMarkup children up to
			// and including item.
			for (int index = ((CompletionOption)parent).C.u - 1; index >= 0; index--)
			{
				if (((CompletionOption)parent).C[index] is IMarkup markup)
				{
					int span = markup.Z;
					total += span;
					if (markup == item)
					{
						int distance = total - GetOffset();
						for (int i = 0; i < span; i++)
						{
							// Example: index 2, offset 1 and total 5 give distance 4, which has
							// the same sign as the step and divides by 2, so the result is true.
							if (distance == 0 || (Math.Sign(distance) == direction && distance % GetIndex() == 0))
							{
								return true;
							}
							distance--;
						}
						return false;
					}
				}
			}
		}
		return false;
	}
}
