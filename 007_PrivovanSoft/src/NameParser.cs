/// <summary>
/// Reads a name token, moves the reader past its length and wraps the name in a text node.
/// </summary>
internal sealed class NameParser : IResolver {
	public INode Parse(TokenReader2 reader) {
		string name = reader.nka();
		CharReaderExtensions.AdvanceAndRead(reader, name.Length);
		return new TextNode(name);
	}
}
