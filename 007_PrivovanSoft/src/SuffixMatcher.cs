/*
 * Rule that matches when a named field's value ends with the configured text, compared ordinally
 * and optionally ignoring case. Kind and WriteTo render the rule as text built from the scoped
 * name and the value.
 */
using System;
using System.Text;

//-----------------------------------------------------------
/// <summary>
/// With the 'ends with' condition
/// </summary>
//-----------------------------------------------------------
internal sealed class SuffixMatcher : NamedItem3, IRule
{
    #region Fields
    private readonly string Value;
    private readonly StringComparison Comparison;
    #endregion

    #region Constructors
    public SuffixMatcher(string name, string value, string idforTest = null, bool ignoreCase = false)
        : base(name, idforTest)
    {
        this.Value = value;
        // The comparison is chosen once here: with ignoreCase, "TESTING" ends with "ing"; without
        // it, it does not.
        this.Comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
    }
    #endregion

    #region Public
    public string Kind()
    {
        // Built from the scoped name and the escaped value, with pieces from EmbeddedStrings
        // placed around them.
        return EmbeddedStrings.GetString(-1352013737) + this.GetScopedName() + EmbeddedStrings.GetString(-1352011458)
            + StringUtil.Escape(this.Value) + EmbeddedStrings.GetString(-1352013745);
    }
    #endregion

    #region Rule
    public void WriteTo(ElementWriter writer)
    {
        writer.WriteFunction(this.GetScopedName(), EmbeddedStrings.GetString(-1352011458), this.Value);
    }

    public bool EndsWithSuffix(IMeasurable target, IMeasurable other)
    {
        // A null or empty configured value never matches, even though every string ends with an
        // empty one.
        if (string.IsNullOrEmpty(this.Value))
            return false;
        // A missing field counts as empty, so it cannot match a non-empty value.
        string fieldValue = target.GetValue(this.GetFullName()) ?? string.Empty;
        return fieldValue.EndsWith(this.Value, this.Comparison);
    }
    #endregion
}
