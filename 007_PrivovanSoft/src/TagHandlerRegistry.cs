/*
 * Maps tag names, ignoring case, to delegates that build a K0 for an element, and three names
 * start registered with T0 factories. Resolve calls the matching delegate. Empty or unknown names
 * go to CreateFallback, which returns null.
 */
using System.Collections.Generic;
using System;

internal sealed class TagHandlerRegistry : TT
{
    private readonly Dictionary<string, TagHandler> handlers = new Dictionary<string, TagHandler>(StringComparer.OrdinalIgnoreCase)
    {
        [LookupKeys2.LookupKey01] = (IMeasurable element) => new T0(element, LookupKeys2.LookupKey01),
        [LookupKeys2.LookupKey02] = (IMeasurable element) => new T0(element, LookupKeys2.LookupKey02),
        [LookupKeys2.LookupKey03] = (IMeasurable element) => new T0(element, LookupKeys2.LookupKey03)
    };

    public TagHandlerRegistry() { }

    /// <summary>
    /// Add throws ArgumentException when the name is already present in any casing, the preset
    /// names included.
    /// </summary>
    public void Register(string name, TagHandler handler) => handlers.Add(name, handler);

    public TagHandler Unregister(string name)
    {
        TagHandler result = null;
        if (handlers.TryGetValue(name, out result))
            handlers.Remove(name);
        // Returns the removed delegate, or null when the name was not registered.
        return result;
    }

    protected K0 CreateFallback(IMeasurable element, string name) => null;

    public K0 Resolve(IMeasurable element, string name)
    {
        // The empty check comes first, so a null name never reaches TryGetValue, which would
        // throw.
        if (!string.IsNullOrEmpty(name) && handlers.TryGetValue(name, out var value))
            return value(element);
        return CreateFallback(element, name);
    }

    internal delegate K0 TagHandler(IMeasurable element);
}
