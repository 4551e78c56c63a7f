/*
 * Lists grh's IToggleable children in order, yielding the IToggleable children of each Yd child in
 * its place. A Yd child itself is never yielded, and deeper levels are skipped.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class NestedItemCollection : hC, IHtmlCollection<IToggleable>, IEnumerable<IToggleable>, IEnumerable
{
	private IEnumerable<IToggleable> EnumerateItems()
	{
		foreach (var child in ((CompletionOption)grh).C)
		{
			if (child is Yd group)
			{
				foreach (var groupChild in ((CompletionOption)group).C)
				{
					if (groupChild is IToggleable nestedItem)
					{
						yield return nestedItem;
					}
				}
			}
			else if (child is IToggleable item)
			{
				yield return item;
			}
		}
	}
}
