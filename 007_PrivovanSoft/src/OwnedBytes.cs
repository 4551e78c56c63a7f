/// <summary>
/// Raw bytes paired with the document they belong to; they stay null until they are assigned.
/// </summary>
internal sealed class OwnedBytes
{
	private DocumentModel document;
	public byte[] bytes;

	public OwnedBytes(DocumentModel document)
	{
		this.document = document;
		this.bytes = null;
	}
}
