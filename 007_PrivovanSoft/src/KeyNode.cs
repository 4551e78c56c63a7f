/*
 * Wraps a field's HashDictionary and reads and writes its properties through the dictionary's
 * parent chain, where the nearest dictionary holding a key supplies the value, so unnamed child
 * dictionaries inherit from their ancestors. GetFullName joins the pw entries up the chain with
 * dots. ResolvePath renames a field by placing its dictionary into the tree of the field
 * collection, reusing, creating or splitting named nodes, and it moves inherited metadata with
 * EnsureDefaults and TransferMetadata. CopyFrom copies properties from another field, including
 * one in another document, and Create picks the concrete type from the inherited vn and the kT
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract partial class KeyNode : ClonedObject {
    /// <summary>
    /// hsb is created here, so GetNodeSet never returns null.
    /// </summary>
    private protected KeyNode(HashDictionary dictionary) : base(dictionary) {
        hsb = new SegmentList(this);
    }
    public SegmentList GetNodeSet() {
        return hsb;
    }
    public sealed override KeyType GetKind() {
        return KeyType.Field;
    }
    public RotatableElement GetRoot() {
        return (RotatableElement)(object)fre;
    }
    /// <summary>
    /// Returns the first VisitableNode found under HB along the chain, starting at this dictionary;
    /// results of other types are skipped and the search continues.
    /// </summary>
    private protected virtual object ReadValue() {
        return DictionaryChain.WalkParents(frd, true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.HB, true, Array.Empty<ValueKind>());
                }).OfType<VisitableNode>().FirstOrDefault();
    }
    /// <summary>
    /// A write goes to the dictionary that already holds HB, so setting the value on a child that
    /// inherits it changes the shared ancestor. With no holder, the value goes to the nearest
    /// ancestor, or to this dictionary if there is no ancestor.
    /// </summary>
    private protected virtual void WriteValue(object value) {
        HashDictionary holder = DictionaryChain.WalkParents(frd, true).FirstOrDefault(delegate(HashDictionary entry) {
                    return entry.ContainsKey(Symbol.HB);
                });
        // Null and the empty VisitableNode both clear the value by removing it from its holder;
        // when nothing holds it, nothing changes.
        if (value == null || value == (object)VisitableNode.GetEmpty()) {
            holder?.Remove(Symbol.HB);
            return;
        }
        if (holder == null) {
            holder = GetFirstEntry() ?? frd;
        }
        holder[Symbol.HB] = (VisitableNode)value;
    }
    public object GetValue() {
        return ReadValue();
    }
    public void SetValue(object value) {
        WriteValue(value);
    }
    public bool HasFlagTwo() {
        return base.Z(2);
    }
    public void SetFlagTwo(bool value) {
        base.Z(value, 2);
    }
    /// <summary>
    /// Walks upward and prepends each name, so the root's name comes first. Example: leaf pw "c",
    /// parent "b", grandparent "a" gives "a.b.c". If the leaf has no pw, the result is "a.b",
    /// because needsDot stays false after the first entry. Every entry after the first inserts a
    /// dot even when that entry has no name.
    /// </summary>
    public string GetFullName() {
        StringValue partialName = null;
        bool needsDot = false;
        bool isFirst = true;
        StringBuilder builder = new StringBuilder();
        foreach (HashDictionary entry in DictionaryChain.WalkParents(frd, true)) {
            partialName = (StringValue)(object)DictionaryChain.GetResolvedValue(entry, Symbol.pw, true, new ValueKind[1] { ValueKind.String });
            if (needsDot) {
                builder.Insert(0, '.');
            }
            if (isFirst) {
                needsDot = partialName != null;
                isFirst = false;
            }
            else {
                needsDot = true;
            }
            if (partialName != null) {
                builder.Insert(0, partialName.ToString());
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Null becomes empty, which ResolvePath handles without a conflict check. A result of 1 (the
    /// same name with a different value) or 2 (a dotted-prefix clash) throws, and the tree is
    /// unchanged in both cases.
    /// </summary>
    public void ValidateName(string name) {
        if (name == null) {
            name = string.Empty;
        }
        switch (ResolvePath(name)) {
            case 1:
                throw new InvalidOperationException(EmbeddedStrings.GetString(-1351756508));
            case 2:
                throw new InvalidOperationException(EmbeddedStrings.GetString(-1351756469));
        }
    }
    public bool HasFlagFour() {
        return base.Z(4);
    }
    public void SetFlagFour(bool value) {
        base.Z(value, 4);
    }
    /// <summary>
    /// Flags 2 and 4 go through base Z, but flag 1 uses the inherited kT lookup in HasFlags and
    /// SetFlags.
    /// </summary>
    public bool HasFlagOne() {
        return HasFlags(1);
    }
    public void SetFlagOne(bool value) {
        SetFlags(value, 1);
    }
    /// <summary>
    /// MU is read from this dictionary only, with no walk up the ancestors, unlike ReadValue.
    /// </summary>
    public string GetTextValue() {
        StringValue text = DictionaryChain.GetResolvedValue(frd, Symbol.MU, true, new ValueKind[1] { ValueKind.String }) as StringValue;
        if (text == null) {
            return null;
        }
        return text.ToString();
    }
    public void SetTextValue(string value) {
        if (value == null) {
            frd.Remove(Symbol.MU);
        }
        else {
            frd[Symbol.MU] = StringValue.Z(value);
        }
    }
    private protected virtual object ReadAlternateValue() {
        return DictionaryChain.WalkParents(frd, true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.fU, true, Array.Empty<ValueKind>());
                }).OfType<VisitableNode>().FirstOrDefault();
    }
    /// <summary>
    /// The base type rejects every write, so SetAlternateValue works only where a subclass
    /// overrides this.
    /// </summary>
    private protected virtual void WriteAlternateValue(object value) {
        throw new InvalidOperationException();
    }
    public object GetAlternateValue() {
        return ReadAlternateValue();
    }
    public void SetAlternateValue(object value) {
        WriteAlternateValue(value);
    }
    public override string ToString() {
        return $"{GetFullName()}{EmbeddedStrings.GetString(-1352011435)}{GetAlternateValue()}";
    }
    /// <summary>
    /// Returns the nearest ancestor dictionary, or null for a field dictionary with no parent.
    /// </summary>
    private protected HashDictionary GetFirstEntry() {
        HashDictionary parent = DictionaryChain.WalkParents(frd, false).FirstOrDefault();
        if (parent == null) {
            return null;
        }
        return parent;
    }
    /// <summary>
    /// Uses the first numeric kT along the chain. A missing value, or a number that is not an
    /// IntegerValue, reads as all bits clear. Example: kT 6 gives true for flag 2 and false for
    /// flag 1.
    /// </summary>
    private protected bool HasFlags(int flag) {
        IntegerValue flags = DictionaryChain.WalkParents(frd, true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.kT, true, new ValueKind[1] { ValueKind.Number });
                }).OfType<NumericValue>().FirstOrDefault() as IntegerValue;
        return flags != null && (flags.GetEmpty() & flag) != 0;
    }
    /// <summary>
    /// The bits change in whichever dictionary supplies the inherited kT, so an ancestor's change
    /// affects every child that shares it. Example: inherited 5 with flag 4 cleared stores 1, and
    /// with flag 2 set stores 7. If no kT exists anywhere, enabling stores just the flag on the
    /// nearest ancestor or on this dictionary, and disabling changes nothing.
    /// </summary>
    private protected void SetFlags(bool enabled, int flag) {
        C<HashDictionary, IntegerValue> found = DictionaryChain.WalkParents(frd, true).Select(delegate(HashDictionary entry) {
                            IntegerValue value = DictionaryChain.GetResolvedValue(entry, Symbol.kT, true, new ValueKind[1] { ValueKind.Number }) as IntegerValue;
                            if (value == null) {
                                return null;
                            }
                            return new C<HashDictionary, IntegerValue>(entry, value);
                        })
                        .FirstOrDefault((C<HashDictionary, IntegerValue> pair) =>
                        pair != null);
        if (found != null) {
            found.Z()[Symbol.kT] = IntegerValue.Create(enabled ? (found.u().GetEmpty() | flag) : (found.u().GetEmpty() & ~flag));
            return;
        }
        if (enabled) {
            (GetFirstEntry() ?? frd)[Symbol.kT] = IntegerValue.Create(flag);
        }
    }
    /// <summary>
    /// Copies vn, mg and a nonzero kT from the nearest ancestor into this dictionary when it lacks
    /// its own, so the values stay with it after it is reattached elsewhere; a zero kT is not
    /// copied. It then detaches this dictionary from the field collection, and ResolvePath attaches
    /// it again afterwards.
    /// </summary>
    internal virtual void EnsureDefaults() {
        if (!frd.ContainsKey(Symbol.vn)) {
            Symbol fieldType = DictionaryChain.WalkParents(frd, false).Select(delegate(HashDictionary entry) {
                        return DictionaryChain.GetResolvedValue(entry, Symbol.vn, true, new ValueKind[1] { ValueKind.Name });
                    }).OfType<Symbol>().FirstOrDefault();
            if (fieldType != null) {
                frd[Symbol.vn] = fieldType;
            }
        }
        if (!frd.ContainsKey(Symbol.kT)) {
            IntegerValue flags = DictionaryChain.WalkParents(frd, false).Select(delegate(HashDictionary entry) {
                        return DictionaryChain.GetResolvedValue(entry, Symbol.kT, true, new ValueKind[1] { ValueKind.Number });
                    }).OfType<IntegerValue>().FirstOrDefault();
            if (flags != null && flags.GetEmpty() != 0) {
                frd[Symbol.kT] = flags;
            }
        }
        if (!frd.ContainsKey(Symbol.mg)) {
            StringValue appearance = DictionaryChain.WalkParents(frd, false).Select(delegate(HashDictionary entry) {
                        return DictionaryChain.GetResolvedValue(entry, Symbol.mg, true, new ValueKind[1] { ValueKind.String });
                    }).OfType<StringValue>().FirstOrDefault();
            if (appearance != null) {
                frd[Symbol.mg] = appearance;
            }
        }
        frd.ValidateWritable().GetAnnotations().Z().Detach(frd);
    }
    /// <summary>
    /// Moves vn, kT and mg off this dictionary onto target unless target or one of its ancestors
    /// already defines them, in which case this dictionary's copy is dropped. It then attaches this
    /// dictionary beneath target, so afterwards it inherits those values instead of holding them.
    /// </summary>
    private protected virtual void TransferMetadata(HashDictionary target) {
        VisitableNode fieldType;
        if (frd.TryGetValue(Symbol.vn, out fieldType)) {
            frd.Remove(Symbol.vn);
            if (!DictionaryChain.WalkParents(target, true).Any(delegate(HashDictionary entry) {
                        return entry.ContainsKey(Symbol.vn);
                    })) {
                target[Symbol.vn] = fieldType;
            }
        }
        VisitableNode flags;
        if (frd.TryGetValue(Symbol.kT, out flags)) {
            frd.Remove(Symbol.kT);
            if (!DictionaryChain.WalkParents(target, true).Any(delegate(HashDictionary entry) {
                        return entry.ContainsKey(Symbol.kT);
                    })) {
                target[Symbol.kT] = flags;
            }
        }
        VisitableNode appearance;
        if (frd.TryGetValue(Symbol.mg, out appearance)) {
            frd.Remove(Symbol.mg);
            if (!DictionaryChain.WalkParents(target, true).Any(delegate(HashDictionary entry) {
                        return entry.ContainsKey(Symbol.mg);
                    })) {
                HashDictionary destination = target;
                Symbol key = Symbol.mg;
                ClonableNode node = appearance as ClonableNode;
                // A ClonableNode appearance is stored through WithReadOnly(true); other values are
                // stored as they are.
                destination[key] = ((node != null) ? ((object)node.WithReadOnly(true)) : ((object)appearance));
            }
        }
        frd.ValidateWritable().GetAnnotations().Z().Attach(frd, target);
    }
    /// <summary>
    /// Returns 0 on success, 1 when another field already has this full name with a different
    /// value, and 2 when either name is a dotted prefix of the other. Only a 0 result changes the
    /// tree.
    /// </summary>
    internal int ResolvePath(string path) {
        // An empty path attaches this dictionary with no parent and sets its pw to
        // StringValue.bth.
        if (string.IsNullOrEmpty(path)) {
            EnsureDefaults();
            frd.ValidateWritable().GetAnnotations().Z().Attach(frd, null);
            frd[Symbol.pw] = StringValue.bth;
            return 0;
        }
        string[] parts = path.Split(new char[1] { '.' });
        ElementCollection3 fields = frd.ValidateWritable().GetAnnotations().Z();
        foreach (KeyNode field in fields) {
            string name = field.GetFullName();
            if (string.IsNullOrEmpty(name)) {
                continue;
            }
            if (string.Equals(name, path)) {
                // Renaming a field to its current name succeeds with no change; a field with the
                // same name and the same value is merged instead.
                if (field == this) {
                    return 0;
                }
                if (field.ReadValue() != ReadValue()) {
                    return 1;
                }
                // Both fields end up as unnamed children of one dictionary that holds the shared
                // name.
                HashDictionary fieldDictionary = ElementExtensions2.AsYhElement(field);
                HashDictionary parent = DictionaryChain.WalkParents(fieldDictionary, false).FirstOrDefault();
                // A field with no parent gets a new parent that takes over its pw (or
                // StringValue.bth), replaces it at the top of the collection and receives its
                // metadata.
                if (parent == null) {
                    parent = HashDictionary.CreateDefault();
                    parent.GetFrameOrDefault();
                    if (fieldDictionary.TryGetValue(Symbol.pw, out var partialName)) {
                        fieldDictionary.Remove(Symbol.pw);
                        parent[Symbol.pw] = partialName;
                    }
                    else {
                        parent[Symbol.pw] = StringValue.bth;
                    }
                    fields.Attach(parent, null);
                    fields.Detach(fieldDictionary);
                    field.TransferMetadata(parent);
                }
                else if (fieldDictionary.TryGetValue(Symbol.pw, out var siblingName)) {
                    fieldDictionary.Remove(Symbol.pw);
                    NodeList2 kids = DictionaryChain.GetResolvedValue(parent, Symbol.ax, true, new ValueKind[1] { ValueKind.Array }) as NodeList2;
                    kids?.Remove(((ClonableNode)fieldDictionary).GetEmpty());
                    HashDictionary intermediate = HashDictionary.CreateDefault();
                    intermediate.GetFrameOrDefault();
                    intermediate[Symbol.pw] = siblingName;
                    fields.Attach(intermediate, parent);
                    field.TransferMetadata(intermediate);
                    parent = intermediate;
                }
                EnsureDefaults();
                TransferMetadata(parent);
                frd.Remove(Symbol.pw);
                return 0;
            }
            // Example: existing "a.b" against path "a.b.c" compares two segments, which match, so
            // 2 is returned. "a.x" against "a.b" differs, and the scan continues.
            string[] otherParts = name.Split(new char[1] { '.' });
            int commonLength = Math.Min(otherParts.Length, parts.Length);
            if (otherParts.Take(commonLength).SequenceEqual(parts.Take(commonLength))) {
                return 2;
            }
        }
        // Descends from the collection's child array, matching one path segment per level against
        // pw and following ax; matched counts the segments found, and current is the deepest
        // matching node.
        int matched = 0;
        HashDictionary current = null;
        NodeList2 next;
        for (NodeList2 children = fields.GetChildArray(); children != null && matched < parts.Length; children = next) {
            next = null;
            for (int index = 0; index < children.Count; index++) {
                HashDictionary child = (HashDictionary)ValueHelpers.Z(children, index, new ValueKind[1] { ValueKind.Dictionary });
                if (string.Equals(parts[matched], DictionaryChain.GetValueOrDefault(child, Symbol.pw, StringValue.bth).ToString())) {
                    next = DictionaryChain.GetResolvedValue(child, Symbol.ax, true, new ValueKind[1] { ValueKind.Array }) as NodeList2;
                    current = child;
                    matched++;
                    break;
                }
            }
        }
        // If every segment matched, this dictionary joins that node unnamed. Otherwise the missing
        // levels except the last are created and the last segment becomes this dictionary's pw.
        // Example: path "a.b.c" with only "a" present gives matched 1, creates "b" under "a", and
        // stores "c" here.
        if (matched == parts.Length) {
            frd.Remove(Symbol.pw);
        }
        else {
            while (matched < parts.Length - 1) {
                HashDictionary created = HashDictionary.CreateDefault();
                created.WithReadOnly(true);
                created[Symbol.pw] = StringValue.Z(parts[matched]);
                fields.Attach(created, current);
                current = created;
                matched++;
            }
            frd[Symbol.pw] = StringValue.Z(parts[matched]);
        }
        // EnsureDefaults captures the inherited metadata before the move; the dictionary is then
        // attached under current, or with no parent when nothing matched.
        EnsureDefaults();
        fields.Attach(frd, current);
        return 0;
    }
    /// <summary>
    /// Wn, x2, Wh, MU and sw come from the source dictionary itself. mg, vn, pw and a nonzero kT
    /// are also looked up on the source's ancestors, so the copy holds locally what the source only
    /// inherited. The x2 and Wh dictionaries are rekeyed into this document with AssignKeyToNode.
    /// </summary>
    private protected override void CopyFrom(ClonedObject source) {
        base.CopyFrom(source);
        Document4 targetDocument = ElementExtensions2.AsYhElement(this).ValidateWritable();
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Wn, true, new ValueKind[1] { ValueKind.Name }) is Symbol symbol) {
            ElementExtensions2.AsYhElement(this)[Symbol.Wn] = symbol;
        }
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.x2, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary dictionary) {
            ElementExtensions2.AsYhElement(this)[Symbol.x2] = NodeKeyExtensions.AssignKeyToNode(dictionary, targetDocument).WithReadOnly(false);
        }
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Wh, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary dictionary2) {
            ElementExtensions2.AsYhElement(this)[Symbol.Wh] = NodeKeyExtensions.AssignKeyToNode(dictionary2, targetDocument).WithReadOnly(false);
        }
        StringValue appearance = DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(source), true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.mg, true, new ValueKind[1] { ValueKind.String });
                }).OfType<StringValue>().FirstOrDefault();
        // When source and target are in different documents, the style resolved from the
        // appearance string is found by reference in the source registry. It is added to the
        // target registry under the same key unless that key already exists there. The appearance
        // is copied in every case.
        if (appearance != null) {
            Document4 sourceDocument = ElementExtensions2.AsYhElement(source).ValidateWritable();
            if (sourceDocument != null && sourceDocument != targetDocument) {
                Registry sourceRegistry = sourceDocument.GetAnnotations().mvt(false);
                if (sourceRegistry != null) {
                    ElementProperties properties = new ElementProperties();
                    Document3.FromResource(sourceDocument, appearance.ToString(), properties, sourceRegistry);
                    if (properties.u.dyf != null) {
                        Registry targetRegistry = targetDocument.GetAnnotations().mvt(true);
                        StyleBase sourceStyle = StyleBase.FromNode((HashDictionary)(object)ValueHelpers.C(properties.u.dyf, 0, new ValueKind[1] { ValueKind.Dictionary }));
                        Symbol key = sourceRegistry.GetFontState().Where((KeyValuePair<Symbol, StyleBase> pair) => ReferenceEquals(pair.Value, sourceStyle)).Select((KeyValuePair<Symbol, StyleBase> pair) => pair.Key).FirstOrDefault();
                        if (key != null && !targetRegistry.GetFontState().y(key)) {
                            StyleBase value = StyleBase.FromNode((HashDictionary)(object)NodeKeyExtensions.AssignKeyToNode((ClonableNode)((DeferredBase)sourceStyle).GetOrCreateResult(), targetDocument));
                            targetRegistry.GetFontState().C(key, value);
                        }
                    }
                }
            }
            ElementExtensions2.AsYhElement(this)[Symbol.mg] = appearance;
        }
        if (DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(source), true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.vn, true, new ValueKind[1] { ValueKind.Name });
                }).OfType<Symbol>().FirstOrDefault() is Symbol value2) {
            ElementExtensions2.AsYhElement(this)[Symbol.vn] = value2;
        }
        if (DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(source), true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.pw, true, new ValueKind[1] { ValueKind.String });
                }).OfType<StringValue>().FirstOrDefault() is StringValue value3) {
            ElementExtensions2.AsYhElement(this)[Symbol.pw] = value3;
        }
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.MU, true, new ValueKind[1] { ValueKind.String }) is StringValue value4) {
            ElementExtensions2.AsYhElement(this)[Symbol.MU] = value4;
        }
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.sw, true, new ValueKind[1] { ValueKind.String }) is StringValue value5) {
            ElementExtensions2.AsYhElement(this)[Symbol.sw] = value5;
        }
        if (DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(source), true).Select(delegate(HashDictionary entry) {
                    return DictionaryChain.GetResolvedValue(entry, Symbol.kT, true, new ValueKind[1] { ValueKind.Number });
                }).OfType<IntegerValue>().FirstOrDefault() is IntegerValue value6 && value6.GetEmpty() != 0) {
            ElementExtensions2.AsYhElement(this)[Symbol.kT] = value6;
        }
    }
    /// <summary>
    /// The nearest vn on the chain selects the type: missing or OU gives TextField3. For Yh, bit
    /// 0x10000 is tested before 0x8000, so kT 0x18000 gives TextField and neither bit gives
    /// TextNode3. For p9, 0x20000 selects ObjectNode2, otherwise ItemGroup. Any other vn throws the
    /// exception built by KeyedDefinition.CreateRoot.
    /// </summary>
    internal static KeyNode Create(HashDictionary dictionary) {
        Symbol fieldType = DictionaryChain.WalkParents(dictionary, true).Select(delegate(HashDictionary entry) {
                    return (Symbol)DictionaryChain.GetResolvedValue(entry, Symbol.vn, true, new ValueKind[1] { ValueKind.Name });
                }).FirstOrDefault((Symbol value) =>
                value != null);
        if (fieldType == null || fieldType.Equals(Symbol.OU)) {
            return TextField3.Create(dictionary);
        }
        if (fieldType.Equals(Symbol.Yh)) {
            int flags = ((DictionaryChain.WalkParents(dictionary, true).Select(delegate(HashDictionary entry) {
                                    return DictionaryChain.GetResolvedValue(entry, Symbol.kT, true, new ValueKind[1] { ValueKind.Number });
                                })
                                .FirstOrDefault((VisitableNode value) =>
                                value != null) is IntegerValue flagsValue) ? flagsValue.GetEmpty() : 0);
            if ((flags & 0x10000) != 0) {
                return TextField.Create(dictionary);
            }
            if ((flags & 0x8000) != 0) {
                return DiagramShape.Create(dictionary);
            }
            return TextNode3.Create(dictionary);
        }
        if (fieldType.Equals(Symbol.p9)) {
            int flags = ((DictionaryChain.WalkParents(dictionary, true).Select(delegate(HashDictionary entry) {
                                    return DictionaryChain.GetResolvedValue(entry, Symbol.kT, true, new ValueKind[1] { ValueKind.Number });
                                })
                                .FirstOrDefault((VisitableNode value) =>
                                value != null) is IntegerValue flagsValue) ? flagsValue.GetEmpty() : 0);
            if ((flags & 0x20000) != 0) {
                return ObjectNode2.Create(dictionary);
            }
            return ItemGroup.Create(dictionary);
        }
        if (fieldType.Equals(Symbol.aS)) {
            return SignatureField.Create(dictionary);
        }
        throw KeyedDefinition.CreateRoot(dictionary, Symbol.bw, fieldType, new ValueKind[1] { ValueKind.Name });
    }
}
