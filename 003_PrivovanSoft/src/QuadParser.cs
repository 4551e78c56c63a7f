/// <summary>
/// Extension parser for a four-operand group that follows a match on CommonStrings.M. It reads four
/// values with CharReaders.kjl and then expects ')'. The second and third separators must match the
/// first, so either all three are commas or none are. On a missing value, a mismatched separator or
/// a missing ')', the cursor is rewound to its starting position and null is returned.
/// </summary>
internal static class QuadParser {
    private static bool TrySkipComma(CharCursor cursor) {
        if (CharReader.u(cursor) == ',') {
            CharReader.C(cursor);
            return true;
        }
        return false;
    }

    public static QuadOperandNode ParseQuad(this CharCursor cursor) {
        int num = cursor.GetPosition();
        if (ParseMatch.Z(cursor, CommonStrings.M)) {
            var first = CharReaders.kjl(cursor);
            var hasComma = TrySkipComma(cursor);
            var second = CharReaders.kjl(cursor);
            if (QuadParser.TrySkipComma(cursor) == hasComma) {
                var third = CharReaders.kjl(cursor);
                if (QuadParser.TrySkipComma(cursor) == hasComma) {
                    var fourth = CharReaders.kjl(cursor);
                    char closing = CharReader.u(cursor);
                    if (first != null && second != null && third != null && fourth != null && closing == ')') {
                        CharReader.C(cursor);
                        return new QuadOperandNode(first.Value, second.Value, third.Value, fourth.Value);
                    }
                }
            }
        }
        CharReader.kcw(cursor, num);
        return null;
    }
}
