/// <summary>
/// Parses comma-separated items into vx objects made by a factory, returning null instead of
/// throwing whenever any item or separator fails.
/// </summary>
internal static class FormulaParser {
    public static System.Collections.Generic.IEnumerable<vx> ParseFormula(string text, ObjectFactoryBase factory) {
        TokenReader2 reader = new TokenReader2(text);
        System.Collections.Generic.IEnumerable<vx> result = FormulaParser.ParseList(reader, factory);
        // A result passes only when njy() holds after parsing; any failure inside ParseList yields
        // null either way.
        if (!reader.njy()) {
            return null;
        }
        return result;
    }
    public static System.Collections.Generic.IEnumerable<vx> ParseList(this TokenReader2 reader, ObjectFactoryBase factory) {
        System.Collections.Generic.List<vx> items = new System.Collections.Generic.List<vx>();
        while (!reader.njy()) {
            string kind, argument;
            vx item;
            char next = CharReader.u(reader);
            // From the second item on, CharReader.u must give ',' before the item, and that comma
            // is then consumed.
            if (items.Count > 0) {
                if (next != ',') {
                    return null;
                }
                CharReader.C(reader);
            }
            int start = reader.njz();
            StringValueNode literal = ML.Z(reader);
            kind = CharSets.Z;
            argument = literal?.Value();
            // If ML.Z reads nothing, the reader is rewound to the item's start and the item must
            // be an identifier, '(', an argument and ')'. Otherwise the kind is CharSets.Z and the
            // argument is the value ML.Z returned.
            if (literal == null) {
                CharReader.mev(reader, start);
                kind = CssValueParser.ReadIdentifier(reader);
                char current = reader.Z();
                if (kind == null || current != '(') {
                    return null;
                }
                CharReader.C(reader);
                argument = StringLiteralReader.Z(reader);
                if (CharReader.u(reader) != ')') {
                    return null;
                }
                CharReader.C(reader);
            }
            // A null from the factory rejects the whole list, not just this item.
            item = factory.cTFgZ(kind, argument);
            if (item == null) {
                return null;
            }
            items.Add(item);
        }
        return items;
    }
}
