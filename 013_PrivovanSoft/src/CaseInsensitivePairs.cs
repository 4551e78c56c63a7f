/*
 * Wraps a base collection built with false and StringComparer.OrdinalIgnoreCase, and its validity
 * check rejects any pair whose key or value is null, empty or whitespace.
 */
using System;

sealed class CaseInsensitivePairs : r8<string, string>
{
    internal CaseInsensitivePairs() : base(false, StringComparer.OrdinalIgnoreCase)
    {
    }
    protected override bool IsValid(string key, string value)
    {
        return !string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value);
    }
    public void AddPair(string key, string value)
    {
        this.Add(key, value);
    }
}
