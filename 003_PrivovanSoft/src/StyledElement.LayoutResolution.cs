/*
 * Wraps a node map together with an optional ala source and resolves a dps layout for it.
 * GetLayout computes the value lazily through CreateLayout, while InitializeLayout fills a cache
 * through a series of lookups in FileSources.alnr(). ResolveStyle prefers the lazy value and falls
 * back to the cache. FromNode chooses the concrete subclass from the node's ixk name.
 */
using System;
using System.Collections.Generic;

internal abstract partial class StyledElement : DocumentBase
{
  private protected StyledElement(ChainedHashMap a, ala b)
    : base(a)
  {
    this.source = b;
  }

  internal dps GetLayout() => this.layoutLazy.Value;

  internal dps GetCachedLayout() => this.layoutCache;

  private void SetCachedLayout(dps a) => this.layoutCache = a;

  internal bool IsPinned() => this.pinned;

  private void SetPinned(bool a) => this.pinned = a;

  internal virtual dps ResolveStyle() => this.GetLayout() ?? this.GetCachedLayout();

  internal virtual dps ResolveBaseStyle() => this.source == null ? this.GetCachedLayout() : this.source.mqd();

  private protected virtual dps CreateLayout() => this.GetFontDescriptor()?.ajwc();

  /// <summary>
  /// Resets the lazy value, the pinned flag and the cache, then tries four steps in order. First a
  /// lookup by the font descriptor; then a lookup by the parsed name, weight and stretch, each
  /// defaulting to Normal; then the same lookup using the fallback's name; and finally the
  /// fallback's own agcu(). Pinned becomes true only when the second step fails. The fallback is
  /// agci when ajvz holds, agce when ajwe holds, and agcm otherwise.
  /// </summary>
  internal virtual void InitializeLayout()
  {
    this.layoutLazy = new Lazy<dps>(new Func<dps>(this.LoadLayout));
    this.SetPinned(false);
    this.SetCachedLayout((dps) null);
    ehb fallback = ehb.agcm;
    if (this.GetFontDescriptor() != null)
    {
      this.SetCachedLayout(ek.fid((IEnumerable<ehb>) FileSources.alnr(), this.GetFontDescriptor(), true)?.agcu());
      if (this.GetCachedLayout() != null)
        return;
      if (this.GetFontDescriptor().ajvz())
        fallback = ehb.agci;
      else if (this.GetFontDescriptor().ajwe())
        fallback = ehb.agce;
    }
    string name = ek.fid(this.GetFontDescriptor(), out up? weight, out dsh? stretch);
    this.SetCachedLayout(ek.fid((IEnumerable<ehb>) FileSources.alnr(), name, new bool?(), weight.GetValueOrDefault(up.Normal), stretch.GetValueOrDefault(dsh.Normal), czw.Normal, true)?.agcu());
    if (this.GetCachedLayout() != null)
      return;
    this.SetPinned(true);
    this.SetCachedLayout(ek.fid((IEnumerable<ehb>) FileSources.alnr(), fallback.amtc().ykx(), new bool?(), weight.GetValueOrDefault(up.Normal), stretch.GetValueOrDefault(dsh.Normal), czw.Normal, true)?.agcu());
    if (this.GetCachedLayout() != null)
      return;
    this.SetCachedLayout(fallback.agcu());
  }

  internal void ReleaseSource()
  {
    this.source?.akfv();
  }

  internal virtual StringValue FormatText(char[] a) => throw new NotSupportedException();

  /// <summary>
  /// A null map throws ArgumentNullException. The kinds izv and imz both map to alf, and any other
  /// ixk value throws the unsupported-value TagException.
  /// </summary>
  public static StyledElement FromNode(ChainedHashMap a)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835467598));
    PropertyKey kind = (PropertyKey) PropertyLookup.acds(a, PropertyKey.ixk, new ValueKind[1]{ ValueKind.Name });
    if (PropertyKey.izu.Equals(kind))
      return (StyledElement) dpv.acoh(a);
    if (PropertyKey.izm.Equals(kind))
      return (StyledElement) GlyphMap.jph(a);
    if (PropertyKey.izv.Equals(kind) || PropertyKey.imz.Equals(kind))
      return (StyledElement) alf.mqz(a);
    if (PropertyKey.izw.Equals(kind))
      return (StyledElement) PdfImageResource.afvt(a);
    throw TagException.CreateUnsupported(a, PropertyKey.ixk, kind, new ValueKind[1]{ ValueKind.Name });
  }

  private dps LoadLayout() => this.CreateLayout();

  public override string ToString() => this.GetFontDescriptor();
}
