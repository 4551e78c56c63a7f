/// <summary>
/// Default parser settings: a key string, a codec, a null fallback, display mode 24 and three known
/// names. The codec parses through TripleReader, which fills three slots in repeated passes (a
/// plain value, a value read or looked up, and a ColorTable.M keyword). Each pass tries only the
/// slots still null and stops once a full pass leaves the reader position unchanged. Slots that
/// never fill stay null in the three-item array. The codec also converts between such arrays and
/// three-node arrays. It gives null when all three items are null, or when the node is not an
/// ArrayDefinition.
/// </summary>
internal static class ParserTable {
	public static string DefaultKey = StringTable.qA;
	public static IResolver DefaultCodec = new ParserTable.DelegatingCodec();
	public static INode Fallback = null;
	public static DisplayMode2 DefaultMode = (DisplayMode2)24;
	public static string[] KnownNames = new string[] {
		StringTable.cA,
		StringTable.XA,
		StringTable.AA
	};
	private sealed class DelegatingCodec : IItemConverter, IResolver {
		private static readonly IResolver Inner = new ParserTable.TripleReader();
		public INode Parse(TokenReader2 reader) {
			return DelegatingCodec.Inner.Parse(reader);
		}
		public INode ConvertFromArray(INode[] items) {
			INode first = items[0];
			INode second = items[1];
			INode third = items[2];
			if (first != null || second != null || third != null) {
				return new ArrayDefinition(new INode[] {
					first,
					second,
					third
				}, null);
			}
			return null;
		}
		public INode[] ConvertToArray(INode node) {
			ArrayDefinition array = node as ArrayDefinition;
			if (array != null) {
				return new INode[] {
					array.Z()[0],
					array.Z()[1],
					array.Z()[2]
				};
			}
			return null;
		}
	}
	private sealed class TripleReader : IResolver {
		public INode Parse(TokenReader2 reader) {
			INode first = null;
			INode second = null;
			INode third = null;
			int position = 0;
			do {
				position = reader.njz();
				if (first == null) {
					first = ValueReader.Z(reader);
					CharReader.u(reader);
				}
				if (second == null) {
					second = ValueParser2.ReadOrLookupValue(reader);
					CharReader.u(reader);
				}
				if (third == null) {
					third = CssValueParser.ReadKeywordValue<ElementKind3>(reader, ColorTable.M);
					CharReader.u(reader);
				}
			} while (position != reader.njz());
			return new ArrayDefinition(new INode[] {
				first,
				second,
				third
			}, null);
		}
	}
}
