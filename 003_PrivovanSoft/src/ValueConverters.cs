/// <summary>
/// Settings for a three-part shorthand whose binding is TripleConverter. TripleConverter hands
/// parsing to TripleReader. It packs three parts into a ComponentPair unless all of them are null,
/// and unpacks a ComponentPair into its first three entries, returning null for any other node.
/// TripleReader accepts the parts in any order: each pass tries every part that is still missing,
/// and the loop stops once a pass leaves the cursor position unchanged. Parts that never match stay
/// null inside the result, so a ComponentPair is always returned.
/// </summary>
internal static class ValueConverters {
    public static string DefaultLabel = ResourceKeys.qA;
    public static Binding Converter = new TripleConverter();
    public static INode NullValue = null;
    public static ElementKind3 Flags = ElementKind3.Shorthand;
    public static string[] Names = [ResourceKeys.cA, ResourceKeys.XA, ResourceKeys.AA];

    #region Nested type: TripleConverter

    private sealed class TripleConverter: CombinerBase, Binding {
        public TripleConverter() { }

        private static readonly Binding reader = new TripleReader();

        public INode Read(CharCursor cursor) => reader.Read(cursor);

        public INode Pack(INode[] parts) {
            INode first = parts[0];
            INode second = parts[1];
            INode third = parts[2];
            return first != null || second != null || third != null ? new ComponentPair([first, second, third], null) : null;
        }

        public INode[] Unpack(INode node) {
            return node is ComponentPair pair ? [pair.Z()[0], pair.Z()[1], pair.Z()[2]] : null;
        }
    }

    #endregion

    #region Nested type: TripleReader

    private sealed class TripleReader: Binding {
        public TripleReader() { }

        public INode Read(CharCursor cursor) {
            INode first = null;
            INode second = null;
            INode lineStyle = null;
            int num;
            do {
                num = cursor.GetPosition();

                if (first == null) {
                    first = (INode)R2.Z(cursor);
                    CharReader.u(cursor);
                }

                if (second == null) {
                    second = CharReaders.C(cursor);
                    CharReader.u(cursor);
                }

                if (lineStyle == null) {
                    lineStyle = ParseMatch.Z<LineStyle>(cursor, GrammarTable.M);
                    CharReader.u(cursor);
                }
            } while (num != cursor.GetPosition());
            return new ComponentPair([first, second, lineStyle], null);
        }
    }

    #endregion
}
