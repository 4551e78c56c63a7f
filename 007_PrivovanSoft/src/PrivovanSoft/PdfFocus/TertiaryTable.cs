/*
 * A registry of factories, keyed case-insensitively, that each build a FilterRule from a pattern;
 * every instance starts with four built-in entries. Resolve calls the factory for a known,
 * non-empty key and otherwise defers to CreateFallback, which returns null here.
 */
using System;
using System.Collections.Generic;


internal sealed class TertiaryTable : ObjectFactoryBase
{
  private readonly Dictionary<string, TertiaryTable.Factory2> _factories = new Dictionary<string, TertiaryTable.Factory2>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase)
  {
    { CharSets.Name, new TertiaryTable.Factory2(pattern => new NameMatchRule2(pattern)) },
    { CharSets.Extension, new TertiaryTable.Factory2(pattern => new FileExtensionFilter(pattern)) },
    { CharSets.Wildcard, new TertiaryTable.Factory2(pattern => new WildcardFilter(pattern)) },
    { CharSets.Regex, new TertiaryTable.Factory2(pattern => new RegexFilter(pattern)) }
  };

  public TertiaryTable()
  {
  }

  /// <summary>
  /// Dictionary.Add throws on a key that is already registered, compared case-insensitively, and on
  /// a null key.
  /// </summary>
  public void Register(string key, TertiaryTable.Factory2 factory) => this._factories.Add(key, factory);

  /// <summary>
  /// Returns the removed factory, or null when the key is not registered.
  /// </summary>
  public TertiaryTable.Factory2 Unregister(string key)
  {
    TertiaryTable.Factory2 factory = (TertiaryTable.Factory2) null;
    if (this._factories.TryGetValue(key, out factory))
      this._factories.Remove(key);
    return factory;
  }

  protected FilterRule CreateFallback(string key, string pattern) => (FilterRule) null;

  public FilterRule Resolve(string key, string pattern)
  {
    TertiaryTable.Factory2 factory = (TertiaryTable.Factory2) null;
    // A null or empty key skips the lookup, which also avoids the dictionary's exception for a
    // null key.
    if (!string.IsNullOrEmpty(key) && this._factories.TryGetValue(key, out factory))
      return factory(pattern);
    return this.CreateFallback(key, pattern);
  }

  internal delegate FilterRule Factory2(string pattern);
}
