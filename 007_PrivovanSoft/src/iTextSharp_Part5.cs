/// <summary>
/// Caches values against keys through ConditionalWeakTable, so an entry does not keep its key
/// alive, and holds shared static fallbacks for text, resolver, provider and mode.
/// </summary>
internal sealed class WeakCache<T0, T1> where T0 : class where T1 : class {
    private readonly System.Runtime.CompilerServices.ConditionalWeakTable<T0, T1> table = new System.Runtime.CompilerServices.ConditionalWeakTable<T0, T1>();

    public WeakCache() {
    }

    /// <summary>
    /// A missing key returns null; a null key throws ArgumentNullException.
    /// </summary>
    public T1 Get(T0 key) {
        T1 value;
        table.TryGetValue(key, out value);
        return value;
    }

    public void Set(T0 key, T1 value) {
        // Add throws ArgumentException when the key already has a value, so Set cannot overwrite
        // an entry.
        table.Add(key, value);
    }
}

internal static class Fallbacks {
    public static string FallbackText = StringTable.h9;
    public static IResolver FallbackStyle = RuleSets.NodeRuleN;
    public static INode FallbackProvider = PropertyDefaults.PropertyDefault075;
    public static DisplayMode2 FallbackMode = (DisplayMode2)0;
}
