/*
 * A font wrapper whose initialization runs the base setup, then Cached and ApplyWidths. Its
 * encoding differences rewrite the characters stored per code in gqg. Strings are encoded as hex
 * through the CMapType.y() codec.
 */
using System;

internal sealed class TextBlock : FontBase {
    private TextBlock(HashDictionary node, FontSubsetter subsetter) : base(node, subsetter) {
        Initialize();
    }

    /// <summary>
    /// A number sets the current code. Each following name maps through NameCodeTable and replaces
    /// the characters of the existing gqg entry, then the code advances. For example, [10, name,
    /// name] updates codes 10 and 11. Names that map to 0, or whose code has no gqg entry, are
    /// skipped but still advance the code.
    /// </summary>
    private protected override void ParseCharacters(NodeList2 differences) {
        int code = 0;
        for (int i = 0; i < differences.Count; i++) {
            VisitableNode item = ValueHelpers.C(differences, i, ValueKind.Number, ValueKind.Name);
            IntegerValue number = item as IntegerValue;
            if (number != null) {
                code = number.GetEmpty();
            } else {
                int unicode = NameCodeTable.GetCode(((Symbol)item).GetEmpty());
                ValueTuple<int?, char[], int, double> entry;
                if (unicode != 0 && gqg.TryGetValue(code, out entry)) {
                    gqg[code] = new ValueTuple<int?, char[], int, double>(entry.Item1, new char[] { (char)unicode }, entry.Item3, entry.Item4);
                }
                code++;
            }
        }
    }

    internal override void Initialize() {
        base.Initialize();
        Cached();
        ApplyWidths();
    }

    internal override StringValue Parse(params char[] characters) {
        return StringValue.Z(new string(characters), (ICodec)CMapType.y(), StringFormat.Hex);
    }

    public static TextBlock FromNode(HashDictionary node) {
        return ElementExtensions2.GetOrCreate<TextBlock>(node, () => new TextBlock(node, null));
    }

    /// <summary>
    /// Needs a subsetter for the font name and metrics, whereas FromNode passes null.
    /// </summary>
    public static TextBlock CreateDefault(FontSubsetter subsetter) {
        HashDictionary yH = HashDictionary.CreateDefault();
        yH.GetFrameOrDefault();
        yH[Symbol.IU] = Symbol.aT;
        yH[Symbol.bw] = Symbol.tU;
        yH[Symbol.yh] = Symbol.FromText(subsetter.GetFont().QsFgy());
        yH[Symbol.GT] = IntegerValue.Create(0);
        yH[Symbol.y0] = IntegerValue.Create(0);
        yH[Symbol.dd] = NodeList2.GetEmpty().WithReadOnly(true);
        yH[Symbol.BT] = ElementExtensions2.AsYhElement(subsetter.GetMetrics()).WithReadOnly(true);
        yH[Symbol.QB] = Symbol.vd;
        return new TextBlock(yH, subsetter);
    }
}
