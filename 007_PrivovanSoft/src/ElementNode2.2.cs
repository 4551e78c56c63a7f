/*
 * Walks a chain of ElementNode2 nodes lazily, one direction per method. The forward walk follows
 * Siblings(option) and the backward walk follows Descendants(option), each until it returns null.
 */
using System.Collections.Generic;

internal abstract partial class ElementNode2 : TreeNode2
{
	internal IEnumerable<ElementNode2> EnumerateForward(bool includeSelf, bool option)
	{
		ElementNode2 current;
		// Self is yielded first only if this is a ControlNode or SequenceNode, or is not a
		// ContainerNode4. Otherwise the walk starts at the next node.
		if (includeSelf && (this is ControlNode || this is SequenceNode || !(this is ContainerNode4)))
		{
			current = this;
		}
		else
		{
			current = this.Siblings(option);
		}
		while (current != null)
		{
			yield return current;
			current = current.Siblings(option);
		}
	}

	internal IEnumerable<ElementNode2> EnumerateBackward(bool includeSelf, bool option)
	{
		ElementNode2 current;
		if (includeSelf && (this is ControlNode || this is SequenceNode || !(this is ContainerNode4)))
		{
			current = this;
		}
		else
		{
			current = this.Descendants(option);
		}
		while (current != null)
		{
			yield return current;
			current = current.Descendants(option);
		}
	}
}
