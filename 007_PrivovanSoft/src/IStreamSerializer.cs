/// <summary>
/// Writes a document model to a stream through the given file handler.
/// </summary>
internal interface IStreamSerializer {
 void Save(DocumentModel document, System.IO.Stream stream, FileHandler handler);
}
