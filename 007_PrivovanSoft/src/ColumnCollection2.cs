using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An ordered list of Worksheet items owned by a Workbook. The list position is what
/// GetColumnPosition and the reference indices refer to.
/// </summary>
internal sealed class ColumnCollection2 : IEnumerable
{
    private Workbook owner;
    private Worksheet defaultColumn;
    private ArrayList items;
    internal List<string> columnNames;
    private ArrayList referenceIndices = new ArrayList();
    private ArrayList pendingItems = new ArrayList();

    internal ColumnCollection2(Workbook owner)
    {
        this.owner = owner;
        this.items = new ArrayList();
    }

    internal ArrayList GetPendingItems() => this.pendingItems;

    internal string[] GetColumnNames()
    {
        string[] strArray = new string[this.items.Count];
        int index = 0;
        foreach (Worksheet sheet in this)
            strArray[index++] = sheet.GetName();
        return strArray;
    }

    internal ArrayList GetReferenceIndices() => this.referenceIndices;

    internal Workbook GetOwner() => this.owner;

    public Worksheet this[int index]
    {
        get
        {
            // Indices above 2 are rejected while the owner's licenseState is nonzero, even when
            // the item exists.
            if (index > 2 && this.GetOwner().licenseState != 0)
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351982746), EmbeddedStrings.GetString(-1351982691));
            return (Worksheet)this.items[index];
        }
    }

    /// <summary>
    /// Matching here is ordinal and case-sensitive, unlike EnsureUniqueName.
    /// </summary>
    public Worksheet GetByName(string name)
    {
        foreach (Worksheet sheet in this.items)
        {
            if (sheet.GetName() == name)
                return sheet;
        }
        throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351982644), (object)name, EmbeddedStrings.GetString(-1351982653));
    }

    public Worksheet GetDefaultColumn()
    {
        // Falls back lazily to the first item, and stays null while the collection is empty.
        if (this.defaultColumn == null && this.items.Count > 0)
            this.defaultColumn = this[0];
        return this.defaultColumn;
    }

    public void SetDefaultColumn(Worksheet sheet)
    {
        this.defaultColumn = sheet;
    }

    public int GetCount() => this.items.Count;

    public Worksheet Add(string name) => this.Insert(name, this.items.Count);

    public Worksheet AddCopy(string name, Worksheet source) => this.Insert(name, this.items.Count, source);

    public IEnumerator GetEnumerator() => this.items.GetEnumerator();

    /// <summary>
    /// Returns the slot that holds the sheet's position in referenceIndices, appending it the first
    /// time. For example, positions added as 3 and then 1 get slots 0 and 1.
    /// </summary>
    internal ushort GetReferenceIndex(string name)
    {
        ushort num = this.GetColumnPosition(name);
        if (!this.referenceIndices.Contains((object)num))
        {
            this.referenceIndices.Add((object)num);
            return (ushort)(this.referenceIndices.Count - 1);
        }
        for (int index = 0; index < this.referenceIndices.Count; ++index)
        {
            ushort ushort1 = (ushort)this.referenceIndices[index];
            if ((int)num == (int)ushort1)
                return (ushort)index;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 when no name matches, which is the same result as for the first item.
    /// </summary>
    internal ushort GetColumnPosition(string name)
    {
        ushort ushort1 = 0;
        foreach (object obj in this.items)
        {
            if (((Worksheet)obj).GetName() == name)
                return ushort1;
            ++ushort1;
        }
        return 0;
    }

    internal Worksheet Insert(string name, int index, Worksheet source)
    {
        this.EnsureUniqueName(name);
        Worksheet sheet = new Worksheet(name, this, source);
        this.items.Insert(index, (object)sheet);
        // Styles are merged only when the new sheet does not share the source's style table.
        if (source.GetStyleTable() != sheet.GetStyleTable())
            sheet.GetStyleTable().MergeFrom(source.GetStyleTable());
        return sheet;
    }

    internal void Remove(Worksheet sheet)
    {
        if (this.defaultColumn == sheet)
            this.defaultColumn = (Worksheet)null;
        // The position is read before removal. Stored positions after it drop by one so they still
        // point at the same sheets: removing position 1 turns a stored 3 into 2, and a stored 1 is
        // left as is.
        ushort position = this.GetColumnPosition(sheet.GetName());
        for (int index = 0; index < this.referenceIndices.Count; ++index)
        {
            ushort ushort1 = (ushort)this.referenceIndices[index];
            if ((int)ushort1 > (int)position)
                this.referenceIndices[index] = (object)(ushort)((uint)ushort1 - 1U);
        }
        this.items.Remove((object)sheet);
    }

    /// <summary>
    /// Goes through the indexer, so its license check applies here too. Throws when the collection
    /// is empty or when the default is not in the list.
    /// </summary>
    internal int IndexOfDefaultColumn()
    {
        if (this.GetCount() == 0)
            throw new Exception(EmbeddedStrings.GetString(-1351983077));
        for (int index = 0; index < this.GetCount(); ++index)
        {
            if (this[index] == this.GetDefaultColumn())
                return index;
        }
        throw new Exception(EmbeddedStrings.GetString(-1351983008));
    }

    internal void EnsureUniqueName(string name)
    {
        foreach (object obj in this.items)
        {
            // Names must be unique case-insensitively under the invariant culture, so "A" and "a"
            // collide.
            if (string.Compare(((Worksheet)obj).GetName(), name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                throw new ArgumentException(EmbeddedStrings.GetString(-1351982924), EmbeddedStrings.GetString(-1351982896));
        }
    }

    internal Worksheet Insert(string name, int index)
    {
        this.EnsureUniqueName(name);
        Worksheet sheet = new Worksheet(name, this);
        this.items.Insert(index, (object)sheet);
        return sheet;
    }

    internal int IndexOfColumn(Worksheet sheet) => this.items.IndexOf((object)sheet);
}
