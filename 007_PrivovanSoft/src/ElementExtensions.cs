/*
 * Extension methods on Element3. One starts an asynchronous operation for an eligible element and
 * returns a task for it, another decides that eligibility, and the third searches an element and
 * its children recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal static class ElementExtensions
{
	public static Task RunCancellableAsync(this Element3 element, CancellationToken token)
	{
		Host host = element.Children().y?.DSFgZ();
		// Both the host and its ContextProvider are required; if either is missing, an exception
		// is thrown before any work starts.
		if (host == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1352021508));
		}
		ContextProvider provider = host.UAFgZ<ContextProvider>() ?? throw new InvalidOperationException(EmbeddedStrings.GetString(-1352022010));
		// At most one operation is added. The result is that task, or a completed task from
		// Task.WhenAll of an empty list when the element is ineligible or has no sequence.
		List<Task> list = new List<Task>();
		if (IsEligible(element))
		{
			LayoutNode4 node = element as LayoutNode4;
			if (node != null)
			{
				IMeasurable measurable = node.Children() as IMeasurable;
				if (((ElementWrapper2)node.Extent()).cnFgZ(StringTable.N).anFgZ() is SequenceCollection sequence)
				{
					ParsedUri uri = new ParsedUri(ValueExtensions.ToStringValue(sequence));
					Envelope envelope = new Envelope(measurable, uri);
					AsyncOperation operation = provider.LPFgZ(envelope);
					token.Register(((CancelHandler)operation).mAFgZ);
					list.Add(operation.kAFgZ());
				}
			}
		}
		return Task.WhenAll(list);
	}

	public static bool IsEligible(this Element3 element)
	{
		// Elements lacking y are never eligible. With y present, only LayoutNode4 elements can be
		// excluded by the flag or classifier checks.
		if (element.Children().y != null)
		{
			LayoutNode4 node = element as LayoutNode4;
			if (node != null)
			{
				ElementKind2 kind = node.Extent();
				StyledNode styled = node.Children() as StyledNode;
				if (styled != null && styled.e)
				{
					return false;
				}
				if (ElementClassifier.FA(kind) == EasingNames.n)
				{
					return false;
				}
				if (ElementClassifier.eg(kind) == EasingNames.SA)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public static Element3 FindAncestor(this Element3 element, CompletionOption targetType)
	{
		// Returns the element itself when its Children() is the very targetType object. Otherwise
		// it returns the first non-null result from searching each child depth-first, or null.
		if (!ReferenceEquals(element.Children(), targetType))
		{
			return element.Children()
				.Select((Element3 child) => FindAncestor(child, targetType))
				.Where((Element3 found) => found != null)
				.FirstOrDefault();
		}
		return element;
	}
}
