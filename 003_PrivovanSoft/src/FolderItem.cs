using System;

internal sealed class FolderItem : Gj {

    private FolderItem(CurveContext dictionary) : base(dictionary) {}

    [System.Runtime.CompilerServices.SpecialName]
    public override gj ItemKind() => gj.FolderItem;

    /// <summary>
    /// Gets the text to be displayed for this entry.
    /// </summary>
    public string GetName() {
        // The title may be stored either as a plain string or as a text dictionary; any other type
        // reads as null.
        switch (DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.eT, true, DataTag.String, DataTag.Dictionary)) {
            case ObjectNode text:
                return text.ToString();
            case CurveContext dictionary:
                return rK.Z(dictionary).lcq();
            default:
                return null;
        }
    }


    /// <summary>
    /// Sets the text to be displayed for this entry; an empty value removes it.
    /// </summary>
    /// <param name="value">The value to set.</param>
    public void SetName(string value) {
        // Whitespace-only input removes the title rather than storing blanks.
        if (string.IsNullOrWhiteSpace(value)) {
            NodeResolver.Z((LazyNode)this).Remove(CurveProperties.eT);
        } else {
            rK text = rK.lcm();
            text.u(value);
            NodeResolver.Z((LazyNode)this)[CurveProperties.eT] = NodeResolver.Z((LazyNode)text).LJFgZ(true);
        }
    }


    /// <summary>
    /// Gets the destination of this entry when it is stored as an array; otherwise null.
    /// </summary>
    public XK GetFolder() {
        // Returns null when the destination is stored in a non-array form, which the label
        // accessors read instead.
        ItemKey destination = DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.eg, true, Array.Empty<DataTag>()) as ItemKey;
        if (destination == null) {
            return null;
        }
        return XK.Z(destination);
    }


    /// <summary>
    /// <para>Sets the destination to be displayed.</para>
    /// <para>Must not be null.</para>
    /// </summary>
    public void SetFolder(XK folder) {
        if (folder is null) {
            throw new ArgumentNullException(StringTable.Z(-1806918464));
        }
        // Destination and label share one key, so setting either one replaces the other.
        NodeResolver.Z((LazyNode)this)[CurveProperties.eg] = ((LazyNode)folder).GetLazyValue().LJFgZ(false);
    }


    /// <summary>
    /// Gets the destination of this entry when it is stored as a string or a name; otherwise null.
    /// </summary>
    public string GetLabel() {
        switch (DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.eg, true, Array.Empty<DataTag>())) {
            case ObjectNode text:
                return text.ToString();
            case CurveProperties name:
                return name.Z();
            default:
                return null;
        }
    }

    /// <summary>
    /// <para>Sets the destination to be displayed by its name.</para>
    /// <para>Must not be null.</para>
    /// </summary>
    public void SetLabel(string label) {
        if (label is null) {
            throw new ArgumentNullException(StringTable.Z(-1806918603));
        }
        NodeResolver.Z((LazyNode)this)[CurveProperties.eg] = ObjectNode.Z(label);
    }



    /// <summary>
    /// Creates and sets the destination to be displayed.
    /// </summary>
    /// <param name="page">The page index.</param>
    /// <param name="kind">How the position given by <paramref name="coords"/> is displayed.</param>
    /// <param name="coords">The coordinates as defined by <paramref name="kind"/>.</param>
    /// <returns>The created destination.</returns>
    public XK CreateChild(int page, PK kind, double?[] coords)
    {
        XK destination = XK.jwv();
        destination.Z(page);
        destination.Z(kind, coords);
        this.SetFolder(destination);
        return destination;
    }


    /// <summary>
    /// Gets whether the item is open.
    /// </summary>
    public bool GetEnabled() => DictionaryAccess.Z<EffectList>(NodeResolver.Z((LazyNode)this), CurveProperties.i2, EffectList.Z()).kvz();

    /// <summary>
    /// Sets whether the item is open.
    /// </summary>
    public void SetEnabled(bool enabled) {
        NodeResolver.Z((LazyNode)this)[CurveProperties.i2] = EffectList.Z(enabled);
    }


    /// <summary>
    /// Traverses from <paramref name="dictionary"/> through its parents up to the root and joins their names.
    /// </summary>
    private static string ComposePath(CurveContext dictionary) {
        // A missing type entry falls back to a default and so follows the empty-string branch
        // unless it matches one of the two types handled.
        CurveProperties kind = DictionaryAccess.Z<CurveProperties>(dictionary, CurveProperties.ER, CurveProperties.ffb);
        string path;
        if (CurveProperties.fL.Equals(kind))
        {
            path = StringTable.Z(-1806803589);
        }
        else if (CurveProperties.Rh.Equals(kind))
        {
            ObjectNode name = DictionaryAccess.C(dictionary, CurveProperties.G2, true, DataTag.String) as ObjectNode;
            if (name == null)
            {
                // One unnamed parent makes the entire path empty, not merely shortened.
                return string.Empty;
            }
            path = name.ToString();
        }
        else
        {
            return string.Empty;
        }
        CurveContext parent = DictionaryAccess.C(dictionary, CurveProperties.pw, true, Array.Empty<DataTag>()) as CurveContext;
        if (parent != null)
        {
            // Names are joined from the nearest parent outward, so the item's direct parent comes
            // first.
            return string.Concat(path, StringTable.Z(-1806863101), FolderItem.ComposePath(parent));
        }

        return path;
    }


    /// <summary>
    /// Creates a chain of parent dictionaries from the elements of <paramref name="names"/>, starting at <paramref name="index"/>.
    /// </summary>
    private static void AppendParents(CurveContext dictionary, string[] names, int index)
    {
        CurveContext parent = CurveContext.lia();
        // Any parent chain already present is replaced as a whole, not merged.
        dictionary[CurveProperties.pw] = parent;
        // A name equal to this special string is written as a type marker with no name entry,
        // which reading turns back into the same string.
        if (names[index] == StringTable.Z(-1806803589))
        {
            parent[CurveProperties.ER] = CurveProperties.fL;
        }
        else
        {
            parent[CurveProperties.ER] = CurveProperties.Rh;
            parent[CurveProperties.G2] = ObjectNode.Z(names[index]);
        }

        index++;
        if (index < names.Length)
        {
            FolderItem.AppendParents(parent, names, index);
        }
    }

    /// <summary>
    /// Returns the path built from the names of the item's parents, or an empty string.
    /// </summary>
    public string GetPath()
    {
        CurveContext parent = DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.pw, true, Array.Empty<DataTag>()) as CurveContext;
        if (parent != null)
        {
            return FolderItem.ComposePath(parent);
        }
        return string.Empty;
    }

    /// <summary>
    /// Sets the parents' names from the provided <paramref name="path"/>.
    /// </summary>
    /// <param name="path">The names of the item's hierarchical parents,
    /// using "\" (backslash) as a delimiter. An empty value removes them.
    /// </param>
    internal void SetPath(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            NodeResolver.Z((LazyNode)this).Remove(CurveProperties.pw);
            return;
        }
        // Empty segments are dropped, so leading, trailing or doubled backslashes add no unnamed
        // parents.
        string[] array = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        // A path made of backslashes alone leaves no names and is treated like an empty one.
        if (array.Length == 0)
        {
            NodeResolver.Z((LazyNode)this).Remove(CurveProperties.pw);
            return;
        }
        FolderItem.AppendParents(NodeResolver.Z((LazyNode)this), array, 0);
    }

    /// <summary>
    /// Goes through the resolver with a factory, so a wrapper is only built when the resolver does
    /// not already supply one for this dictionary.
    /// </summary>
    internal static FolderItem FromDictionary(CurveContext dictionary) => NodeResolver.Z<FolderItem>((IDataScope)dictionary, () => new FolderItem(dictionary));

    internal static FolderItem CreateEmpty()
    {
        CurveContext dictionary = CurveContext.lia();
        dictionary[CurveProperties.GS] = CurveProperties.nn;
        return FolderItem.FromDictionary(dictionary);
    }
}
