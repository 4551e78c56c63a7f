/*
 * Typed view over a dictionary node; it passes itself to that node's Owner. Its getters and
 * setters read and write named entries: the destination through a string key looked up in nce(),
 * alignment and opacity in one shared sub-dictionary under Symbol.NC, and the view kind under
 * Symbol.lU with extra detail in Symbol.r2. A state dictionary under Symbol.ST keeps a flat list
 * of free ID ranges, which NextId takes from and ReturnId gives back to. The two property-set
 * callbacks create that dictionary on demand. The private constructor is reached through
 * StateBuilder.Build from CreateFrom.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

#nullable enable
internal sealed partial class PdfMarkupStyle : DeferredBase
{
  private readonly ElementBinding binding;

  /// <summary>
  /// The frame and label lists receive callbacks rather than the state dictionary itself, so it is
  /// looked up at call time and is made only when a callback is asked to create it.
  /// </summary>
  private PdfMarkupStyle(HashDictionary dictionary)
  {
    this.fga = dictionary;
    ((TreeNodeBase) this.fga).Owner((DeferredBase) this);
    this.binding = new ElementBinding(this);
    this.b = new NamedItemList(this);
    this.C = new ValueMapList(this);
    this.U = new DirectoryList(new Func<bool, PropertySet>(this.GetFramePropertySet));
    this.y = new DynamicList2(new Func<bool, PropertySet>(this.GetLabelPropertySet));
  }

  [SpecialName]
  internal override TreeNodeBase GetOrCreateResult() => (TreeNodeBase) this.fga;

  public ElementBinding GetSharedState() => this.binding;

  public ValueMapList GetFieldSet() => this.C;

  public DynamicList2 GetLabelSet() => this.y;

  public DirectoryList GetFrameSet() => this.U;

  public DictionaryBackedMap? GetDestination()
  {
    StringValue? key = DictionaryChain.GetResolvedValue(this.fga, Symbol.eg, true, new ValueKind[1]
    {
      ValueKind.String
    }) as StringValue;
    // Yields null when the Symbol.eg string is absent, when ValidateWritable() is null, or when
    // its ncn() is not this same object (a reference test); otherwise the result depends on
    // whether t returns true for the key.
    if (key == null || ((ClonableNode) this.fga).ValidateWritable() == null || (object) ((ClonableNode) this.fga).ValidateWritable().ncn() != (object) this)
      return null;
    DictionaryBackedMap destination;
    if (((ClonableNode) this.fga).ValidateWritable().nce().t(key, out destination))
      return destination;
    return null;
  }

  public void SetDestination(DictionaryBackedMap? destination)
  {
    PdfMarkupStyle.ValueMatcher matcher = new PdfMarkupStyle.ValueMatcher();
    matcher.target = destination;
    if (matcher.target == null)
    {
      this.fga.Remove(Symbol.eg);
    }
    else
    {
      // Reverse lookup: takes the first pair in nce() whose value is the very same object as
      // destination, then stores that pair's key under Symbol.eg.
      KeyValuePair<StringValue, DictionaryBackedMap> keyValuePair = ((ClonableNode) this.fga).ValidateWritable() != null ? Enumerable.FirstOrDefault<KeyValuePair<StringValue, DictionaryBackedMap>>((IEnumerable<KeyValuePair<StringValue, DictionaryBackedMap>>) ((ClonableNode) this.fga).ValidateWritable().nce(), new Func<KeyValuePair<StringValue, DictionaryBackedMap>, bool>(matcher.MatchesValue)) : new KeyValuePair<StringValue, DictionaryBackedMap>();
      // A default pair means nothing matched, which includes the case where ValidateWritable() is
      // null, and is reported as ArgumentException.
      if (keyValuePair.Equals((object) new KeyValuePair<StringValue, DictionaryBackedMap>()))
        throw new ArgumentException(EmbeddedStrings.GetString(-1351775572));
      this.fga[Symbol.eg] = keyValuePair.Key;
    }
  }

  public NamedItemList GetBoxSet() => this.b;

  public lr? GetAlignment()
  {
    HashDictionary? split = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.NC, true, new ValueKind[1]
    {
      ValueKind.Dictionary
    }) as HashDictionary;
    if (split != null)
    {
      Symbol? direction = DictionaryChain.GetResolvedValue(split, Symbol.zg, true, new ValueKind[1]{ ValueKind.Name }) as Symbol;
      // Maps Wn to Horizontal, fU to None, G2 to Vertical and any other name to Default; a missing
      // sub-dictionary or name gives null rather than Default.
      if (direction != null)
        return Symbol.Wn.Equals(direction) ? lr.Horizontal : (Symbol.fU.Equals(direction) ? lr.None : (Symbol.G2.Equals(direction) ? lr.Vertical : lr.Default));
    }
    return new lr?();
  }

  public void SetAlignment(lr? alignment)
  {
    HashDictionary? split = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.NC, true, new ValueKind[1]
    {
      ValueKind.Dictionary
    }) as HashDictionary;
    // Null and Default both mean clear; any other value is written, and everything except
    // Horizontal and None is stored as G2.
    if (alignment.HasValue && alignment.GetValueOrDefault() != lr.Default)
    {
      if (split == null)
      {
        // The sub-dictionary is made lazily and stored under Symbol.NC with WithReadOnly(true),
        // then filled through the local reference.
        split = HashDictionary.CreateDefault();
        ElementExtensions2.AsYhElement(this)[Symbol.NC] = split.WithReadOnly(true);
      }
      split[Symbol.zg] = alignment.GetValueOrDefault() switch
      {
        lr.Horizontal => Symbol.Wn,
        lr.None => Symbol.fU,
        _ => Symbol.G2
      };
    }
    else
    {
      if (split == null)
        return;
      split.Remove(Symbol.zg);
      // Symbol.NC is shared with opacity (Symbol.Wy), so the entry is removed only when neither
      // key remains.
      if (split.ContainsKey(Symbol.Wy))
        return;
      ElementExtensions2.AsYhElement(this).Remove(Symbol.NC);
    }
  }

  public double? GetOpacity()
  {
    HashDictionary? split = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.NC, true, new ValueKind[1]
    {
      ValueKind.Dictionary
    }) as HashDictionary;
    if (split != null)
    {
      NumericValue? position = DictionaryChain.GetResolvedValue(split, Symbol.Wy, true, new ValueKind[1]{ ValueKind.Number }) as NumericValue;
      if (position != null)
        return new double?(position.GetEmpty());
    }
    return new double?();
  }

  public void SetOpacity(double? position)
  {
    HashDictionary? split = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.NC, true, new ValueKind[1]
    {
      ValueKind.Dictionary
    }) as HashDictionary;
    if (!position.HasValue)
    {
      if (split == null)
        return;
      split.Remove(Symbol.Wy);
      // Mirror of SetAlignment: the shared entry is removed only when the alignment key zg is gone
      // too.
      if (split.ContainsKey(Symbol.zg))
        return;
      ElementExtensions2.AsYhElement(this).Remove(Symbol.NC);
      return;
    }
    // Accepts 0 through 100 inclusive; e.g. 100 is stored, while 100.5 or -1 throws.
    if (position.Value < 0.0 || position.Value > 100.0)
      throw ExceptionFactory.OutOfRangeIndexed(new object[4]
      {
        EmbeddedStrings.GetString(-1352025634),
        position,
        0,
        100
      });
    if (split == null)
    {
      split = HashDictionary.CreateDefault();
      ElementExtensions2.AsYhElement(this)[Symbol.NC] = split.WithReadOnly(true);
    }
    split[Symbol.Wy] = NumericValue.FromDouble(position.Value);
  }

  public @or GetKind()
  {
    Symbol? kind = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.lU, true, new ValueKind[1]
    {
      ValueKind.Name
    }) as Symbol;
    // At the top level, pw means Tile, Wn means Hidden, Rh defers to the r2 dictionary, and a
    // missing or any other name means Details.
    if (Symbol.pw.Equals(kind))
      return @or.Tile;
    if (Symbol.Wn.Equals(kind))
      return @or.Hidden;
    if (Symbol.Rh.Equals(kind))
    {
      if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.r2, true, new ValueKind[1]
      {
        ValueKind.Dictionary
      }) is HashDictionary navigator)
      {
        VisitableNode layout = DictionaryChain.GetResolvedValue(navigator, Symbol.t0, true, new ValueKind[2]
        {
          ValueKind.Name,
          ValueKind.Array
        });
        // t0 may be a single name or an array; for an array, the first Symbol in it is used. E.g.
        // an array whose first Symbol is AT gives FilmStrip.
        kind = layout is Symbol symbol ? symbol : (layout as NodeList2)?.OfType<Symbol>().FirstOrDefault<Symbol>();
        if (Symbol.eg.Equals(kind))
          return @or.Details;
        if (Symbol.pw.Equals(kind))
          return @or.Tile;
        if (Symbol.Wn.Equals(kind))
          return @or.Hidden;
        if (Symbol.AT.Equals(kind))
          return @or.FilmStrip;
        if (Symbol.Hn.Equals(kind))
          return @or.FreeForm;
        if (Symbol.N0.Equals(kind))
          return @or.Linear;
        if (Symbol.bU.Equals(kind))
          return @or.Tree;
      }
      // Rh with no r2 dictionary, no t0 or an unlisted name reads as Custom.
      return @or.Custom;
    }
    return @or.Details;
  }

  public void SetKind(@or kind)
  {
    switch (kind)
    {
      // Details, Hidden and Tile are stored as plain names, so any r2 dictionary is dropped.
      case @or.Details:
        ElementExtensions2.AsYhElement(this)[Symbol.lU] = Symbol.eg;
        ElementExtensions2.AsYhElement(this).Remove(Symbol.r2);
        break;
      case @or.Hidden:
        ElementExtensions2.AsYhElement(this)[Symbol.lU] = Symbol.Wn;
        ElementExtensions2.AsYhElement(this).Remove(Symbol.r2);
        break;
      case @or.Tile:
        ElementExtensions2.AsYhElement(this)[Symbol.lU] = Symbol.pw;
        ElementExtensions2.AsYhElement(this).Remove(Symbol.r2);
        break;
      default:
        // Every other kind, Custom included, is stored as Rh.
        ElementExtensions2.AsYhElement(this)[Symbol.lU] = Symbol.Rh;
        if (kind == @or.Custom)
        {
          ElementExtensions2.AsYhElement(this).Remove(Symbol.r2);
          break;
        }
        // FilmStrip, FreeForm, Linear and Tree reuse or create r2 and set t0 to one name,
        // replacing any array stored there.
        HashDictionary? navigator = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.r2, true, new ValueKind[1]{ ValueKind.Dictionary }) as HashDictionary;
        if (navigator == null)
        {
          navigator = HashDictionary.CreateDefault();
          ElementExtensions2.AsYhElement(this)[Symbol.r2] = navigator.WithReadOnly(true);
        }
        switch (kind)
        {
          case @or.FilmStrip:
            navigator[Symbol.t0] = Symbol.AT;
            break;
          case @or.FreeForm:
            navigator[Symbol.t0] = Symbol.Hn;
            break;
          case @or.Linear:
            navigator[Symbol.t0] = Symbol.N0;
            break;
          case @or.Tree:
            navigator[Symbol.t0] = Symbol.bU;
            break;
        }
        break;
    }
  }

  internal HashDictionary? GetStateDictionary() => DictionaryChain.GetResolvedValue(this.fga, Symbol.ST, true, new ValueKind[1]
  {
    ValueKind.Dictionary
  }) as HashDictionary;

  /// <summary>
  /// The ranges are a flat list of inclusive free-ID pairs [start0, end0, start1, end1, …]; a
  /// missing list, or one with fewer than two items, is replaced by the full range 1 to
  /// int.MaxValue - 1.
  /// </summary>
  internal int NextId()
  {
    HashDictionary? dictionary = this.GetStateDictionary();
    if (!(DictionaryChain.GetResolvedValue(dictionary, Symbol.Nn, true, new ValueKind[1]
    {
      ValueKind.Array
    }) is NodeList2 ranges) || ranges.Count < 2)
    {
      ranges = NodeList2.FromArray<IntegerValue>(new IntegerValue[2]
      {
        IntegerValue.Create(1),
        IntegerValue.Create(int.MaxValue - 1)
      });
      dictionary[Symbol.Nn] = ranges;
    }
    // Hands out the start of the first pair and then shrinks that pair, dropping it once it is
    // used up; e.g. [5, 5, 9, 20] returns 5 and leaves [9, 20], while [9, 20] returns 9 and leaves
    // [10, 20].
    int next = ValueHelpers.Z<IntegerValue>(ranges, 0, IntegerValue.Zero2).GetEmpty();
    if (next + 1 <= ValueHelpers.Z<IntegerValue>(ranges, 1, IntegerValue.Zero2).GetEmpty())
    {
      ranges[0] = IntegerValue.Create(next + 1);
    }
    else
    {
      ranges.RemoveAt(0);
      ranges.RemoveAt(0);
    }
    return next;
  }

  internal void ReturnId(int id)
  {
    HashDictionary? dictionary = this.GetStateDictionary();
    // A missing or short list is reset to the full range, which already covers every ID from 1 up,
    // so nothing more is recorded.
    if (!(DictionaryChain.GetResolvedValue(dictionary, Symbol.Nn, true, new ValueKind[1]
    {
      ValueKind.Array
    }) is NodeList2 ranges) || ranges.Count < 2)
    {
      ranges = NodeList2.FromArray<IntegerValue>(new IntegerValue[2]
      {
        IntegerValue.Create(1),
        IntegerValue.Create(int.MaxValue - 1)
      });
      dictionary[Symbol.Nn] = ranges;
    }
    else
    {
      // Pairs are scanned in list order, so this relies on them being ascending and disjoint; an
      // ID already inside a pair is free and changes nothing.
      int insertIndex = -1;
      // A trailing odd item is ignored; e.g. 5 items give 4.
      int pairCount = ranges.Count / 2 * 2;
      for (int index = 0; index < pairCount; index += 2)
      {
        int start = ValueHelpers.Z<IntegerValue>(ranges, index, IntegerValue.Zero2).GetEmpty();
        int end = ValueHelpers.Z<IntegerValue>(ranges, index + 1, IntegerValue.Zero2).GetEmpty();
        if (id >= start && id <= end)
          return;
        // An ID next to a pair widens that pair: with [3, 5, 9, 12], returning 8 turns the 9 into
        // 8.
        if (id + 1 == start)
        {
          ranges[index] = IntegerValue.Create(id);
          return;
        }
        if (id - 1 == end)
        {
          ranges[index + 1] = IntegerValue.Create(id);
          return;
        }
        if (id < start)
        {
          insertIndex = index;
          break;
        }
      }
      // When no pair starts above the ID, it is appended after the last full pair.
      insertIndex = insertIndex < 0 ? pairCount : insertIndex;
      // Two inserts at one index leave a single-ID pair in place; e.g. returning 7 to [3, 5, 9,
      // 12] gives [3, 5, 7, 7, 9, 12].
      ranges.Insert(insertIndex, IntegerValue.Create(id));
      ranges.Insert(insertIndex, IntegerValue.Create(id));
    }
  }

  /// <summary>
  /// GetOrCreate receives a builder whose Build runs the private constructor with this dictionary.
  /// </summary>
  internal static PdfMarkupStyle CreateFrom(HashDictionary dictionary) => ElementExtensions2.GetOrCreate<PdfMarkupStyle>((TreeNodeBase) dictionary, new Func<PdfMarkupStyle>(new PdfMarkupStyle.StateBuilder()
  {
    fgd = dictionary
  }.Build));

  /// <summary>
  /// A new state dictionary holds kx = 0, T2 = StringValue.bth, and the full free range 1 to
  /// int.MaxValue - 1 under Nn.
  /// </summary>
  private static HashDictionary CreateStateDictionary()
  {
    HashDictionary instance = HashDictionary.CreateDefault();
    instance[Symbol.kx] = IntegerValue.Zero2;
    instance[Symbol.T2] = StringValue.bth;
    instance[Symbol.Nn] = NodeList2.FromArray<IntegerValue>(new IntegerValue[2]
    {
      IntegerValue.Create(1),
      IntegerValue.Create(int.MaxValue - 1)
    });
    ((ClonableNode) instance).GetFrameOrDefault();
    return instance;
  }

  internal static PdfMarkupStyle CreateDefault()
  {
    HashDictionary instance = HashDictionary.CreateDefault();
    // The root stores GetEmpty() of a fresh state dictionary under Symbol.ST before the wrapper is
    // made.
    instance[Symbol.ST] = ((ClonableNode) PdfMarkupStyle.CreateStateDictionary()).GetEmpty();
    ((ClonableNode) instance).GetFrameOrDefault();
    PdfMarkupStyle style = PdfMarkupStyle.CreateFrom(instance);
    // Eight field entries follow, each given a string and the integer 0 through 7 in call order;
    // FileName and Description also receive u(false), and every entry except Size receives
    // Z(true).
    KeyValuePair<Symbol, PropertyValue> keyValuePair = style.GetFieldSet().Z(ValueSource.FileName, EmbeddedStrings.GetString(-1351775504));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351772311));
    keyValuePair.Value.Z(new int?(0));
    keyValuePair.Value.u(false);
    keyValuePair.Value.Z(true);
    keyValuePair = style.GetFieldSet().Z(ValueSource.Description, EmbeddedStrings.GetString(-1351776007));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351776007));
    keyValuePair.Value.Z(new int?(1));
    keyValuePair.Value.u(false);
    keyValuePair.Value.Z(true);
    keyValuePair = style.GetFieldSet().Z(ValueSource.ModifiedDate, EmbeddedStrings.GetString(-1351772377));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351775517));
    keyValuePair.Value.Z(new int?(2));
    keyValuePair.Value.Z(true);
    keyValuePair = style.GetFieldSet().Z(ValueSource.Size, EmbeddedStrings.GetString(-1351771687));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351771687));
    keyValuePair.Value.Z(new int?(3));
    keyValuePair = style.GetFieldSet().Z(ValueSource.Date, EmbeddedStrings.GetString(-1351768490));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351781102));
    keyValuePair.Value.Z(new int?(4));
    keyValuePair.Value.Z(true);
    keyValuePair = style.GetFieldSet().Z(ValueSource.CreatedDate, EmbeddedStrings.GetString(-1351781116));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351773757));
    keyValuePair.Value.Z(new int?(5));
    keyValuePair.Value.Z(true);
    keyValuePair = style.GetFieldSet().Z(ValueSource.Text, EmbeddedStrings.GetString(-1351762207));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351981957));
    keyValuePair.Value.Z(new int?(6));
    keyValuePair.Value.Z(true);
    keyValuePair = style.GetFieldSet().Z(ValueSource.Number, EmbeddedStrings.GetString(-1351768121));
    keyValuePair.Value.Z(EmbeddedStrings.GetString(-1351781070));
    keyValuePair.Value.Z(new int?(7));
    keyValuePair.Value.Z(true);
    return style;
  }

  /// <summary>
  /// With create false, a missing Symbol.ST yields null; with create true, a fresh state dictionary
  /// is built and stored first.
  /// </summary>
  private PropertySet? GetFramePropertySet(bool create)
  {
    HashDictionary? state = this.GetStateDictionary();
    if (state == null)
    {
      if (!create)
        return (PropertySet?) null;
      state = PdfMarkupStyle.CreateStateDictionary();
      this.fga[Symbol.ST] = ((ClonableNode) state).GetEmpty();
    }
    return PropertySet.Wrap(state);
  }

  /// <summary>
  /// Same logic as GetFramePropertySet, so both lists wrap the same state dictionary.
  /// </summary>
  private PropertySet? GetLabelPropertySet(bool create)
  {
    HashDictionary? state = this.GetStateDictionary();
    if (state == null)
    {
      if (!create)
        return (PropertySet?) null;
      state = PdfMarkupStyle.CreateStateDictionary();
      this.fga[Symbol.ST] = ((ClonableNode) state).GetEmpty();
    }
    return PropertySet.Wrap(state);
  }

  private sealed class ValueMatcher
  {
    public DictionaryBackedMap? target;

    public ValueMatcher()
    {
    }

    /// <summary>
    /// Uses reference equality, so an equal but distinct map is not found.
    /// </summary>
    internal bool MatchesValue(KeyValuePair<StringValue, DictionaryBackedMap> entry) => (object) entry.Value == (object?) this.target;
  }

  private sealed partial class StateBuilder
  {
    public StateBuilder()
    {
    }

    /// <summary>
    /// Runs the private constructor on the captured dictionary; CreateFrom calls it through this
    /// builder.
    /// </summary>
    internal PdfMarkupStyle Build() => new PdfMarkupStyle(this.fgd);
  }
}
