/*
 * Maps element names to factory delegates that build K0 elements from CallOptions. Lookups ignore
 * case using ordinal comparison. Three names from iL are registered at construction, and names can
 * be added or removed afterwards. CreateElement calls the matching factory, or falls back to
 * CreateDefaultElement.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class HandlerRegistry : TT
{
    private readonly Dictionary<string, HandlerRegistry.ElementHandler> handlers = new Dictionary<string, HandlerRegistry.ElementHandler>(StringComparer.OrdinalIgnoreCase)
    {
        {
            iL.Z,
            options => new T0(options, iL.Z)
        },
        {
            iL.u,
            options => new T0(options, iL.u)
        },
        {
            iL.C,
            options => new T0(options, iL.C)
        }
    };
    public HandlerRegistry()
    {
    }
    public void RegisterHandler(string name, HandlerRegistry.ElementHandler handler)
    {
        // Dictionary.Add throws on a null name or on a name already present in any casing, such as
        // one differing only in case from a built-in entry.
        this.handlers.Add(name, handler);
    }
    public HandlerRegistry.ElementHandler RemoveHandler(string name)
    {
        HandlerRegistry.ElementHandler handler = null;
        if (this.handlers.TryGetValue(name, out handler))
        {
            this.handlers.Remove(name);
        }
        return handler;
    }
    protected K0 CreateDefaultElement(CallOptions options, string name)
    {
        // Fallback for unknown names; here it always yields null.
        return null;
    }
    public K0 CreateElement(CallOptions options, string name)
    {
        HandlerRegistry.ElementHandler handler;
        // A null or empty name skips the lookup, which would otherwise throw for null, and goes
        // straight to the fallback.
        if (!string.IsNullOrEmpty(name) && this.handlers.TryGetValue(name, out handler))
        {
            return handler(options);
        }
        return this.CreateDefaultElement(options, name);
    }
    internal delegate K0 ElementHandler(CallOptions options);
}
