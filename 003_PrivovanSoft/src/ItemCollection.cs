/*
 * Keeps an ordered list of named string values that can be read, set, removed, enumerated and
 * written out as one tagged element. Names are compared with Convert2.Z, and a matching entry is
 * changed in place rather than added again. New entries are only created for names found in the
 * knownNames set passed in at construction, so a value set for any other name is silently dropped.
 * WriteTo renders the list through the output context and wraps the result in tagName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal abstract class ItemCollection : NodeBase, INamedCollection, System.Collections.Generic.IEnumerable<NamedItem>, System.Collections.IEnumerable {
	private readonly System.Collections.Generic.List<NamedItem> items;

	/// <summary>
	/// The set passed in is stored by reference, so any change the caller makes to it later also
	/// changes which names can be created.
	/// </summary>
	private readonly System.Collections.Generic.HashSet<string> knownNames;

	private readonly string tagName;

	public string this[string name] {
		get {
            return LookupValue(name);
        }
	}

	internal ItemCollection(ElementContext context, ElementKind4 kind, string tagName, System.Collections.Generic.HashSet<string> knownNames) : base(context, kind) {
		items = new System.Collections.Generic.List<NamedItem>();
        this.knownNames = knownNames;
		this.tagName = tagName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ItemCount() {
		return items.Count;
	}

	/// <summary>
	/// Returns null when nothing matches, unlike LookupValue, which returns an empty string.
	/// </summary>
	public NamedItem FindItem(string name) {
		return items.Find((NamedItem item) => Convert2.Z(item.Z, name));
	}

	public string GetValue(string name) {
		return LookupValue(name);
	}

	public string GetFallbackValue(string name) {
		return null;
	}

	public void SetValue(string name, string value, string ns = null) {
		this.AssignValue(name, value);
	}

	/// <summary>
	/// Removes only the first match and returns its value; when no name matches, it returns null
	/// and leaves the list unchanged.
	/// </summary>
	public string RemoveItem(string name) {
		for (int i = 0; i < items.Count; i++) {
            NamedItem current = items[i];
            if (Convert2.Z(current.Z, name)) {
                items.RemoveAt(i);
                return current.u;
            }
        }
        return null;
	}

	public System.Collections.Generic.IEnumerator<NamedItem> GetEnumerator() {
		return items.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
	}

	/// <summary>
	/// The list is rendered to a string first, and then that string is wrapped in an element named
	/// tagName.
	/// </summary>
	public override void WriteTo(System.IO.TextWriter writer, TextOutputContext output) {
		string str = output.RAFgu(items);
        writer.Write(output.RAFgZ(this.tagName, null, str));
	}

    /// <summary>
    /// Returns null for names not in knownNames, which AssignValue treats as a sign to skip the
    /// value.
    /// </summary>
    private NamedItem CreateItem(string name) {
        if (this.knownNames.Contains(name)) {
            return ElementLookup.iav(((ContentTree)((NodeBase)this).OnFgZ()).MxFgZ(), name);
        }
        return null;
    }

    /// <summary>
    /// An absent name and a stored empty value both read as string.Empty, so callers cannot tell
    /// the two apart.
    /// </summary>
    protected string LookupValue(string name) {
        foreach (NamedItem current in this.items) {
            if (Convert2.Z(current.Z, name)) {
                return current.u;
            }
        }
        return string.Empty;
    }

    protected void AssignValue(string name, string value) {
        // Null or empty input means delete, for example AssignValue("x", "") removes the entry for
        // "x", so this path never stores an empty value.
        if (!string.IsNullOrEmpty(value)) {
            foreach (NamedItem current in items) {
                if (Convert2.Z(current.Z, name)) {
                    current.u = value;
                    return;
                }
            }
            NamedItem item = this.CreateItem(name);
            if (item != null) {
                item.u = value;
                items.Add(item);
            }
        }
        else {
            RemoveItem(name);
        }
    }
}
