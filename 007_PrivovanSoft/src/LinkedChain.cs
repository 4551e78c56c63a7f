/*
 * Yields links from the head, stopping at null or a non-ChainLink sibling.
 */
using System.Collections.Generic;

internal sealed partial class LinkedChain
{
	internal IEnumerable<ChainLink> Links()
	{
		for (ChainLink link = _head; link != null; link = link.NextSibling() as ChainLink)
		{
			yield return link;
		}
	}
}
