
/*
 * Holds a flat list of LongPair items alongside lists of grouped items.
 */
using System.Collections.Generic;

internal sealed class ItemSet {
    public System.Collections.Generic.List<LongPair> Items;
    public System.Collections.Generic.List<System.Collections.Generic.List<LongPair>> ItemGroups;
    /// <summary>
    /// Both lists stay null until a caller assigns them.
    /// </summary>
    public ItemSet() {
    }
}
