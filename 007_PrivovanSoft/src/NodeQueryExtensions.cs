/*
 * Gathers style sheets for a window and computes merged declarations for an element from CSS
 * rules. CollectOwnedBoxes merges one element's matching rule styles, then its inline style, then
 * an optional parent. FindNodeByPath applies that to the element and then to each of its
 * ancestors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static class NodeQueryExtensions
{
	public static IRuleCollection BuildLayoutBox(this IWindow window)
	{
		IDocument document = window.Document;
		Host host = document.GetHost();
		IBoxMetrics metrics = host.GetService<IBoxMetrics>();
		// Provider defaults, with nulls dropped, come before the document's own sheets.
		IEnumerable<Context2> defaults = from provider in host.GetServices<IDefaultSheetProvider>()
			select provider.GetDefault() into sheet
			where sheet != null
			select sheet;
		IEnumerable<Context2> sheets = Enumerable.OfType<Context2>((IEnumerable)CollectionExtensions2.EnumerateItems((CompletionOption)document));
		return new ExpandedSequence(defaults.Concat(sheets), metrics);
	}

	public static ElementKind2 FindNodeByPath(this IEnumerable<ICssStyleRule> rules, IMeasurable element, string pseudo)
	{
		EntryCollection result = new EntryCollection(((CompletionOption)element).OwnerDocument?.GetHost());
		// Ancestors are taken before any pseudo-element swap, so they belong to the real element.
		IEnumerable<IMeasurable> ancestors = Enumerable.OfType<IMeasurable>((IEnumerable)TreeExtensions.GetAncestors((CompletionOption)element));
		if (!string.IsNullOrEmpty(pseudo))
		{
			// Leading colons are trimmed, so "::before" and "before" look up the same
			// pseudo-element; if none is found, the element itself is used.
			IPseudoElement pseudoElement = element != null ? PseudoElementExtensions.GetPseudoElement(element, pseudo.TrimStart(':')) : null;
			if (pseudoElement != null)
			{
				element = pseudoElement;
			}
		}
		result.MergeEntries((IEnumerable<NodeBase2>)CollectOwnedBoxes(rules, element, (ElementKind2)null));
		foreach (IMeasurable ancestor in ancestors)
		{
			result.UpdateEntries((IEnumerable<NodeBase2>)CollectOwnedBoxes(rules, ancestor, (ElementKind2)null));
		}
		return result;
	}

	public static ElementKind2 CollectOwnedBoxes(this IEnumerable<ICssStyleRule> rules, IMeasurable element, ElementKind2 parent)
	{
		EntryCollection result = new EntryCollection(((CompletionOption)element).OwnerDocument?.GetHost());
		foreach (ICssStyleRule rule in GetMatchingRules(rules, element))
		{
			ElementKind2 style = rule.Style;
			result.MergeEntries((IEnumerable<NodeBase2>)style);
		}
		if (element is StyledNode || element is IShapeMarker)
		{
			result.MergeEntries((IEnumerable<NodeBase2>)NodeAccess.GetStyle(element));
		}
		if (parent != null)
		{
			result.UpdateEntries((IEnumerable<NodeBase2>)parent);
		}
		return result;
	}

	private static IEnumerable<ICssStyleRule> GetMatchingRules(this IEnumerable<ICssStyleRule> rules, IMeasurable element)
	{
		// Rules with an empty style or no selector are dropped. OrderBy is stable, so equal
		// specificities keep source order and more specific rules merge later.
		return rules.Where(rule =>
		{
			if (((ElementWrapper2)rule.Style).Length > 0)
			{
				IRule selector = rule.GetSelector();
				if (selector == null)
				{
					return false;
				}
				return ChainHelper.Matches(selector, element);
			}
			return false;
		}).OrderBy(rule => rule.GetSelector().Specificity());
	}
}
