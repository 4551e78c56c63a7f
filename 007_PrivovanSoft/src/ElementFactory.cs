/*
 * Builds rule objects from a kind string. OpenWindow looks the kind up in a table of creator
 * delegates and falls back to a named reference when no creator matches. Before dispatch, any name
 * in a fixed set has its flag forced to true. Creators can be added or removed per instance at run
 * time, while the forced-name set is static and shared by every instance.
 */
using System.Collections.Generic;

internal sealed class ElementFactory : IWindowFactory
{
    /// <summary>
    /// Seven built-in kinds map to creators, and each creator receives the four arguments
    /// unchanged.
    /// </summary>
    private readonly Dictionary<string, Creator2> creators = new Dictionary<string, Creator2>
    {
        { KeyCodes.Z, static (name, argument, value, flag) => new NamedEntry(name, argument, value, flag) },
        { KeyCodes.C, static (name, argument, value, flag) => new LineElement(name, argument, value, flag) },
        { KeyCodes.y, static (name, argument, value, flag) => new StringMatchCondition(name, argument, value, flag) },
        { KeyCodes.U, static (name, argument, value, flag) => new PrefixRule(name, argument, value, flag) },
        { KeyCodes.b, static (name, argument, value, flag) => new SuffixMatcher(name, argument, value, flag) },
        { KeyCodes.D, static (name, argument, value, flag) => new ContainsTextFilter(name, argument, value, flag) },
        { KeyCodes.u, static (name, argument, value, flag) => new AttributeSelector(name, argument, value, flag) }
    };

    public ElementFactory()
        : base()
    {
    }

    /// <summary>
    /// Lookups compare exact strings, because the set uses the default string comparer.
    /// </summary>
    private static readonly HashSet<string> forcedNames = new HashSet<string>
    {
        PropertyKeys.mh,
        PropertyKeys.XA,
        PropertyKeys.B,
        PropertyKeys.hh,
        PropertyKeys.RA,
        PropertyKeys.rA,
        PropertyKeys.A,
        PropertyKeys.Ih,
        PropertyKeys.u9,
        PropertyKeys.C9,
        PropertyKeys.Xh,
        PropertyKeys.y9,
        PropertyKeys.U9,
        PropertyKeys.nh,
        PropertyKeys.r,
        PropertyKeys.b9,
        PropertyKeys.p,
        PropertyKeys.PA,
        PropertyKeys.Ph,
        PropertyKeys.aA,
        PropertyKeys.m,
        PropertyKeys.u,
        PropertyKeys.k,
        PropertyKeys.Qh,
        PropertyKeys.ih,
        PropertyKeys.q,
        PropertyKeys.KA,
        PropertyKeys.lA,
        PropertyKeys.D9,
        PropertyKeys.j,
        PropertyKeys.t9,
        PropertyKeys.WA,
        PropertyKeys.eh,
        PropertyKeys.E,
        PropertyKeys.v,
        PropertyKeys.fA,
        PropertyKeys.sA,
        PropertyKeys.w,
        PropertyKeys.O,
        PropertyKeys.G,
        PropertyKeys.c,
        PropertyKeys.Wh,
        PropertyKeys.x,
        PropertyKeys.nA,
        PropertyKeys.M9,
        PropertyKeys.Yh
    };

    public void Register(string kind, Creator2 creator)
    {
        // Dictionary.Add throws ArgumentException if the kind is already registered, so Unregister
        // must run first to replace a creator.
        this.creators.Add(kind, creator);
    }

    /// <summary>
    /// Returns the removed creator, or null when the kind was not registered.
    /// </summary>
    public Creator2 Unregister(string kind)
    {
        if (this.creators.TryGetValue(kind, out var value))
        {
            this.creators.Remove(kind);
        }

        return value;
    }

    /// <summary>
    /// Uses only name and value; argument and flag play no part in the fallback.
    /// </summary>
    protected IRule CreateDefault(string name, string argument, string value, bool flag)
    {
        return new NamedReference(name, value);
    }

    public IRule OpenWindow(string kind, string name, string argument, string value, bool flag)
    {
        // The flag can only be raised here, never cleared. A caller's true stays true, and a
        // listed name turns false into true.
        if (!flag && forcedNames.Contains(name))
        {
            flag = true;
        }

        if (this.creators.TryGetValue(kind, out var creator))
        {
            return creator(name, argument, value, flag);
        }

        return CreateDefault(name, argument, value, flag);
    }

    internal delegate IRule Creator2(string name, string argument, string value, bool flag);
}
