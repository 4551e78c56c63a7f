/*
 * Case-insensitive registry of factories keyed by ResourceKeys values. CreateResponse looks up a
 * key and runs its factory, so each call returns a new instance. Several keys share one matcher
 * type. Register adds entries and Unregister removes them. A missing key falls back to
 * CreateDefault, which yields null.
 */
using System;
using System.Collections.Generic;

internal sealed class HandlerRegistry2 : ITypeResolver {
    public HandlerRegistry2 () { }
    /// <summary>
    /// Filled through Add in a collection initializer, so two keys that are equal ignoring case
    /// would throw ArgumentException when the registry is built.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, HandlerFactory> dictionary_instances = new System.Collections.Generic.Dictionary<string, HandlerFactory> (System.StringComparer.OrdinalIgnoreCase) {{ResourceKeys.LookupKey01, delegate() {
        return new Q2 ();
    }
}, {ResourceKeys.LookupKey11, delegate() {
        return new Q2 ();
    }
}, {ResourceKeys.LookupKey21, delegate() {
        return new Q2 ();
    }
}, {ResourceKeys.LookupKey02, delegate() {
        return new ThresholdEvaluator ();
    }
}, {ResourceKeys.LookupKey12, delegate() {
        return new ThresholdEvaluator ();
    }
}, {ResourceKeys.LookupKey22, delegate() {
        return new ThresholdEvaluator ();
    }
}, {ResourceKeys.LookupKey03, delegate() {
        return new H2 ();
    }
}, {ResourceKeys.LookupKey13, delegate() {
        return new H2 ();
    }
}, {ResourceKeys.LookupKey23, delegate() {
        return new H2 ();
    }
}, {ResourceKeys.LookupKey10, delegate() {
        return new N2 ();
    }
}, {ResourceKeys.LookupKey20, delegate() {
        return new N2 ();
    }
}, {ResourceKeys.LookupKey33, delegate() {
        return new N2 ();
    }
}, {ResourceKeys.LookupKey04, delegate() {
        return new ThresholdRule ();
    }
}, {ResourceKeys.LookupKey14, delegate() {
        return new ThresholdRule ();
    }
}, {ResourceKeys.LookupKey24, delegate() {
        return new ThresholdRule ();
    }
}, {ResourceKeys.LookupKey05, delegate() {
        return new ThresholdCondition ();
    }
}, {ResourceKeys.LookupKey15, delegate() {
        return new ThresholdCondition ();
    }
}, {ResourceKeys.LookupKey25, delegate() {
        return new ThresholdCondition ();
    }
}, {ResourceKeys.LookupKey34, delegate() {
        return new E2 ();
    }
}, {ResourceKeys.LookupKey35, delegate() {
        return new E2 ();
    }
}, {ResourceKeys.LookupKey36, delegate() {
        return new E2 ();
    }
}, {ResourceKeys.LookupKey07, delegate() {
        return new d2 ();
    }
}, {ResourceKeys.LookupKey17, delegate() {
        return new d2 ();
    }
}, {ResourceKeys.LookupKey27, delegate() {
        return new d2 ();
    }
}, {ResourceKeys.LookupKey08, delegate() {
        return new CountMatcher ();
    }
}, {ResourceKeys.LookupKey18, delegate() {
        return new CountMatcher ();
    }
}, {ResourceKeys.LookupKey28, delegate() {
        return new CountMatcher ();
    }
}, {ResourceKeys.LookupKey09, delegate() {
        return new ComparisonRule ();
    }
}, {ResourceKeys.LookupKey19, delegate() {
        return new ComparisonRule ();
    }
}, {ResourceKeys.LookupKey29, delegate() {
        return new ComparisonRule ();
    }
}, {ResourceKeys.LookupKey06, delegate() {
        return new ValueComparisonRule ();
    }
}, {ResourceKeys.LookupKey16, delegate() {
        return new ValueComparisonRule ();
    }
}, {ResourceKeys.LookupKey26, delegate() {
        return new ValueComparisonRule ();
    }
}, {ResourceKeys.LookupKey30, delegate() {
        return new P2 ();
    }
}, {ResourceKeys.LookupKey31, delegate() {
        return new PolicyEvaluator ();
    }
}, {ResourceKeys.LookupKey32, delegate() {
        return new T2 ();
    }
}, {ResourceKeys.LookupKey37, delegate() {
        return new AccessChecker ();
    }
}, {ResourceKeys.LookupKey38, delegate() {
        return new T2 ();
    }
}, {ResourceKeys.LookupKey39, delegate() {
        return new PermissionChecker ();
    }
}, {ResourceKeys.LookupKey40, delegate() {
        return new ZeroStatusMatcher ();
    }
}};
    /// <summary>
    /// Dictionary.Add throws ArgumentException when the key, ignoring case, is already registered,
    /// and ArgumentNullException for a null key.
    /// </summary>
    public void Register (string key, HandlerFactory value) { dictionary_instances.Add (key, value); }
    /// <summary>
    /// Returns the removed factory, or null when the key was absent.
    /// </summary>
    public HandlerFactory Unregister (string key) {
        HandlerFactory value;
        if (dictionary_instances.TryGetValue (key, out value)) {
            dictionary_instances.Remove (key);
        }
        return value;
    }
    protected BaseMatcher CreateDefault (string key) {
        return null;
    }
    /// <summary>
    /// A null key throws ArgumentNullException from TryGetValue; an unknown key returns
    /// CreateDefault's null.
    /// </summary>
    public BaseMatcher CreateResponse (string key) {
        HandlerFactory createInstance;
        if (dictionary_instances.TryGetValue (key, out createInstance)) {
            return createInstance ();
        }
        return CreateDefault (key);
    }
    internal delegate BaseMatcher HandlerFactory ();
}
