/*
 * Wraps a list of RecordBase items, holding the given list itself, and finds items by comparing
 * the string from each item's Prefix. ProcessAll calls ReadValue on every item in list order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class NamedItemCollection2 : IEnumerable<RecordBase>, IEnumerable
{
    private List<RecordBase> items;

    /// <summary>
    /// Returns the first matching item, or null when none matches.
    /// </summary>
    public RecordBase this[string name] => items.FirstOrDefault((RecordBase item) => item.Prefix() == name);

    internal NamedItemCollection2(List<RecordBase> items)
    {
        this.items = items;
    }

    public IEnumerable<RecordBase> FindAllByName(string name)
    {
        return items.FindAll((RecordBase item) => item.Prefix() == name);
    }

    public void ProcessAll()
    {
        items.ForEach(delegate(RecordBase item) { item.ReadValue(); });
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public IEnumerator<RecordBase> GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
