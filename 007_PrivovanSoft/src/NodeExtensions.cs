/// <summary>
/// Helpers over registry entries that list an entry's names, merge several node values into one,
/// and spread one value across the entry's aliases. Merging and spreading treat wrapper,
/// delegating-key and fixed values specially, and otherwise defer to the entry's combiner, giving
/// null when the entry has none.
/// </summary>
internal static class NodeExtensions {
    public static System.Collections.Generic.IEnumerable<string> GetNames(this RegistryEntry entry) {
        if (entry.GetAliases().Length == 0) {
            // An entry with no aliases is named by its own name alone.
            return System.Linq.Enumerable.Repeat<string>(entry.GetName(), 1);
        }
        System.Collections.Generic.IEnumerable<string> names = entry.GetAliases();
        return names;
    }
    public static INode Combine(this RegistryEntry entry, Registry2 registry, INode[] values) {
        bool allWrappers = true;
        bool allKeys = true;
        bool allFixed = true;
        foreach (INode value in values) {
            allWrappers = allWrappers && value is InnerWrapper;
            allKeys = allKeys && value is DelegatingKey;
            allFixed = allFixed && value is FixedValue;
        }
        // The checks run in order, so an empty values array, where every flag stays true, yields
        // an InnerWrapper.
        if (allWrappers) {
            return new InnerWrapper(entry.GetKey());
        }
        if (allKeys) {
            return new DelegatingKey(entry.GetKey());
        }
        if (allFixed) {
            // When every value is fixed, the first value's content wins and the rest are ignored.
            return ((FixedValue)values[0]).GetValue();
        }
        return entry.GetCombiner()?.Apply(values);
    }
    public static INode[] ExpandFor(this RegistryEntry entry, Registry2 registry, INode value) {
        NodeExtensions.ResolverContext context = new NodeExtensions.ResolverContext();
        context.Context = registry;
        string[] aliases = entry.GetAliases();
        if (value is INamedValue || value is FixedValue) {
            // The same FixedValue instance is repeated once per alias.
            INode[] repeated = System.Linq.Enumerable.ToArray<FixedValue>(System.Linq.Enumerable.Repeat<FixedValue>(new FixedValue(value, null), aliases.Length));
            return repeated;
        }
        if (value is InnerWrapper) {
            return System.Linq.Enumerable.ToArray<INode>(System.Linq.Enumerable.OfType<INode>(System.Linq.Enumerable.Select<string, InnerWrapper>(aliases, new System.Func<string, InnerWrapper>(context.CreateWrapper))));
        }
        return entry.GetCombiner()?.Apply(value);
    }
    private sealed class ResolverContext {
        public Registry2 Context;
        internal InnerWrapper CreateWrapper(string name) {
            // An alias that is missing from the registry gives a wrapper with a null key.
            return new InnerWrapper(Context.Find(name)?.GetKey());
        }
    }
}
