/*
 * Process-wide font settings: a lazily built read-only list of font keys, two name slots and a
 * change event. The font list is built once from the fallback catalog by flattening each entry's
 * candidates into ShapeKey values. Handlers are added and removed without locks, and OnChanged
 * raises the event to the handlers registered at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>
/// The true argument makes the Lazy thread-safe, so concurrent first calls build the list only
/// once, and AsReadOnly stops callers from changing the shared list.
/// </summary>
internal static class FontRegistry
{
  // Fields
  private static readonly Lazy<IList<ShapeKey>> fonts = new Lazy<IList<ShapeKey>>(() => (from i in FontFallbackResolver.GetCatalog().SelectMany((FontGlyph x) => x.Candidates())
                                                                                     select new ShapeKey(i)).ToList<ShapeKey>().AsReadOnly(), true);

  /// <summary>
  /// Plain static slots with no synchronization; callers see the last value written.
  /// </summary>
  private static string? primaryName;
  private static string? secondaryName;
  private static EventHandler<IndexedEventArgs>? changed;

  // Methods
  public static IList<ShapeKey> GetFonts()
  {
    return FontRegistry.fonts.Value;
  }

  public static string? GetPrimaryName()
  {
    return FontRegistry.primaryName;
  }

  public static void SetPrimaryName(string? value)
  {
    FontRegistry.primaryName = value;
  }

  public static string? GetSecondaryName()
  {
    return FontRegistry.secondaryName;
  }

  public static void SetSecondaryName(string? value)
  {
    FontRegistry.secondaryName = value;
  }

  public static void AddChanged(EventHandler<IndexedEventArgs>? handler)
  {
    EventHandler<IndexedEventArgs>? eventHandler;
    while (true)
    {
      eventHandler = FontRegistry.changed;
      EventHandler<IndexedEventArgs>? eventHandler2 = (EventHandler<IndexedEventArgs>?)Delegate.Combine(eventHandler, handler);
      // Lock-free add: the combined delegate is stored only if the field still holds the value
      // read; otherwise another thread changed it and the loop retries with the new value.
      if (eventHandler == Interlocked.CompareExchange(ref FontRegistry.changed, eventHandler2, eventHandler))
      {
        break;
      }
    }
  }

  public static void RemoveChanged(EventHandler<IndexedEventArgs>? handler)
  {
    EventHandler<IndexedEventArgs>? eventHandler;
    while (true)
    {
      eventHandler = FontRegistry.changed;
      // Same compare-and-retry loop as AddChanged, using Delegate.Remove.
      EventHandler<IndexedEventArgs>? eventHandler2 = (EventHandler<IndexedEventArgs>?)Delegate.Remove(eventHandler, handler);
      if (eventHandler == Interlocked.CompareExchange(ref FontRegistry.changed, eventHandler2, eventHandler))
      {
        break;
      }
    }
  }

  internal static void OnChanged(object sender, IndexedEventArgs args)
  {
    // The field is read once by ?.Invoke, so a concurrent removal cannot cause a null call between
    // the check and the invoke.
    FontRegistry.changed?.Invoke(sender, args);
  }
}
