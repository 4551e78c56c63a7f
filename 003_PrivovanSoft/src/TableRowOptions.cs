/*
 * Row formatting options in which each nullable field means unset when it is null. Equality,
 * hashing and Clone all cover the same six fields, so equal options hash alike and a clone equals
 * its source.
 */
using PrivovanSoft.Document.Tables;

internal sealed class TableRowOptions : StyleBase
{
    public bool? headerRepeat;

    public TableRowHeight? rowHeight;

    public bool? allowRowBreak;

    public bool? isHidden;

    public int? cellSpacing;

    public int? cellPadding;

    public override int GetHashCode()
    {
        // The HasValue hash is mixed in with the value hash. Nullable.GetHashCode returns 0 when
        // there is no value.
        return HashCombiner.Combine(new int[]
        {
            headerRepeat.HasValue.GetHashCode(), headerRepeat.GetHashCode(),
            rowHeight.HasValue.GetHashCode(), rowHeight.GetHashCode(),
            allowRowBreak.HasValue.GetHashCode(), allowRowBreak.GetHashCode(),
            isHidden.HasValue.GetHashCode(), isHidden.GetHashCode(),
            cellSpacing.HasValue.GetHashCode(), cellSpacing.GetHashCode(),
            cellPadding.HasValue.GetHashCode(), cellPadding.GetHashCode()
        });
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        TableRowOptions other = obj as TableRowOptions;
        if (other == null)
        {
            return false;
        }
        // The lifted == treats two nulls as equal and a null against a value as unequal.
        return headerRepeat == other.headerRepeat
            && rowHeight == other.rowHeight
            && allowRowBreak == other.allowRowBreak
            && isHidden == other.isHidden
            && cellSpacing == other.cellSpacing
            && cellPadding == other.cellPadding;
    }

    /// <summary>
    /// A new field has to be copied here and added to Equals and GetHashCode too, or clones and
    /// lookups will disagree.
    /// </summary>
    public TableRowOptions Clone()
    {
        return new TableRowOptions
        {
            headerRepeat = headerRepeat,
            rowHeight = rowHeight,
            allowRowBreak = allowRowBreak,
            isHidden = isHidden,
            cellSpacing = cellSpacing,
            cellPadding = cellPadding
        };
    }
}
