/*
 * Keeps an ordered list of named entries, each matched on its Z name by StringUtil.Z and holding
 * its value in u. Reading a missing name returns an empty string, writing a null or empty value
 * removes the entry, and new entries can only be created for names in knownNames. WriteTo
 * serialises the entries inside an element named tagName.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal abstract class NamedValueCollection : ObjectNode, ElementWrapper2, IEnumerable<NodeBase2>
{
    private readonly List<NodeBase2> entries;
    private readonly HashSet<string> knownNames;
    private readonly string tagName;

    internal NamedValueCollection(Context2 context, ElementKind4 kind, string tagName, HashSet<string> knownNames) : base(context, kind)
    {
        this.entries = new List<NodeBase2>();
        this.knownNames = knownNames;
        this.tagName = tagName;
    }

    public string this[string name]
    {
        get { return this.ReadValue(name); }
    }

    public int Count
    {
        get { return this.entries.Count; }
    }

    public NodeBase2 FindEntry(string name)
    {
        // Returns the first match, or null when none matches.
        return this.entries.Find(entry => StringUtil.Z(entry.Z, name));
    }

    public string GetValue(string name)
    {
        return this.ReadValue(name);
    }

    public string LookupOrNull(string name)
    {
        return null;
    }

    public void SetValue(string name, string value, string ns = null)
    {
        this.UpsertValue(name, value);
    }

    public string RemoveEntry(string name)
    {
        // Removes only the first match and returns its value; returns null when the name is
        // absent.
        for (int i = 0; i < this.entries.Count; i++)
        {
            NodeBase2 entry = this.entries[i];
            if (StringUtil.Z(entry.Z, name))
            {
                this.entries.RemoveAt(i);
                return entry.u;
            }
        }

        return null;
    }

    public IEnumerator<NodeBase2> GetEnumerator()
    {
        return this.entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override void WriteTo(TextWriter writer, WriteContext context)
    {
        string content = context.RAFgu(this.entries);
        writer.Write(context.RAFgZ(this.tagName, (string)null, content));
    }

    private NodeBase2 CreateEntry(string name)
    {
        // Names outside knownNames yield null, so UpsertValue drops their values.
        if (this.knownNames.Contains(name))
        {
            return ProviderExtensions.FindInfo(((ElementFlags3)this.OnFgZ()).MxFgZ(), name);
        }

        return null;
    }

    protected string ReadValue(string name)
    {
        foreach (NodeBase2 entry in this.entries)
        {
            if (StringUtil.Z(entry.Z, name))
            {
                return entry.u;
            }
        }

        // Because UpsertValue never stores an empty value, an empty result here normally means the
        // name is absent.
        return string.Empty;
    }

    protected void UpsertValue(string name, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            // An existing entry is updated in place and keeps its position; only a missing name
            // creates an entry, appended at the end.
            foreach (NodeBase2 entry in this.entries)
            {
                if (StringUtil.Z(entry.Z, name))
                {
                    entry.u = value;
                    return;
                }
            }

            NodeBase2 created = this.CreateEntry(name);
            if (created != null)
            {
                created.u = value;
                this.entries.Add(created);
            }
        }
        else
        {
            // A null or empty value deletes the entry instead of storing it.
            this.RemoveEntry(name);
        }
    }
}
