/*
 * Holds one attribute-value rule. Kind renders it as text, Apply writes it through an
 * ElementWriter under the scoped name, and Matches compares an element's attribute, looked up by
 * full name, with the stored value.
 */
using System;
using System.Text;

/// <summary>
/// A named rule that matches when an element's attribute equals the stored value,
/// compared ordinally and optionally ignoring case.
/// </summary>
internal sealed class NamedEntry : NamedItem3, IRule
{
    private readonly string value;
    private readonly System.StringComparison comparison;

    public NamedEntry(string name, string value, string prefix = null, bool ignoreCase = false) : base(name, prefix)
    {
        this.value = value;
        // The comparison is chosen once here, so Matches never re-checks ignoreCase. Both modes
        // compare ordinally, not by culture.
        this.comparison = ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal;
    }

    public string Kind
    {
        get
        {
            return EmbeddedStrings.GetString(-1352013737) + this.GetScopedName() + EmbeddedStrings.GetString(-1352010006) + StringUtil.Escape(this.value) + EmbeddedStrings.GetString(-1352013745);
        }
    }

    public void Apply(ElementWriter writer)
    {
        writer.WriteEntry(this.GetScopedName(), EmbeddedStrings.GetString(-1352010006), this.value);
    }

    public bool Matches(IMeasurable element, IMeasurable scope)
    {
        // If the attribute is missing (null) and the stored value is also null, string.Equals
        // returns true.
        return string.Equals(element.GetAttribute(this.GetFullName()), this.value, this.comparison);
    }
}
