/*
 * Yields, lazily, the style-sheet nodes for which DUFgZ() is true and DUFgu() is false; the
 * enumerator is disposed when iteration ends or is abandoned.
 */
using System.Collections.Generic;

internal sealed partial class DocumentPart2 : NodeBase3, ItemState, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	internal IEnumerable<Node> EnumerateItems()
	{
		using (IEnumerator<Node> enumerator = this.GetStyleSheet().Z())
		{
			while (enumerator.MoveNext())
			{
				Node item = enumerator.Current;
				if (item.DUFgZ() && !item.DUFgu())
				{
					yield return item;
				}
			}
		}
	}
}
