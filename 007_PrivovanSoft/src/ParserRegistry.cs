/*
 * Maps command names, ignoring case, to IRule handlers. It starts with built-in predicate
 * bindings, and entries can be registered or unregistered by name. Lookup returns the registered
 * handler, or ResolveFallback's result, which is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ParserRegistry : gT
{
    /// <summary>
    /// OrdinalIgnoreCase lets names that differ only in case match. Four built-ins always return
    /// false. Key 05 needs O set and C[0] to be an Element, and key 06 also needs a non-empty p.
    /// </summary>
    private readonly Dictionary<string, IRule> m_handlers = new(StringComparer.OrdinalIgnoreCase)
    {
        {LookupKeys2.LookupKey01, new PredicateBinding(a => PropertyStore.msz(a, LookupKeys2.LookupKey01), LookupKeys2.LookupKey01)},
        {LookupKeys2.LookupKey02, new PredicateBinding(a => PropertyStore.msz(a, LookupKeys2.LookupKey02), LookupKeys2.LookupKey02)},
        {LookupKeys2.LookupKey04, new PredicateBinding(a => false, LookupKeys2.LookupKey04)},
        {LookupKeys2.LookupKey07, new PredicateBinding(a => false, LookupKeys2.LookupKey07)},
        {LookupKeys2.LookupKey08, new PredicateBinding(a => false, LookupKeys2.LookupKey08)},
        {LookupKeys2.LookupKey05, new PredicateBinding(a => ((CompletionOption)a).O && ((CompletionOption)a).C[0].m == ElementKind.Element, LookupKeys2.LookupKey05)},
        {LookupKeys2.LookupKey06, new PredicateBinding(a => ((CompletionOption)a).O && ((CompletionOption)a).C[0].m == ElementKind.Element && ((CompletionOption)a).C[0].p.Length > 0, LookupKeys2.LookupKey06)},
        {LookupKeys2.LookupKey09, new PredicateBinding(a => false, LookupKeys2.LookupKey09)},
    };

    public void Register(string name, IRule command)
    {
        // Dictionary.Add throws ArgumentException for a name that exists already, including one
        // that differs only in case.
        m_handlers.Add(name, command);
    }

    /// <summary>
    /// Returns the removed handler, or null when the name was not registered.
    /// </summary>
    public IRule Unregister(string command)
    {
        if (m_handlers.TryGetValue(command, out IRule handler))
            m_handlers.Remove(command);
        return handler;
    }

    protected IRule ResolveFallback(string command)
    {
        return null;
    }

    public IRule Lookup(string command)
    {
        if (m_handlers.TryGetValue(command, out IRule handler))
            return handler;

        return ResolveFallback(command);
    }
}
