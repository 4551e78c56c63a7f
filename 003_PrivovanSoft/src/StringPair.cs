/*
 * Immutable holder of two strings that may be null. It defines no equality of its own, so two
 * instances compare by reference.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class StringPair
{
    private readonly string first;
    private readonly string second;
    public StringPair(string first, string second)
    {
        this.first = first;
        this.second = second;
    }
    public string GetFirst()
    {
        return this.first;
    }
    public string GetSecond()
    {
        return this.second;
    }
}
