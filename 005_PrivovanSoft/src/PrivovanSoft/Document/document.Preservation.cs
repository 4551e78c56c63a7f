/*
 * Per-document holder for raw DOCX bytes kept for preservation, which stay null until they are
 * set.
 */
namespace PrivovanSoft.Document
{
	internal sealed class Preservation
	{
		public byte[] DocxData;
		DocumentCore _Document;

		public Preservation(DocumentCore document)
		{
			_Document = document;

			// DOCX
			DocxData = null;
		}
	}
}
