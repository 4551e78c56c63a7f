/*
 * Wraps a dictionary node whose Symbol.VT integer packs a role and an enabled bit, with a label
 * string under Symbol.eT. Each wrapper creates one StringList in its constructor. Every VT reader
 * falls back to IntegerValue.Zero2 when the key is missing.
 */
using System;

internal sealed class GuideShape : TypedObjectBase {
    private readonly StringList guides;

    private GuideShape(HashDictionary node) : base(node) {
        // Created once, so every Guides() call returns the same list.
        guides = new StringList(this);
    }

    public override ActionKind GetNodeKind() {
        return ActionKind.Guide;
    }

    /// <summary>
    /// Bits are tested in the order 256, 32, 4, so a value of 36 reports NoView even though bit 4
    /// is also set.
    /// </summary>
    public hN Role() {
        int num = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(this), Symbol.VT,
            IntegerValue.Zero2).GetEmpty();
        if ((num & 256) != 0) {
            return hN.ToggleNoView;
        }
        if ((num & 32) != 0) {
            return hN.NoView;
        }
        if ((num & 4) != 0) {
            return hN.Print;
        }
        return hN.None;
    }

    /// <summary>
    /// Clears the other two role bits before setting the chosen one and keeps all other bits. For
    /// example, 6 with NoView becomes 2 and then 34, so bit 2 survives.
    /// </summary>
    public void SetRole(hN role) {
        int num = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(this), Symbol.VT,
            IntegerValue.Zero2).GetEmpty();
        switch (role) {
        case hN.ToggleNoView:
            num &= -33;
            num &= -5;
            num |= 256;
            break;
        case hN.NoView:
            num &= -5;
            num &= -257;
            num |= 32;
            break;
        case hN.Print:
            num &= -33;
            num &= -257;
            num |= 4;
            break;
        default:
            num &= -5;
            num &= -33;
            num &= -257;
            break;
        }

        ElementExtensions2.AsYhElement(this)[Symbol.VT] = IntegerValue.Create(num);
    }

    public bool IsEnabled() {
        return (DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(this), Symbol.VT,
            IntegerValue.Zero2).GetEmpty() & 2) != 0;
    }

    /// <summary>
    /// Changes only bit 2 of VT.
    /// </summary>
    public void SetEnabled(bool enabled) {
        int num = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(this), Symbol.VT,
            IntegerValue.Zero2).GetEmpty();
        ElementExtensions2.AsYhElement(this)[Symbol.VT] = IntegerValue.Create(enabled ? (num | 2) : (num & -3));
    }

    public StringList Guides() {
        return guides;
    }

    public string Label() {
        return DictionaryChain.GetValueOrDefault<StringValue>(ElementExtensions2.AsYhElement(this), Symbol.eT, StringValue.bth).ToString();
    }

    public void SetLabel(string label) {
        // Empty labels are rejected with ArgumentNullException just like null ones.
        if (string.IsNullOrEmpty(label)) {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351755649));
        }
        ElementExtensions2.AsYhElement(this)[Symbol.eT] = StringValue.Z(label);
    }

    internal static GuideShape CreateFromNode(HashDictionary node) {
        return ElementExtensions2.GetOrCreate<GuideShape>(node, () => new GuideShape(node));
    }

    /// <summary>
    /// Starts with GS set to Uw and the label set to StringValue.bth, the same default that Label()
    /// falls back to.
    /// </summary>
    internal static GuideShape CreateDefault() {
        HashDictionary yH = HashDictionary.CreateDefault();
        yH[Symbol.GS] = Symbol.Uw;
        yH[Symbol.eT] = StringValue.bth;
        return CreateFromNode(yH);
    }
}
