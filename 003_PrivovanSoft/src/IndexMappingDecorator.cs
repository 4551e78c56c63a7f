/*
 * Wraps a mapper so that every lookup goes through an index translation first. Each override
 * passes its index argument through I.XvFgZ and forwards the result to the method of the same name
 * on x, returning that answer unchanged. The object keeps no state of its own and only holds the
 * pair handed to the base constructor. Wrapping an already wrapped mapper stacks the translations,
 * with the outermost one applied first.
 */
using System.Text;

internal sealed class IndexMappingDecorator : IndexMapperBase {
    protected internal IndexMappingDecorator(IIndexMapper mapper, IndexTranslator translator) : base(mapper, translator) {
    }

    /// <summary>
    /// Factory that returns the decorator typed as the interface, so callers never depend on the
    /// concrete class.
    /// </summary>
    public static IIndexMapper Wrap(IIndexMapper mapper, IndexTranslator translator) {
        return new IndexMappingDecorator(mapper, translator);
    }

    public override ItemSlot ReadMapped(ItemSlot slot, int index) {
        return this.x.ReadMapped(slot, this.I.XvFgZ(index));
    }
    
    public override ItemSlot WriteMapped(ItemSlot slot, int index) {
        return this.x.WriteMapped(slot, this.I.XvFgZ(index));
    }

    public override int MapIndex(int index) {
        return this.x.MapIndex(this.I.XvFgZ(index));
    }

    /// <summary>
    /// The range-style overrides cast x to IIndexedRanges, so a wrapped mapper that lacks that
    /// interface throws InvalidCastException here instead of in the constructor.
    /// </summary>
    public override int MapFirst(int index) {
        return ((IIndexedRanges)this.x).MapFirst(this.I.XvFgZ(index));
    }

    public override int MapLast(int index) {
        return ((IIndexedRanges)this.x).MapLast(this.I.XvFgZ(index));
    }

    public override int MapStart(int index) {
        return ((IIndexedRanges)this.x).MapStart(this.I.XvFgZ(index));
    }

    public override int MapEnd(int index) {
        return ((IIndexedRanges)this.x).MapEnd(this.I.XvFgZ(index));
    }

    public override int MapLength(int index) {
        return ((IIndexedRanges)this.x).MapLength(this.I.XvFgZ(index));
    }

    public override int MapCount(int index) {
        return ((IIndexedRanges)this.x).MapCount(this.I.XvFgZ(index));
    }

    public override int MapOffset(int index) {
        return ((IIndexedRanges)this.x).MapOffset(this.I.XvFgZ(index));
    }

    /// <summary>
    /// Only the second argument is translated, and start is forwarded as given; MapSpan below
    /// follows the same rule.
    /// </summary>
    public override int MapRange(int start, int index) {
        return ((IIndexedRanges)this.x).MapRange(start, this.I.XvFgZ(index));
    }

    public override int MapSpan(int start, int index) {
        return ((IIndexedRanges)this.x).MapSpan(start, this.I.XvFgZ(index));
    }

    public override string ToString()
    {
        int num;
        // Writes d first, then for each index from 0 to d-1 appends the index and its translated
        // value, and closes the whole text with ']'.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(StringTable.Z(-1806783095)).Append(this.d);
        for (num = 0; num < this.d; num++)
        {
            stringBuilder.Append(fbi).Append(StringTable.Z(-1806783010)).Append(num).Append(StringTable.Z(-1806783029)).Append(this.I.XvFgZ(num)).Append(']');
        }
        return stringBuilder.Append(']').ToString();
    }
}
