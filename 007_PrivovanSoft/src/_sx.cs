/*
 * Collects several independent helpers that share no state and never call one another: a per-side
 * border table keyed by flag bits, a metafile record tagged META_DIBBITBLT that reads and writes
 * its fields with an optional embedded bitmap, a wrapper that builds and edits a form XObject
 * stream dictionary, parser defaults and a slash-separated pair parser, a list of endpoints, an
 * integer-to-string table, an abstract scene node, a class attribute, and style-rule lookup
 * extensions. Each type reaches the rest of the program only through the external types it calls.
 * Within each type, the order of calls matters where noted below, mainly for record sizing, style
 * binding and owner attachment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;


/// <summary>
/// Holds one optional Border2 per enabled side. The keys array lists the sides whose bit (1
/// &lt;&lt; side) is set in the constructor flags, and values runs parallel to it, so slot i
/// belongs to keys[i]. An optional Provider, when set, replaces the stored values for reads through
/// the indexer and GetIfEnabled.
/// </summary>
internal sealed class FlagValueSet : System.Collections.IEnumerable
{
    /// <summary>
    /// When non-null, reads through the indexer and GetIfEnabled ask this resolver instead of the
    /// stored values. GetStored, HasAnyValue and Clone ignore it, and Clone does not copy it.
    /// </summary>
    internal IPositionResolver Provider;

    /// <summary>
    /// Fixed at construction. It decides which sides have a slot and which sides GetStored and
    /// GetIfEnabled treat as present.
    /// </summary>
    private BorderFlag enabledFlags;

    /// <summary>
    /// The sides are in Enum.GetValues order, so for flags enabling sides 0 and 2 this holds [side
    /// 0, side 2], and side 2's value sits at index 1.
    /// </summary>
    private BorderSide[] keys;

    /// <summary>
    /// Same length as keys. Null marks a side with no stored border.
    /// </summary>
    private Border2?[] values;

    internal FlagValueSet(BorderFlag flags)
    {
        enabledFlags = flags;
        // EnabledKeys builds its result with List.ToArray, so the runtime object is already a
        // BorderSide[] and the cast succeeds.
        this.keys = (BorderSide[])(object)EnabledKeys(flags);
        this.values = new Border2?[this.keys.Length];
        // The values array starts all-null anyway, so Reset here only restates the empty state.
        Reset();
    }

    /// <summary>
    /// Never returns null. A missing value from the provider or the store reads as Border2.Default.
    /// Sides outside the enabled flags also fall back to the default through GetStored.
    /// </summary>
    public Border2 this[BorderSide side]
    {
        get
        {
            if (Provider != null)
                return Provider.FindPosition(side).GetValueOrDefault(Border2.Default);
            return GetStored(side).GetValueOrDefault(Border2.Default);
        }
    }

    /// <summary>
    /// Looks only at the stored values, so a set Provider does not affect the answer. Returns false
    /// when every slot is null or there are no keys.
    /// </summary>
    internal bool HasAnyValue()
    {
        foreach (Border2? value in this.values)
        {
            if (value.HasValue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Disabled sides always read as null. The value is indexed by the side's position in the key
    /// list, not by its numeric value.
    /// </summary>
    internal Border2? GetStored(BorderSide side)
    {
        // The enabled-flag check guards the index lookup, so a disabled side returns null instead
        // of indexing with -1.
        if (((Enum)enabledFlags).HasFlag((Enum)(BorderFlag)(1 << (int)side)))
            return this.values[Array.IndexOf(this.keys, side)];
        return default(Border2?);
    }

    /// <summary>
    /// Indexes by the side's position in the key list and does not check the enabled flags.
    /// </summary>
    internal void SetValue(BorderSide side, Border2 value)
    {
        // For a side not in keys, Array.IndexOf gives -1 and the assignment throws
        // IndexOutOfRangeException.
        this.values[Array.IndexOf(this.keys, side)] = value;
    }

    /// <summary>
    /// Unlike the indexer, keeps null for a missing value instead of substituting Border2.Default.
    /// Disabled sides return null even when a Provider is set.
    /// </summary>
    internal Border2? GetIfEnabled(BorderSide side)
    {
        if (((Enum)enabledFlags).HasFlag((Enum)(BorderFlag)(1 << (int)side)))
        {
            if (Provider != null)
                return Provider.FindPosition(side);
            return GetStored(side);
        }
        return default(Border2?);
    }

    /// <summary>
    /// Returns the effective values in key order through the indexer, so provider values and
    /// Border2.Default substitution both apply.
    /// </summary>
    internal Border2[] GetValues()
    {
        Border2[] array = new Border2[this.keys.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = this[this.keys[i]];
        }
        return array;
    }

    public IEnumerable<BorderSide> GetKeys()
    {
        return this.keys;
    }

    /// <summary>
    /// Same effect as UpdateFlags. It writes one new Border2 into every enabled side whose bit is
    /// in flags.
    /// </summary>
    public void AssignFlags(BorderFlag flags, EdgeKind kind, Color color, double width, double offset)
    {
        this.UpdateFlags(flags, kind, color, width, offset);
    }

    public void AssignFlagsDefault(BorderFlag flags, EdgeKind kind, Color color, double width)
    {
        this.UpdateFlags(flags, kind, color, width, 0.0);
    }

    /// <summary>
    /// Clears every slot whose side bit lies in BorderFlag.All.
    /// </summary>
    public void Reset()
    {
        this.ClearFlags(BorderFlag.All);
    }

    /// <summary>
    /// Walks only the enabled keys, so bits in flags for sides without a slot are ignored. A slot
    /// is cleared only when its exact bit is present, tested with (flags &amp; bit) == bit.
    /// </summary>
    public void ClearFlags(BorderFlag flags)
    {
        for (int i = 0; i < this.keys.Length; i++)
        {
            BorderFlag flag = (BorderFlag)(1 << (int)this.keys[i]);
            if ((flags & flag) == flag)
                this.values[i] = null;
        }
    }

    /// <summary>
    /// Gives every matching side its own new Border2 built from the same arguments. With flags
    /// enabling sides 0 and 2 and an argument of only bit 2, just values[1] changes.
    /// </summary>
    public void UpdateFlags(BorderFlag flags, EdgeKind kind, Color color, double width, double offset)
    {
        for (int i = 0; i < this.keys.Length; i++)
        {
            BorderFlag flag = (BorderFlag)(1 << (int)this.keys[i]);
            if ((flags & flag) == flag)
                this.values[i] = new Border2?(new Border2(kind, color, width, offset));
        }
    }

    public void UpdateFlagsDefault(BorderFlag flags, EdgeKind kind, Color color, double width)
    {
        this.UpdateFlags(flags, kind, color, width, 0.0);
    }

    /// <summary>
    /// Tests each BorderSide value's bit against flags and returns a BorderSide[] in enum
    /// declaration order. Flags with no matching sides give an empty array.
    /// </summary>
    public static IEnumerable<BorderSide> EnabledKeys(BorderFlag flags)
    {
        System.Collections.Generic.List<BorderSide> list = new System.Collections.Generic.List<BorderSide>();
        foreach (BorderSide side in Enum.GetValues(typeof(BorderSide)))
        {
            if (((Enum)flags).HasFlag((Enum)(BorderFlag)(1 << (int)side)))
                list.Add(side);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Yields boxed non-null Border2 values. They match GetValues, including the Default fallback
    /// and provider lookup.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        Border2[] result = new Border2[this.keys.Length];
        for (int i = 0; i < this.keys.Length; i++)
        {
            result[i] = this[this.keys[i]];
        }
        return result.GetEnumerator();
    }

    /// <summary>
    /// The new set rebuilds its keys from the same flags and gets a shallow copy of the values
    /// array, so later changes to either set do not affect the other. Provider is not carried over.
    /// </summary>
    internal FlagValueSet Clone()
    {
        return new FlagValueSet(enabledFlags)
        {
            values = (Border2?[])this.values.Clone()
        };
    }
}
/// <summary>
/// A compact record with the raster operation, destination point, size, source point and an
/// optional bitmap. Whether the bitmap is read depends on the record type from the base class;
/// whether it is written depends on the bitmap field being null.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_DIBBITBLT, IsCompact = true)]
internal sealed class BitBltRecord2 : BinaryRecord6
{
    private RasterOperation rasterOperation;

    private short destinationX;

    private short destinationY;

    private short width;

    private short height;

    private short sourceX;

    private short sourceY;

    private BitmapImage bitmap;

    public BitBltRecord2()
    {
    }

    /// <summary>
    /// Returns the raster operation field. It hides the base record's Type(), which ReadFields
    /// reaches through base.Type().
    /// </summary>
    public RasterOperation Type()
    {
        return rasterOperation;
    }

    public void SetRasterOperation(RasterOperation value)
    {
        rasterOperation = value;
    }

    public short GetDestinationX()
    {
        return destinationX;
    }

    public void SetDestinationX(short value)
    {
        destinationX = value;
    }

    /// <summary>
    /// Returns the destination Y field despite its name. WriteFields and AppendDescription both use
    /// it for that value.
    /// </summary>
    public short Size()
    {
        return destinationY;
    }

    public void SetDestinationY(short value)
    {
        destinationY = value;
    }

    public short GetWidth()
    {
        return width;
    }

    public void SetWidth(short value)
    {
        width = value;
    }

    public short GetHeight()
    {
        return height;
    }

    public void SetHeight(short value)
    {
        height = value;
    }

    public short GetSourceX()
    {
        return sourceX;
    }

    public void SetSourceX(short value)
    {
        sourceX = value;
    }

    public short GetSourceY()
    {
        return this.sourceY;
    }

    public void SetSourceY(short value)
    {
        this.sourceY = value;
    }

    public BitmapImage GetBitmap()
    {
        return this.bitmap;
    }

    public void SetBitmap(BitmapImage value)
    {
        this.bitmap = value;
    }

    /// <summary>
    /// The field order here must match WriteFields. When the base type is 24, an extra Int16 sits
    /// between destination Y and width and is discarded, and no bitmap follows. For any other type,
    /// the bitmap record is read after source Y.
    /// </summary>
    public override void ReadFields(System.IO.BinaryReader reader)
    {
        // Reads the base record's type, not the raster operation returned by this class's Type().
        bool withoutBitmap = base.Type() == 24;
        this.SetRasterOperation((RasterOperation)reader.ReadUInt32());
        this.SetDestinationX(reader.ReadInt16());
        this.SetDestinationY(reader.ReadInt16());
        if (withoutBitmap)
        {
            reader.ReadInt16();
        }
        this.SetWidth(reader.ReadInt16());
        this.SetHeight(reader.ReadInt16());
        this.SetSourceX(reader.ReadInt16());
        this.SetSourceY(reader.ReadInt16());
        if (!withoutBitmap)
        {
            this.SetBitmap(BinaryReaderExtensions.ReadRecord<BitmapImage>(reader));
        }
    }

    public override void WriteFields(System.IO.BinaryWriter writer)
    {
        // The size must be set before base.WriteFields writes the header. The value is 24 plus
        // either 2, for the padding short written when there is no bitmap, or the bitmap's own
        // record size. For example, a record without a bitmap gets size 26.
        base.SetSize((uint)(24 + ((GetBitmap() == null) ? 2 : ((VersionedRecord)GetBitmap()).GetRecordSize())));
        base.WriteFields(writer);
        // Writes the raster operation as UInt32, matching the ReadUInt32 in ReadFields.
        writer.Write((uint)this.Type());
        writer.Write(GetDestinationX());
        writer.Write(Size());
        // The zero short takes the place of the Int16 that ReadFields skips for bitmap-less
        // records, so the field layout lines up.
        if (GetBitmap() == null)
        {
            writer.Write((short)0);
        }
        writer.Write(GetWidth());
        writer.Write(GetHeight());
        writer.Write(GetSourceX());
        writer.Write(GetSourceY());
        if (GetBitmap() != null)
        {
            GetBitmap().Write(writer);
        }
    }

    /// <summary>
    /// Adds one line per field after the base description. It then adds either a header line
    /// followed by the bitmap's own description, or a single closing line when there is no bitmap.
    /// </summary>
    protected override void AppendDescription(System.Text.StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351793477) + this.Type());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793501) + GetDestinationX());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793452) + Size());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793463) + GetWidth());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793416) + GetHeight());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793430) + GetSourceX());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792868) + GetSourceY());
        if (GetBitmap() != null)
        {
            builder.AppendLine(EmbeddedStrings.GetString(-1351792882));
            GetBitmap().AppendDescription(builder);
            return;
        }
        builder.AppendLine(EmbeddedStrings.GetString(-1351792895));
    }
}
/// <summary>
/// Wraps a stream dictionary set up as an XObject of subtype Form. It reads and writes the BBox,
/// Matrix and Resources entries, and keeps a cached Document3 for the resources.
/// </summary>
internal sealed class ShapeFeature : DataNode
{
    /// <summary>
    /// Cache for GetStyle. It is rebuilt whenever the resources registry it came from no longer
    /// matches the current one.
    /// </summary>
    private Document3 style;

    /// <summary>
    /// Only wraps an existing dictionary without touching its entries. Create uses this path for
    /// streams that already exist.
    /// </summary>
    private ShapeFeature(HashDictionary dictionary)
        : base(dictionary)
    {
    }

    /// <summary>
    /// Builds a new empty stream, so the dictionary entries below are written onto a freshly
    /// created object. The bounding box starts at [0, 0, width, height] of the given size.
    /// </summary>
    public ShapeFeature(Document4 document, Size2D2 size)
        : this(PdfStreamObject.CreateEmpty().GetDictionary())
    {
        // Checked after the chained constructor has already created the empty stream.
        if (document == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746113));
        }
        ((HashDictionary)(object)((DeferredBase)this).GetOrCreateResult()).GetEmpty().WithReadOnly(true).ApplyValue(document);
        HashDictionary dictionary = ElementExtensions2.AsYhElement((DeferredBase)this);
        // Adds FlateDecode to the stream's filter list.
        dictionary.GetEmpty().GetFilters().Add(FilterType.FlateDecode);
        dictionary[Symbol.Type] = Symbol.XObject;
        dictionary[Symbol.Subtype] = Symbol.Form;
        // Starts with an empty default resources dictionary. SetStyle can replace it later.
        dictionary[Symbol.Resources] = HashDictionary.CreateDefault();
        this.SetRectangle(0.0, 0.0, size.Width(), size.Height());
    }

    /// <summary>
    /// Requires the BBox entry to resolve to an array; the call that reads it is named
    /// GetResolvedRequiredValue.
    /// </summary>
    public BoundingBox GetRoot()
    {
        return BoundingBox.FromHandle((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.BBox, new ValueKind[] { ValueKind.Array }));
    }

    /// <summary>
    /// Stores the box's underlying node under BBox after NodeKeyExtensions.AssignKeyToNode ties it
    /// to this object, which is checked with ValidateWritable. The result is marked not read-only.
    /// </summary>
    public void SetGeometry(BoundingBox box)
    {
        if (box == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746126));
        }
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.BBox] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)((DeferredBase)box).GetOrCreateResult(), ((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable()).WithReadOnly(false);
    }

    public void SetRectangle(double left, double bottom, double right, double top)
    {
        // Writes the four numbers in left, bottom, right, top order, replacing any existing BBox.
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.BBox] = NodeList2.FromArray(new NumericValue[] { NumericValue.FromDouble(left), NumericValue.FromDouble(bottom), NumericValue.FromDouble(right), NumericValue.FromDouble(top) });
    }

    /// <summary>
    /// A missing Matrix entry, or one that does not resolve to an array, reads as the identity
    /// matrix.
    /// </summary>
    public Matrix2D GetBounds()
    {
        NodeList2 values = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Matrix, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
        if (values != null)
        {
            return Matrix2D.FromNumbers(values);
        }
        return Matrix2D.Identity();
    }

    /// <summary>
    /// An identity matrix removes the entry rather than storing it, which matches GetBounds
    /// treating absence as identity. Other matrices are written as six numbers: M11, M12, M21, M22,
    /// OffsetX, OffsetY.
    /// </summary>
    public void SetBounds(Matrix2D matrix)
    {
        if (matrix == Matrix2D.Identity())
        {
            ElementExtensions2.AsYhElement((DeferredBase)this).Remove(Symbol.Matrix);
        }
        else
        {
            ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Matrix] = NodeList2.FromArray(new NumericValue[] { NumericValue.FromDouble(matrix.M11()), NumericValue.FromDouble(matrix.M12()), NumericValue.FromDouble(matrix.M21()), NumericValue.FromDouble(matrix.M22()), NumericValue.FromDouble(matrix.OffsetX()), NumericValue.FromDouble(matrix.OffsetY()) });
        }
    }

    public void SetStyle(Document3 value)
    {
        // Stores a copy of the value's options node, made with Copy(true), so later edits to the
        // value's options do not reach this dictionary. A null value throws when Options() is
        // called.
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Resources] = ((DeferredBase)value.Options()).GetOrCreateResult().Copy(true);
    }

    /// <summary>
    /// Returns null when the Resources entry is missing or is not a dictionary. Otherwise it wraps
    /// the dictionary with Registry.Create on every call.
    /// </summary>
    internal Registry GetStyleData()
    {
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Resources, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary resources)
        {
            return Registry.Create(resources);
        }
        return null;
    }

    /// <summary>
    /// Reads and resolves the BBox twice, once for width and once for height.
    /// </summary>
    public Size2D2 GetSize()
    {
        return new Size2D2(GetRoot().Width(), GetRoot().Height());
    }

    /// <summary>
    /// Keeps the cached style while its Options() is the same registry as the current one, and
    /// otherwise builds a new one. A missing Resources entry clears the cache and returns null.
    /// </summary>
    public Document3 GetStyle()
    {
        Registry registry = GetStyleData();
        if (registry == null)
        {
            style = null;
        }
        else if (style == null || style.Options() != registry)
        {
            style = Document3.FromSource(this, new ElementProperties(), false, registry);
        }
        return style;
    }

    public Document3 ResolveStyle(Document3 value)
    {
        // Chooses the registry in order: the given value's options, then this object's resources,
        // then Registry.Instance. The result is never cached and always gets a new Document3.
        return Document3.FromSource(this, new ElementProperties(), true, value?.Options() ?? GetStyleData() ?? Registry.Instance);
    }

    internal static ShapeFeature Create(PdfStreamObject stream)
    {
        // Passes a factory that wraps the stream's existing dictionary through the private
        // constructor. It skips the type, filter and bounding box setup that the public
        // constructor performs.
        return ElementExtensions2.GetOrCreate<ShapeFeature>((TreeNodeBase)stream.GetDictionary(), () => new ShapeFeature(stream.GetDictionary()));
    }
}
/// <summary>
/// Static defaults for one property: its name, one alias, the parser, the default node and the
/// display mode.
/// </summary>
internal static class ParserDefaults
{
    public static string DefaultName = StringTable.PropertyName176;

    public static string[] Aliases = new string[1] { StringTable.PropertyName179 };

    public static IResolver Parser = RuleSets.NodeRuleBV;

    public static INode Default = PropertyDefaults.PropertyDefault105;

    public static DisplayMode2 Options = DisplayMode2.Default;
}
/// <summary>
/// Grammar for a shorthand value with an optional '/' part, plus the converters that split it into
/// four two-item lists and join them back.
/// </summary>
internal static class PairGrammar
{
    /// <summary>
    /// Parses one or two value groups and converts between a ValuePair of two four-member groups
    /// and four two-item collections.
    /// </summary>
    private sealed class PairParser : IItemConverter, IResolver
    {
        /// <summary>
        /// One shared deferred rule parses each side of the slash.
        /// </summary>
        private readonly IResolver valueRule = QueryExtensions.AsDeferred(RuleSets.ScaleRule);

        public PairParser()
        {
        }

        /// <summary>
        /// Without a slash, the second value is the same node as the first, so "a" gives the pair
        /// (a, a). Only a null second value makes the parse fail and return null.
        /// </summary>
        public INode Parse(TokenReader2 reader)
        {
            reader.SkipWhitespace();
            // A parse result that is not a ValueGroup becomes null through the as-cast.
            INode first = valueRule.Parse(reader) as ValueGroup;
            INode second = first;
            if (CharReader.Peek(reader) == '/')
            {
                CharReader.Advance(reader);
                second = valueRule.Parse(reader) as ValueGroup;
            }
            if (second == null)
            {
                return null;
            }
            return new ValuePair(first as ValueGroup, second as ValueGroup);
        }

        private static INode CreateList(INode[] items)
        {
            return new ItemCollection(items);
        }

        /// <summary>
        /// Needs at least four items, all ItemCollection, or returns null. Fewer than four throws
        /// IndexOutOfRangeException. It transposes them: the four first members form the horizontal
        /// group and the four second members form the vertical group.
        /// </summary>
        public INode ConvertFromArray(INode[] items)
        {
            if (items[0] is ItemCollection first && items[1] is ItemCollection second && items[2] is ItemCollection third && items[3] is ItemCollection fourth)
            {
                ValueGroup horizontal = new ValueGroup(new INode[4]
                {
                first.First(),
                second.First(),
                third.First(),
                fourth.First()
                });
                ValueGroup vertical = new ValueGroup(new INode[4]
                {
                first.Second(),
                second.Second(),
                third.Second(),
                fourth.Second()
                });
                return new ValuePair(horizontal, vertical);
            }
            return null;
        }

        /// <summary>
        /// Inverse of ConvertFromArray. For example, a pair ((a, b, c, d), (e, f, g, h)) becomes
        /// [(a, e), (b, f), (c, g), (d, h)]. Any non-ValuePair value returns null.
        /// </summary>
        public INode[] ConvertToArray(INode value)
        {
            if (value is ValuePair pair)
            {
                return new INode[4]
                {
                    CreateList(new INode[2]
                    {
                        pair.First().First(),
                        pair.Second().First()
                    }),
                    CreateList(new INode[2]
                    {
                        pair.First().Second(),
                        pair.Second().Second()
                    }),
                    CreateList(new INode[2]
                    {
                        pair.First().Third(),
                        pair.Second().Third()
                    }),
                    CreateList(new INode[2]
                    {
                        pair.First().Fourth(),
                        pair.Second().Fourth()
                    })
                };
            }
            return null;
        }
    }

    public static string Prefix = StringTable.PropertyName034;

    /// <summary>
    /// The single shared parser instance for this grammar.
    /// </summary>
    public static IResolver Instance = new PairParser();

    public static INode EmptyValue = null;

    /// <summary>
    /// Combines Default with Shorthand.
    /// </summary>
    public static DisplayMode2 Flags = DisplayMode2.Default | DisplayMode2.Shorthand;

    /// <summary>
    /// The four keyword names. Their order is kept as listed.
    /// </summary>
    public static string[] Keywords = new string[4]
    {
            StringTable.PropertyName035,
            StringTable.PropertyName036,
            StringTable.PropertyName038,
            StringTable.PropertyName037
    };
}
/// <summary>
/// An untyped list of ServiceEndpoint items attached to a worksheet. Enumeration goes straight to
/// the underlying ArrayList.
/// </summary>
internal sealed class ItemCollection3 : System.Collections.IEnumerable
{
    internal Worksheet Owner;

    /// <summary>
    /// Internal and untyped, so only Add and Remove restrict what goes in. The copy constructor
    /// casts every element to ServiceEndpoint.
    /// </summary>
    internal System.Collections.ArrayList items = new System.Collections.ArrayList();

    internal ItemCollection3(Worksheet owner)
    {
        Owner = owner;
    }

    /// <summary>
    /// Copies each source endpoint through the ServiceEndpoint copy constructor instead of sharing
    /// the instances. The new owner may differ from the source's owner.
    /// </summary>
    internal ItemCollection3(Worksheet owner, ItemCollection3 source)
    {
        Owner = owner;
        foreach (ServiceEndpoint endpoint in source)
        {
            items.Add(new ServiceEndpoint(endpoint));
        }
    }

    internal void Add(ServiceEndpoint item)
    {
        items.Add(item);
    }

    public int GetCount()
    {
        return items.Count;
    }

    public void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// An index outside the list throws ArgumentOutOfRangeException from ArrayList.
    /// </summary>
    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    /// <summary>
    /// Removes only the first matching item, found by the item's equality. A missing item is
    /// ignored.
    /// </summary>
    internal void Remove(ServiceEndpoint item)
    {
        items.Remove(item);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
/// <summary>
/// Maps integer keys to strings fetched from EmbeddedStrings when the class is first used. Some
/// keys share an argument and so map to the same string; for example, 150 and 8211 both use
/// -1351968453. Lookups on absent keys throw KeyNotFoundException through the indexer.
/// </summary>
internal static class SymbolTable
{
    public static Dictionary<int, string> SymbolNames = new Dictionary<int, string>
        {
            {34, EmbeddedStrings.GetString(-1351967142)},
            {38, EmbeddedStrings.GetString(-1351967151)},
            {39, EmbeddedStrings.GetString(-1351967161)},
            {60, EmbeddedStrings.GetString(-1352010562)},
            {62, EmbeddedStrings.GetString(-1351967109)},
            {128, EmbeddedStrings.GetString(-1351967120)},
            {130, EmbeddedStrings.GetString(-1351967129)},
            {133, EmbeddedStrings.GetString(-1351967077)},
            {134, EmbeddedStrings.GetString(-1351967092)},
            {135, EmbeddedStrings.GetString(-1351967103)},
            {136, EmbeddedStrings.GetString(-1351967054)},
            {137, EmbeddedStrings.GetString(-1351967063)},
            {138, EmbeddedStrings.GetString(-1351967014)},
            {139, EmbeddedStrings.GetString(-1351967025)},
            {140, EmbeddedStrings.GetString(-1351967040)},
            {145, EmbeddedStrings.GetString(-1351966988)},
            {146, EmbeddedStrings.GetString(-1351967000)},
            {147, EmbeddedStrings.GetString(-1351968484)},
            {148, EmbeddedStrings.GetString(-1351968496)},
            {149, EmbeddedStrings.GetString(-1351968508)},
            {150, EmbeddedStrings.GetString(-1351968453)},
            {151, EmbeddedStrings.GetString(-1351968465)},
            {152, EmbeddedStrings.GetString(-1351968477)},
            {153, EmbeddedStrings.GetString(-1351968425)},
            {154, EmbeddedStrings.GetString(-1351968437)},
            {155, EmbeddedStrings.GetString(-1351968388)},
            {156, EmbeddedStrings.GetString(-1351968399)},
            {159, EmbeddedStrings.GetString(-1351968411)},
            {160, EmbeddedStrings.GetString(-1351968360)},
            {161, EmbeddedStrings.GetString(-1351968369)},
            {162, EmbeddedStrings.GetString(-1351968381)},
            {163, EmbeddedStrings.GetString(-1351968330)},
            {164, EmbeddedStrings.GetString(-1351968342)},
            {165, EmbeddedStrings.GetString(-1351968289)},
            {166, EmbeddedStrings.GetString(-1351968299)},
            {167, EmbeddedStrings.GetString(-1351958964)},
            {168, EmbeddedStrings.GetString(-1351968314)},
            {169, EmbeddedStrings.GetString(-1352015388)},
            {170, EmbeddedStrings.GetString(-1351968260)},
            {171, EmbeddedStrings.GetString(-1351968269)},
            {172, EmbeddedStrings.GetString(-1352012382)},
            {173, EmbeddedStrings.GetString(-1351968281)},
            {174, EmbeddedStrings.GetString(-1351968739)},
            {175, EmbeddedStrings.GetString(-1351968749)},
            {176, EmbeddedStrings.GetString(-1352021206)},
            {177, EmbeddedStrings.GetString(-1351968761)},
            {178, EmbeddedStrings.GetString(-1351968712)},
            {179, EmbeddedStrings.GetString(-1351968721)},
            {180, EmbeddedStrings.GetString(-1351968734)},
            {181, EmbeddedStrings.GetString(-1351968682)},
            {182, EmbeddedStrings.GetString(-1351929369)},
            {183, EmbeddedStrings.GetString(-1351968694)},
            {184, EmbeddedStrings.GetString(-1351968641)},
            {185, EmbeddedStrings.GetString(-1351968653)},
            {186, EmbeddedStrings.GetString(-1351968666)},
            {187, EmbeddedStrings.GetString(-1351968611)},
            {188, EmbeddedStrings.GetString(-1351968623)},
            {189, EmbeddedStrings.GetString(-1351968638)},
            {190, EmbeddedStrings.GetString(-1351968585)},
            {191, EmbeddedStrings.GetString(-1351968600)},
            {192, EmbeddedStrings.GetString(-1351968547)},
            {193, EmbeddedStrings.GetString(-1351968562)},
            {194, EmbeddedStrings.GetString(-1351968573)},
            {195, EmbeddedStrings.GetString(-1351968521)},
            {196, EmbeddedStrings.GetString(-1351968536)},
            {197, EmbeddedStrings.GetString(-1351967969)},
            {198, EmbeddedStrings.GetString(-1351967981)},
            {199, EmbeddedStrings.GetString(-1351967993)},
            {200, EmbeddedStrings.GetString(-1351967944)},
            {201, EmbeddedStrings.GetString(-1351967955)},
            {202, EmbeddedStrings.GetString(-1351967906)},
            {203, EmbeddedStrings.GetString(-1351967918)},
            {204, EmbeddedStrings.GetString(-1351967927)},
            {205, EmbeddedStrings.GetString(-1351967878)},
            {206, EmbeddedStrings.GetString(-1351967889)},
            {207, EmbeddedStrings.GetString(-1351967901)},
            {208, EmbeddedStrings.GetString(-1351967850)},
            {209, EmbeddedStrings.GetString(-1351967860)},
            {210, EmbeddedStrings.GetString(-1351967871)},
            {211, EmbeddedStrings.GetString(-1351967822)},
            {212, EmbeddedStrings.GetString(-1351967833)},
            {213, EmbeddedStrings.GetString(-1351967781)},
            {214, EmbeddedStrings.GetString(-1351967796)},
            {215, EmbeddedStrings.GetString(-1351967805)},
            {216, EmbeddedStrings.GetString(-1351967753)},
            {217, EmbeddedStrings.GetString(-1351967768)},
            {218, EmbeddedStrings.GetString(-1351968227)},
            {219, EmbeddedStrings.GetString(-1351968242)},
            {220, EmbeddedStrings.GetString(-1351968254)},
            {221, EmbeddedStrings.GetString(-1351968199)},
            {222, EmbeddedStrings.GetString(-1351968214)},
            {223, EmbeddedStrings.GetString(-1351968162)},
            {224, EmbeddedStrings.GetString(-1351968174)},
            {225, EmbeddedStrings.GetString(-1351968185)},
            {226, EmbeddedStrings.GetString(-1351968136)},
            {227, EmbeddedStrings.GetString(-1351968148)},
            {228, EmbeddedStrings.GetString(-1351968159)},
            {229, EmbeddedStrings.GetString(-1351968108)},
            {230, EmbeddedStrings.GetString(-1351968120)},
            {231, EmbeddedStrings.GetString(-1351968068)},
            {232, EmbeddedStrings.GetString(-1351968079)},
            {233, EmbeddedStrings.GetString(-1351968094)},
            {234, EmbeddedStrings.GetString(-1351968041)},
            {235, EmbeddedStrings.GetString(-1351968053)},
            {236, EmbeddedStrings.GetString(-1351968002)},
            {237, EmbeddedStrings.GetString(-1351968013)},
            {238, EmbeddedStrings.GetString(-1351968028)},
            {239, EmbeddedStrings.GetString(-1351973608)},
            {240, EmbeddedStrings.GetString(-1351973617)},
            {241, EmbeddedStrings.GetString(-1351973627)},
            {242, EmbeddedStrings.GetString(-1351973578)},
            {243, EmbeddedStrings.GetString(-1351973589)},
            {244, EmbeddedStrings.GetString(-1351973540)},
            {245, EmbeddedStrings.GetString(-1351973552)},
            {246, EmbeddedStrings.GetString(-1351973563)},
            {247, EmbeddedStrings.GetString(-1351973512)},
            {248, EmbeddedStrings.GetString(-1351973523)},
            {249, EmbeddedStrings.GetString(-1351973474)},
            {250, EmbeddedStrings.GetString(-1351973485)},
            {251, EmbeddedStrings.GetString(-1351973500)},
            {252, EmbeddedStrings.GetString(-1351973448)},
            {253, EmbeddedStrings.GetString(-1351973457)},
            {254, EmbeddedStrings.GetString(-1351973472)},
            {255, EmbeddedStrings.GetString(-1351973420)},
            {402, EmbeddedStrings.GetString(-1351973429)},
            {913, EmbeddedStrings.GetString(-1351973378)},
            {914, EmbeddedStrings.GetString(-1351973390)},
            {915, EmbeddedStrings.GetString(-1351973399)},
            {916, EmbeddedStrings.GetString(-1351973859)},
            {917, EmbeddedStrings.GetString(-1351973871)},
            {918, EmbeddedStrings.GetString(-1351973885)},
            {919, EmbeddedStrings.GetString(-1351973834)},
            {920, EmbeddedStrings.GetString(-1351973844)},
            {921, EmbeddedStrings.GetString(-1351973856)},
            {922, EmbeddedStrings.GetString(-1351973801)},
            {923, EmbeddedStrings.GetString(-1351973813)},
            {924, EmbeddedStrings.GetString(-1351973764)},
            {925, EmbeddedStrings.GetString(-1351973771)},
            {926, EmbeddedStrings.GetString(-1351973782)},
            {927, EmbeddedStrings.GetString(-1351973789)},
            {928, EmbeddedStrings.GetString(-1351973739)},
            {929, EmbeddedStrings.GetString(-1351973750)},
            {931, EmbeddedStrings.GetString(-1351973760)},
            {932, EmbeddedStrings.GetString(-1351973708)},
            {933, EmbeddedStrings.GetString(-1351973718)},
            {934, EmbeddedStrings.GetString(-1351973668)},
            {935, EmbeddedStrings.GetString(-1351973678)},
            {936, EmbeddedStrings.GetString(-1351973688)},
            {937, EmbeddedStrings.GetString(-1351973634)},
            {945, EmbeddedStrings.GetString(-1351918061)},
            {946, EmbeddedStrings.GetString(-1351973646)},
            {947, EmbeddedStrings.GetString(-1351973655)},
            {948, EmbeddedStrings.GetString(-1351973091)},
            {949, EmbeddedStrings.GetString(-1351973103)},
            {950, EmbeddedStrings.GetString(-1351973117)},
            {951, EmbeddedStrings.GetString(-1351973066)},
            {952, EmbeddedStrings.GetString(-1351973076)},
            {953, EmbeddedStrings.GetString(-1351973088)},
            {954, EmbeddedStrings.GetString(-1351973033)},
            {955, EmbeddedStrings.GetString(-1351973045)},
            {956, EmbeddedStrings.GetString(-1351972996)},
            {957, EmbeddedStrings.GetString(-1351973003)},
            {958, EmbeddedStrings.GetString(-1351973014)},
            {959, EmbeddedStrings.GetString(-1351973021)},
            {960, EmbeddedStrings.GetString(-1351910435)},
            {961, EmbeddedStrings.GetString(-1351972971)},
            {962, EmbeddedStrings.GetString(-1351972981)},
            {963, EmbeddedStrings.GetString(-1351972932)},
            {964, EmbeddedStrings.GetString(-1351972944)},
            {965, EmbeddedStrings.GetString(-1351972954)},
            {966, EmbeddedStrings.GetString(-1351972904)},
            {967, EmbeddedStrings.GetString(-1351972914)},
            {968, EmbeddedStrings.GetString(-1351972924)},
            {969, EmbeddedStrings.GetString(-1351972870)},
            {977, EmbeddedStrings.GetString(-1351972882)},
            {978, EmbeddedStrings.GetString(-1351972895)},
            {982, EmbeddedStrings.GetString(-1351973355)},
            {8194, EmbeddedStrings.GetString(-1351973365)},
            {8195, EmbeddedStrings.GetString(-1351973314)},
            {8201, EmbeddedStrings.GetString(-1351973323)},
            {8204, EmbeddedStrings.GetString(-1351973338)},
            {8205, EmbeddedStrings.GetString(-1351973283)},
            {8206, EmbeddedStrings.GetString(-1351973293)},
            {8207, EmbeddedStrings.GetString(-1351973303)},
            {8211, EmbeddedStrings.GetString(-1351968453)},
            {8226, EmbeddedStrings.GetString(-1351968508)},
            {8230, EmbeddedStrings.GetString(-1351967077)},
            {8242, EmbeddedStrings.GetString(-1351973249)},
            {8243, EmbeddedStrings.GetString(-1351973261)},
            {8254, EmbeddedStrings.GetString(-1351973273)},
            {8260, EmbeddedStrings.GetString(-1351973221)},
            {8364, EmbeddedStrings.GetString(-1351967120)},
            {8465, EmbeddedStrings.GetString(-1352018731)},
            {8472, EmbeddedStrings.GetString(-1351973233)},
            {8476, EmbeddedStrings.GetString(-1351973248)},
            {8482, EmbeddedStrings.GetString(-1351968425)},
            {8501, EmbeddedStrings.GetString(-1351973193)},
            {8592, EmbeddedStrings.GetString(-1351973207)},
            {8593, EmbeddedStrings.GetString(-1351973156)},
            {8594, EmbeddedStrings.GetString(-1351973165)},
            {8595, EmbeddedStrings.GetString(-1351973178)},
            {8596, EmbeddedStrings.GetString(-1351973123)},
            {8629, EmbeddedStrings.GetString(-1351973136)},
            {8656, EmbeddedStrings.GetString(-1351973148)},
            {8657, EmbeddedStrings.GetString(-1351974629)},
            {8658, EmbeddedStrings.GetString(-1351974642)},
            {8659, EmbeddedStrings.GetString(-1351974651)},
            {8660, EmbeddedStrings.GetString(-1351974600)},
            {8704, EmbeddedStrings.GetString(-1351974609)},
            {8706, EmbeddedStrings.GetString(-1351974624)},
            {8707, EmbeddedStrings.GetString(-1351974569)},
            {8709, EmbeddedStrings.GetString(-1352020102)},
            {8711, EmbeddedStrings.GetString(-1351974581)},
            {8712, EmbeddedStrings.GetString(-1351974529)},
            {8713, EmbeddedStrings.GetString(-1351974542)},
            {8715, EmbeddedStrings.GetString(-1351974554)},
            {8719, EmbeddedStrings.GetString(-1351929085)},
            {8721, EmbeddedStrings.GetString(-1351929065)},
            {8722, EmbeddedStrings.GetString(-1351974497)},
            {8727, EmbeddedStrings.GetString(-1351974509)},
            {8730, EmbeddedStrings.GetString(-1351974524)},
            {8733, EmbeddedStrings.GetString(-1351974472)},
            {8734, EmbeddedStrings.GetString(-1351974481)},
            {8736, EmbeddedStrings.GetString(-1351974493)},
            {8743, EmbeddedStrings.GetString(-1352012372)},
            {8744, EmbeddedStrings.GetString(-1352010272)},
            {8745, EmbeddedStrings.GetString(-1351920873)},
            {8746, EmbeddedStrings.GetString(-1351974439)},
            {8747, EmbeddedStrings.GetString(-1351974449)},
            {8756, EmbeddedStrings.GetString(-1351974459)},
            {8764, EmbeddedStrings.GetString(-1351974410)},
            {8773, EmbeddedStrings.GetString(-1351974420)},
            {8776, EmbeddedStrings.GetString(-1351974429)},
            {8800, EmbeddedStrings.GetString(-1351974889)},
            {8801, EmbeddedStrings.GetString(-1351974900)},
            {8804, EmbeddedStrings.GetString(-1351974912)},
            {8805, EmbeddedStrings.GetString(-1351974855)},
            {8834, EmbeddedStrings.GetString(-1352014224)},
            {8835, EmbeddedStrings.GetString(-1352034844)},
            {8836, EmbeddedStrings.GetString(-1351974866)},
            {8838, EmbeddedStrings.GetString(-1351974875)},
            {8839, EmbeddedStrings.GetString(-1351974824)},
            {8853, EmbeddedStrings.GetString(-1351974833)},
            {8855, EmbeddedStrings.GetString(-1351974845)},
            {8869, EmbeddedStrings.GetString(-1351974796)},
            {8901, EmbeddedStrings.GetString(-1351974805)},
            {8968, EmbeddedStrings.GetString(-1351974754)},
            {8969, EmbeddedStrings.GetString(-1351974766)},
            {8970, EmbeddedStrings.GetString(-1351974778)},
            {8971, EmbeddedStrings.GetString(-1351974725)},
            {9001, EmbeddedStrings.GetString(-1352021703)},
            {9002, EmbeddedStrings.GetString(-1351974740)},
            {9674, EmbeddedStrings.GetString(-1351974749)},
            {9824, EmbeddedStrings.GetString(-1351974695)},
            {9827, EmbeddedStrings.GetString(-1351974710)},
            {9829, EmbeddedStrings.GetString(-1351974658)},
            {9830, EmbeddedStrings.GetString(-1351974669)}
        };
}

/// <summary>
/// Base for renderable scene items. It keeps a style bound to this node as its context, an owner
/// linked back to this node, a rotation normalized to [0, 360), a flip mode and a transform chain.
/// Subclasses supply Render and CreateCopy.
/// </summary>
internal abstract class SceneNode2 : NodeAxis, Context, IShapeContext, CacheKey2
{
    /// <summary>
    /// Always non-null after construction. SetStyle keeps the style's context pointing at this
    /// node.
    /// </summary>
    private CacheSettings style;

    private System.Uri uri;

    private ElementFactory3 owner;

    /// <summary>
    /// Stored in degrees within [0, 360) by SetRotation.
    /// </summary>
    private double rotation;

    private FlipMode flip;

    private ChainBuilder transform;

    private string description;

    private string name;

    internal abstract void Render(RenderContext context, PaintState state, SizeD size, AffineMatrix matrix);

    /// <summary>
    /// The owner is attached before the style, and the transform is created first so it can refer
    /// to this node from the start.
    /// </summary>
    protected SceneNode2(DocumentModel document, ElementFactory3 owner)
        : base(document)
    {
        this.transform = new ChainBuilder(this);
        this.uri = null;
        this.SetOwner(owner);
        this.SetStyle(new CacheSettings());
    }

    public CacheSettings Context2()
    {
        return style;
    }

    /// <summary>
    /// A null value throws. Passing the current style does nothing. Otherwise the old style's
    /// context is cleared before the new one is bound to this node, so a detached style no longer
    /// resolves through this node.
    /// </summary>
    public void SetStyle(CacheSettings value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException();
        }
        if (value == style)
        {
            return;
        }
        if (style != null)
        {
            ((BoundNode)style).SetContext((Context)null);
        }
        ((BoundNode)value).SetContext(this);
        style = value;
    }

    public System.Uri GetUri()
    {
        return this.uri;
    }

    public void SetUri(System.Uri value)
    {
        this.uri = value;
    }

    public ShapeGroup GetParentGroup()
    {
        return ParentOwner() as ShapeGroup;
    }

    /// <summary>
    /// A node counts as root when its parent is not a ShapeGroup, even if it has some other parent.
    /// </summary>
    public bool IsRoot()
    {
        return GetParentGroup() == null;
    }

    public ElementFactory3 GetOwner()
    {
        return this.owner;
    }

    /// <summary>
    /// The owner must not already be linked, meaning its Cache() is null. A nested node, one inside
    /// a ShapeGroup, must get a ReferencePair. A root node that has a non-group parent must not get
    /// a ReferencePair. Afterwards the owner is linked back to this node, so one owner serves one
    /// node.
    /// </summary>
    public void SetOwner(ElementFactory3 value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException();
        }
        if (value.Cache() != null)
        {
            throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351943887));
        }
        if (!IsRoot() && !(value is ReferencePair))
        {
            throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351943809));
        }
        if (IsRoot() && ParentOwner() != null && value is ReferencePair)
        {
            throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351943792));
        }
        this.owner = value;
        value.Cache(this);
    }

    public double GetRotation()
    {
        return this.rotation;
    }

    /// <summary>
    /// Wraps the angle into [0, 360) by repeated steps of 360. For example, -90 becomes 270, 725
    /// becomes 5, and 360 becomes 0. NaN fails both tests and is stored unchanged.
    /// </summary>
    public void SetRotation(double value)
    {
        while (value < 0.0)
        {
            value += 360.0;
        }
        while (value >= 360.0)
        {
            value -= 360.0;
        }
        this.rotation = value;
    }

    public FlipMode GetFlip()
    {
        return this.flip;
    }

    public void SetFlip(FlipMode value)
    {
        this.flip = value;
    }

    public ChainBuilder GetTransform()
    {
        return this.transform;
    }

    internal void SetTransform(ChainBuilder value)
    {
        this.transform = value;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    /// <summary>
    /// These three CacheKey2 members read through the owner, which must also be a RenderSettings or
    /// the cast throws InvalidCastException.
    /// </summary>
    Margins CacheKey2.Maximum()
    {
        return ((RenderSettings)(object)GetOwner()).Maximum();
    }

    ClipMode CacheKey2.Handler()
    {
        return ((RenderSettings)(object)GetOwner()).Handler();
    }

    Alignment5 CacheKey2.Kind()
    {
        return ((RenderSettings)(object)GetOwner()).Kind();
    }

    /// <summary>
    /// Copies through CreateCopy. The copy's name comes from this node's label text rather than its
    /// name field, and becomes null when there is no label.
    /// </summary>
    public SceneNode2 Ancestors(bool deep)
    {
        SceneNode2 copy = (SceneNode2)CreateCopy(deep);
        copy.SetName(GetLabel()?.GetText());
        return copy;
    }

    void IShapeContext.SetTransform(ChainBuilder value)
    {
        this.transform = value;
    }

    /// <summary>
    /// Copies the style as a clone. The copy gets a fresh owner made by this node's own current
    /// owner's Create(), and the constructor guarantees that owner exists. The copied transform is
    /// re-parented to this node through CreateChild.
    /// </summary>
    protected virtual void CopyFrom(SceneNode2 source)
    {
        this.SetStyle(source.Context2().Clone());
        this.SetOwner(GetOwner().Create());
        this.SetRotation(source.GetRotation());
        this.SetFlip(source.GetFlip());
        this.SetTransform(source.GetTransform().CreateChild(this));
    }

    /// <summary>
    /// Same as CopyFrom, except the style is re-bound through the given resolver instead of cloned.
    /// </summary>
    protected virtual void CopyFromWithContext(SceneNode2 source, ReferenceResolver context)
    {
        this.SetStyle((CacheSettings)(object)source.Context2().Bind(context));
        this.SetOwner(GetOwner().Create());
        this.SetRotation(source.GetRotation());
        this.SetFlip(source.GetFlip());
        this.SetTransform(source.GetTransform().CreateChild(this));
    }

    /// <summary>
    /// A nested node accepts only scene nodes as children. Any other node goes to the topmost
    /// ShapeGroup ancestor, at a position rebuilt on that root with the same placement. Root nodes
    /// insert directly.
    /// </summary>
    internal override TextSelection InsertChild(TreeNode2 node, NodePosition position)
    {
        if (!IsRoot())
        {
            if (node is SceneNode2)
            {
                return base.InsertChild(node, position);
            }
            SceneNode2 root = GetParentGroup();
            while (root.GetParentGroup() != null)
            {
                root = root.GetParentGroup();
            }
            return root.InsertChild(node, new NodePosition(root, position.GetPlacement()));
        }
        return base.InsertChild(node, position);
    }

    /// <summary>
    /// Resolution order: the style's provider first. Then, for a root node only, the nearest
    /// ControlNode ancestor. Otherwise the tree context's component. The binding must be a
    /// CacheSettings, or the as-cast leaves null and the provider call throws.
    /// </summary>
    T1 Context.Evaluate<T1>(BoundNode binding, CacheGetter<T1> getter, params object[] args)
    {
        T1 result;
        if ((binding as CacheSettings).GetProvider() != null && (binding as CacheSettings).GetProvider().TryResolve(binding, getter, out result, args))
        {
            return result;
        }
        if (IsRoot())
        {
            TreeNode2 node = ParentOwner();
            while (node != null && !(node is ControlNode))
            {
                node = node.ParentOwner();
            }
            if (node is ControlNode)
            {
                return ((Context)node).Evaluate(binding, getter, args);
            }
        }
        return ((TreeNode2)this).Context2().InvokeOnComponent<T1>(binding, getter, args);
    }

    /// <summary>
    /// Always returns true or false, never null. A true from the character format returns true at
    /// once. Otherwise the provider's answer, or false, is XOR-combined with the nearest
    /// ControlNode's answer for root nodes. For example, provider true and control true give false.
    /// </summary>
    bool? Context.Evaluate(BoundNode binding, CacheGetter<bool?> getter, params object[] args)
    {
        bool? value;
        if (getter(((TreeNode2)this).Context2().GetCharacterFormat(), out value, args) && value.GetValueOrDefault())
        {
            return true;
        }
        bool result = false;
        bool? provided;
        if ((binding as CacheSettings).GetProvider() != null && (binding as CacheSettings).GetProvider().TryResolve(binding, getter, out provided, args))
        {
            result = provided.GetValueOrDefault();
        }
        if (IsRoot())
        {
            TreeNode2 node = ParentOwner();
            while (node != null && !(node is ControlNode))
            {
                node = node.ParentOwner();
            }
            if (node is ControlNode control)
            {
                result ^= control.EvaluateBoolean(binding, getter, args);
            }
        }
        return result;
    }

    /// <summary>
    /// Changes the matrix in place. Rotation is around the centre of size, and only when asked and
    /// non-zero. Then a horizontal flip maps x to width - x, so with width 100, x = 10 becomes 90.
    /// A vertical flip does the same with height. Both flips apply for FlipMode.Both.
    /// </summary>
    internal void Paint(AffineMatrix matrix, SizeD size, bool rotate, bool applyFlip)
    {
        if (rotate && GetRotation() != 0.0)
        {
            matrix.RotateAround(GetRotation(), new Point2D(size.Width() / 2.0, size.Height() / 2.0));
        }
        if (!applyFlip)
        {
            return;
        }
        if (GetFlip() == FlipMode.Both || GetFlip() == FlipMode.Horizontal)
        {
            matrix.Multiply(new AffineMatrix(-1.0, 0.0, 0.0, 1.0, size.Width(), 0.0), false);
        }
        if (GetFlip() == FlipMode.Both || GetFlip() == FlipMode.Vertical)
        {
            matrix.Multiply(new AffineMatrix(1.0, 0.0, 0.0, -1.0, 0.0, size.Height()), false);
        }
    }
}
/// <summary>
/// Allowed once per class and inherited by subclasses. Priority defaults to 0 and Enabled to false
/// until they are set.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
internal sealed class ProcessingAttribute : Attribute
{
    private int priority;

    private bool enabled;

    public ProcessingAttribute()
    {
    }

    public int Priority
    {
        get
        {
            return priority;
        }
        set
        {
            priority = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
}
/// <summary>
/// Finds a named style rule in a rule list. The name is first mapped through the host's
/// IResourceResolver when there is one.
/// </summary>
internal static class LookupExtensions
{
    /// <summary>
    /// Uses the node's own rule list. The host comes from the node's owner, and a null owner leaves
    /// the name unresolved.
    /// </summary>
    public static ICssStyleRule FindFromNode(this GroupNode node, string name)
    {
        var rules = node.Rules;
        return LookupExtensions.FindNamedChild(rules, name, ((ElementFlags3)((ElementState)node).Owner)?.GetHost());
    }

    public static ICssStyleRule FindInContainer(this Context2 container, string name)
    {
        return LookupExtensions.FindNamedChild(container.Rules, name, ((ElementFlags3)container).GetHost());
    }

    /// <summary>
    /// Any null in the resolver chain, whether host, service, result or name, falls back to the raw
    /// name. Returns the first style rule whose name matches under StringUtil.Matches, or null when
    /// none does or the list has no style rules.
    /// </summary>
    public static ICssStyleRule FindNamedChild(this ICssRuleList rules, string name, Host host)
    {
        IEnumerable<ICssStyleRule> candidates = rules.OfType<ICssStyleRule>();
        string resolved = (host?.GetService<IResourceResolver>()?.Resolve(name)?.GetName()) ?? name;
        foreach (ICssStyleRule rule in candidates)
        {
            if (StringUtil.Matches(rule.Name, resolved))
            {
                return rule;
            }
        }
        return null;
    }

    /// <summary>
    /// A null rule throws ArgumentNullException. A property the style lacks returns null instead of
    /// throwing.
    /// </summary>
    public static INode ReadValue(this ICssStyleRule rule, string name)
    {
        rule = rule ?? throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352013681));
        return ((ElementWrapper2)rule.Style).GetProperty(name)?.GetValue();
    }

    /// <summary>
    /// Returns the kind unchanged. The metrics argument is not read.
    /// </summary>
    public static ElementKind2 WithOption(this ElementKind2 kind, IBoxMetrics metrics)
    {
        return kind;
    }
}
