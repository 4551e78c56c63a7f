/*
 * Holds string items with a nullable selected position, plus a separate index that display falls
 * back to when nothing valid is selected.
 */
using System;

internal sealed class ChoiceList : RecordBase
{
    int index;
    System.Collections.Generic.List<string> items;
    int? selectedIndex;

    internal ChoiceList(FieldNode field) : base(field) => items = new System.Collections.Generic.List<string>();

    public int IsEnabled() => index;
    public void Index(int value) => index = value;
    public System.Collections.Generic.IList<string> Items() => items;
    public int? SelectedIndex() => selectedIndex;
    public void SelectedIndex(int? value) => selectedIndex = value;

    protected override object ReadValue() => GetSelectedItem();

    public string GetSelectedItem()
    {
        // A null or out-of-range selection gives null; for example, selection 5 with three items.
        if (SelectedIndex() is int num && num >= 0 && num < items.Count)
            return items[num];
        return null;
    }

    protected override object ReadDisplayValue() => this.IsReadOnly();

    public string IsReadOnly()
    {
        if (SelectedIndex() is int num && num >= 0 && num < items.Count)
            return items[num];
        // Example: items ["a","b"] with no selection and index 1 give "b"; index -1 gives an empty
        // string.
        if (IsEnabled() >= 0 && IsEnabled() < items.Count)
            return items[IsEnabled()];
        return string.Empty;
    }

    /// <summary>
    /// Only the selection is cleared; the fallback index and the items stay.
    /// </summary>
    public override void ResetValue() => selectedIndex = null;

    internal override void CopyFrom(RecordBase record)
    {
        base.CopyFrom(record);
        ChoiceList list = (ChoiceList)record;
        index = list.index;
        // Items are appended to any this list already holds, not replaced.
        items.AddRange(list.items);
        selectedIndex = list.selectedIndex;
    }
}
