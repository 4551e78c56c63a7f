/*
 * String-to-string map with ordinal case-insensitive keys that treats an entry as valid only when
 * both key and value are non-blank.
 */
using System;

internal sealed class CaseInsensitiveTextMap : EqualityComparerBase<string, string>
{
    internal CaseInsensitiveTextMap()
        : base(false, StringComparer.OrdinalIgnoreCase)
    {
    }

    protected override bool IsValidEntry(string key, string value)
    {
        return !string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value);
    }

    public void Put(string key, string value)
    {
        base.Add(key, value);
    }
}
