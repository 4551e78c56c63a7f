/// <summary>
/// Writes itself as text to a writer, formatting elements through the given formatter.
/// </summary>
internal interface ITextSerializer {
 void Serialize(System.IO.TextWriter writer, IElementFormatter formatter);
}
