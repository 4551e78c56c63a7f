using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Utility extensions for working with <see cref="ElementFlags3"/> collections.
/// </summary>
internal static partial class EntityFlattener
{
    /// <summary>
    /// Enumerates the rules of the given type held by the enabled entries.
    /// </summary>
    /// <param name="sheets">The entries whose rules should be enumerated.</param>
    /// <returns>A sequence of matching rules.</returns>
    public static IEnumerable<TRule> OfRuleType<TRule>(
        this IEnumerable<ElementFlags3> sheets)
        where TRule : ElementState
    {
        // Disabled entries are skipped and only entries of type Context2 contribute rules.
        sheets = sheets ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352034998));

        return Enumerable.OfType<TRule>(Enumerable.SelectMany<Context2, ElementState>(Enumerable.OfType<Context2>(Enumerable.Where<ElementFlags3>(sheets, sheet => !sheet.IsDisabled)), sheet => sheet.Rules));
    }

    /// <summary>
    /// Enumerates the <see cref="ICssStyleRule"/> rules that belong to the list.
    /// </summary>
    /// <param name="list">The list whose rules should be enumerated.</param>
    /// <param name="metrics">The metrics used to filter the rules.</param>
    /// <returns>A sequence of matching rules.</returns>
    public static IEnumerable<ICssStyleRule> Iterate(
        this ICssRuleList list,
        IBoxMetrics       metrics)
    {
        return new EntityFlattener.FlattenEnumerator(-2) { SheetList = list, Metrics = metrics };
    }

    /// <summary>
    /// Filters the style rules of the entries by selector text.
    /// </summary>
    /// <param name="sheets">The entries whose rules are filtered.</param>
    /// <param name="rule">The rule whose text to match.</param>
    /// <returns>The filtered rules, if any.</returns>
    public static IEnumerable<ICssStyleRule> WhereMatching(
        this IEnumerable<ElementFlags3> sheets,
        IRule             rule)
    {
        rule = rule ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035007));

        string text = rule.GetText();

        // Selector text is compared with exact ordinal string equality.
        return Enumerable.Where<ICssStyleRule>(OfRuleType<ICssStyleRule>(sheets), styleRule => styleRule.SelectorText == text);
    }

    /// <summary>
    /// Gets the document that owns the entry.
    /// </summary>
    /// <param name="sheet">The entry.</param>
    /// <returns>The owning document or null if unavailable.</returns>
    public static IDocument GetDataSet(
        this ElementFlags3 sheet)
    {
        if (sheet == null)
        {
            return null;
        }

        // Returns null when the entry has no owner node.
        return ((CompletionOption)sheet.OwnerNode)?.Owner;
    }
}
#nullable restore
