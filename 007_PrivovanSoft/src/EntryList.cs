/*
 * Ordered list of NamedFormula entries held in an ArrayList. Entries are added from a name, value
 * and index, found by name, or removed by position or by name. Name matching uses string ==, which
 * is ordinal and case-sensitive.
 */
using System.Collections;

internal sealed class EntryList {

    private System.Collections.ArrayList entries;

    internal EntryList() {
        entries = new System.Collections.ArrayList();
    }

    public System.Collections.IEnumerator GetEnumerator() {
        return entries.GetEnumerator();
    }

    public int Count() {
        return entries.Count;
    }

    public int Add(string name, string value, int index) {
        return entries.Add(new NamedFormula(name, value, index));
    }

    public void RemoveByName(string value) {
        // Walks backwards so RemoveAt shifts only entries already checked; removes every entry
        // with that name.
        for (int i = entries.Count - 1; i >= 0; i--) {
            if (((NamedFormula)entries[i]).Name() == value) {
                RemoveAt(i);
            }
        }
    }

    public void RemoveAt(int index) {
        entries.RemoveAt(index);
    }

    public void Clear() {
        entries.Clear();
    }

    [System.Runtime.CompilerServices.IndexerName("Item")]
    public NamedFormula this[int index] {
        get {
            return (NamedFormula)entries[index];
        }
        set {
            entries[index] = value;
        }
    }

    public NamedFormula Find(string name) {
        return this.FindEntry(name);
    }

    /// <summary>
    /// Returns the first match in list order, or null when none matches.
    /// </summary>
    private NamedFormula FindEntry(string name) {
        foreach (NamedFormula entry in entries) {
            if (entry.Name() == name) {
                return entry;
            }
        }
        return null;
    }
}
