/*
 * Holds a flat list of items and a list of item groups.
 */
using System.Collections.Generic;

internal sealed class GroupedItems
{
    public List<Item> Items;

    public List<List<Item>> Groups;

    /// <summary>
    /// Leaves both lists null, so callers must assign them before use.
    /// </summary>
    public GroupedItems()
    {
    }
}
