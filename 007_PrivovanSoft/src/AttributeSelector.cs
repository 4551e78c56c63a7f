using System;

/// <summary>
/// Selector rule that matches when an attribute value differs from the given value.
/// </summary>
internal sealed class AttributeSelector : NamedItem3, IRule {
    private readonly string value;
    private readonly StringComparison comparison;
    
    /// <summary>
    /// Initializes a new instance of AttributeSelector.
    /// </summary>
    /// <param name="name">The attribute name.</param>
    /// <param name="value">The value to compare with.</param>
    /// <param name="prefix">The optional prefix.</param>
    /// <param name="ignoreCase">Whether the comparison ignores case.</param>
    public AttributeSelector(string name, string value, string prefix = null, bool ignoreCase = false) : base(name, prefix) {
        // A null value is kept as-is; Matches then tests it against the element's attribute with
        // string.Equals.
        this.value = value;
        // Ordinal comparison, so culture does not affect matching.
        comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
    }
    
    /// <summary>
    /// Gets string representation of the selector.
    /// </summary>
    public string Kind => $"{this.GetScopedName()}[{StringUtil.Escape(value)}']";
    
    /// <summary>
    /// Writes the selector to the writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void WriteTo(ElementWriter writer) {
        writer.WriteAttribute(this.GetScopedName(), @"", value);
    }
    
    /// <summary>
    /// Determines whether the element's attribute value differs from the selector's value.
    /// </summary>
    /// <param name="element">The element to test.</param>
    /// <param name="scope">The scope element.</param>
    /// <returns>true if the values differ; otherwise, false.</returns>
    public bool Matches(IMeasurable element, IMeasurable scope) {
        // Returns true when the attribute is absent and the selector value is not null, because
        // null does not equal the value.
        return !string.Equals(element.GetAttribute(this.GetFullName()), value, comparison);
    }
}
