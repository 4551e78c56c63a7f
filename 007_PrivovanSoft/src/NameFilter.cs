/*
 * Computes validity flags for an input element's value: it takes the base flags, then applies a
 * pattern check and a format check against a fixed regular expression.
 */
using System.Text.RegularExpressions;

internal sealed class NameFilter : FilterBase
{
    public NameFilter(IInputElement element, string type) : base(element, type, true)
    {
    }

    private static readonly Regex _pattern = new Regex(EmbeddedStrings.GetString(-1352067187));

    public override FilterFlags ComputeFlags(FilterInput input)
    {
        string value = loy().X ?? string.Empty;

        FilterFlags flags = FilterBase.Z(input);
        if (FilterBase.Z(loy().d, value))
        {
            flags ^= FilterFlags.PatternMismatch;
        }

        // An empty value never changes the type flags; the XOR flips TypeMismatch and BadInput
        // together.
        if (IsInvalid(loy().n, value) && !string.IsNullOrEmpty(value))
        {
            flags ^= FilterFlags.TypeMismatch | FilterFlags.BadInput;
        }

        return flags;
    }

    private static bool IsInvalid(bool multiple, string value)
    {
        // When multiple values are allowed, "a, b" is split at commas and each trimmed part must
        // match; one failing part makes the whole value invalid.
        if (multiple)
        {
            string[] parts = value.Split(',');
            foreach (string part in parts)
            {
                if (!_pattern.IsMatch(part.Trim()))
                {
                    return true;
                }
            }
            return false;
        }

        return !_pattern.IsMatch(value.Trim());
    }
}
