/*
 * A named rule that matches an element whose value under the rule's full name contains a fixed
 * text. The comparison is ordinal, with optional case folding, and the rule can also render itself
 * as text or write itself to an ElementWriter.
 */
using System;

internal sealed class ContainsTextFilter: NamedItem3, IRule
{
    private readonly string text;
    private readonly StringComparison comparison;

    public ContainsTextFilter(string name, string text, string scope = null, bool ignoreCase = false): base(name, scope)
    {
        this.text = text;
        this.comparison = (ignoreCase ? StringComparison.OrdinalIgnoreCase: StringComparison.Ordinal);
    }

    public string Kind()
    {
        return EmbeddedStrings.GetString(-1352013737) + this.GetScopedName() + EmbeddedStrings.GetString(-1352011465) + StringUtil.b(this.text) + EmbeddedStrings.GetString(-1352013745);
    }

    public void WriteTo(ElementWriter writer)
    {
        writer.h2FgZ(this.GetScopedName(), EmbeddedStrings.GetString(-1352011465), this.text);
    }

    /// <summary>
    /// Null or empty search text never matches, and a missing element value counts as empty. With
    /// text "ab" and case folding, the value "xABy" matches at index 1.
    /// </summary>
    public bool Matches(IMeasurable element, IMeasurable context)
    {
        if (!string.IsNullOrEmpty(this.text))
        {
            return (element.G0FgZ(this.GetFullName()) ?? string.Empty).IndexOf(this.text, this.comparison) != -1;
        }

        return false;
    }
}
