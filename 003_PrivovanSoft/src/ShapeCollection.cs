/*
 * Presents the ChartElements of a ChartContext as a read-only list; inserting and SetItem are not
 * supported. Top-level shapes sit in the ifa array of Owner.alxj(), child shapes sit in a parent's
 * ikc array, and each child points back to its parent through iqh. Every Add* method creates an
 * element, adds it to the afrn collection of an IFontEntry, attaches it at top level, names it
 * uniquely, sets its bounds and refreshes it. AttachToParent and DetachFromParent bump Version,
 * and ShapeEnumerator throws if Version changes during a walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComVisible(false)]
internal sealed partial class ShapeCollection : ListBase<ChartElement>, IList, ICollection, IEnumerable
{
  internal ShapeCollection(ChartContext a)
  {
    this.Owner = a;
  }

  [SpecialName]
  internal override ParentedNode CreateInnerList() => throw new NotSupportedException();

  /// <summary>
  /// Counts by walking the whole shape sequence on each call, so the cost grows with the number of
  /// shapes.
  /// </summary>
  private protected override int GetCount() => this.GetItems().Count<ChartElement>();

  private protected override bool AllowsInsert() => false;

  /// <summary>
  /// Returns null when Owner.alxj() has no map or that map has no ifa array.
  /// </summary>
  internal TokenArray GetShapeList()
  {
    ChainedHashMap node = PropertyAccess.mfh((ChartNode) this.Owner.alxj());
    return (TokenArray) (node != null ? PropertyLookup.acds(node, PropertyKey.ifa, true, new ValueKind[1]{ ValueKind.Array }) : (DataValue) null);
  }

  /// <summary>
  /// The -2 start state makes the sequence lazy; nothing is read until it is enumerated.
  /// </summary>
  private static IEnumerable<ChartElement> EnumerateShapes(TokenArray a) => (IEnumerable<ChartElement>) new ShapeCollection.ShapeSequenceEnumerator(-2)
  {
    tpa = a
  };

  /// <summary>
  /// A null map, or a map without an ikc array, gives an empty sequence rather than null.
  /// </summary>
  internal static IEnumerable<ChartElement> EnumerateShapes(ChainedHashMap a) => (a != null ? PropertyLookup.acds(a, PropertyKey.ikc, true, new ValueKind[1]{ ValueKind.Array }) : (DataValue) null) is TokenArray shapes ? ShapeCollection.EnumerateShapes(shapes) : (IEnumerable<ChartElement>) Array.Empty<ChartElement>();

  private protected override IEnumerable<ChartElement> GetItems() => (IEnumerable<ChartElement>) new ShapeCollection.ShapeEnumerator(-2)
  {
    owner = this
  };

  private protected override void SetItem(int a, ChartElement b) => throw new NotSupportedException();

  /// <summary>
  /// An element with an aloe owner is removed through that owner's afrn collection. Otherwise it is
  /// cleared with ClearIndexed, and for a dpn element Owner.alxj().ackg(0) is also called.
  /// </summary>
  private protected override void RemoveAt6(int a)
  {
    ChartElement element = this[a];
    if (element.aloe() != null)
    {
      element.aloe().afrn().Remove((ChartLayer) element);
    }
    else
    {
      element.ClearIndexed();
      if (!(element is dpn))
        return;
      this.Owner.alxj().ackg(0);
    }
  }

  /// <summary>
  /// Returns the first element accepted by the closure built from a, or null if none matches.
  /// </summary>
  [IndexerName("aitb")]
  public ChartElement this[string a]
  {
    get
    {
      ShapeCollection.NameFilterClosure closure = new ShapeCollection.NameFilterClosure();
      closure.tom = a;
      return this.FirstOrDefault<ChartElement>(new Func<ChartElement, bool>(closure.ton));
    }
  }

  public string GetTag() => this.Tag;

  public void SetTag(string a) => this.Tag = a;

  /// <summary>
  /// Climbs the iqh links from a. At each step it drops the link and removes a from the parent's
  /// ikc array. It stops as soon as that parent still has shapes; otherwise the parent becomes the
  /// next node to remove. For example, removing the only child A of P, where P is top level, also
  /// takes P out of the top list. The node reached at the top is removed from the shape list, and
  /// if that list ends up empty, huk is removed from Owner.alww().
  /// </summary>
  internal void DetachFromParent(ChainedHashMap a)
  {
    ++this.Version;
    while (PropertyLookup.acds(a, PropertyKey.iqh, true, new ValueKind[1]{ ValueKind.Dictionary }) is ChainedHashMap parent)
    {
      a.Remove(PropertyKey.iqh);
      if (PropertyLookup.acds(parent, PropertyKey.ikc, true, new ValueKind[1]{ ValueKind.Array }) is TokenArray children)
      {
        children.Remove(a.pqd());
        if (ShapeCollection.EnumerateShapes(children).Any<ChartElement>())
          return;
      }
      a = parent;
    }
    TokenArray shapeList = this.GetShapeList();
    if (shapeList != null)
    {
      shapeList.Remove(a.pqd());
      if (shapeList.Count == 0)
        this.Owner.alww().Remove(PropertyKey.huk);
    }
  }

  /// <summary>
  /// With a parent b, the ikc array is created when missing, a is added to it only once, and a's
  /// iqh points to b. Without a parent, Owner.alxj().ackg(true) is called and a joins the top-level
  /// list, also only once. The Contains checks let callers repeat this call without creating
  /// duplicates.
  /// </summary>
  internal void AttachToParent(ChainedHashMap a, ChainedHashMap b)
  {
    ++this.Version;
    if (b != null)
    {
      if (!(PropertyLookup.acds(b, PropertyKey.ikc, true, new ValueKind[1]{ ValueKind.Array }) is TokenArray children))
      {
        children = TokenArray.CreateEmpty();
        b[PropertyKey.ikc] = (DataValue) children;
      }
      if (!children.Contains(a.pqd()))
        children.Add(a.pqd());
      a[PropertyKey.iqh] = (DataValue) b.pqd();
    }
    else
    {
      this.Owner.alxj().ackg(true);
      if (!this.GetShapeList().Contains(a.pqd()))
        this.GetShapeList().Add(a.pqd());
    }
  }

  /// <summary>
  /// Tries the format with counter values 1, 2, 3 and so on until no existing item matches the
  /// candidate. The first free value is returned as a StringValue.
  /// </summary>
  private StringValue CreateUniqueName(string a)
  {
    ShapeCollection.UniqueNameClosure closure = new ShapeCollection.UniqueNameClosure();
    int num = 0;
    do
    {
      closure.tou = string.Format(Messages.qrh(-835505327), (object) a, (object) ++num);
    }
    while (this.GetItems().Any<ChartElement>(new Func<ChartElement, bool>(closure.tov)));
    return StringValue.pjm(closure.tou);
  }

  /// <summary>
  /// Uses the first entry of Owner.alxl(); First throws InvalidOperationException when that
  /// sequence is empty. The bounds are set to all zeros.
  /// </summary>
  public dpn AddConnector()
  {
    dpn annotation = dpn.amjj();
    int num = this.Owner.alxl().First<IFontEntry>().afrn().Add((ChartLayer) annotation) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) annotation), (ChainedHashMap) null);
    this.Owner.alxj().ackg(1);
    PropertyAccess.mfh((ChartNode) annotation)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835489083));
    annotation.tyu(0.0, 0.0, 0.0, 0.0);
    annotation.acnj().addk();
    return annotation;
  }

  /// <summary>
  /// b and c give the position and e and p the size passed to bay.pkx. A null entry throws
  /// ArgumentNullException before anything is created.
  /// </summary>
  public TitleLabel AddTile(IFontEntry a, double b, double c, double e, double p)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454261));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    TitleLabel title = TitleLabel.Create();
    int num = a.afrn().Add((ChartLayer) title) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) title), (ChainedHashMap) null);
    PropertyAccess.mfh((ChartNode) title)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835454220));
    title.tyu(bounds);
    title.mlo(true);
    title.GetModel().ackk(new ColorValue?(new ColorValue(bfk.qfv(), 0.75)));
    title.GetModel().ackk(ehb.agcn);
    title.GetModel().ackl(12.0);
    title.GetModel().addk();
    return title;
  }

  /// <summary>
  /// The label gets the aftb and afta colours from Palette, its editor targets ChartKey.aghs, and
  /// addk is called last so that the refresh sees every setting.
  /// </summary>
  public LabelShape AddLabel(IFontEntry a, double b, double c, double e, double p)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454237));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    LabelShape label = LabelShape.CreateLabelShape();
    int num = a.afrn().Add((ChartLayer) label) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) label), (ChainedHashMap) null);
    PropertyAccess.mfh((ChartNode) label)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835454228));
    label.tyu(bounds);
    label.mlo(true);
    label.GetEditor().aftb(new ColorValue?(Palette.mtl));
    label.GetEditor().afta(new ColorValue?(Palette.mtn));
    label.GetEditor().addi(ChartKey.aghs);
    label.GetEditor().addk();
    return label;
  }

  public WidgetAnnotation AddCircle(IFontEntry a, double b, double c, double e, double p)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454691));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    WidgetAnnotation widget = WidgetAnnotation.CreateNew();
    int num = a.afrn().Add((ChartLayer) widget) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) widget), (ChainedHashMap) null);
    PropertyAccess.mfh((ChartNode) widget)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835454714));
    widget.tyu(bounds);
    widget.mlo(true);
    widget.puf().xzm(ehb.agcm);
    widget.puf().xzn(12.0);
    widget.puf().addk();
    return widget;
  }

  public ChartSeries AddCallout(IFontEntry a, double b, double c, double e, double p)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454665));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    ChartSeries series = ChartSeries.CreateDefault();
    int num = a.afrn().Add((ChartLayer) series) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) series), (ChainedHashMap) null);
    PropertyAccess.mfh((ChartNode) series)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835454688));
    series.tyu(bounds);
    series.mlo(true);
    series.puf().xzm(ehb.agcm);
    series.puf().xzn(12.0);
    series.puf().addk();
    return series;
  }

  /// <summary>
  /// The text is chosen as follows. If Tag is not blank, the items matching the closure's tos test
  /// are gathered. When there are some and none of them passes tpg, the text is the Tag. When Tag
  /// is blank or one of them passes tpg, a numbered name is tried with 1, 2 and so on until no item
  /// matches it. In the remaining case, a non-blank Tag with no matching items, the text is the
  /// Tag.
  /// </summary>
  public SeriesLabel AddTextBlock(IFontEntry a, double b, double c, double e, double p)
  {
    ShapeCollection.PositionClosure closure = new ShapeCollection.PositionClosure();
    closure.too = this;
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454674));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    SeriesLabel label = SeriesLabel.Create();
    int num = a.afrn().Add((ChartLayer) label) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) label), (ChainedHashMap) null);
    ChartElement[] sameTag = !string.IsNullOrWhiteSpace(this.GetTag()) ? this.GetItems().Where<ChartElement>(new Func<ChartElement, bool>(closure.tos)).ToArray<ChartElement>() : Array.Empty<ChartElement>();
    bool flag = ((IEnumerable<ChartElement>) sameTag).Any<ChartElement>(ShapeCollection.PredicateCache.tpf ?? (ShapeCollection.PredicateCache.tpf = new Func<ChartElement, bool>(ShapeCollection.PredicateCache.tpe.tpg)));
    if (sameTag.Length != 0 && !flag)
    {
      new ChartKey(sameTag.Length.ToString());
      closure.toq = this.GetTag();
    }
    else
    {
      new ChartKey(PropertyKey.jhc(Messages.qrh(-835700594)));
      if (string.IsNullOrWhiteSpace(this.GetTag()) | flag)
      {
        int num1 = 0;
        Func<ChartElement, bool> predicate;
        do
        {
          closure.toq = string.Format(Messages.qrh(-835454629), (object) ++num1);
          predicate = closure.tor ?? (closure.tor = new Func<ChartElement, bool>(closure.tot));
        }
        while (this.GetItems().Any<ChartElement>(predicate));
      }
      else
        closure.toq = this.GetTag();
    }
    label.tyu(bounds);
    label.GetEditor().addi(ChartKey.aghs);
    label.mlo(true);
    label.mln(closure.toq);
    label.GetEditor().addk();
    return label;
  }

  public dpn AddConnectorAt(IFontEntry a, double b, double c, double e, double p)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454648));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    dpn annotation = dpn.amjj();
    int num = a.afrn().Add((ChartLayer) annotation) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) annotation), (ChainedHashMap) null);
    this.Owner.alxj().ackg(1);
    PropertyAccess.mfh((ChartNode) annotation)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835489083));
    annotation.tyu(bounds);
    annotation.mlo(true);
    annotation.acnj().addk();
    return annotation;
  }

  public TextAnnotation AddImage(IFontEntry a, double b, double c, double e, double p)
  {
    if (a == null)
      throw new ArgumentNullException(Messages.qrh(-835454603));
    bay bounds = bay.pkx(b, c, new PlotSize(e, p));
    TextAnnotation annotation = TextAnnotation.CreateDefault();
    int num = a.afrn().Add((ChartLayer) annotation) ? 1 : 0;
    this.AttachToParent(PropertyAccess.mfh((ChartNode) annotation), (ChainedHashMap) null);
    PropertyAccess.mfh((ChartNode) annotation)[PropertyKey.ixr] = this.CreateUniqueName(Messages.qrh(-835454594));
    annotation.tyu(bounds);
    annotation.mlo(true);
    annotation.puf().xzm(ehb.agcm);
    annotation.puf().xzn(12.0);
    annotation.puf().addk();
    return annotation;
  }

  /// <summary>
  /// For every layer of every entry, the layer's ips is set to the entry's wrapped map. Each
  /// ChartElement layer is attached at top level through the last map from its acdq chain;
  /// AttachToParent's duplicate checks keep the shape list free of repeats. Owner.alxj().ackg(0)
  /// runs once at the end.
  /// </summary>
  public void RefreshBindings()
  {
    foreach (IFontEntry entry in this.Owner.alxl())
    {
      foreach (ChartLayer layer in entry.afrn())
      {
        PropertyAccess.mfh((ChartNode) layer)[PropertyKey.ips] = PropertyAccess.mfh((ChartNode) entry).GetContainerOrWrap(true);
        if (layer is ChartElement element)
          this.AttachToParent(PropertyLookup.acdq(PropertyAccess.mfh((ChartNode) element), true).Last<ChainedHashMap>(), (ChainedHashMap) null);
      }
    }
    this.Owner.alxj().ackg(0);
  }

  private sealed partial class ShapeEnumerator : IEnumerable<ChartElement>, IEnumerable, IEnumerator<ChartElement>, IEnumerator, IDisposable
  {
    [DebuggerHidden]
    public ShapeEnumerator(int a)
    {
      this.state = a;
      this.threadId = Environment.CurrentManagedThreadId;
    }

    /// <summary>
    /// State 0 takes the Version snapshot and opens the inner sequence over GetShapeList(). State
    /// -3 marks a live inner enumerator, and state 1 resumes after a yield. The Version is compared
    /// after each inner step. Running out calls tol() and releases the inner enumerator.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
      bool finished = false;
      try
      {
        ShapeCollection collection = this.owner;
        switch (this.state)
        {
          case 0:
            this.state = -1;
            this.expectedVersion = collection.Version;
            this.enumerator = ShapeCollection.EnumerateShapes(collection.GetShapeList()).GetEnumerator();
            this.state = -3;
            break;
          case 1:
            this.state = -3;
            break;
          default:
            finished = true;
            return false;
        }
        if (this.enumerator.MoveNext())
        {
          ChartElement item = this.enumerator.Current;
          if (this.expectedVersion != collection.Version)
            throw ExceptionFactory.aksj();
          this.current = item;
          this.state = 1;
          finished = true;
          return true;
        }
        this.tol();
        this.enumerator = (IEnumerator<ChartElement>) null;
        finished = true;
        return false;
      }
      finally
      {
        // finished stays false only when an exception escapes, and in that case the enumerator is
        // disposed.
        if (!finished)
          ((IDisposable) this).Dispose();
      }
    }
  }

  private sealed partial class NameFilterClosure
  {
    public NameFilterClosure()
    {
    }
  }

  private sealed partial class PositionClosure
  {
    public PositionClosure()
    {
    }
  }

  private sealed partial class UniqueNameClosure
  {
    public UniqueNameClosure()
    {
    }
  }

  private sealed partial class ShapeSequenceEnumerator : IEnumerable<ChartElement>, IEnumerable, IEnumerator<ChartElement>, IEnumerator, IDisposable
  {
    [DebuggerHidden]
    public ShapeSequenceEnumerator(int a)
    {
      // tow holds the state and toy holds the creating thread's id.
      this.tow = a;
      this.toy = Environment.CurrentManagedThreadId;
    }
  }

  [Serializable]
  private sealed partial class PredicateCache
  {
    static PredicateCache()
    {
      // tpe is the shared instance whose methods back the cached predicates, such as tpf.
      ShapeCollection.PredicateCache.tpe = new ShapeCollection.PredicateCache();
    }

    public PredicateCache()
    {
    }
  }
}
