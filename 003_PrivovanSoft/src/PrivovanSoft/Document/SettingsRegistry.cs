/*
 * Wraps one CurveContext dictionary and exposes six sub-stores, each under its own CurveProperties
 * key, through LazySlot objects. Each slot gets three callbacks from this class, one to look up
 * its sub-store, one to insert a new empty one and one to remove it. It also gets a converter from
 * a stored value to the typed property. A separate MT entry holds numbered entries that LoadItems
 * builds from Element5 accessors. The shared Instance is built over a fresh context in the static
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable disable
namespace PrivovanSoft.Document;

internal sealed class SettingsRegistry : LazyNode
{
  /// <summary>
  /// It is assigned once by the static constructor. The constructor is private, so any other
  /// registry comes from Create.
  /// </summary>
  public static readonly SettingsRegistry Instance;
  private readonly CurveContext storage;
  private readonly LazySlot<FontProperty> fontSlot;
  private readonly LazySlot<ParagraphProperty> paragraphSlot;
  private readonly LazySlot<PropertyReader> listSlot;
  private readonly LazySlot<TableProperty> tableSlot;
  private readonly LazySlot<FontFace2> sectionSlot;
  private readonly LazySlot<ImageProperty> imageSlot;

  /// <summary>
  /// The storage receives this node through IDataScope.Z before any slot is built.
  /// </summary>
  private SettingsRegistry(CurveContext storage)
  {
    this.storage = storage;
    ((IDataScope) this.storage).Z((LazyNode) this);
    // A font value is converted as a CurveProperties when it is one; any other value must cast to
    // ItemKey.
    this.fontSlot = new LazySlot<FontProperty>(new Func<IDataScope>(this.GetFontStore), new Func<IDataScope>(this.CreateFontStore), new Action(this.RemoveFontStore), value => value is CurveProperties properties ? FontProperty.Z(properties) : FontProperty.Z((ItemKey) value));
    // Paragraph and list values have the same shape: a PdfStream is unwrapped through kww() first,
    // and anything else is cast to CurveContext.
    this.paragraphSlot = new LazySlot<ParagraphProperty>(new Func<IDataScope>(this.GetParagraphStore), new Func<IDataScope>(this.CreateParagraphStore), new Action(this.RemoveParagraphStore), value => value is PdfStream stream ? ParagraphProperty.Z(stream.kww()) : ParagraphProperty.Z((CurveContext) value));
    this.listSlot = new LazySlot<PropertyReader>(new Func<IDataScope>(this.GetListStore), new Func<IDataScope>(this.CreateListStore), new Action(this.RemoveListStore), value => value is PdfStream stream ? PropertyReader.Create(stream.kww()) : PropertyReader.Create((CurveContext) value));
    // Table values are always cast to PdfStream, with no alternative branch.
    this.tableSlot = new LazySlot<TableProperty>(new Func<IDataScope>(this.GetTableStore), new Func<IDataScope>(this.CreateTableStore), new Action(this.RemoveTableStore), value => TableProperty.Z((PdfStream) value));
    this.sectionSlot = new LazySlot<FontFace2>(new Func<IDataScope>(this.GetSectionStore), new Func<IDataScope>(this.CreateSectionStore), new Action(this.RemoveSectionStore), value => FontFace2.Z((CurveContext) value));
    // Images accept any IDataScope, and GetImageStore likewise returns the lookup as IDataScope,
    // while the other five getters cast it to CurveContext.
    this.imageSlot = new LazySlot<ImageProperty>(new Func<IDataScope>(this.GetImageStore), new Func<IDataScope>(this.CreateImageStore), new Action(this.RemoveImageStore), value => ImageProperty.Z((IDataScope) value));
  }

  /// <summary>
  /// Runs once, before Instance is first read; the new context gets ContextHost.Z(true) before the
  /// registry is created over it.
  /// </summary>
  static SettingsRegistry()
  {
    CurveContext context = CurveContext.lia();
    ((ContextHost) context).Z(true);
    SettingsRegistry.Instance = SettingsRegistry.Create(context);
  }

  [SpecialName]
  internal override IDataScope GetLazyValue() => this.storage;

  public LazySlot<FontProperty> GetFontSlot() => this.fontSlot;

  public LazySlot<ParagraphProperty> GetParagraphSlot() => this.paragraphSlot;

  public LazySlot<PropertyReader> GetListSlot() => this.listSlot;

  public LazySlot<TableProperty> GetTableSlot() => this.tableSlot;

  public LazySlot<FontFace2> GetSectionSlot() => this.sectionSlot;

  public LazySlot<ImageProperty> GetImageSlot() => this.imageSlot;

  /// <summary>
  /// This is a two-level lookup, first the MT dictionary and then key inside it. A missing level,
  /// or a value at either level that is not a CurveContext, gives null.
  /// </summary>
  public CurveContext FindStore(CurveProperties key)
  {
    if (DictionaryAccess.C(this.storage, CurveProperties.MT, true, DataTag.Dictionary) is not CurveContext stores)
      return (CurveContext) null;
    return DictionaryAccess.C(stores, key, true, DataTag.Dictionary) is not CurveContext store ? (CurveContext) null : store;
  }

  /// <summary>
  /// Replaces the contents of MT: an existing dictionary is cleared in place, otherwise a new one
  /// is stored. Each item becomes one entry under a fixed prefix plus a counter that starts at 0,
  /// so the third item takes suffix 2.
  /// </summary>
  public void LoadItems(IEnumerable<Element5> items)
  {
    if (!(DictionaryAccess.C(this.storage, CurveProperties.MT, true, DataTag.Dictionary) is CurveContext stores))
    {
      stores = CurveContext.lia();
      this.storage[CurveProperties.MT] = (IDataScope) stores;
    }
    else
      stores.Clear();
    int num = 0;
    foreach (Element5 item in items)
    {
      CurveContext entry = CurveContext.lia();
      // Only keys in Element5.etf that also have accessors in Element5.etg are read, and null
      // values are skipped, so an entry can end up empty.
      foreach (CurveProperties key in Element5.etf)
      {
        ValueTuple<Func<Element5, CurvePoint>, Action<Element5, CurvePoint>> accessors;
        if (Element5.etg.TryGetValue(key, out accessors))
        {
          CurvePoint value = accessors.Item1(item);
          if (value != null)
            entry[key] = value;
        }
      }
      CurveContext target = stores;
      // The value stored is entry.LJFgZ(true), not the entry dictionary itself.
      target[CurveProperties.Z(StringTable.Z(-1806914752) + num++)] = entry.LJFgZ(true);
    }
  }

  /// <summary>
  /// All sub-stores and MT are entries of storage, so they are all dropped as well.
  /// </summary>
  public void Clear() => this.storage.Clear();

  public static SettingsRegistry Create(CurveContext context) => NodeResolver.Z<SettingsRegistry>((IDataScope) context, (Func<SettingsRegistry>) (() => new SettingsRegistry(context)));

  /// <summary>
  /// The lookup is cast straight to CurveContext, so a stored value of another non-null type throws
  /// InvalidCastException.
  /// </summary>
  private IDataScope GetFontStore() => (CurveContext) DictionaryAccess.C(this.storage, CurveProperties.w9, true, DataTag.Dictionary);

  /// <summary>
  /// Any existing font entry is overwritten with a new empty dictionary, which is returned. The
  /// other Create*Store methods do the same under their own keys.
  /// </summary>
  private IDataScope CreateFontStore()
  {
    CurveContext store = CurveContext.lia();
    this.storage[CurveProperties.w9] = (IDataScope) store;
    return (IDataScope) store;
  }

  /// <summary>
  /// Removes the font key from storage; the font slot pairs this with GetFontStore and
  /// CreateFontStore.
  /// </summary>
  private void RemoveFontStore() => this.storage.Remove(CurveProperties.w9);

  private IDataScope GetParagraphStore() => (CurveContext) DictionaryAccess.C(this.storage, CurveProperties.Oy, true, DataTag.Dictionary);

  private IDataScope CreateParagraphStore()
  {
    CurveContext store = CurveContext.lia();
    this.storage[CurveProperties.Oy] = (IDataScope) store;
    return (IDataScope) store;
  }

  private void RemoveParagraphStore() => this.storage.Remove(CurveProperties.Oy);

  private IDataScope GetListStore() => (CurveContext) DictionaryAccess.C(this.storage, CurveProperties.wS, true, DataTag.Dictionary);

  private IDataScope CreateListStore()
  {
    CurveContext store = CurveContext.lia();
    this.storage[CurveProperties.wS] = (IDataScope) store;
    return (IDataScope) store;
  }

  private void RemoveListStore() => this.storage.Remove(CurveProperties.wS);

  private IDataScope GetTableStore() => (CurveContext) DictionaryAccess.C(this.storage, CurveProperties.Kd, true, DataTag.Dictionary);

  private IDataScope CreateTableStore()
  {
    CurveContext store = CurveContext.lia();
    this.storage[CurveProperties.Kd] = (IDataScope) store;
    return (IDataScope) store;
  }

  private void RemoveTableStore() => this.storage.Remove(CurveProperties.Kd);

  private IDataScope GetSectionStore() => (CurveContext) DictionaryAccess.C(this.storage, CurveProperties.aT, true, DataTag.Dictionary);

  private IDataScope CreateSectionStore()
  {
    CurveContext store = CurveContext.lia();
    this.storage[CurveProperties.aT] = (IDataScope) store;
    return (IDataScope) store;
  }

  private void RemoveSectionStore() => this.storage.Remove(CurveProperties.aT);

  private IDataScope GetImageStore() => (IDataScope) DictionaryAccess.C(this.storage, CurveProperties.tR, true, DataTag.Dictionary);

  private IDataScope CreateImageStore()
  {
    CurveContext store = CurveContext.lia();
    this.storage[CurveProperties.tR] = (IDataScope) store;
    return (IDataScope) store;
  }

  private void RemoveImageStore() => this.storage.Remove(CurveProperties.tR);
}
